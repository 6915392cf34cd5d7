/*
 * Stores a message's header fields in order and finds them by normalized name, so differently
 * written names match. A typed header object bound through Set parses the current values of its
 * name; on each Changed event, the collection removes those fields and inserts the rendered values
 * where the first of them stood. Parse builds a collection from raw lines by folding continuation
 * lines onto their field, and Render writes the fields back in order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace Limilabs.Mail.Headers
{
    [Serializable]
    public class HeaderCollection : IEnumerable<HeaderField>
    {
        /// <summary>
        /// Keeps fields in document order, duplicates included.
        /// </summary>
        private readonly List<HeaderField> _fields = new List<HeaderField>();

        /// <summary>
        /// Header objects bound to fields of this collection: each reads its fields when it is set,
        /// and writes them back whenever it changes.
        /// </summary>
        private readonly List<HeaderBase> _bound = new List<HeaderBase>();

        /// <summary>
        /// True for an empty collection, because TrueForAll holds when there is nothing to test.
        /// </summary>
        public bool IsValid
        {
            get { return _fields.TrueForAll(x => x.IsValid); }
        }

        public int Count
        {
            get { return _fields.Count; }
        }

        public bool Contains(string name)
        {
            return Find(name) != null;
        }

        /// <summary>
        /// The name is normalized first, so any spelling that NormalizeKey maps to the same key
        /// matches.
        /// </summary>
        public List<HeaderField> FindAll(string name)
        {
            string key = HeaderField.NormalizeKey(name);
            return _fields.FindAll(x => x.Key == key);
        }

        public HeaderField Find(string name)
        {
            string key = HeaderField.NormalizeKey(name);
            return _fields.Find(x => x.Key == key);
        }

        /// <summary>
        /// Null when no field has that name.
        /// </summary>
        public string GetValue(string name)
        {
            return Find(name)?.GetValue();
        }

        public List<string> GetValues(string name)
        {
            return FindAll(name).ConvertAll(x => x.GetValue());
        }

        /// <summary>
        /// The names of the fields, each once, as first written.
        /// </summary>
        public List<string> AllKeys
        {
            get
            {
                var keys = new List<string>();
                foreach (HeaderField item in _fields)
                {
                    // Keeps the first spelling seen for each key, trimmed; e.g. "Subject" then
                    // "SUBJECT" gives only "Subject" when both normalize alike.
                    if (!keys.Exists(x => HeaderField.NormalizeKey(x) == item.Key))
                        keys.Add(item.Name.Trim());
                }
                return keys;
            }
        }

        public void Add(HeaderField field)
        {
            _fields.Add(field);
        }

        public void Add(string name, string value)
        {
            Add(new HeaderField(name, value));
        }

        /// <summary>
        /// The unfolded value of the first field of that name, or null.
        /// </summary>
        public string this[string name]
        {
            get { return GetValue(name); }
        }

        /// <summary>
        /// Binds a header object to the fields of its name: it parses their values now, and each
        /// later change replaces those fields with what it renders, in the same place.
        /// </summary>
        internal void Set(HeaderBase header)
        {
            // Only one object stays bound per key; binding a new one unhooks the old, so it no
            // longer rewrites fields.
            HeaderBase old = _bound.Find(x => x.Key == header.Key);
            if (old != null)
            {
                old.Changed -= OnHeaderChanged;
                _bound.Remove(old);
            }
            _bound.Add(header);
            // Subscribing after parsing means any Changed raised during parsing is not handled
            // here.
            header.ParseHeaderValue(GetValues(header.Text));
            header.Changed += OnHeaderChanged;
        }

        private void OnHeaderChanged(HeaderBase header)
        {
            // Remove gives the index of the first removed field, or -1; e.g. with fields at 2 and
            // 5, both go and the new values are inserted at 2, 3 and so on.
            int index = Remove(header.Text);
            foreach (string value in header.GetHeaderValue())
            {
                Insert(index, new HeaderField(header.Text, value));
                // At -1 Insert appends, so each value goes to the end in order.
                if (index != -1)
                    index++;
            }
        }

        internal static HeaderCollection Parse(string text)
        {
            return Parse(LineReader.ReadLines(text));
        }

        /// <summary>
        /// Lines starting with whitespace are folded onto the preceding field and joined with no
        /// separator, keeping their leading whitespace.
        /// </summary>
        internal static HeaderCollection Parse(List<string> lines)
        {
            var collection = new HeaderCollection();
            var current = new List<string>();

            foreach (string line in lines)
            {
                // Skipping empty lines also keeps IsContinuation from indexing an empty string.
                if (string.IsNullOrEmpty(line))
                    continue;

                // A continuation line before any field is collected and later parsed as a field on
                // its own.
                if (IsContinuation(line))
                {
                    current.Add(line);
                    continue;
                }

                // A new field starts here, so the lines gathered for the previous one are parsed
                // first.
                if (current.Count > 0)
                    collection.Add(HeaderField.Parse(string.Join("", current.ToArray())));

                current = new List<string> { line };
            }

            // Parses the last field, which no later line would flush.
            if (current.Count > 0)
                collection.Add(HeaderField.Parse(string.Join("", current.ToArray())));

            return collection;
        }

        private static bool IsContinuation(string line)
        {
            return char.IsWhiteSpace(line[0]);
        }

        /// <summary>
        /// Removes every field of that name, not only the first.
        /// </summary>
        public int Remove(string name)
        {
            string key = HeaderField.NormalizeKey(name);

            int index = _fields.FindIndex(0, x => x.Key == key);
            if (index != -1)
                _fields.RemoveAll(x => x.Key == key);

            return index;
        }

        public IEnumerator<HeaderField> GetEnumerator()
        {
            return _fields.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _fields.GetEnumerator();
        }

        /// <summary>
        /// An index of -1 appends, matching what Remove returns for an absent name.
        /// </summary>
        public void Insert(int index, HeaderField field)
        {
            if (index == -1)
            {
                Add(field);
                return;
            }

            _fields.Insert(index, field);
        }

        /// <summary>
        /// Copies each field but no bound header objects, so the clone has no bindings.
        /// </summary>
        public HeaderCollection Clone()
        {
            var clone = new HeaderCollection();
            foreach (HeaderField field in this)
            {
                clone.Add(field.Clone());
            }
            return clone;
        }

        /// <summary>
        /// Writes the fields in stored order, each formatting itself.
        /// </summary>
        public string Render()
        {
            var builder = new StringBuilder();
            foreach (HeaderField field in this)
            {
                field.WriteTo(builder);
            }
            return builder.ToString();
        }
    }
}
