using System;
using System.Text.RegularExpressions;
using System.Text;
using System.Collections.Generic;

namespace Limilabs.Mail
{
    /// <summary>
    /// Generic Email Address Collection.
    /// </summary>
    [Serializable]
    internal class AddressCollection
    {
        static readonly Regex AddressRx = new Regex("(?:(?<name>(?:\".*?\")|(?:[^<\\s;]+?))\\s+)?<(?<email>.*?)>",
            RegexOptions.ExplicitCapture);

        readonly Dictionary<string, string?> _hash = new();

        #region Static Constructors

        /// <summary>
        /// Make address from input in format: 
        /// "name1 &lt;email1&gt;;name2 &lt;email2&gt;;name3 &lt;email3&gt;".
        /// </summary>
        public static AddressCollection Parse(string input)
        {
            AddressCollection address = new();

            for (Match match = AddressRx.Match(input);
                match.Success; match = match.NextMatch())
            {
                string addrees = match.Groups["email"].Value.ToLowerInvariant();
                string? name = null;

                if (match.Groups["name"].Success)
                    name = match.Groups["name"].Value;

                else if (match.Groups["email"].Success)
                    name = new Memory(match.Groups["email"].Value).Extract();

                address[addrees] = name;
            }
            return address;
        }

        #endregion

        #region Indexer

        /// <summary>
        /// Gets or sets the value with the specified key.
        /// </summary>
        [System.Runtime.CompilerServices.IndexerName("Address")]
        public string? this[string key]
        {
            get
            {
                return _hash[key];
            }
            set
            {
                if (value == null)
                    _hash.Remove(key);
                else
                    _hash[key] = value;
            }
        }

        #endregion

        #region Clear()

        /// <summary>
        /// Removes all addresses.
        /// </summary>
        public void Clear()
        {
            _hash.Clear();
        }

        #endregion

        #region Count

        /// <summary>
        /// Gets the total count of all addresses.
        /// </summary>
        public int Count => _hash.Count;

        #endregion

        #region Separator

        /// <summary>
        /// Text written between addresses. Default is semicolon.
        /// </summary>
        public string Separator =";";

        #endregion

        #region ToString()

        /// <summary>
        /// Converts to text representation.
        /// </summary>
        /// <param name="sb">The builder the text is appended to.</param>
        public void ToString(StringBuilder sb)
        {
            int index = 0;
            foreach (string email in _hash.Keys)
            {
                sb.Append(_hash[email]);
                sb.Append(" <");
                sb.Append(email);
                sb.Append('>');
                if (index < _hash.Count - 1)
                    sb.Append(Separator);
                index++;
            }
        }

        #endregion
    }


}
