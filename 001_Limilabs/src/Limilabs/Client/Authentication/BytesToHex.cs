/*
 * Converts bytes to a hex string, two digits per byte, with the case fixed at construction: {
 * 0x0A, 0xFF } gives "0aff" or "0AFF".
 */
using System.Text;

namespace Limilabs.Client.Authentication
{
    /// <summary>
    /// Writes bytes as hex digits, two a byte.
    /// </summary>
    internal class BytesToHex
    {
        private readonly bool _upperCase;

        public BytesToHex(bool upperCase)
        {
            _upperCase = upperCase;
        }

        public string Convert(byte[] bytes)
        {
            var sb = new StringBuilder(bytes.Length * 2);
            foreach (byte b in bytes)
                sb.Append(b.ToString(_upperCase ? "X2" : "x2"));
            return sb.ToString();
        }
    }
}
