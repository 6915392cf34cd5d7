namespace Limilabs.Client.POP3
{
    /// <summary>
    /// Status indicators that start a POP3 reply line; the short forms start a SASL continuation
    /// ("+ challenge") or a bare error.
    /// </summary>
    internal static class Pop3ResponseConstants
    {
        public const string Ok = "+OK";
        public const string OkShort = "+";
        public const string Err = "-ERR";
        public const string ErrShort = "-";
    }
}
