using System.Text;

namespace Limilabs.Mail
{
    internal static class Encodings
    {
        public static Encoding Utf8WithoutBom()
        {
            return new UTF8Encoding(false);
        }
    }
}
