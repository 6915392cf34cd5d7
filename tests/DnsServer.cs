using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Tests
{
    /// <summary>
    /// A scripted DNS server on 127.0.0.1 for the tests, over UDP and TCP on the same port: the test
    /// gives the reply to each query (see Reply); the server records the transport of each query.
    /// </summary>
    public sealed class DnsServer : IDisposable
    {
        private readonly TcpListener _tcp;
        private readonly UdpClient _udp;
        private readonly Func<byte[], bool, byte[]> _reply;
        public readonly List<string> Transports = new List<string>();

        /// <param name="reply">The reply to a query (its bytes; true over TCP).</param>
        public DnsServer(Func<byte[], bool, byte[]> reply)
        {
            _reply = reply;
            while (true)
            {
                _tcp = new TcpListener(IPAddress.Loopback, 0);
                _tcp.Start();
                try
                {
                    _udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, Port));
                    break;
                }
                catch (SocketException)
                {
                    _tcp.Stop();
                }
            }
            new Thread(ServeUdp) { IsBackground = true }.Start();
            new Thread(ServeTcp) { IsBackground = true }.Start();
        }

        public int Port
        {
            get { return ((IPEndPoint)_tcp.LocalEndpoint).Port; }
        }

        private void ServeUdp()
        {
            try
            {
                while (true)
                {
                    var client = new IPEndPoint(IPAddress.Any, 0);
                    byte[] query = _udp.Receive(ref client);
                    lock (Transports)
                        Transports.Add("UDP");
                    byte[] reply = _reply(query, false);
                    _udp.Send(reply, reply.Length, client);
                }
            }
            catch (SocketException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        private void ServeTcp()
        {
            try
            {
                while (true)
                {
                    using (TcpClient client = _tcp.AcceptTcpClient())
                    {
                        NetworkStream stream = client.GetStream();
                        byte[] length = ReadFully(stream, 2);
                        byte[] query = ReadFully(stream, (length[0] << 8) | length[1]);
                        lock (Transports)
                            Transports.Add("TCP");
                        byte[] reply = _reply(query, true);
                        stream.Write(new[] { (byte)(reply.Length >> 8), (byte)reply.Length }, 0, 2);
                        stream.Write(reply, 0, reply.Length);
                    }
                }
            }
            catch (SocketException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        private static byte[] ReadFully(Stream stream, int count)
        {
            byte[] data = new byte[count];
            for (int read = 0, n; read < count; read += n)
            {
                if ((n = stream.Read(data, read, count - read)) == 0)
                    throw new EndOfStreamException();
            }
            return data;
        }

        /// <summary>
        /// The question's name and type of a query.
        /// </summary>
        public static string Question(byte[] query, out int type)
        {
            var name = new StringBuilder();
            int offset = 12;
            for (; query[offset] != 0; offset += query[offset] + 1)
                name.Append(name.Length == 0 ? "" : ".").Append(Encoding.ASCII.GetString(query, offset + 1, query[offset]));
            type = (query[offset + 1] << 8) | query[offset + 2];
            return name.ToString();
        }

        /// <summary>
        /// A reply to the query: its id and question, the response code, TC when truncated, and the
        /// answer records (see Record).
        /// </summary>
        public static byte[] Reply(byte[] query, int responseCode, bool truncated, params byte[][] answers)
        {
            int questionEnd = 12;
            while (query[questionEnd] != 0)
                questionEnd += query[questionEnd] + 1;
            questionEnd += 5;
            var reply = new List<byte> { query[0], query[1], (byte)(0x81 | (truncated ? 0x02 : 0)), (byte)(0x80 | responseCode), 0, 1, 0, (byte)answers.Length, 0, 0, 0, 0 };
            for (int i = 12; i < questionEnd; i++)
                reply.Add(query[i]);
            foreach (byte[] answer in answers)
                reply.AddRange(answer);
            return reply.ToArray();
        }

        /// <summary>
        /// An answer record of the question's name (written as a pointer to it), class IN.
        /// </summary>
        public static byte[] Record(int type, params byte[][] data)
        {
            var rdata = new List<byte>();
            foreach (byte[] part in data)
                rdata.AddRange(part);
            var record = new List<byte> { 0xC0, 12, (byte)(type >> 8), (byte)type, 0, 1, 0, 0, 0x0E, 0x10, (byte)(rdata.Count >> 8), (byte)rdata.Count };
            record.AddRange(rdata);
            return record.ToArray();
        }

        /// <summary>
        /// A name as labels, ended by a zero byte.
        /// </summary>
        public static byte[] Name(string name)
        {
            var bytes = new List<byte>();
            foreach (string label in name.Split('.'))
            {
                bytes.Add((byte)label.Length);
                bytes.AddRange(Encoding.ASCII.GetBytes(label));
            }
            bytes.Add(0);
            return bytes.ToArray();
        }

        /// <summary>
        /// TXT data: each string after its length.
        /// </summary>
        public static byte[] Text(params string[] strings)
        {
            var bytes = new List<byte>();
            foreach (string text in strings)
            {
                bytes.Add((byte)text.Length);
                bytes.AddRange(Encoding.ASCII.GetBytes(text));
            }
            return bytes.ToArray();
        }

        /// <summary>
        /// A 16-bit value, network order.
        /// </summary>
        public static byte[] Short(int value)
        {
            return new[] { (byte)(value >> 8), (byte)value };
        }

        public void Dispose()
        {
            _tcp.Stop();
            _udp.Close();
        }
    }
}
