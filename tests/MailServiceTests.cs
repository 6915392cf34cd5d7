/*
 * Exercises the COM-facing wrapper end to end. Each mail test starts the scripted IMAP server with
 * tls set and creates a service through MailServiceFactory from a host and credentials. It then
 * calls GetSubjects and checks both the returned text and the commands the server recorded. The
 * last two tests need no server: they check the licence path and the process-wide key-store
 * switch.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using MailComWrapper;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The wrapper's jobs through MailServiceFactory, as a COM client calls it. MailService connects
    /// to port 993 with the library's default certificate check: the scripted server listens on
    /// localhost:993 with Data/imap.pfx, whose certificate .ci/run makes the machine and Mono trust.
    /// </summary>
    public class MailServiceTests
    {
        [Fact]
        public void GetSubjectsListsTheFirstTenInServerOrderDecodedOneALine()
        {
            using (var server = new ImapServer(tls: true))
            {
                server.Subjects.Add(ImapServer.Quoted("=?utf-8?B?R3LDvMOfZSBhdXMgS8O2bG4=?="));
                server.Subjects.Add(ImapServer.Quoted("=?iso-8859-1?Q?Caf=E9_au_lait?="));
                // Subjects 3 to 12 make twelve messages in all, two more than the wrapper is
                // expected to fetch.
                for (int i = 3; i <= 12; i++)
                    server.Subjects.Add(ImapServer.Quoted("Subject " + i));

                string subjects = new MailServiceFactory().Create("localhost", "user", "secret").GetSubjects();

                // Enumerable.Range(3, 8) yields 3 through 10, so the expected list is the two
                // encoded-word subjects in decoded form followed by eight plain ones. That makes
                // ten lines, each ending with Environment.NewLine, and subjects 11 and 12 must be
                // absent.
                string[] expected = new[] { "Grüße aus Köln", "Café au lait" }.Concat(Enumerable.Range(3, 8).Select(i => "Subject " + i)).ToArray();
                Assert.Equal(string.Concat(expected.Select(x => x + Environment.NewLine)), subjects);
                Assert.Contains(server.Commands, c => c.EndsWith("UID FETCH 1:10 (UID FLAGS ENVELOPE BODYSTRUCTURE INTERNALDATE RFC822.SIZE)"));
            }
        }

        [Fact]
        public void GetSubjectsOfAnEmptyInboxIsEmpty()
        {
            using (var server = new ImapServer(tls: true))
            {
                Assert.Equal("", new MailServiceFactory().Create("localhost", "user", "secret").GetSubjects());
                // An empty mailbox must produce no FETCH command at all, not merely an empty
                // result.
                Assert.DoesNotContain(server.Commands, c => c.Contains("FETCH"));
            }
        }

        [Fact]
        public void GetSubjectsWithAWrongPasswordThrows()
        {
            using (new ImapServer(tls: true))
            {
                IMailService service = new MailServiceFactory().Create("localhost", "user", "wrong");

                // ThrowsAny accepts any exception type, so only the message text ties the failure
                // to the rejected login.
                Exception error = Assert.ThrowsAny<Exception>(() => service.GetSubjects());
                Assert.Contains("Authentication failed", error.Message);
            }
        }

        [Fact]
        public void GetLicenseFolderIsWhereTheLibraryLooksForItsLicenceFile()
        {
            Assert.Equal(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MailLicense.xml"), new MailServiceFactory().GetLicenseFolder());
        }

        [Fact]
        public void UseMachineKeyStoreSetsTheProcessWideFlag()
        {
            // The flag is process-wide, so its prior value is restored in finally to leave other
            // tests in the same process unaffected.
            bool before = RSACryptoServiceProvider.UseMachineKeyStore;
            try
            {
                var factory = new MailServiceFactory();
                factory.UseMachineKeyStore(true);
                Assert.True(RSACryptoServiceProvider.UseMachineKeyStore);
                factory.UseMachineKeyStore(false);
                Assert.False(RSACryptoServiceProvider.UseMachineKeyStore);
            }
            finally
            {
                RSACryptoServiceProvider.UseMachineKeyStore = before;
            }
        }
    }
}
