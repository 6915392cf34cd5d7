/*
 * Keeps MimeData parts in insertion order and also indexes them by Content-ID. Before a part is
 * indexed, a Content-ID already in use is renamed with a counter, so the lookup holds exactly one
 * entry per id. Clear empties both the list and the index together so they stay in step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Limilabs.Mail.MIME;

namespace Limilabs.Mail
{
    [Serializable]
    internal class MimeDataCollection : IMimeDataReadOnlyCollection, IEnumerable<MimeData>
    {
        private readonly List<MimeData> _items = new List<MimeData>();
        private readonly SafeDictionary<string, MimeBase> _byContentId = new SafeDictionary<string, MimeBase>();

        /// <summary>
        /// Parts are stored in the index as MimeBase and cast back to MimeData on lookup.
        /// </summary>
        public MimeData this[string cid]
        {
            get { return (MimeData)_byContentId[cid]; }
        }

        public MimeData this[int index]
        {
            get { return _items[index]; }
        }

        /// <summary>
        /// A part with a null ContentId is still listed but cannot be found by id. On a clash the
        /// part's own ContentId is overwritten, so callers see the renamed id afterwards.
        /// </summary>
        private void Register(MimeBase part)
        {
            if (part.ContentId != null)
            {
                if (!IsUnique(part.ContentId))
                    part.ContentId = GetUniqueId(part.ContentId);
                _byContentId.Add(part.ContentId, part);
            }
        }

        private bool IsUnique(string contentId)
        {
            return !_byContentId.ContainsKey(contentId);
        }

        /// <summary>
        /// Tries counter values 1, 2, 3 and so on, each joined to the original id, and returns the
        /// first candidate not yet registered.
        /// </summary>
        private string GetUniqueId(string contentId)
        {
            string id;
            int counter = 0;
            do
            {
                counter++;
                id = contentId + "" + counter.ToString();
            } while (!IsUnique(id));
            return id;
        }

        public void Add(MimeData data)
        {
            Register(data);
            _items.Add(data);
        }

        public void AddRange(IEnumerable<MimeData> items)
        {
            foreach (MimeData data in items)
            {
                _items.Add(data);
                Register(data);
            }
        }

        public void Clear()
        {
            _items.Clear();
            _byContentId.Clear();
        }

        public int Count
        {
            get { return _items.Count; }
        }

        public void ForEach(Action<MimeData> action)
        {
            _items.ForEach(action);
        }

        public MimeData? Find(Predicate<MimeData> match)
        {
            return _items.Find(match);
        }

        public List<MimeData> FindAll(Predicate<MimeData> match)
        {
            return _items.FindAll(match);
        }

        public bool Contains(MimeData data)
        {
            return _items.Contains(data);
        }

        /// <summary>
        /// Returns a new list, so adding to or removing from it leaves this collection unchanged.
        /// </summary>
        public List<MimeData> ToList()
        {
            var list = new List<MimeData>();
            ForEach(list.Add);
            return list;
        }

        public IEnumerator<MimeData> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        public override string ToString()
        {
            return string.Format("", Count);
        }
    }
}
