using System;
using System.IO;
using System.IO.Compression;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace Limilabs.Client
{
    /// <summary>
    /// Base of the mail protocol clients that run their commands as tasks over
    /// <see cref="TcpTextClient"/>: the client's state, the connection (plain, SSL, and compressed
    /// after COMPRESS), one command at a time, and the checks a client makes before it sends.
    /// </summary>
    public abstract class ClientBase : TcpTextClient, IDisposable
    {
        private static int _instances;
        private readonly SemaphoreSlim _commandLock = new SemaphoreSlim(1, 1);
        private bool _disposed;

        protected ClientBase() : base(AddressFamily.InterNetwork)
        {
            InstanceId = ((char)('a' + Interlocked.Increment(ref _instances) % 26)).ToString();
        }

        /// <summary>
        /// What the client may do next: Connected after the greeting, LoggedIn after a login,
        /// Broken once a reply could not be read.
        /// </summary>
        public ClientState State { get; internal set; }

        /// <summary>
        /// True once the connection runs over SSL/TLS, from the start or after STARTTLS.
        /// </summary>
        public bool IsEncrypted => SSLStream != null;

        /// <summary>
        /// Short text that starts every command tag of this client, so the tags of two clients in
        /// one log differ.
        /// </summary>
        internal string InstanceId { get; }

        /// <summary>
        /// True after COMPRESS=DEFLATE was accepted: both directions then run through deflate.
        /// </summary>
        internal bool Compressed { get; private set; }

        /// <summary>
        /// Connects, over SSL when asked, and reads the server's greeting (GetServerGreeting).
        /// </summary>
        protected Task ConnectAsync(string host, int port, bool useSSL, CancellationToken cancel)
        {
            cancel.ThrowIfCancellationRequested();
            Connect(host, port, useSSL);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Starts TLS on the open connection (after the server accepted STARTTLS).
        /// </summary>
        protected Task DoSslHandshakeAsync(CancellationToken cancel)
        {
            cancel.ThrowIfCancellationRequested();
            try
            {
                SwitchToSSL();
            }
            catch (Exception ex)
            {
                throw new ServerException(ex.Message, ex);
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// From now on the data runs through deflate; the caller builds its streams again.
        /// </summary>
        protected void EnableCompression()
        {
            Compressed = true;
            Writer = new StreamWriter(new DeflateStream(Stream, CompressionMode.Compress, true), Defaults.defaultEncoding)
            {
                NewLine = Defaults.defaultNewLine
            };
        }

        /// <summary>
        /// The stream replies are read from: the connection's, or its inflating view after COMPRESS.
        /// </summary>
        internal Stream ReadStream => Compressed ? new DeflateStream(Stream, CompressionMode.Decompress, true) : Stream;

        /// <summary>
        /// Lets one command at a time talk to the server: the command waits for the one before it
        /// to end, and the returned token ends it.
        /// </summary>
        protected IDisposable BeRobust()
        {
            ThrowIfDisposed();
            _commandLock.Wait();
            return new CommandGuard(_commandLock);
        }

        protected void ThrowIfDisposed()
        {
            if (_disposed)
                throw new ObjectDisposedException(GetType().Name);
        }

        /// <summary>
        /// The target named in an integrated (SSPI) login when the caller names none: the server
        /// the client is connected to.
        /// </summary>
        protected string GetDefaultDomain()
        {
            return SSLConfiguration.TargetHost;
        }

        /// <summary>
        /// Closes the connection; the client can't be used afterwards.
        /// </summary>
        public new void Dispose()
        {
            _disposed = true;
            base.Dispose();
        }
    }
}
