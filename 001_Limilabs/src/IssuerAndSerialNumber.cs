/*
 * Keeps a certificate's issuer name and serial number and builds from them a BER SEQUENCE of the
 * issuer name followed by the serial as an INTEGER; Encode writes that sequence out as bytes
 * through BerWriter.
 */
using System.IO;
using Mail;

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
        _serial = HexString.ToBytes(serial);
    }

    public byte[] Encode()
    {
        MemoryStream stream = new MemoryStream();
        BerWriter writer = new BerWriter(stream);
        writer.WriteObject(ToSequence());

        return stream.ToArray();
    }

    public BerSequence ToSequence()
    {
        // The raw issuer bytes are parsed back into an object so the sequence nests the name
        // itself; only the first object in them is read.
        BerDecoder reader = new BerDecoder(new MemoryStream(_issuer));
        BerBase name = reader.ReadObject();

        BerInteger serial = new BerInteger();
        // The bytes from the hex serial string become the INTEGER's content unchanged.
        serial.RawData = _serial;

        BerSequence issuer = new BerSequence();
        issuer.Children.Add(name);
        issuer.Children.Add(serial);

        return issuer;
    }
}
