/*
 * Wraps a stream in a StreamLineReader and offers line reads and fixed-length byte reads, in
 * blocking and async forms, for protocol responses. Any read failure is rethrown as a
 * ServerException whose message is the original text plus the firewall hint, with the original
 * kept as the inner exception. This includes a line read that returns null because no data
 * arrived. Successful reads are passed to Log together with LogTag. All reads go through the one
 * reader, so line and byte reads on the same instance consume the stream in the order they are
 * called.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Limilabs.Mail;

namespace Limilabs.Client.Internal
{
    internal class ResponseReader
    {
        /// <summary>
        /// Appended after a space to every wrapped failure message.
        /// </summary>
        private const string FirewallHint = "Please make sure that antivirus and firewall software are disabled or configured correctly.";

        private readonly StreamLineReader _reader;

        /// <summary>
        /// Tag passed to each Log call; it stays null until set.
        /// </summary>
        private string _logTag;

        public string LogTag
        {
            get { return _logTag; }
            set { _logTag = value; }
        }

        public ResponseReader(Stream stream)
        {
            _reader = new StreamLineReader(stream);
        }

        public byte[] ReadLine()
        {
            byte[] line;
            try
            {
                line = _reader.ReadLine();
                // A null line means nothing more could be read; turning it into an exception means
                // callers never get null, and the catch below wraps it like any other failure.
                if (line == null)
                    throw new Exception("Tried to read a line. No data received.");
            }
            catch (Exception ex)
            {
                throw new ServerException(ex.Message + " " + FirewallHint, ex);
            }
            Log.ReceivedLine(line, LogTag);
            return line;
        }

        public async Task<byte[]> ReadLineAsync(CancellationToken cancel = default(CancellationToken))
        {
            byte[] line;
            try
            {
                line = await _reader.ReadLineAsync(cancel);
                if (line == null)
                    throw new Exception("Tried to read a line. No data received.");
            }
            catch (Exception ex)
            {
                throw new ServerException(ex.Message + " " + FirewallHint, ex);
            }
            Log.ReceivedLine(line, LogTag);
            return line;
        }

        public void ReadBytes(int count, Stream destination)
        {
            try
            {
                // When logging is on, the bytes are read into one array so they can be both logged
                // and written; otherwise they are copied straight to the destination without that
                // array.
                if (Log.Enabled)
                {
                    byte[] data = _reader.ReadBytes(count);
                    Log.ReceivedData(data, LogTag);
                    destination.Write(data, 0, count);
                }
                else
                {
                    _reader.CopyBytes(count, destination);
                }
            }
            catch (Exception ex)
            {
                throw new ServerException(ex.Message + " " + FirewallHint, ex);
            }
        }

        public async Task ReadBytesAsync(int count, Stream destination, CancellationToken cancel = default(CancellationToken))
        {
            try
            {
                if (Log.Enabled)
                {
                    byte[] data = await _reader.ReadBytesAsync(count, cancel);
                    Log.ReceivedData(data, LogTag);
                    await destination.WriteAsync(data, 0, count, cancel);
                }
                else
                {
                    await _reader.CopyBytesAsync(count, destination, cancel);
                }
            }
            catch (Exception ex)
            {
                throw new ServerException(ex.Message + " " + FirewallHint, ex);
            }
        }
    }
}
