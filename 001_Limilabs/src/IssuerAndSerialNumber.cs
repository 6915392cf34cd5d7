using System.IO;

[___0__(93)]
class IssuerAndSerialNumber
{
    readonly byte[] _issuer;
    readonly byte[] _serial;

    public IssuerAndSerialNumber(System.Security.Cryptography.X509Certificates.X509Certificate2 certificate)
        : this(certificate.IssuerName.RawData, certificate.SerialNumber) {}

    public IssuerAndSerialNumber(byte[] issuer, string serial)
    {
        _issuer = issuer;
        _serial = __0__0___0.___(serial);
    }

    public byte[] Encode()
    {
        ____00_000 reader = new ____00_000(new MemoryStream(_issuer));
        ____00__00 name = reader._0();

        ____0_00_0 serial = new ____0_00_0();
        serial.___0 = _serial;

        ____0_0___ issuer = new ____0_0___();
        issuer.__00.Add(name);
        issuer.__00.Add(serial);

        MemoryStream stream = new MemoryStream();
        ____00___0 writer = new ____00___0(stream);
        writer._0(issuer);

        return stream.ToArray();
    }
}
