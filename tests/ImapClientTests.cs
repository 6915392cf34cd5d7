using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Limilabs.Client.IMAP;
using Limilabs.Mail;
using Limilabs.Mail.Headers;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The IMAP client's jobs (folders, fetch, upload, flags, copy/move/delete, search, IDLE)
    /// against the scripted server on 127.0.0.1.
    /// </summary>
    public class ImapClientTests
    {
        /// <summary>
        /// GetAwaiter().GetResult() rethrows the task's own exception instead of an
        /// AggregateException, which lets Assert.Throws and the message check see
        /// ImapResponseException and the client's text directly.
        /// </summary>
        private static T R<T>(Task<T> task) => task.GetAwaiter().GetResult();

        private static void R(Task task) => task.GetAwaiter().GetResult();

        /// <summary>
        /// Clearing Commands after UseBestLogin drops the connect and login exchange, so every
        /// test's expected list begins with its own first command.
        /// </summary>
        private static Imap Login(ImapServer server)
        {
            var imap = new Imap();
            imap.Connect("127.0.0.1", server.Port);
            imap.UseBestLogin("user", "secret");
            server.Commands.Clear();
            return imap;
        }

        /// <summary>
        /// Cuts each logged line at its first space, removing the tag, so "a5 LIST ..." compares as
        /// "LIST ...".
        /// </summary>
        private static List<string> Sent(ImapServer server) => server.Commands.ConvertAll(c => c.Substring(c.IndexOf(' ') + 1));

        /// <summary>
        /// A message with a subject, a named sender, a text body and one CSV attachment; tests that
        /// upload or fetch it check these fields after a round trip through EML.
        /// </summary>
        private static IMail Mail()
        {
            var builder = new MailBuilder { Subject = "Quarterly report", Text = "See the figures." };
            builder.From.Add(new MailBox("ann@example.com", "Ann"));
            builder.AddAttachment(Encoding.ASCII.GetBytes("1,2,3")).FileName = "figures.csv";
            return builder.Create();
        }

        [Fact]
        public void FoldersAreCreatedRenamedSubscribedListedAndDeletedInOneSession()
        {
            using (var server = new ImapServer())
            using (Imap imap = Login(server))
            {
                // Two LIST lines with separator "." give one root, Work, whose child is Work.Old;
                // the tree and subscription asserts depend on this.
                server.Data["LIST"] = "* LIST (\\HasChildren) \".\" Work\r\n* LIST (\\HasNoChildren) \".\" Work.Old";
                server.Data["LSUB"] = "* LSUB () \".\" Work.Old";
                server.Data["STATUS"] = "* STATUS Work (MESSAGES 3 UIDNEXT 9 UNSEEN 1)";
                foreach (string verb in new[] { "CREATE", "RENAME", "SUBSCRIBE", "DELETE" })
                    server.Data[verb] = "";

                R(imap.CreateFolderAsync("Work.New"));
                R(imap.RenameFolderAsync("Work.New", "Work.Old"));
                R(imap.SubscribeFolderAsync("Work.Old"));
                List<FolderInfo> subscribed = R(imap.GetSubscribedFoldersAsync());
                List<FolderInfo> tree = R(imap.GetFoldersTreeAsync(SubFolders.All));
                R(imap.GetFoldersAsync("Work"));
                Status status = R(imap.StatusAsync("Work"));
                R(imap.DeleteFolderAsync("Work.Old"));
                // The client first lists all folders, and "Missing" is not among them, so it
                // throws before sending any DELETE; the expected log below has only a LIST "" "*"
                // there.
                Assert.Equal("Folder 'Missing' does not exist.", Assert.ThrowsAny<Exception>(() => R(imap.DeleteFolderRecursivelyAsync("Missing"))).Message);
                R(imap.CloseAsync());

                // GetFoldersAsync("Work") appends the separator to the reference, giving LIST
                // Work. "*", and StatusAsync always asks for all five items even though the reply
                // carries three.
                Assert.Equal(new[] { "LIST \"\" \"\"", "CREATE Work.New", "RENAME Work.New Work.Old", "SUBSCRIBE Work.Old",
                    "LSUB \"\" \"*\"", "LIST \"\" \"*\"", "LIST Work. \"*\"", "STATUS Work (MESSAGES RECENT UIDNEXT UIDVALIDITY UNSEEN)",
                    "DELETE Work.Old", "LIST \"\" \"*\"", "LOGOUT" }, Sent(server));
                Assert.Equal(new[] { "Work.Old" }, subscribed.ConvertAll(x => x.Name));
                Assert.Equal("Work", Assert.Single(tree).Name);
                Assert.Equal(new[] { "Work.Old" }, tree[0].SubFolders.ConvertAll(x => x.Name));
                // MESSAGES 3, UIDNEXT 9 and UNSEEN 1 from the STATUS reply map to MessageCount,
                // UIDNext and Unseen in that order.
                Assert.Equal(new long[] { 3, 9, 1 }, new[] { status.MessageCount, status.UIDNext, status.Unseen });
            }
        }

        [Fact]
        public void FolderListReadsSeparatorsQuotedNamesAndAttributes()
        {
            using (var server = new ImapServer())
            using (Imap imap = Login(server))
            {
                // The replies cover escaped quotes inside a quoted name, a NIL separator, a name
                // sent as a {4} literal and an atom name, so each parsing path of LIST is used.
                server.Data["LIST"] = "* LIST (\\HasChildren) \"/\" \"Mail \\\"Box\\\"\"\r\n"
                    + "* LIST (\\HasNoChildren \\Sent) \"/\" \"Mail \\\"Box\\\"/Sent Items\"\r\n"
                    + "* LIST (\\Noselect) NIL {4}\r\nFlat\r\n"
                    + "* LIST () \"/\" INBOX";

                List<FolderInfo> folders = R(imap.GetFoldersAsync());

                Assert.Equal(new[] { "Mail \"Box\"", "Mail \"Box\"/Sent Items", "Flat", "INBOX" }, folders.ConvertAll(x => x.Name));
                // A NIL separator becomes null rather than a default character.
                Assert.Equal(new char?[] { '/', '/', null, '/' }, folders.ConvertAll(x => x.SeparatorCharacter));
                // The second name splits on "/" into its parent, so its Parent is the very
                // FolderInfo of the first line, not a copy.
                Assert.Same(folders[0], folders[1].Parent);
                // Only \Noselect makes CanSelect false; \HasChildren and an empty attribute list
                // leave it true.
                Assert.Equal(new[] { true, true, false, true }, folders.ConvertAll(x => x.CanSelect));
                var common = new CommonFolders(folders);
                // CommonFolders finds Sent by the \Sent attribute and Inbox by the name INBOX.
                Assert.Same(folders[1], common.Sent);
                Assert.Same(folders[3], common.Inbox);
            }
        }

        [Fact]
        public void MessageIsFetchedWholeByUidAndParsed()
        {
            string eml = Mail().RenderEml();
            using (var server = new ImapServer { Subjects = { "NIL" } })
            using (Imap imap = Login(server))
            {
                // The literal length is the UTF-8 byte count, not the character count, since IMAP
                // literals count octets.
                server.Data["UID FETCH"] = "* 1 FETCH (UID 7 BODY[] {" + Encoding.UTF8.GetByteCount(eml) + "}\r\n" + eml + ")";
                imap.SelectInbox();

                IMail mail = new MailBuilder().CreateFromEml(Encoding.UTF8.GetString(R(imap.GetMessageByUIDAsync(7))));

                Assert.Equal("UID FETCH 7 (UID BODY[])", Sent(server).Last());
                Assert.Equal("Quarterly report", mail.Subject);
                Assert.Equal("Ann", mail.From[0].Name);
                Assert.Equal("1,2,3", Encoding.ASCII.GetString(Assert.Single(mail.Attachments).Data));
            }
        }

        /// <summary>
        /// A ten-field ENVELOPE with only the subject set, enough for a message-info reply to
        /// parse.
        /// </summary>
        private const string Envelope = "ENVELOPE (NIL \"Parts\" NIL NIL NIL NIL NIL NIL NIL NIL)";

        [Fact]
        public void MessagePartsComeFromBodyStructureAndAreFetchedByPartNumber()
        {
            byte[] file = Enumerable.Range(0, 100).Select(i => (byte)(i * 7)).ToArray();
            // 86 characters: a full 76-character line, its CRLF and 8 more. They decode to 57 + 6
            // = 63 bytes, more than the 60 the test asks for.
            string sent = Convert.ToBase64String(file, Base64FormattingOptions.InsertLineBreaks).Substring(0, 86);
            using (var server = new ImapServer { Subjects = { "NIL" } })
            using (Imap imap = Login(server))
            {
                // Nesting is mixed, then related, then alternative, so the leaves get IDs 1.1.1,
                // 1.1.2, 1.2 and 2. The attachment names x.bin in its type parameters and
                // report.bin in its disposition.
                server.Data["UID FETCH"] = "* 1 FETCH (UID 7 " + Envelope + " BODYSTRUCTURE ((((\"text\" \"plain\" (\"charset\" \"ISO-8859-1\") NIL NIL \"quoted-printable\" 28 1 NIL NIL NIL NIL)"
                    + "(\"text\" \"html\" (\"charset\" \"utf-8\") NIL NIL \"quoted-printable\" 51 1 NIL NIL NIL NIL) \"alternative\" (\"boundary\" \"alt\") NIL NIL NIL)"
                    + "(\"image\" \"png\" (\"name\" \"logo.png\") \"<logo@example>\" NIL \"base64\" 686 NIL (\"inline\" NIL) NIL NIL) \"related\" (\"boundary\" \"rel\") NIL NIL NIL)"
                    + "(\"application\" \"octet-stream\" (\"name\" \"x.bin\") NIL NIL \"base64\" 4106 NIL (\"attachment\" (\"filename\" \"report.bin\")) NIL NIL) \"mixed\" (\"boundary\" \"mix\") NIL NIL NIL))";
                imap.SelectInbox();

                BodyStructure structure = R(imap.GetMessageInfoByUIDAsync(7)).BodyStructure;
                List<MimeStructure> leaves = structure.Leaves;
                // "=E9" decodes through the part's ISO-8859-1 charset to é, and the trailing
                // "=\r\n" is a soft line break that disappears.
                server.Data["UID FETCH"] = "* 1 FETCH (UID 7 BODY[1.1.1] " + ImapServer.Literal("Caf=E9 au lait.=\r\n") + ")";
                string text = R(imap.GetTextByUIDAsync((MimeTextStructure)leaves[0]));
                server.Data["UID FETCH"] = "* 1 FETCH (UID 7 BODY[2]<0> " + ImapServer.Literal(sent) + ")";
                // The client asks for octets 0 to 86 with BODY.PEEK and trims the 63 decoded bytes
                // to the 60 requested, which the assert on file.Take(60) checks.
                byte[] first = R(imap.PeekDataByUIDAsync(leaves[3], 60));
                // GetHeadersByNumberAsync sends a plain FETCH by sequence number, so its reply
                // sits under the "FETCH" key, not "UID FETCH".
                server.Data["FETCH"] = "* 1 FETCH (UID 7 BODY[1.2.MIME] " + ImapServer.Literal("Content-Type: image/png\r\n\r\n") + ")";
                byte[] headers = R(imap.GetHeadersByNumberAsync(leaves[2]));

                Assert.Equal(ContentType.MultipartMixed, structure.Root.ContentType);
                Assert.Equal(new[] { "1.1.1", "1.1.2", "1.2", "2" }, leaves.ConvertAll(x => x.ID));
                Assert.Equal(new[] { "text/plain", "text/html", "image/png", "application/octet-stream" }, leaves.ConvertAll(x => x.ContentType.ToString()));
                Assert.Equal(new[] { "iso-8859-1", "utf-8" }, leaves.Take(2).Select(x => x.Encoding.WebName));
                Assert.Equal(new[] { MimeEncoding.QuotedPrintable, MimeEncoding.QuotedPrintable, MimeEncoding.Base64, MimeEncoding.Base64 }, leaves.ConvertAll(x => x.ContentTransferEncoding));
                Assert.Equal(new long[] { 28, 51, 686, 4106 }, leaves.ConvertAll(x => x.Size));
                // report.bin wins over the name parameter x.bin, so the disposition's filename
                // takes precedence. logo.png comes from the name parameter because its inline
                // disposition has no filename.
                Assert.Equal(new[] { null, null, "logo.png", "report.bin" }, leaves.ConvertAll(x => x.FileName));
                Assert.All(leaves, x => Assert.Equal(new long?[] { 7, 1 }, new long?[] { x.UID, x.MessageNumber }));
                Assert.Equal("Caf\u00e9 au lait.", text);
                Assert.Equal(file.Take(60), first);
                Assert.Equal("Content-Type: image/png\r\n\r\n", Encoding.ASCII.GetString(headers));
                // Skip(2) drops the first two commands after login. GetText uses BODY[...], which
                // marks the message as seen, while PeekData uses BODY.PEEK[...].
                Assert.Equal(new[] { "UID FETCH 7 (UID BODY[1.1.1])", "UID FETCH 7 (UID BODY.PEEK[2]<0.86>)", "FETCH 1 (UID BODY[1.2.MIME])" }, Sent(server).Skip(2));
            }
        }

        [Fact]
        public void LeafFieldsAreReadByTheirKindAndASinglePartIsPartOne()
        {
            using (var server = new ImapServer { Subjects = { "NIL", "NIL", "NIL" } })
            using (Imap imap = Login(server))
            {
                // The text part carries a line count and the message/rfc822 part an envelope, a
                // body and a line count, while the PDF has none of them. Sizes must still land on
                // 5, 141 and 8, so each field list has to be read by the part's type.
                server.Data["UID FETCH"] = "* 2 FETCH (UID 2 " + Envelope + " BODYSTRUCTURE (\"text\" \"plain\" (\"charset\" \"utf-8\") NIL NIL \"8bit\" 10 1 NIL NIL NIL NIL))\r\n"
                    + "* 3 FETCH (UID 3 " + Envelope + " BODYSTRUCTURE ((\"text\" \"csv\" (\"charset\" \"utf-8\") NIL NIL \"7bit\" 5 0 NIL (\"attachment\" (\"filename\" \"figures.csv\")) NIL NIL)"
                    + "(\"message\" \"rfc822\" NIL NIL NIL \"7bit\" 141 (NIL \"Old\" NIL NIL NIL NIL NIL NIL NIL NIL) ((\"text\" \"plain\" NIL NIL NIL \"7bit\" 3 0 NIL NIL NIL NIL) \"alternative\" NIL NIL NIL NIL) 9 NIL (\"attachment\" (\"filename\" \"old.eml\")) NIL NIL)"
                    + "(\"application\" \"pdf\" (\"name\" \"plan.pdf\") NIL NIL \"base64\" 8 NIL NIL NIL NIL) \"mixed\"))";
                imap.SelectInbox();

                List<MessageInfo> infos = R(imap.GetMessageInfoByUIDAsync(new List<long> { 2, 3 }));

                // A body that isn't multipart has one leaf that is also the root, numbered "1".
                MimeStructure single = Assert.Single(infos[0].BodyStructure.Leaves);
                Assert.Same(single, infos[0].BodyStructure.Root);
                Assert.Equal("1", single.ID);
                Assert.IsType<MimeTextStructure>(single);
                List<MimeStructure> leaves = infos[1].BodyStructure.Leaves;
                // The message/rfc822 part is one leaf, ID 2; its inner alternative body is not
                // split into further leaves.
                Assert.Equal(new[] { "1", "2", "3" }, leaves.ConvertAll(x => x.ID));
                Assert.Equal(new[] { "text/csv", "message/rfc822", "application/pdf" }, leaves.ConvertAll(x => x.ContentType.ToString()));
                Assert.Equal(new[] { "figures.csv", "old.eml", "plan.pdf" }, leaves.ConvertAll(x => x.FileName));
                // 141 is the part's size field; the 9 after its inner body is its line count and
                // must not be read as the size.
                Assert.Equal(new long[] { 5, 141, 8 }, leaves.ConvertAll(x => x.Size));
            }
        }

        [Fact]
        public void PartOfAMessageNoLongerThereIsThrownAsTheServersReply()
        {
            using (var server = new ImapServer { Subjects = { "NIL" } })
            using (Imap imap = Login(server))
            {
                server.Data["UID FETCH"] = "* 1 FETCH (UID 1 " + Envelope + " BODYSTRUCTURE (\"text\" \"plain\" NIL NIL NIL \"7bit\" 3 1 NIL NIL NIL NIL))";
                imap.SelectInbox();
                var part = (MimeTextStructure)R(imap.GetMessageInfoByUIDAsync(1)).BodyStructure.Leaves[0];
                // BODY[1] NIL together with an EXPUNGE of the same message is the reply for a part
                // that is gone, and the client throws on it.
                server.Data["UID FETCH"] = "* 1 FETCH (UID 1 BODY[1] NIL)\r\n* 1 EXPUNGE";

                Assert.Throws<ImapResponseException>(() => R(imap.PeekTextByUIDAsync(part)));
            }
        }

        [Fact]
        public void UploadedMessageIsSentWholeAsAppendLiteral()
        {
            IMail mail = Mail();
            using (var server = new ImapServer())
            using (Imap imap = Login(server))
            {
                server.Data["LIST"] = "";

                R(imap.UploadMessageAsync("Sent", mail));

                Assert.StartsWith("APPEND Sent (", Sent(server).Last());
                // The APPEND line ends with a literal whose length is the UTF-8 byte count of the
                // rendered EML; the message itself follows as the literal, which the server stores
                // in Appended.
                Assert.EndsWith("{" + Encoding.UTF8.GetByteCount(mail.RenderEml()) + "}", Sent(server).Last());
                IMail uploaded = new MailBuilder().CreateFromEml(Assert.Single(server.Appended));
                Assert.Equal("Quarterly report", uploaded.Subject);
                Assert.Equal("figures.csv", Assert.Single(uploaded.Attachments).FileName);
            }
        }

        [Fact]
        public void FlagsAreAddedAndRemovedByUid()
        {
            using (var server = new ImapServer { Subjects = { "NIL" } })
            using (Imap imap = Login(server))
            {
                server.Data["UID STORE"] = "* 1 FETCH (UID 5 FLAGS (\\Flagged))";
                imap.SelectInbox();

                R(imap.FlagMessageByUIDAsync(5, new Flag("\\Flagged")));
                R(imap.UnflagMessageByUIDAsync(5, new Flag("\\Flagged")));
                R(imap.FlagMessageByUIDAsync(new List<long> { 5, 6, 7, 9 }, new Flag("$Work")));

                // UIDs 5, 6, 7 and 9 are packed into the set 5:7,9. Skip(1) drops the one command
                // that precedes the flag stores.
                Assert.Equal(new[] { "UID STORE 5 +FLAGS (\\Flagged)", "UID STORE 5 -FLAGS (\\Flagged)", "UID STORE 5:7,9 +FLAGS ($Work)" },
                    Sent(server).Skip(1));
            }
        }

        [Fact]
        public void MoveUsesMoveWhenOfferedElseCopyAndDelete()
        {
            // Each pair is a capability string and the commands expected from one copy and then
            // one move of UID 3.
            foreach (var (capabilities, expected) in new[]
            {
                ("IMAP4rev1 AUTH=PLAIN MOVE", new[] { "UID COPY 3 Archive", "UID MOVE 3 Archive" }),
                ("IMAP4rev1 AUTH=PLAIN", new[] { "UID COPY 3 Archive", "UID COPY 3 Archive", "UID STORE 3 +FLAGS", "EXPUNGE" }),
            })
            {
                using (var server = new ImapServer { Greeting = "* OK ready", Capabilities = capabilities, Subjects = { "NIL", "NIL" } })
                using (Imap imap = Login(server))
                {
                    server.Data["LIST"] = "* LIST (\\Noselect) \".\" \"\"";
                    foreach (string verb in new[] { "UID COPY", "UID MOVE", "UID STORE" })
                        server.Data[verb] = "";
                    server.Data["EXPUNGE"] = "* 1 EXPUNGE";
                    server.Data["UID MOVE"] = "* 1 EXPUNGE";
                    imap.SelectInbox();

                    R(imap.CopyByUIDAsync(3, "Archive"));
                    R(imap.MoveByUIDAsync(3, "Archive"));

                    List<string> sent = Sent(server).Skip(2).ToList();
                    // A STORE line is cut to its first 18 characters, "UID STORE 3 +FLAGS", so its
                    // flag list is left out of the comparison.
                    Assert.Equal(expected, sent.ConvertAll(c => c.StartsWith("UID STORE") ? c.Substring(0, 18) : c));
                    // Both paths end in a single "* 1 EXPUNGE" reply, from UID MOVE or from
                    // EXPUNGE, and Exists must read 1 afterwards.
                    Assert.Equal(1, imap.CurrentFolder.Exists);
                }
            }
        }

        [Fact]
        public void SearchAndSortSendPlainCriteriaAndReadUids()
        {
            using (var server = new ImapServer { Subjects = { "NIL" } })
            using (Imap imap = Login(server))
            {
                server.Data["UID SEARCH"] = "* SEARCH 2 5";
                server.Data["UID SORT"] = "* ESEARCH (TAG \"x\") UID ALL 5,2";
                imap.SelectInbox();

                List<long> uids = R(imap.SearchAsync(Expression.And(Expression.From("ann"), Expression.Subject("q3 report"), Expression.Larger(100))));

                Assert.Equal(new List<long> { 2, 5 }, uids);
                // And joins the criteria in order, quotes only the subject that has a space, and
                // leaves a trailing space after the last criterion.
                Assert.Equal("UID SEARCH FROM ann SUBJECT \"q3 report\" LARGER 100 ", Sent(server).Last());

                List<long> sorted = imap.SearchAsync().Where(Expression.From("ann")).Sort(SortBy.Multiple(SortBy.Size(), SortBy.Arrival())).GetList();

                // The ESEARCH reply's "ALL 5,2" keeps its order, so the sort result is 5 before 2,
                // unlike the search result.
                Assert.Equal(new List<long> { 5, 2 }, sorted);
                // Multiple puts SIZE and ARRIVAL inside one parenthesised list, followed by the
                // US-ASCII charset and the criteria.
                Assert.Equal("UID SORT RETURN (ALL) (SIZE ARRIVAL) US-ASCII FROM ann ", Sent(server).Last());
            }
        }

        [Fact]
        public void IdleEndsWithDoneOnNewMessagesOrStopIdle()
        {
            using (var server = new ImapServer { Subjects = { "NIL", "NIL" }, IdleData = "* 3 EXISTS" })
            using (Imap imap = Login(server))
            {
                imap.SelectInbox();

                // IdleData makes the server push "* 3 EXISTS" during IDLE, which ends the idle and
                // is returned as Exists 3.
                FolderStatus status = R(imap.IdleAsync(TimeSpan.FromSeconds(20)));

                Assert.Equal(3, status.Exists);
                // With no pushed data the second idle can end only by StopIdle from the other task
                // (after 300 ms) or by the 20-second timeout. The clock check below rules out the
                // timeout.
                server.IdleData = null;
                var clock = Stopwatch.StartNew();
                Task stop = Task.Run(() => { Thread.Sleep(300); imap.StopIdle(); });
                R(imap.IdleAsync(TimeSpan.FromSeconds(20)));
                stop.Wait();
                Assert.True(clock.Elapsed < TimeSpan.FromSeconds(10));
                // Each idle, whichever way it ends, is closed by DONE from the client.
                Assert.Equal(new[] { "IDLE", "DONE", "IDLE", "DONE" }, Sent(server).Skip(1));
            }
        }
    }
}
