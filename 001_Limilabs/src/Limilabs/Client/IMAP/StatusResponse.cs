/*
 * Reads a mailbox status from the last status data line of a response. The second parsed item
 * holds the named values, and each is parsed as a long. Missing counters become -1, while
 * HighestModSeq stays null when it is absent.
 */
using System.Collections.Generic;

namespace Limilabs.Client.IMAP
{
    class StatusResponse : UntaggedResponse
    {
        public StatusResponse(ImapResponse response) : base(response)
        {
        }

		public Status GetStatus()
		{
			ItemParser structure = new ItemParser(base.GetLastData(ResponseKeyword.Create(Strings.Get(@"QrGxozYi/1h2rmiBTGPyQA=="))));
			List<ParsedItem> rootStructures = structure.Parse();

			Status status = new Status();

			// With no parsed items, the Status keeps the values its constructor gave it.
			if (rootStructures.Count == 0) return status;

			ParsedItem root = rootStructures[1];
			status.MessageCount = OrMinusOne(GetNumber(root, Strings.Get("")));
			status.Unseen = OrMinusOne(GetNumber(root, Strings.Get(@"FBGQute7XCPJQoCL9uj2kg==")));
			status.Recent = OrMinusOne(GetNumber(root, Strings.Get("")));
			status.UIDNext = OrMinusOne(GetNumber(root, Strings.Get("")));
			status.UIDValidity = OrMinusOne(GetNumber(root, Strings.Get(@"b7kO5ipZ23gJuhDuHgoyiQ==")));
			status.HighestModSeq = GetNumber(root, Strings.Get(""));
            return status;

		}

		static long OrMinusOne(long? val)
		{
			if (val.HasValue) return val.Value;
			return -1;
		}

		/// <summary>
		/// Returns null for a missing or empty value. Any other text goes to long.Parse with the
		/// invariant culture, which throws when the text is not a number.
		/// </summary>
		static long? GetNumber(ParsedItem root, string type)
		{
			string value = root.GetValue(type);

			if (string.IsNullOrEmpty(value))
				return null;

			return long.Parse(value, System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
		}
    }
}
