using System.ServiceModel;
using Cad;

namespace PRIRONOR.Civil.CivilIL.Service
{
    /// <summary>
    /// The add-in's start: opens CivilDbService when the CAD host loads the add-in.
    /// </summary>
    public class CivilDbServiceHost : IPlugin
    {
        public const string Address = "http://localhost:8731/CivilDbService.svc";

        private ServiceHost host;

        public void Initialize()
        {
            host = new ServiceHost(typeof(CivilDbService));
            host.AddServiceEndpoint(typeof(ICivilDbService), new BasicHttpBinding(), Address);
            host.Open();
        }
    }
}
