/*
 * Turns the flags part of a fetched item into Flag objects and stores them on a MessageFlags.
 * Parse returns null when the part is absent but an empty list when it is present and empty, so
 * Fill reports false, and leaves the message untouched, only in the first case.
 */
using System.Collections.Generic;

namespace Limilabs.Client.IMAP
{
    class FlagsParser
    {
        public List<Flag> Parse(TokenPart root)
        {
            var structure = root.GetPart(Strings.Get(@""));
            if (structure == null) return null;

            List<Flag> flags = new List<Flag>();

            foreach (TokenPart flag in structure.GetParts())
            {
                flags.Add(new Flag(flag.GetString()));
            }

            return flags;
        }

		public bool Fill(MessageFlags message, TokenPart information)
        {
            List<Flag> flags = Parse(information);
            if (flags == null) return false;

            message.Flags = flags;

            return true;
        }

    }
}
