using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace Limilabs.Mail.Headers
{
    [Serializable]
    internal class HeaderCollection : IEnumerable<HeaderField>
    {
        private readonly List<HeaderField> _fields = new List<HeaderField>();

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

        public string GetValue(string name)
        {
            return Find(name)?.GetValue();
        }

        public List<string> GetValues(string name)
        {
            return FindAll(name).ConvertAll(x => x.GetValue());
        }

        public void Add(HeaderField field)
        {
            _fields.Add(field);
        }

        internal static HeaderCollection Parse(string text)
        {
            return Parse(LineReader.ReadLines(text));
        }

        internal static HeaderCollection Parse(List<string> lines)
        {
            var collection = new HeaderCollection();
            var current = new List<string>();

            foreach (string line in lines)
            {
                if (string.IsNullOrEmpty(line))
                    continue;

                if (IsContinuation(line))
                {
                    current.Add(line);
                    continue;
                }

                if (current.Count > 0)
                    collection.Add(HeaderField.Parse(string.Join("", current.ToArray())));

                current = new List<string> { line };
            }

            if (current.Count > 0)
                collection.Add(HeaderField.Parse(string.Join("", current.ToArray())));

            return collection;
        }

        private static bool IsContinuation(string line)
        {
            return char.IsWhiteSpace(line[0]);
        }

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

        public void Insert(int index, HeaderField field)
        {
            if (index == -1)
            {
                Add(field);
                return;
            }

            _fields.Insert(index, field);
        }

        public HeaderCollection Clone()
        {
            var clone = new HeaderCollection();
            foreach (HeaderField field in this)
            {
                clone.Add(field.Clone());
            }
            return clone;
        }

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
