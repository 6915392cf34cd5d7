/*
 * Plays the server side of an SMTP session on each connection the base class hands to Serve. It
 * answers each command from the public settings and logs what the client sent. Tests set
 * Extensions, ImplicitTls, the credentials and the reject strings before connecting, then read
 * Commands, Messages and Logins afterwards. Received is set after each accepted message. The
 * transaction flag enforces command order, so a client that skips RSET after a failed transaction
 * gets a 503.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace Tests
{
    /// <summary>
    /// A scripted SMTP server on 127.0.0.1 for the tests: it records the client's commands and the
    /// messages it receives; its extensions, TLS and replies are set by the test.
    /// </summary>
    public sealed class SmtpServer : LoopbackServer
    {
        public List<string> Extensions = new List<string> { "8BITMIME" };
        public bool ImplicitTls;
        public string User = "user";
        public string Password = "secret";
        public string RejectMailFrom;
        public string RejectRcptTo;
        /// <summary>
        /// Commands holds each top-level line as sent, but not the message lines after DATA or the
        /// answers read during AUTH.
        /// </summary>
        public readonly List<string> Commands = new List<string>();
        public readonly List<string> Messages = new List<string>();
        public readonly List<string> Logins = new List<string>();
        public readonly ManualResetEventSlim Received = new ManualResetEventSlim();

        protected override void Serve(Stream stream)
        {
            bool tls = false;
            if (ImplicitTls)
            {
                stream = StartTls(stream);
                tls = true;
            }
            var reader = new StreamReader(stream, Encoding.ASCII);
            var writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true };
            writer.WriteLine("220 localhost ready");
            string line;
            bool transaction = false;
            while ((line = reader.ReadLine()) != null)
            {
                // The lists are written here and read by the test thread, so each addition is
                // locked.
                lock (Commands)
                    Commands.Add(line);
                string verb = line.Split(' ')[0].ToUpperInvariant();
                switch (verb)
                {
                    case "EHLO":
                        var lines = new List<string> { "localhost" };
                        foreach (string extension in Extensions)
                        {
                            // Once TLS is up, STARTTLS is no longer advertised.
                            if (!(tls && extension == "STARTTLS"))
                                lines.Add(extension);
                        }
                        // Every line but the last uses 250- so the client knows more lines follow;
                        // the default list gives 250-localhost, then 250 8BITMIME.
                        for (int i = 0; i < lines.Count; i++)
                            writer.WriteLine("250" + (i == lines.Count - 1 ? " " : "-") + lines[i]);
                        break;
                    case "HELO":
                        writer.WriteLine("250 localhost");
                        break;
                    case "STARTTLS":
                        writer.WriteLine("220 go ahead");
                        // The 220 reply goes out in plaintext before the handshake. The reader and
                        // writer are then rebuilt on the TLS stream, dropping anything the old
                        // reader had buffered.
                        stream = StartTls(stream);
                        tls = true;
                        reader = new StreamReader(stream, Encoding.ASCII);
                        writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true };
                        break;
                    case "AUTH":
                        Authenticate(line, reader, writer);
                        break;
                    case "MAIL":
                        // A second MAIL inside an open transaction gets 503, and a sender line
                        // containing RejectMailFrom gets 550 and opens no transaction.
                        string reply = transaction ? "503 nested MAIL command" : RejectMailFrom != null && line.Contains(RejectMailFrom) ? "550 sender rejected" : "250 OK";
                        transaction |= reply.StartsWith("250");
                        writer.WriteLine(reply);
                        break;
                    case "RCPT":
                        // A rejected recipient leaves the transaction open, so the client must
                        // send RSET before its next MAIL.
                        writer.WriteLine(RejectRcptTo != null && line.Contains(RejectRcptTo) ? "550 recipient rejected" : "250 OK");
                        break;
                    case "RSET":
                        transaction = false;
                        writer.WriteLine("250 OK");
                        break;
                    case "DATA":
                        writer.WriteLine("354 end with .");
                        var data = new StringBuilder();
                        // Lines are read until a lone dot. A leading dot is removed to undo the
                        // client's dot-stuffing, and each line is stored with CRLF, so "..x" is
                        // recorded as ".x".
                        while ((line = reader.ReadLine()) != null && line != ".")
                            data.Append(line.StartsWith(".") ? line.Substring(1) : line).Append("\r\n");
                        lock (Messages)
                            Messages.Add(data.ToString());
                        // Ending DATA closes the transaction, so the next MAIL is accepted.
                        transaction = false;
                        writer.WriteLine("250 queued");
                        Received.Set();
                        break;
                    case "QUIT":
                        writer.WriteLine("221 bye");
                        return;
                    default:
                        writer.WriteLine("500 unknown command");
                        break;
                }
            }
        }

        private void Authenticate(string line, StreamReader reader, StreamWriter writer)
        {
            string[] parts = line.Split(' ');
            string mechanism = parts[1].ToUpperInvariant();
            bool ok;
            if (mechanism == "LOGIN")
            {
                // Each prompt is a fixed base64 string, and the client's two replies are decoded
                // as the user name, then the password.
                writer.WriteLine("334 VXNlcm5hbWU6");
                string user = Decode(reader.ReadLine());
                writer.WriteLine("334 UGFzc3dvcmQ6");
                string password = Decode(reader.ReadLine());
                ok = user == User && password == Password;
            }
            else if (mechanism == "PLAIN")
            {
                // The initial response after the mechanism name splits on NUL into three fields:
                // the second is the user and the third the password.
                string[] fields = Decode(parts[2]).Split('\0');
                ok = fields[1] == User && fields[2] == Password;
            }
            else if (mechanism == "CRAM-MD5")
            {
                string challenge = "<1896.697170952@localhost>";
                writer.WriteLine("334 " + Convert.ToBase64String(Encoding.ASCII.GetBytes(challenge)));
                // The reply is expected as the user name, a space, then the lowercase hex HMAC-MD5
                // of the challenge keyed with Password.
                string[] answer = Decode(reader.ReadLine()).Split(' ');
                using (var hmac = new HMACMD5(Encoding.UTF8.GetBytes(Password)))
                {
                    string digest = BitConverter.ToString(hmac.ComputeHash(Encoding.ASCII.GetBytes(challenge))).Replace("-", "").ToLowerInvariant();
                    ok = answer[0] == User && answer[1] == digest;
                }
            }
            else
            {
                writer.WriteLine("504 mechanism not supported");
                return;
            }
            // The mechanism is recorded before the reply whether the credentials matched or not;
            // an unsupported mechanism returns early and is not recorded.
            lock (Logins)
                Logins.Add(mechanism);
            writer.WriteLine(ok ? "235 authenticated" : "535 authentication failed");
        }
    }
}
