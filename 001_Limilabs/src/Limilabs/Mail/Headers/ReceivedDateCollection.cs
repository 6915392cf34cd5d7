using System;

namespace Limilabs.Mail.Headers
{
    /// <summary>
    /// A date header of a report, such as Arrival-Date, read through GetValue.
    /// </summary>
    [Serializable]
    internal class ReceivedDateCollection : Date
    {
        public ReceivedDateCollection(string header) : base(header)
        {
        }

        public DateTime? GetValue()
        {
            return Value;
        }
    }
}
