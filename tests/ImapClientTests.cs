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
        private static T R<T>(Task<T> task) => task.GetAwaiter().GetResult();

        private static void R(Task task) => task.GetAwaiter().GetResult();

        private static Imap Login(ImapServer server)
        {
            var imap = new Imap();
            imap.Connect("127.0.0.1", server.Port);
            imap.UseBestLogin("user", "secret");
            server.Commands.Clear();
            return imap;
        }

        private static List<string> Sent(ImapServer server) => server.Commands.ConvertAll(c => c.Substring(c.IndexOf(' ') + 1));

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
                R(imap.CloseAsync());

                Assert.Equal(new[] { "LIST \"\" \"\"", "CREATE Work.New", "RENAME Work.New Work.Old", "SUBSCRIBE Work.Old",
                    "LSUB \"\" \"*\"", "LIST \"\" \"*\"", "LIST Work. \"*\"", "STATUS Work (MESSAGES RECENT UIDNEXT UIDVALIDITY UNSEEN)",
                    "DELETE Work.Old", "LOGOUT" }, Sent(server));
                Assert.Equal(new[] { "Work.Old" }, subscribed.ConvertAll(x => x.Name));
                Assert.Equal("Work", Assert.Single(tree).Name);
                Assert.Equal(new[] { "Work.Old" }, tree[0].SubFolders.ConvertAll(x => x.Name));
                Assert.Equal(new long[] { 3, 9, 1 }, new[] { status.MessageCount, status.UIDNext, status.Unseen });
            }
        }

        [Fact]
        public void FolderListReadsSeparatorsQuotedNamesAndAttributes()
        {
            using (var server = new ImapServer())
            using (Imap imap = Login(server))
            {
                server.Data["LIST"] = "* LIST (\\HasChildren) \"/\" \"Mail \\\"Box\\\"\"\r\n"
                    + "* LIST (\\HasNoChildren \\Sent) \"/\" \"Mail \\\"Box\\\"/Sent Items\"\r\n"
                    + "* LIST (\\Noselect) NIL {4}\r\nFlat\r\n"
                    + "* LIST () \"/\" INBOX";

                List<FolderInfo> folders = R(imap.GetFoldersAsync());

                Assert.Equal(new[] { "Mail \"Box\"", "Mail \"Box\"/Sent Items", "Flat", "INBOX" }, folders.ConvertAll(x => x.Name));
                Assert.Equal(new char?[] { '/', '/', null, '/' }, folders.ConvertAll(x => x.SeparatorCharacter));
                Assert.Same(folders[0], folders[1].Parent);
                Assert.Equal(new[] { true, true, false, true }, folders.ConvertAll(x => x.CanSelect));
                var common = new CommonFolders(folders);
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
                server.Data["UID FETCH"] = "* 1 FETCH (UID 7 BODY[] {" + Encoding.UTF8.GetByteCount(eml) + "}\r\n" + eml + ")";
                imap.SelectInbox();

                IMail mail = new MailBuilder().CreateFromEml(Encoding.UTF8.GetString(R(imap.GetMessageByUIDAsync(7))));

                Assert.Equal("UID FETCH 7 (UID BODY[])", Sent(server).Last());
                Assert.Equal("Quarterly report", mail.Subject);
                Assert.Equal("Ann", mail.From[0].Name);
                Assert.Equal("1,2,3", Encoding.ASCII.GetString(Assert.Single(mail.Attachments).Data));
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

                Assert.Equal(new[] { "UID STORE 5 +FLAGS (\\Flagged)", "UID STORE 5 -FLAGS (\\Flagged)", "UID STORE 5:7,9 +FLAGS ($Work)" },
                    Sent(server).Skip(1));
            }
        }

        [Fact]
        public void MoveUsesMoveWhenOfferedElseCopyAndDelete()
        {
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
                    Assert.Equal(expected, sent.ConvertAll(c => c.StartsWith("UID STORE") ? c.Substring(0, 18) : c));
                    Assert.Equal(1, imap.CurrentFolder.Exists);
                }
            }
        }

        [Fact]
        public void SearchSendsPlainCriteriaAndReadsUids()
        {
            using (var server = new ImapServer { Subjects = { "NIL" } })
            using (Imap imap = Login(server))
            {
                server.Data["UID SEARCH"] = "* SEARCH 2 5";
                imap.SelectInbox();

                List<long> uids = R(imap.SearchAsync(Expression.And(Expression.From("ann"), Expression.Subject("q3 report"), Expression.Larger(100))));

                Assert.Equal(new List<long> { 2, 5 }, uids);
                Assert.Equal("UID SEARCH FROM ann SUBJECT \"q3 report\" LARGER 100 ", Sent(server).Last());
            }
        }

        [Fact]
        public void IdleEndsWithDoneOnNewMessagesOrStopIdle()
        {
            using (var server = new ImapServer { Subjects = { "NIL", "NIL" }, IdleData = "* 3 EXISTS" })
            using (Imap imap = Login(server))
            {
                imap.SelectInbox();

                FolderStatus status = R(imap.IdleAsync(TimeSpan.FromSeconds(20)));

                Assert.Equal(3, status.Exists);
                server.IdleData = null;
                var clock = Stopwatch.StartNew();
                Task stop = Task.Run(() => { Thread.Sleep(300); imap.StopIdle(); });
                R(imap.IdleAsync(TimeSpan.FromSeconds(20)));
                stop.Wait();
                Assert.True(clock.Elapsed < TimeSpan.FromSeconds(10));
                Assert.Equal(new[] { "IDLE", "DONE", "IDLE", "DONE" }, Sent(server).Skip(1));
            }
        }
    }
}
