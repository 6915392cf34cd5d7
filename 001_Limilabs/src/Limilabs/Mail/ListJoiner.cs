/*
 * Joins strings with an optional one-character separator; Combine wraps the joined text in a
 * one-item list, or returns an empty list when there are no values.
 */
using System.Collections.Generic;

namespace Limilabs.Mail
{
    internal class ListJoiner
    {
        private readonly string _separator = "";

        public ListJoiner()
        {
        }

        public ListJoiner(char separator)
        {
            // Appending to the empty default turns the char into a one-character string.
            _separator = separator + _separator;
        }

        public List<string> Combine(List<string> values)
        {
            if (values.Count == 0)
                return new List<string>();

            return new List<string> { Join(values) };
        }

        public string Join(List<string> values)
        {
            return string.Join(_separator, values.ToArray());
        }
    }
}
