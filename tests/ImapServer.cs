/*
 * Scripted IMAP server for the tests. One background thread accepts one connection at a time and
 * runs Serve on it until LOGOUT or until the client closes, then accepts the next. Serve answers
 * each line in a fixed order: a queued override from Replies, then a canned answer from Data, then
 * the built-in switch. The switch reads the public fields as each command arrives, so a test can
 * change them between commands. Commands is locked whenever the server adds to it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;

namespace Tests
{
    /// <summary>
    /// A scripted IMAP server for the tests: it greets, answers CAPABILITY, LOGIN, AUTHENTICATE
    /// PLAIN, SELECT, UID SEARCH, UID FETCH (ENVELOPE), APPEND, IDLE and LOGOUT from its fields,
    /// answers the commands of Data with their untagged lines, and records the client's commands. With implicit TLS it listens on localhost:993 (where MailService
    /// connects) with Data/imap.pfx, else on a free port of 127.0.0.1.
    /// </summary>
    public sealed class ImapServer : IDisposable
    {
        public static readonly X509Certificate2 Certificate = new X509Certificate2(
            Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "imap.pfx"), "test");

        private readonly TcpListener _listener;
        private readonly bool _tls;

        public string Greeting = "* OK [CAPABILITY IMAP4rev1 AUTH=PLAIN] ready";
        public string Capabilities = "IMAP4rev1 AUTH=PLAIN";
        public string Password = "secret";
        /// <summary>ENVELOPE subjects as written on the wire (quoted, literal or NIL); UID = index + 1.</summary>
        public readonly List<string> Subjects = new List<string>();
        public string From = "\"Sender\" NIL \"sender\" \"example.com\"";
        /// <summary>Tagged replies that replace the normal one, each used once, by command ("UID SEARCH").</summary>
        public readonly Dictionary<string, Queue<string>> Replies = new Dictionary<string, Queue<string>>();
        public readonly List<string> Commands = new List<string>();
        /// <summary>Untagged lines (literals included) that answer a command, by command ("LIST"), before its OK.</summary>
        public readonly Dictionary<string, string> Data = new Dictionary<string, string>();
        /// <summary>The messages that APPEND sent.</summary>
        public readonly List<string> Appended = new List<string>();
        /// <summary>Untagged lines sent while the client idles; without them the server waits for DONE.</summary>
        public string IdleData;

        public ImapServer(bool tls = false)
        {
            _tls = tls;
            // Port 0 lets the system choose a free port; with the fixed 993 for TLS, a second TLS
            // server cannot bind while one is listening.
            _listener = new TcpListener(IPAddress.Loopback, tls ? 993 : 0);
            _listener.Start();
            new Thread(Run) { IsBackground = true }.Start();
        }

        public int Port => ((IPEndPoint)_listener.LocalEndpoint).Port;

        /// <summary>
        /// Backslashes are escaped before quotes, because the other order would double the
        /// backslash added for each quote: a"b becomes "a\"b".
        /// </summary>
        public static string Quoted(string text) => "\"" + text.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";

        /// <summary>
        /// The count is in UTF-8 bytes, as IMAP literals require, not in characters: Zó gives {3}.
        /// </summary>
        public static string Literal(string text) => "{" + Encoding.UTF8.GetByteCount(text) + "}\r\n" + text;

        private void Run()
        {
            try
            {
                while (true)
                {
                    using (TcpClient client = _listener.AcceptTcpClient())
                    {
                        try
                        {
                            Stream stream = client.GetStream();
                            if (_tls)
                            {
                                var ssl = new SslStream(stream, false);
                                ssl.AuthenticateAsServer(Certificate, false, System.Security.Authentication.SslProtocols.Tls12, false);
                                stream = ssl;
                            }
                            // No BOM, CRLF line ends and AutoFlush make each reply reach the
                            // client as soon as it is written.
                            Serve(new StreamReader(stream, Encoding.UTF8), new StreamWriter(stream, new UTF8Encoding(false)) { NewLine = "\r\n", AutoFlush = true });
                        }
                        catch (IOException)
                        {
                        }
                    }
                }
            }
            catch (Exception e) when (e is SocketException || e is ObjectDisposedException)
            {
            }
        }

        private void Serve(StreamReader reader, StreamWriter writer)
        {
            writer.WriteLine(Greeting);
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                lock (Commands)
                    Commands.Add(line);
                string[] words = line.Split(' ');
                // Each line must carry at least a tag and a verb; the verb is upper-cased, so
                // commands match in any case.
                string tag = words[0], verb = words[1].ToUpperInvariant();
                // UID commands are keyed by two words, such as UID FETCH, which is also the form
                // Replies and Data keys must use.
                if (verb == "UID")
                    verb += " " + words[2].ToUpperInvariant();
                // Overrides are used one per command and dropped: a queued "NO failed" answers tag
                // a3 as "a3 NO failed", and once the queue is empty, normal handling resumes.
                if (Replies.TryGetValue(verb, out Queue<string> replies) && replies.Count > 0)
                {
                    writer.WriteLine(tag + " " + replies.Dequeue());
                    continue;
                }
                // Data entries are not consumed, so they answer every such command; an empty entry
                // gives a bare OK.
                if (Data.TryGetValue(verb, out string data))
                {
                    if (data.Length > 0)
                        writer.WriteLine(data);
                    writer.WriteLine(tag + " OK done");
                    continue;
                }
                switch (verb)
                {
                    case "CAPABILITY":
                        writer.WriteLine("* CAPABILITY " + Capabilities);
                        break;
                    case "LOGIN":
                        // The end of the raw line is compared with the quoted password, so a
                        // password sent as a literal or atom is refused.
                        writer.WriteLine(tag + (line.EndsWith(Quoted(Password)) ? " OK logged in" : " NO [AUTHENTICATIONFAILED] Authentication failed."));
                        continue;
                    case "AUTHENTICATE":
                        // The initial response may come on the command line as a fourth word;
                        // otherwise an empty continuation asks for it on the next line.
                        string answer = words.Length > 3 ? words[3] : Continue(writer, reader);
                        // PLAIN decodes to authorization id, user and password separated by NUL,
                        // so the third field is the password.
                        string[] plain = Encoding.UTF8.GetString(Convert.FromBase64String(answer)).Split('\0');
                        writer.WriteLine(tag + (plain[2] == Password ? " OK logged in" : " NO [AUTHENTICATIONFAILED] Authentication failed."));
                        continue;
                    case "SELECT":
                        // EXISTS equals the number of Subjects, and UIDVALIDITY is always 7.
                        writer.WriteLine("* " + Subjects.Count + " EXISTS");
                        writer.WriteLine("* OK [UIDVALIDITY 7] UIDs valid");
                        break;
                    case "UID SEARCH":
                        var uids = new StringBuilder();
                        for (int uid = 1; uid <= Subjects.Count; uid++)
                            uids.Append(' ').Append(uid);
                        writer.WriteLine("* SEARCH" + uids);
                        break;
                    case "UID FETCH":
                        // words[3] is the UID set, such as 1:3,5; each ENVELOPE gives date,
                        // subject and From, then six NILs for sender, reply-to, to, cc, bcc and
                        // in-reply-to, then a message id built from the UID.
                        foreach (int uid in Uids(words[3]))
                            writer.WriteLine("* " + uid + " FETCH (UID " + uid + " FLAGS (\\Seen) ENVELOPE (\"Mon, 14 Dec 2026 10:00:00 +0000\" "
                                + Subjects[uid - 1] + " ((" + From + ")) NIL NIL NIL NIL NIL NIL \"<" + uid + "@example.com>\"))");
                        break;
                    case "APPEND":
                        int size = int.Parse(line.Substring(line.LastIndexOf('{') + 1).TrimEnd('}'));
                        writer.WriteLine("+ ready");
                        var message = new char[size];
                        for (int read = 0; read < size; )
                            read += reader.Read(message, read, size - read);
                        // This consumes the CRLF that ends the APPEND command after the literal.
                        reader.ReadLine();
                        Appended.Add(new string(message));
                        break;
                    case "IDLE":
                        writer.WriteLine("+ idling");
                        if (IdleData != null)
                        {
                            Thread.Sleep(200);
                            writer.WriteLine(IdleData);
                        }
                        lock (Commands)
                            Commands.Add(reader.ReadLine());
                        break;
                    case "LOGOUT":
                        writer.WriteLine("* BYE logging out");
                        writer.WriteLine(tag + " OK logged out");
                        // Returning closes the connection through the using block in Run, which
                        // then waits for the next client.
                        return;
                    default:
                        // Unknown commands get BAD and skip the shared OK below.
                        writer.WriteLine(tag + " BAD unknown command");
                        continue;
                }
                writer.WriteLine(tag + " OK done");
            }
        }

        private static string Continue(StreamWriter writer, StreamReader reader)
        {
            writer.WriteLine("+ ");
            return reader.ReadLine();
        }

        private static IEnumerable<int> Uids(string set)
        {
            foreach (string range in set.Split(','))
            {
                string[] bounds = range.Split(':');
                // A range 2:4 yields 2, 3 and 4; a single number such as 5 has one bound, which
                // serves as both ends.
                for (int uid = int.Parse(bounds[0]); uid <= int.Parse(bounds[bounds.Length - 1]); uid++)
                    yield return uid;
            }
        }

        public void Dispose()
        {
            // Stopping the listener makes the pending accept throw, which ends the Run thread
            // through its catch.
            _listener.Stop();
        }
    }
}
