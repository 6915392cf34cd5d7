using System;
using System.Globalization;

namespace Limilabs.Mail.Headers
{
    /// <summary>
    /// X-Priority: a number from 1 (highest) to 5 (lowest), possibly followed by a comment such as
    /// "1 (Highest)"; only the number is kept.
    /// </summary>
    [Serializable]
    internal class XPriorityHeader : NullableHeaderValue<int>
    {
        public XPriorityHeader() : base("X-Priority") { }

        protected override int? Parse(string value)
        {
            string number = value.Trim().Split(' ', '(')[0];
            int result;
            if (int.TryParse(number, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
                return result;
            return null;
        }
    }
}
