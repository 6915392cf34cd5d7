/*
 * Named OAuth scope strings for Outlook, each wrapped through the BasicConstant base. ImapAndSmtp
 * packs offline access, IMAP and SMTP send into one space-separated value.
 */
using System;
using Limilabs.Mail;

namespace Limilabs.Client.Authentication.Outlook
{
    [Serializable]
	public class OutlookScope : BasicConstant
	{
        public OutlookScope(string url): base(url)
        { 
        }

		public static OutlookScope ImapAndSmtp = new OutlookScope("offline_access https://outlook.office.com/IMAP.AccessAsUser.All https://outlook.office.com/SMTP.Send");
        public static OutlookScope EmailAddress = new OutlookScope("email");
        public static OutlookScope OfflineAccess = new OutlookScope("offline_access");
    }
}
