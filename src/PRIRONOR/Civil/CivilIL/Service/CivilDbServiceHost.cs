using System.ServiceModel;
using Cad;

namespace PRIRONOR.Civil.CivilIL.Service
{
    // The add-in's start: the CAD host calls Initialize when it loads the add-in.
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
