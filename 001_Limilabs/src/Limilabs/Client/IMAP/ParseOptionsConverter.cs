namespace Limilabs.Client.IMAP
{
    /// <summary>
    /// The body structure's parse options that a FETCH's options ask for.
    /// </summary>
    internal static class ParseOptionsConverter
    {
        public static ParseOptions FromFetchOptions(FetchOptions options)
        {
            return options == FetchOptions.Extended ? ParseOptions.Extended : ParseOptions.Default;
        }
    }
}
