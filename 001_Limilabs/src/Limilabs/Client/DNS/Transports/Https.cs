using System;
using System.IO;
using System.Net;

using Limilabs.Mail.Dns;

namespace Limilabs.Client.Dns.Transports
{
    internal class Https : DnsTransport
    {
        private Uri _uri;

        public override DnsResponse Resolve(DnsHeader request)
        {
            var message = request.GetBytes();

            var rr = (HttpWebRequest)WebRequest.Create(_uri);
            rr.Method = "POST";
            rr.ContentType = "application/dns-message";
            rr.ContentLength = message.Length;

            using (var s = rr.GetRequestStream())
                s.Write(message, 0, message.Length);

            using (var response = rr.GetResponse())
            using (var responseStream = response.GetResponseStream())
            {
                // A missing response stream yields null rather than a parsed response.
                if (responseStream == null)
                    return null;
                return GetResponse(BufferHelper.ReadStreamFully(responseStream));
            }
        }

        public override void Connect(string host, int? port = null)
        {
            // The port defaults to 443 when none is given.
            var builder = new UriBuilder("https", host)
            {
                Port = port ?? 443,
                Path = "/dns-query"
            };

            _uri = builder.Uri;
        }

        public override void Close()
        {
        }
    }
}
