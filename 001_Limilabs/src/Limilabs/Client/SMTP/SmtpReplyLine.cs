using System.Globalization;
using System.Text.RegularExpressions;

namespace Limilabs.Client.SMTP
{
    /// <summary>
    /// Reply code, status and text.
    /// </summary>
    class SmtpReplyLine
    {
        readonly int _code = 0;
        readonly string _codeExtension;
        readonly string _message;
        readonly bool _lastLine;

        /// <summary>
        /// Code
        /// </summary>
        public int Code
        {
            get { return _code; }
        }

        /// <summary>
        /// Code extension (x.x.xx)
        /// </summary>
        public string CodeExtension
        {
            get { return _codeExtension; }
        }
        /// <summary>
        /// Response for the user.
        /// </summary>
        public string Message
        {
            get { return _message; }
        }

        /// <summary>
        /// Last line of the multiline response.
        /// </summary>
        public bool IsLast
        {
            get { return _lastLine; }
        }

        public SmtpReplyLine(string line)
        {
            if (string.IsNullOrEmpty(line) || line.Length < 4 || (line[3] != ' ' && line[3] != '-'))
            {
                _message = line;
                return;
            }

            _lastLine = line[3] == ' ';
            int parsed;
            if (int.TryParse(line.Substring(0, 3), NumberStyles.Number, CultureInfo.InvariantCulture, out parsed))
            {
                _code = parsed;

                _message = line.Substring(4);

                Regex regex = new Regex(@"^(?<codeext>[245]\.\d{1,3}\.\d{1,3}) ?(?<msg>.*)");
                Match match = regex.Match(_message);

                if (match.Success)
                {
                    _codeExtension = match.Groups["codeext"].Value;
                    _message = match.Groups["msg"].Value;
                }
            }
            else
            {
                _message = line;
            }
        }

        /// <summary>
        /// Create new Smtp Reply Line.
        /// </summary>
        /// <param name="code">Status code.</param>
        /// <param name="message">Status description.</param>
        public SmtpReplyLine(int code, string message)
        {
            _code = code;
            _message = message;
        }
    }
}
