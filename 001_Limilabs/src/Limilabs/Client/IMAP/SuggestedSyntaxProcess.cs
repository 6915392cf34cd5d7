/*
 * Writes a fixed list of command parts into an ImapCommand between two decoded fixed strings, with
 * one space between neighbouring parts.
 */
using System.Collections.Generic;

namespace Limilabs.Client.IMAP
{
    internal class SuggestedSyntaxProcess
    {
        private readonly List<string> _enhancedCommand;

        public SuggestedSyntaxProcess(List<string> enhancedCommand)
        {
            // Keeps the caller's list itself rather than a copy, so later changes to that list
            // show up in Execute.
            this._enhancedCommand = enhancedCommand;
        }

        public SuggestedSyntaxProcess(string enhancedCommand)
        {
            this._enhancedCommand = new List<string>() { enhancedCommand };
        }

        public void Execute(ImapCommand cmd)
        {
            cmd.Build(EncodedStrings.Decode(""));
            // With parts A and B this writes prefix, A, space, B, suffix; an empty list writes
            // only the two fixed strings.
            for (var i = 0; i < this._enhancedCommand.Count; i++)
            {
                cmd.BuildAsIs(this._enhancedCommand[i]);
                if (i < this._enhancedCommand.Count - 1)
                {
                    cmd.BuildSpace();
                }
            }
            cmd.Build(EncodedStrings.Decode("iNAGYmi5GG5/4Ew7KJHkVQ=="));
        }
    }
}
