using System.Collections.Generic;
using System.IO;
using System.Text;
using Limilabs.Mail.Logging;

namespace Limilabs.Client.IMAP
{
	/// <summary>
	/// One reply to a tagged command. Untagged data lines go to Lines, and the final tagged or '+'
	/// line goes to StatusLine.
	/// </summary>
	public class ImapResponse
	{
	    private string tag;
	    private ImapResponseStatus status;
	    private readonly TextReader reader;
	    private string message;
	    private List<string> lines;
	    private string statusLine;
			
		internal ImapResponse(string tag)
		{
			Tag = tag;
			Lines = new List<string>();
		}

		/// <summary>
		/// The reply to the command tagged <paramref name="tag"/>, read from
		/// <paramref name="reader"/> by ReadUntilFinalResponse.
		/// </summary>
		internal ImapResponse(TextReader reader, string tag) : this(tag)
		{
			this.reader = reader;
		}

		public string Tag
		{
		    get { return tag; }
            private set { tag = value; }
		}

		public ImapResponseStatus Status
		{
		    get { return status; }
            private set { status = value; }
		}

		/// <summary>
		/// Encoding of the server's text (the client's configured encoding).
		/// </summary>
		public Encoding Encoding { get; set; }

		/// <summary>
		/// Set for the reply to LOGOUT: a server that says BYE and closes the connection without
		/// the tagged OK has still logged the client out.
		/// </summary>
		internal bool IsImplicitLogout { get; set; }

		/// <summary>
		/// Whether the server takes and sends UTF-8 (UTF8=ACCEPT enabled) instead of modified
		/// UTF-7 names.
		/// </summary>
		internal bool Utf8Enabled { get; set; }

		/// <summary>
		/// The data lines as bytes in the reply's encoding.
		/// </summary>
		internal List<ResponseLine> DataLines
		{
			get { return Lines.ConvertAll(x => new ResponseLine(Encoding.GetBytes(x), Encoding)); }
		}

		public string Message
		{
		    get { return message; }
            private set { message = value; }
		}

		public List<string> Lines
		{
		    get { return lines; }
		    private set { lines = value; }
		}

		public string StatusLine
		{
		    get { return statusLine; }
		    private set { statusLine = value; }
		}

        /// <summary>
        /// Reads until a line starts with Tag plus " OK", " NO" or " BAD". A '+' continuation ends
        /// the reply only if it is the very first line; a later '+' line is stored as data.
        /// </summary>
        internal void Parse(System.IO.TextReader reader)
        {
            PesimisticTextReader access = new PesimisticTextReader(reader);

            bool first = true;

            string line;

            // Go through all lines
            while (true)
            {
                // Read line
                line = access.ReadLine();
                
                // If line starts with TAG that is result
                if (line.StartsWith(Tag + " OK") || line.StartsWith(Tag + " NO") || line.StartsWith(Tag + " BAD") ||
                    // Use the first line starting with '+' as result - otherwise we will freeze ;-)
                    first && line.StartsWith("+"))
                    break;

                OnLineRead(line);

                first = false;
            }

            // Set result line
            OnStatusLineRead(line);

            // Full data tracing
            FullDataTraceWriter.Write();
        }

        /// <summary>
        /// Virtual so subclasses can handle each data line as it arrives. An override that skips
        /// this call leaves the line out of Lines and ToString.
        /// </summary>
        internal virtual void OnLineRead(string line)
	    {
             Lines.Add(line);
        }

        internal void OnStatusLineRead(string line)
	    {
            StatusLine = line;

            // "+ Ready" gives SendMoreData with message "Ready"; a bare "+" gives an empty
            // message.
            if (StatusLine.StartsWith("+"))
            {
                // Parse status line
                string[] statusLineData = line.Split(new char[] { ' ' }, 2);

                Status = ImapResponseStatus.SendMoreData;
                Message = statusLineData.Length == 2 ? statusLineData[1] : string.Empty;

                return;
            }

            // Parse status line
            string[] responseLineRaw = line.Split(new char[] { ' ' }, 3);

            // The status word is the second field. "A1 NO Mailbox missing" gives Negative with
            // message "Mailbox missing"; with no third field the message is empty.
            Status = MapResponseString(responseLineRaw[1]);
            Message = responseLineRaw.Length == 3 ? responseLineRaw[2] : string.Empty;
        }

        /// <summary>
        /// Sends what the writer holds (the command), then reads the reply to its final line.
        /// </summary>
        internal void ReadUntilFinalResponse(TextWriter writer)
        {
            writer.Flush();
            try
            {
                Parse(reader);
            }
            catch (ServerException) when (IsImplicitLogout && Lines.Exists(x => x.StartsWith("* BYE")))
            {
                OnStatusLineRead(Tag + " OK " + Lines.Find(x => x.StartsWith("* BYE")).Substring(6));
            }
        }

        /// <summary>
        /// Throws unless the server said OK.
        /// </summary>
        internal void ThrowIfResponseIsNotPositive()
        {
            if (Status != ImapResponseStatus.Positive)
                throw Fail();
        }

        /// <summary>
        /// Throws when the server said NO or BAD.
        /// </summary>
        internal void ThrowIfResponseIsNegative()
        {
            if (Status == ImapResponseStatus.Negative || Status == ImapResponseStatus.Error)
                throw Fail();
        }

        /// <summary>
        /// The error that tells the caller what the server said.
        /// </summary>
        internal ImapResponseException Fail()
        {
            return new ImapResponseException(this);
        }

	    internal static ImapResponseStatus MapResponseString(string responseString)
		{
			if (responseString == "+")
				return ImapResponseStatus.SendMoreData;
			
			if (responseString == "OK")
				return ImapResponseStatus.Positive;

			if (responseString == "NO")
				return ImapResponseStatus.Negative;

			// Anything else, BAD included, maps to Error.
			return ImapResponseStatus.Error;
		}

		public override string ToString()
		{
		    System.Text.StringBuilder result = new System.Text.StringBuilder();
			
			Lines.ForEach(line => result.AppendLine(line));
			result.AppendLine(StatusLine);

			return result.ToString();
		}
	}
}
