namespace Limilabs.Client.IMAP
{
    /// <summary>
    /// Reads a message's Gmail labels (X-GM-LABELS) out of its FETCH data.
    /// </summary>
    internal class GmailLabelsParser
    {
        private readonly bool _decodeUtf7;

        /// <param name="decodeUtf7">Whether labels come in modified UTF-7 (the server is not in
        /// UTF-8 mode) and are decoded.</param>
        public GmailLabelsParser(bool decodeUtf7)
        {
            _decodeUtf7 = decodeUtf7;
        }

        /// <summary>
        /// False when the data has no labels.
        /// </summary>
        public bool Parse(GmailMessageLabels labels, TokenPart data)
        {
            if (data.GetPart("X-GM-LABELS") == null)
                return false;

            labels.Init(data);
            for (int i = 0; _decodeUtf7 && i < labels.Labels.Count; i++)
                labels.Labels[i] = new StringParser().Parse(labels.Labels[i]);
            return true;
        }
    }
}
