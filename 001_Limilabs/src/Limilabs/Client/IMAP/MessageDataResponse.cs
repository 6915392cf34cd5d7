/*
 * Extracts message data from a fetch response. Each public method builds a FetchRequest with its
 * own arguments and passes it to Parse. Parse makes one MessageData per fetched item and keeps
 * only those that parse successfully against that request. The byte-array methods then take the
 * EML data of the first kept item through FirstEml.
 */
namespace Limilabs.Client.IMAP
{
    class MessageDataResponse : FetchResponse
	{
		public MessageDataResponse(ImapResponse response) : base(response)
		{
		}

		public byte[] GetEml()
		{
			return FirstEml(GetMessageData());
		}

		public System.Collections.Generic.List<MessageData> GetMessageData()
		{
            return Parse(new FetchRequest(Strings.Get(@""))
		      {
				  Arguments = Strings.Get("5no0VuSZSIZAJQda7rkR5w==")

			  });
		}

		public System.Collections.Generic.List<MessageData> GetMessageData(string query)
		{
            return Parse(new FetchRequest(Strings.Get(@""))
		      {
                  Arguments = string.Format(Strings.Get(""), query)

			  });
		}

		/// <summary>
		/// The part is chosen by formatting mimeStructure.ID into the request arguments.
		/// </summary>
		public byte[] GetPart(MimeStructure mimeStructure)
		{
            return FirstEml(Parse(new FetchRequest(Strings.Get(@""))
		    {
				 Arguments = string.Format(Strings.Get(@"sLtyeAMog+bDtiiUxjvQYQ=="), mimeStructure.ID)

			}));
		}

		public byte[] GetFirstData()
		{
            // Unlike the other requests, this one sets no Arguments.
            return FirstEml(Parse(new FetchRequest(Strings.Get(@""))));
		}

		public System.Collections.Generic.List<MessageData> FetchWithArguments(string arguments)
		{
            return Parse(new FetchRequest(Strings.Get(@""))
		    {
				 Arguments = arguments

			});
		}

		public System.Collections.Generic.List<MessageData> FetchWithArgumentsAlt(string arguments)
		{
            return Parse(new FetchRequest(Strings.Get(@""))
		    {
				Arguments = arguments

			});
		}

		internal System.Collections.Generic.List<MessageData> Parse(FetchRequest request)
		{
			var messages = new System.Collections.Generic.List<MessageData>();

			foreach (FetchItemInfo info in base.GetItems())
			{
				var message = new MessageData(info.MessageNumber);
				if (message.Parse(info.Data, request))
				{
					messages.Add(message);
				}
			}

			return messages;
		}

		/// <summary>
		/// Returns null for an empty list, and any items after the first are ignored.
		/// </summary>
		static byte[] FirstEml(System.Collections.Generic.List<MessageData> data)
		{
			if (data.Count == 0) return null;

			return data[0].EmlData;
		}
    }
}
