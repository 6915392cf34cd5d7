using System.IO;
using System.Text;

namespace Limilabs.Mail
{
    /// <summary>
    /// A file name that can be saved as it is: no folders, no characters a file system refuses.
    /// </summary>
    internal class SafeFileName
    {
        private readonly string _name;

        public SafeFileName(string name)
        {
            _name = name;
        }

        /// <summary>
        /// Path separators and invalid characters become '_'; null or empty stays empty.
        /// </summary>
        public string GetName()
        {
            if (string.IsNullOrEmpty(_name))
                return string.Empty;
            var invalid = Path.GetInvalidFileNameChars();
            var sb = new StringBuilder(_name.Length);
            foreach (char c in _name)
                sb.Append(c == '/' || c == '\\' || c == ':' || c == '*' || c == '?' || c == '"'
                    || c == '<' || c == '>' || c == '|' || System.Array.IndexOf(invalid, c) != -1 ? '_' : c);
            return sb.ToString();
        }
    }
}
