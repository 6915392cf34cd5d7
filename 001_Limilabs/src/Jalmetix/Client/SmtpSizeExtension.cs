namespace Limilabs.Client.SMTP
{
    /// <summary>
    /// Allows for differentiation of parametrized SIZE extension of ESMTP. The size value 
    /// indicates the maximum size of message the server will accept
    /// </summary>
    public class SmtpSizeExtension : SmtpExtension
    {
        #region constructors

        internal SmtpSizeExtension()
            : base("SIZE")
        {
        }

        #endregion

        #region public properties

        private int? _value;

        public int? Value
        {
            get { return _value; }
            private set { _value = value; }
        }

        #endregion

        #region internal methods

        /// <summary>
        /// A SIZE value that is not a whole number makes int.Parse throw; a missing value leaves
        /// Value null.
        /// </summary>
        internal override void Parse(string value)
        {
            if (value != null)
                Value = int.Parse(value);
        }

        #endregion
    }
}
