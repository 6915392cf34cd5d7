using System.Collections.Generic;

namespace Limilabs.Client.IMAP
{
    class FlagsParser
    {
        public List<Flag> Parse(ParsedItem root)
        {
            var structure = root.GetChild(Strings.Get(@""));
            if (structure == null) return null;

            List<Flag> flags = new List<Flag>();

            foreach (ParsedItem flag in structure.Children)
            {
                flags.Add(Flag.Parse(flag.Value));
            }

            return flags;
        }

		public bool Fill(MessageFlags message, ParsedItem information)
        {
            List<Flag> flags = Parse(information);
            if (flags == null) return false;

            message.Flags = flags;

            return true;
        }

    }
}
