/*
 * An RP record: Parse reads two domain names in turn, first the mailbox and then the text domain,
 * and either may be compressed.
 */
using System.IO;

namespace Limilabs.Mail.Dns;

internal class DnsRecordRP : DnsRecord
{
    private string mailbox;
    private string textDomain;

    public string Mailbox
    {
        get => mailbox;
        private set => mailbox = value;
    }

    public string TextDomain
    {
        get => textDomain;
        private set => textDomain = value;
    }

    internal DnsRecordRP(DnsRecordBase dnsRecordBase)
        : base(dnsRecordBase) { }

    public override void Parse(Stream stream)
    {
        Mailbox = new DnsNameParser().Parse(stream);
        TextDomain = new DnsNameParser().Parse(stream);
    }
}
