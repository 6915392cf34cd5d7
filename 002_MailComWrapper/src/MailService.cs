/*
 * Reads message subjects from an IMAP inbox over SSL using credentials kept from construction.
 * Each GetSubjects call opens, uses and closes its own connection, so no session is shared between
 * calls.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Limilabs.Client.IMAP;

namespace MailComWrapper
{
    public class MailService : IMailService
    {
        private readonly string _server;
        private readonly string _user;
        private readonly string _password;

        public MailService(string server, string user, string password)
        {
            _server = server;
            _user = user;
            _password = password;
        }

        public string GetSubjects()
        {
            var builder = new StringBuilder();
            // The using block disposes the client even if connecting, login or fetching throws.
            using (var imap = new Imap())
            {
                imap.ConnectSSL(_server);
                imap.UseBestLogin(_user, _password);
                imap.SelectInbox();
                // Keeps the first ten UIDs in the order GetAll returns them, so at most ten
                // subjects come back.
                var uids = imap.GetAll().Take(10).ToList();
                List<MessageInfo> infos = imap.GetMessageInfoByUID(uids);
                foreach (var info in infos)
                {
                    // One subject per line; an empty inbox yields an empty string.
                    builder.AppendLine(info.Envelope.Subject);
                }
                imap.Close();
                return builder.ToString();
            }
        }
    }
}
