using System;

namespace Limilabs.Mail.Headers
{
    /// <summary>
    /// Action of a delivery status report (RFC 3464): failed, delayed, delivered, relayed or
    /// expanded.
    /// </summary>
    [Serializable]
    internal class ActionHeader : ValueHeader<DSNAction>
    {
        public ActionHeader() : base("Action")
        {
        }

        public DSNAction Action
        {
            get { return Value; }
        }

        protected override DSNAction Parse(string value)
        {
            return new DSNAction(value.Trim().ToLowerInvariant());
        }
    }
}
