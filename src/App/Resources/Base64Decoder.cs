/*
 * Decodes Base64 text to bytes, then reads those bytes as a UTF-16 string.
 */
namespace App.Resources
{
    partial class Base64Decoder
    {
        internal static string DecodeBase64(string base64)
        {
            // Throws FormatException when the input is not valid Base64.
            byte[] bytes = System.Convert.FromBase64String(base64);
            // Encoding.Unicode is UTF-16 little-endian, so each character takes two bytes.
            return System.Text.Encoding.Unicode.GetString(bytes, 0, bytes.Length);
        }
    }
}
