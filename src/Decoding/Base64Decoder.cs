using System;
using System.Text;

namespace Decoding
{
    internal partial class Base64Decoder
    {

        /// <summary>
        /// Input must be valid Base64 of UTF-16LE bytes; null or malformed input throws.
        /// </summary>
        internal static string DecodeBase64(string e)
        {
            byte[] m = Convert.FromBase64String(e);
            // Encoding.Unicode reads bytes as UTF-16 little-endian; an empty input gives an empty
            // string.
            return Encoding.Unicode.GetString(m, 0, m.Length);
        }
    }
}
