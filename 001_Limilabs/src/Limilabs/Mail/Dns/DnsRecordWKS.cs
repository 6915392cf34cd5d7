/*
 * A WKS record: Parse reads a four-byte IPv4 address, a one-byte protocol and a bitmap that fills
 * the rest of the data. ParseBits turns the set bits of the bitmap into an array of numbers.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Mail.IO;

namespace Limilabs.Mail.Dns;

internal class DnsRecordWKS : DnsRecord
{
    internal DnsRecordWKS(DnsRecordBase dnsRecordBase)
        : base(dnsRecordBase) { }

    public ProtocolType Protocol { get; set; }

    public IPAddress Host { get; set; }

    public short[] FlagBits { get; set; }

    public override void Parse(Stream stream)
    {
        // The bitmap length is the data length minus 4 address bytes and 1 protocol byte; with
        // Length 7 the bitmap is 2 bytes.
        int length = RecordBase.Length - 4 - 1;
        BigEndianReader reader = new BigEndianReader(stream);

        Host = IPV4Address(reader);
        Protocol = (ProtocolType)reader.ReadByte();

        var bitmap = reader.ReadBytes(length);
        FlagBits = ParseBits(bitmap);
    }

    private static short[] ParseBits(byte[] bitmap)
    {
        var flags = new short[1024];
        var i = 0;

        for (var b = 0; b < bitmap.Length; b++)
        {
            var bits = bitmap[b];
            int pos = 0;
            // j counts from 7 down to 0 and stops when the byte wraps to 255, giving eight steps
            // per byte. Each step shifts before it tests the top bit, so in byte b, bit 0x40 gives
            // b*8+1, 0x20 gives b*8+2, and so on.
            for (byte j = 7; j != 255; j--)
            {
                var flag = b * 8 + pos++ + 1;
                bits <<= 1;

                if ((128 & bits) == 128)
                {
                    flags[i] = (short)flag;
                    i++;
                }
            }
        }

        // Only the i numbers found are copied out, in increasing order.
        var result = new short[i];
        Array.Copy(flags, 0, result, 0, i);
        return result;
    }

    private static IPAddress IPV4Address(BigEndianReader reader)
    {
        return new IPAddress(reader.ReadBytes(4));
    }

    private static IPAddress IPV6Address(BigEndianReader reader)
    {
        return new IPAddress(reader.ReadBytes(16));
    }
}
