using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Limilabs.Client.IMAP
{
    /// <summary>
    /// A set of UIDs or message numbers as IMAP writes it (RFC 3501 9, sequence-set): runs of
    /// following numbers become ranges, e.g. 1, 2, 3, 7 is "1:3,7". The numbers keep their order.
    /// </summary>
    public class SequenceSet
    {
        private readonly List<long> _numbers;

        public SequenceSet(long number)
        {
            _numbers = new List<long> { number };
        }

        public SequenceSet(List<long> numbers)
        {
            _numbers = new List<long>(numbers);
        }

        /// <summary>
        /// Reads a set as a server writes it (e.g. in COPYUID): each range is listed number by
        /// number, "1:3,7" gives 1, 2, 3, 7.
        /// </summary>
        public static SequenceSet Parse(string text)
        {
            var numbers = new List<long>();
            foreach (string item in text.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] range = item.Split(':');
                long first = long.Parse(range[0], CultureInfo.InvariantCulture);
                long last = range.Length > 1 ? long.Parse(range[1], CultureInfo.InvariantCulture) : first;
                for (long number = Math.Min(first, last); number <= Math.Max(first, last); number++)
                    numbers.Add(number);
            }
            return new SequenceSet(numbers);
        }

        public List<long> GetIds()
        {
            return new List<long>(_numbers);
        }

        public bool IsEmpty
        {
            get { return _numbers.Count == 0; }
        }

        public string ToImapString()
        {
            var text = new StringBuilder();
            for (int i = 0; i < _numbers.Count; i++)
            {
                int last = i;
                while (last + 1 < _numbers.Count && _numbers[last + 1] == _numbers[last] + 1)
                    last++;

                if (text.Length > 0)
                    text.Append(',');
                text.Append(_numbers[i]);
                if (last > i)
                    text.Append(':').Append(_numbers[last]);
                i = last;
            }
            return text.ToString();
        }
    }
}
