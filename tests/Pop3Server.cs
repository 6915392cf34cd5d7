/*
 * Plays the server side of POP3 for one client at a time. Serve reads command lines and answers
 * from the public Messages list, keeping this connection's deletion marks apart until QUIT applies
 * them. Capabilities, Timestamp and ImplicitTls are read on each connection, so a test can change
 * them between connections. Every received line goes to Commands and every checked login method to
 * Logins, each under a lock because both lists are shared with the test thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Security;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace Tests
{
    /// <summary>
    /// A scripted POP3 server on 127.0.0.1 for the tests: one mailbox of numbered messages (UIDs
    /// "uid-1"...), deletions kept until QUIT; its capabilities, greeting timestamp and TLS are set
    /// by the test, and it records the client's commands and logins.
    /// </summary>
    public sealed class Pop3Server : LoopbackServer
    {
        /// <summary>
        /// Sent in order as the CAPA reply. Null makes CAPA fail with -ERR, and STLS is left out
        /// once the connection is already on TLS.
        /// </summary>
        public List<string> Capabilities = new List<string> { "USER", "UIDL", "TOP" };
        /// <summary>
        /// Appended to the greeting when not null, and also used as the APOP salt and the CRAM-MD5
        /// challenge.
        /// </summary>
        public string Timestamp = "<1896.697170952@localhost>";
        public bool ImplicitTls;
        public string User = "user";
        public string Password = "secret";
        /// <summary>
        /// Each entry is one whole message with CRLF line ends and a final CRLF. Message number n
        /// is entry n-1, and the sizes reported are string lengths.
        /// </summary>
        public readonly List<string> Messages = new List<string>();
        public readonly List<string> Commands = new List<string>();
        public readonly List<string> Logins = new List<string>();

        public Pop3Server(params string[] messages)
        {
            Messages.AddRange(messages);
        }

        protected override void Serve(Stream stream)
        {
            if (ImplicitTls)
                stream = StartTls(stream);
            var reader = new StreamReader(stream, Encoding.UTF8);
            var writer = new StreamWriter(stream, new UTF8Encoding(false)) { NewLine = "\r\n", AutoFlush = true };
            // Deletion marks live only for this connection and reach Messages at QUIT, so a
            // connection that drops without QUIT deletes nothing.
            var deleted = new HashSet<int>();
            string user = null;
            writer.WriteLine("+OK POP3 ready" + (Timestamp == null ? "" : " " + Timestamp));
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                lock (Commands)
                    Commands.Add(line);
                string[] parts = line.Split(' ');
                int n;
                // n is the number in the second word, or 0 when that word is missing or not
                // numeric. exists then rejects 0, numbers past the end and deleted messages, so
                // RETR 2 against one message gives -ERR.
                if (parts.Length < 2 || !int.TryParse(parts[1], out n))
                    n = 0;
                bool exists = n >= 1 && n <= Messages.Count && !deleted.Contains(n);
                switch (parts[0].ToUpperInvariant())
                {
                    case "CAPA":
                        if (Capabilities == null)
                        {
                            writer.WriteLine("-ERR unknown command");
                            break;
                        }
                        writer.WriteLine("+OK");
                        foreach (string capability in Capabilities)
                        {
                            if (!(stream is SslStream && capability == "STLS"))
                                writer.WriteLine(capability);
                        }
                        writer.WriteLine(".");
                        break;
                    case "STLS":
                        // The reply goes out on the plain stream before the handshake. The reader
                        // and writer are then rebuilt over the TLS stream.
                        writer.WriteLine("+OK begin TLS");
                        stream = StartTls(stream);
                        reader = new StreamReader(stream, Encoding.UTF8);
                        writer = new StreamWriter(stream, new UTF8Encoding(false)) { NewLine = "\r\n", AutoFlush = true };
                        break;
                    case "USER":
                        user = parts[1];
                        writer.WriteLine("+OK");
                        break;
                    case "PASS":
                        // Substring(5) takes everything after "PASS ", so a password containing
                        // spaces is compared whole. user is whatever the last USER command set, or
                        // null if there was none.
                        Login("USER", user == User && line.Substring(5) == Password, writer);
                        break;
                    case "APOP":
                        Login("APOP", parts[1] == User && parts[2] == Md5Hex(Timestamp + Password), writer);
                        break;
                    case "AUTH":
                        Authenticate(parts[1].ToUpperInvariant(), reader, writer);
                        break;
                    case "STAT":
                        int count = 0, size = 0;
                        for (int i = 1; i <= Messages.Count; i++)
                        {
                            if (!deleted.Contains(i))
                            {
                                count++;
                                size += Messages[i - 1].Length;
                            }
                        }
                        writer.WriteLine("+OK " + count + " " + size);
                        break;
                    case "LIST":
                    case "UIDL":
                        bool list = parts[0].ToUpperInvariant() == "LIST";
                        // With an argument, LIST and UIDL answer on one line. Without one, they
                        // list every undeleted message and end with a lone dot, and the UID is
                        // uid- followed by the original number.
                        if (parts.Length > 1)
                        {
                            writer.WriteLine(exists ? "+OK " + n + " " + (list ? Messages[n - 1].Length.ToString() : "uid-" + n) : "-ERR no such message");
                            break;
                        }
                        writer.WriteLine("+OK");
                        for (int i = 1; i <= Messages.Count; i++)
                        {
                            if (!deleted.Contains(i))
                                writer.WriteLine(i + " " + (list ? Messages[i - 1].Length.ToString() : "uid-" + i));
                        }
                        writer.WriteLine(".");
                        break;
                    case "RETR":
                    case "TOP":
                        if (!exists)
                        {
                            writer.WriteLine("-ERR no such message");
                            break;
                        }
                        string message = Messages[n - 1];
                        if (parts[0].ToUpperInvariant() == "TOP")
                            message = message.Substring(0, message.IndexOf("\r\n\r\n") + 4);
                        writer.WriteLine("+OK");
                        // Dropping the final CRLF before splitting avoids an extra empty line. A
                        // TOP reply ending in CRLFCRLF still splits into a last empty element,
                        // which sends the blank separator. Lines starting with a dot get a second
                        // dot so that none of them can pass for the terminator.
                        foreach (string text in message.Substring(0, message.Length - 2).Split(new[] { "\r\n" }, StringSplitOptions.None))
                            writer.WriteLine(text.StartsWith(".") ? "." + text : text);
                        writer.WriteLine(".");
                        break;
                    case "DELE":
                        if (exists)
                            deleted.Add(n);
                        writer.WriteLine(exists ? "+OK deleted" : "-ERR no such message");
                        break;
                    case "NOOP":
                        writer.WriteLine("+OK");
                        break;
                    case "QUIT":
                        var kept = new List<string>();
                        for (int i = 1; i <= Messages.Count; i++)
                        {
                            if (!deleted.Contains(i))
                                kept.Add(Messages[i - 1]);
                        }
                        // Renumbers the mailbox for the next connection: deleting 1 and 3 out of
                        // three leaves the old second message as number 1.
                        Messages.Clear();
                        Messages.AddRange(kept);
                        writer.WriteLine("+OK bye");
                        return;
                    default:
                        writer.WriteLine("-ERR unknown command");
                        break;
                }
            }
        }

        private void Authenticate(string mechanism, StreamReader reader, StreamWriter writer)
        {
            bool ok;
            if (mechanism == "PLAIN")
            {
                // PLAIN sends an empty challenge. The reply decodes to authorization id, user and
                // password separated by NUL, so fields 1 and 2 are the ones checked.
                writer.WriteLine("+ ");
                string[] fields = Decode(reader.ReadLine()).Split('\0');
                ok = fields[1] == User && fields[2] == Password;
            }
            else if (mechanism == "CRAM-MD5")
            {
                // The challenge is the base64 timestamp. The answer is the user, a space, and the
                // lower-case hex HMAC-MD5 of the timestamp keyed with the password.
                writer.WriteLine("+ " + Encode(Timestamp));
                string[] answer = Decode(reader.ReadLine()).Split(' ');
                using (var hmac = new HMACMD5(Encoding.UTF8.GetBytes(Password)))
                    ok = answer[0] == User && answer[1] == Hex(hmac.ComputeHash(Encoding.ASCII.GetBytes(Timestamp)));
            }
            else if (mechanism == "DIGEST-MD5")
            {
                writer.WriteLine("+ " + Encode("realm=\"localhost\",nonce=\"OA6MG9tEQGm2hh\",qop=\"auth\",charset=utf-8,algorithm=md5-sess"));
                var f = new Dictionary<string, string>();
                foreach (Match m in Regex.Matches(Decode(reader.ReadLine()), "([a-z-]+)=(?:\"([^\"]*)\"|([^,]*))"))
                    f[m.Groups[1].Value] = m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Value;
                using (MD5 md5 = MD5.Create())
                {
                    // A1 is the raw 16-byte MD5 of user:realm:password followed by :nonce:cnonce,
                    // not its hex form, as md5-sess in the SASL DIGEST-MD5 standard requires. The
                    // hex MD5 of A1 then enters the response digest together with nonce, nc,
                    // cnonce, qop and the MD5 of AUTHENTICATE:digest-uri.
                    byte[] inner = md5.ComputeHash(Encoding.UTF8.GetBytes(f["username"] + ":" + f["realm"] + ":" + Password));
                    byte[] tail = Encoding.UTF8.GetBytes(":" + f["nonce"] + ":" + f["cnonce"]);
                    byte[] a1 = new byte[inner.Length + tail.Length];
                    inner.CopyTo(a1, 0);
                    tail.CopyTo(a1, inner.Length);
                    string expected = Md5Hex(Hex(md5.ComputeHash(a1)) + ":" + f["nonce"] + ":" + f["nc"] + ":" + f["cnonce"] + ":" + f["qop"] + ":" + Md5Hex("AUTHENTICATE:" + f["digest-uri"]));
                    ok = f["username"] == User && f["response"] == expected;
                }
                if (ok)
                {
                    // On success a fixed rspauth challenge is sent, and the client's next line is
                    // read and discarded before the final result.
                    writer.WriteLine("+ " + Encode("rspauth=0"));
                    reader.ReadLine();
                }
            }
            else
            {
                writer.WriteLine("-ERR mechanism not supported");
                return;
            }
            Login(mechanism, ok, writer);
        }

        private void Login(string method, bool ok, StreamWriter writer)
        {
            lock (Logins)
                Logins.Add(method);
            writer.WriteLine(ok ? "+OK logged in" : "-ERR [AUTH] authentication failed");
        }

        private static string Md5Hex(string text)
        {
            using (MD5 md5 = MD5.Create())
                return Hex(md5.ComputeHash(Encoding.UTF8.GetBytes(text)));
        }

        private static string Hex(byte[] bytes)
        {
            // BitConverter gives upper-case pairs joined by hyphens; for example, bytes 0xAB and
            // 0x01 give AB-01, which becomes ab01.
            return BitConverter.ToString(bytes).Replace("-", "").ToLowerInvariant();
        }

        private static string Encode(string text)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
        }
    }
}
