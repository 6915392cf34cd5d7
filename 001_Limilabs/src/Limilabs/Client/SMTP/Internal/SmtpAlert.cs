/*
 * Passes an SMTP response's lines, without the first, to an AlertCall's Start; RemoveAt(0) throws
 * if the response has no lines.
 */
using System.Collections.Generic;
using Limilabs.Client.SMTP;
using Limilabs.Mail;
// ReSharper disable once CheckNamespace

namespace Limilabs.Client.SMTP.Internal
{
    internal class SmtpAlert
    {
        private readonly SmtpResponse _response;

        public SmtpAlert(SmtpResponse response)
        {
            _response = response;
        }

        public void On(AlertCall call)
        {
            var txt = new List<string>(_response.Lines);
            txt.RemoveAt(0);

            call.Start(txt);
        }
    }
}
