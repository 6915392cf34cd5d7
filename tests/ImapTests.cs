/*
 * Drives the Imap client against a local ImapServer whose greeting, capabilities, queued replies
 * and message data each test sets before logging in. Every test logs in with UseBestLogin and then
 * checks either the server's command log, with tags cut off, or the values the client parses from
 * replies.
 */
using System;
using System.Collections.Generic;
using Limilabs.Client.IMAP;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The IMAP rules the wrapper's jobs rest on, against the scripted server on 127.0.0.1.
    /// </summary>
    public class ImapTests
    {
        /// <summary>
        /// The caller owns the returned client and disposes it along with the server.
        /// </summary>
        private static Imap Connect(ImapServer server)
        {
            var imap = new Imap();
            imap.Connect("127.0.0.1", server.Port);
            return imap;
        }

        [Fact]
        public void CapabilitiesDecideTheLoginAndGiveTheAppendLimit()
        {
            // With no capabilities in the greeting the client asks first and uses LOGIN. With only
            // AUTH=PLAIN it authenticates by PLAIN without asking. With AUTH=LOGIN as well it
            // prefers LOGIN. Each case asks for capabilities again after logging in.
            var cases = new[]
            {
                ("* OK ready", "IMAP4rev1", new[] { "CAPABILITY", "LOGIN \"user\" \"secret\"", "CAPABILITY" }),
                ("* OK [CAPABILITY IMAP4rev1 AUTH=PLAIN] ready", "", new[] { "AUTHENTICATE PLAIN AHVzZXIAc2VjcmV0", "CAPABILITY" }),
                ("* OK [CAPABILITY IMAP4rev1 AUTH=PLAIN AUTH=LOGIN] ready", "", new[] { "LOGIN \"user\" \"secret\"", "CAPABILITY" }),
            };
            foreach (var (greeting, capabilities, expected) in cases)
            {
                using (var server = new ImapServer { Greeting = greeting, Capabilities = capabilities })
                using (Imap imap = Connect(server))
                {
                    imap.UseBestLogin("user", "secret");

                    // Each log entry begins with its tag, so cutting at the first space leaves
                    // only the command.
                    Assert.Equal(expected, server.Commands.ConvertAll(c => c.Substring(c.IndexOf(' ') + 1)));
                }
            }
            // An APPENDLIMIT with a number gives that number, and a bare APPENDLIMIT gives null
            // rather than zero.
            Assert.Equal(35882577, new CapabilityList(new[] { "IMAP4rev1", "APPENDLIMIT=35882577" }).ImapCapabilitiesObject.AppendLimit);
            Assert.Null(new CapabilityList(new[] { "IMAP4rev1", "APPENDLIMIT" }).ImapCapabilitiesObject.AppendLimit);
        }

        [Fact]
        public void TaggedNoAndBadRepliesAreErrorsAndSearchFallsBack()
        {
            using (var server = new ImapServer { Subjects = { "NIL", "NIL" } })
            using (Imap imap = Connect(server))
            {
                // Each queued reply answers one command of that name, so only the first SELECT and
                // the first UID SEARCH fail.
                server.Replies["SELECT"] = new Queue<string>(new[] { "NO [NONEXISTENT] No such folder" });
                server.Replies["UID SEARCH"] = new Queue<string>(new[] { "BAD Error in IMAP command" });
                imap.UseBestLogin("user", "secret");

                Exception error = Assert.ThrowsAny<Exception>(() => imap.SelectInbox());
                Assert.Contains("No such folder", error.Message);

                Assert.Equal(2, imap.SelectInbox().Exists);
                Assert.Equal(new List<long> { 1, 2 }, imap.GetAll());
                // Two UID SEARCH commands show that GetAll retried after the BAD reply and still
                // returned both UIDs.
                Assert.Equal(2, server.Commands.FindAll(c => c.Contains(" UID SEARCH ")).Count);
                imap.Close();
                Assert.EndsWith("LOGOUT", server.Commands[server.Commands.Count - 1]);
            }
        }

        [Fact]
        public void FetchReadsLiteralsQuotedStringsAndEncodedWords()
        {
            using (var server = new ImapServer { From = "\"=?utf-8?Q?J=C3=BCrgen?=\" NIL \"juergen\" \"example.com\"" })
            using (Imap imap = Connect(server))
            {
                // The literal holds braces, quotes and a line break, so it must be read by its
                // byte count and not by scanning for delimiters.
                server.Subjects.Add(ImapServer.Literal("Grüße {1} aus \"Köln\"\r\nzweite Zeile"));
                server.Subjects.Add(ImapServer.Quoted("Say \"hi\" \\ =?iso-8859-1?Q?=E0_bient=F4t?="));
                server.Subjects.Add("NIL");
                imap.UseBestLogin("user", "secret");
                imap.SelectInbox();

                List<MessageInfo> infos = imap.GetMessageInfoByUID(new List<long> { 1, 2, 3 });

                // The quoted string needs its escaped quote and backslash undone before its
                // encoded word is decoded, and a NIL subject becomes null.
                Assert.Equal(new[] { "Grüße {1} aus \"Köln\"\r\nzweite Zeile", "Say \"hi\" \\ à bientôt", null },
                    infos.ConvertAll(x => x.Envelope.Subject));
                Assert.Equal(new long?[] { 1, 2, 3 }, infos.ConvertAll(x => x.UID));
                Assert.Equal("Jürgen", infos[2].Envelope.From[0].Name);
                Assert.Equal("juergen@example.com", infos[2].Envelope.From[0].Address);
            }
        }
    }
}
