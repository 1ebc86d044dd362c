/*
 * Turns Base64 text into a string by reading the decoded bytes as UTF-16 little-endian.
 */
using System;
using System.Text;

namespace Decoding
{
    internal partial class Base64Decoder
    {

        internal static string DecodeBase64(string base64)
        {
            // Malformed Base64 input throws FormatException here.
            byte[] bytes = Convert.FromBase64String(base64);
            return Encoding.Unicode.GetString(bytes, 0, bytes.Length);
        }
    }
}
