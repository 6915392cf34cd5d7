namespace Limilabs.Client.IMAP
{

	/// <summary>
	/// Holds the meta information about an individual message 
	/// </summary>
	public class MessageInfo
	{
	    private BodyStructure bodyStructure;
	    private Envelope envelope;
	    private MessageFlags flags;
        private GmailMessageLabels gmailLabels;

        /// <summary>
        /// Envelope must not be null, because UID and MessageNumber read through it and throw
        /// otherwise.
        /// </summary>
        internal MessageInfo(Envelope envelope, BodyStructure bs, MessageFlags flags, GmailMessageLabels gmailLabels)
		{
			Envelope = envelope;
			BodyStructure = bs;
			Flags = flags;
            GmailLabels = gmailLabels;
		}

		/// <summary>
		/// Gets the unique message id
		/// </summary>
		public long? UID
		{
			get { return Envelope.UID; }
		}

		/// <summary>
		/// Gets the number of the current message in the mailbox
		/// </summary>
        public long MessageNumber
		{
            get { return Envelope.MessageNumber; }
		}

		/// <summary>
		/// Object containing <see cref="Jalmetix.Client.IMAP.BodyStructure"/> data
		/// </summary>
	    public BodyStructure BodyStructure
	    {
	        get { return bodyStructure; }
	        private set { bodyStructure = value; }
	    }

		/// <summary>
		/// Object containing <see cref="Jalmetix.Client.IMAP.Envelope"/> data
		/// </summary>
	    public Envelope Envelope
	    {
	        get { return envelope; }
	        private set { envelope = value; }
	    }

		/// <summary>
		/// Object containing <see cref="Jalmetix.Client.IMAP.MessageFlags"/> data
		/// </summary>
	    public MessageFlags Flags
	    {
	        get { return flags; }
	        private set { flags = value; }
	    }

		/// <summary>
		/// This is the only public setter; the other parts are fixed at construction.
		/// </summary>
		public GmailMessageLabels GmailLabels
		{
			get { return gmailLabels; }
            set { gmailLabels = value; }
		}
	}
}
