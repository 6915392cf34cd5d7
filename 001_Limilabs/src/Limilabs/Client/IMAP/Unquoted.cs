namespace Limilabs.Client.IMAP
{
    class Unquoted : Search
    {
        private readonly string value;
        public string Value
        {
            get { return value; }
        }

        /// <summary>
        /// Warning!
        /// This is for internal library usage.
        /// You can not change format of given string.
        /// Use SearchQuery class to create valid search queries.
        /// </summary>
        public Unquoted(string value)
        {
            Guard.NotNullString(value, "value");

            this.value = value;
        }
    }
}
