using System.Text;

namespace Limilabs.Client
{
    /// <summary>
    /// Line ending and text encoding of the protocol streams; UTF-8 without a byte order mark, so
    /// nothing precedes the first command.
    /// </summary>
    internal static class Defaults
    {
        public static readonly Encoding defaultEncoding = new UTF8Encoding(false);
        public const string defaultNewLine = "\r\n";
    }
}
