/*
 * Pairs a command parameter's name with its value and renders both as one space-separated piece of
 * text for the server.
 */
using System.Globalization;

namespace Limilabs.Client
{
    public class CommandParameter
    {
        private string name;
        private string value;

        public CommandParameter(string name, string value)
        {
            this.Name = name;
            this.Value = value;
        }


        public string Name
        {
            get { return name; }
            private set { name = value; }
        }

        public string Value
        {
            get { return value; }
            private set { this.value = value; }
        }

        internal string ToServerString()
        {
            // For example, name "AUTH" and value "PLAIN" give "AUTH PLAIN"; a null value gives
            // "AUTH " with a trailing space.
            return string.Format(CultureInfo.InvariantCulture, "{0} {1}", Name, Value);
        }
    }
}
