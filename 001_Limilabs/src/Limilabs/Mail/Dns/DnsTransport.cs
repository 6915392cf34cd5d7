/*
 * Base for DNS transports: derived classes connect, send a query in Resolve and close. This class
 * turns raw reply bytes into a DnsResponse and sets both timeouts to 20 seconds. Connect without
 * arguments uses the configured server address, and Dispose just calls Close.
 */
using System;

namespace Limilabs.Mail.Dns;

internal abstract class DnsTransport : IDisposable
{
    private readonly TimeSpan _send;
    private readonly TimeSpan _receive;

    public TimeSpan SendTimeout => _send;

    public TimeSpan ReceiveTimeout => _receive;

    protected DnsTransport()
    {
        _send = TimeSpan.FromSeconds(20);
        _receive = TimeSpan.FromSeconds(20);
    }

    public void Connect()
    {
        this.Connect(GlobalConfiguration.DnsServerAddress);
    }

    public abstract void Connect(string server, int? port = null);

    protected DnsResponse GetResponse(byte[] data)
    {
        if (data == null)
            throw new Exception("Empty data");

        DnsResponse result = new DnsResponse();
        result.Parse(data);
        return result;
    }

    public abstract DnsResponse Resolve(DnsHeader request);

    public abstract void Close();

    public void Dispose()
    {
        this.Close();
    }
}
