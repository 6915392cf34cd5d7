/*
 * Wraps a TCP socket as a line-oriented text connection that protocol clients build on. Connect or
 * Attach opens a NetworkStream over the socket and can replace it with an SslStream authenticated
 * using SSLConfiguration. It then puts a StreamReader and StreamWriter on top and calls the
 * GetServerGreeting hook. Send writes one command line through the writer, and Close runs the
 * CloseCommand hook before Dispose closes writer and reader. Subclasses supply the greeting and
 * closing exchanges by overriding those two hooks.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;

namespace Limilabs.Client
{
    public class TcpTextClient : IDisposable
    {
        #region creation

        /// <summary>
        /// Runs Initialize.Do once for the type, before the first instance or static member is
        /// used.
        /// </summary>
        static TcpTextClient()
        {
            Initialize.Do();
        }

        public TcpTextClient(AddressFamily addressFamily)
        {
            _socket = new Socket(addressFamily, SocketType.Stream, ProtocolType.Tcp);
            // The timeouts are stored on the socket in whole milliseconds: 20 seconds becomes
            // 20000, and the int cast drops fractions of a millisecond.
            ReceiveTimeout = TimeSpan.FromSeconds(20);
            SendTimeout = TimeSpan.FromSeconds(20);

            // Each client gets its own configuration, so certificate handlers and the target host
            // belong to one connection.
            SSLConfiguration = new SSLConfiguration();
        }

        #endregion

        #region ITcpSession Members

        #region public properties

        private SSLConfiguration sslConfiguration;

        public SSLConfiguration SSLConfiguration
        {
            get { return sslConfiguration; }
            private set { sslConfiguration = value; }
        }

        public TimeSpan ReceiveTimeout
        {
            get { return TimeSpan.FromMilliseconds(_socket.ReceiveTimeout); }
            set
            {
                _socket.ReceiveTimeout = (int)value.TotalMilliseconds;
            }
        }

        public TimeSpan SendTimeout
        {
            get { return TimeSpan.FromMilliseconds(_socket.SendTimeout); }
            set
            {
                _socket.SendTimeout = (int)value.TotalMilliseconds;
            }
        }

        public bool Connected
        {
            get { return _socket.Connected; }
        }

        private Socket _socket;

        public Socket Socket
        {
            get { return _socket; }
        }

        /// <summary>
        /// Return null if stream is not SSLStream
        /// </summary>
        public SslStream SSLStream
        {
            get { return _stream as SslStream; }
        }

        private Stream _stream;

        public Stream Stream
        {
            get { return _stream; }
        }


        private StreamReader _reader;

        public StreamReader Reader
        {
            get { return _reader; }
            internal set { _reader = value; }
        }

        private StreamWriter _writer;

        public StreamWriter Writer
        {
            get { return _writer; }
            internal set { _writer = value; }
        }

        #endregion

        #region audit methods

        /// <summary>
        /// Throws ServerException when the host is null or empty or the second value is null; an
        /// empty second string passes.
        /// </summary>
        internal static void EnsureValuesAreNotNSOrNull(string host, string ns)
        {
            if (string.IsNullOrEmpty(host) || ns == null)
                throw new ServerException(Messages.ServerRejectedConnection);
        }

        #endregion

        #region Login()
        public void AttachSSL(Socket socket, string targetHost)
        {
            // The target host must be set before Attach, because the handshake inside it reads
            // SSLConfiguration.TargetHost.
            SSLConfiguration.TargetHost = targetHost;
            Attach(socket, useSSL: true);
        }

        public void Attach(Socket socket)
        {
            Attach(socket, false);
        }

        /// <summary>
        /// Calling this with useSSL true directly uses whatever TargetHost is already set.
        /// </summary>
        public void Attach(Socket socket, bool useSSL)
        {
            // Closes any writer and reader from an earlier stream first. The given socket then
            // belongs to the new NetworkStream, so closing the stream later also closes the
            // socket.
            Dispose();

            _socket = socket;
            _stream = new NetworkStream(_socket, ownsSocket: true);
            if (useSSL)
                SwitchToSSL();
            else
                SetStreamsForSocket(_stream);

            GetServerGreeting();
        }

        #endregion

        #region GetServerResponse()

        /// <summary>
        /// Empty here; subclasses override it to read the server's first reply once the streams are
        /// ready.
        /// </summary>
        protected virtual void GetServerGreeting()
        {
        }

        #endregion

        #region StreamsAndSSL

        /// <summary>
        /// Reader and writer share one stream and the library's default encoding; WriteLine ends
        /// each command with Defaults.defaultNewLine rather than the platform newline.
        /// </summary>
        private void SetStreamsForSocket(Stream stream)
        {
            var encoding = Defaults.defaultEncoding;
            Reader = new StreamReader(stream, encoding);
            Writer = new StreamWriter(stream, encoding);
            Writer.NewLine = Defaults.defaultNewLine;
        }
        #endregion

        #region ServerCertificateValidate

        /// <summary>
        /// Handlers are stored on SSLConfiguration, so they take effect at the next TLS handshake
        /// made by SwitchToSSL.
        /// </summary>
        public event ServerCertificateValidateEventHandler ServerCertificateValidate
        {
            add { SSLConfiguration.ServerCertificateValidate += value; }
            remove { SSLConfiguration.ServerCertificateValidate -= value; }
        }

        #endregion

        #region SSL

        private SslStream getSSLStream(Stream s)
        {
            // leaveInnerStreamOpen is false, so closing the SslStream also closes the
            // NetworkStream and, through it, the socket.
            var stream = new SslStream(s, false, SSLConfiguration.OnRemoteCertificateValidation);

            // Blocks until the handshake ends; a rejected certificate or a failed negotiation
            // throws here, and Connect wraps that in ServerException.
            stream.AuthenticateAsClient(
                SSLConfiguration.TargetHost,
                SSLConfiguration.ClientCertificates,
                SSLConfiguration.EnabledSslProtocols,
                SSLConfiguration.CheckCertificateRevocation);
            return stream;
        }

        #endregion

        #region Connect()

        public void Connect(string host, int port)
        {
            Connect(host, port, false);
        }

        public void ConnectSSL(string host, int port)
        {
            Connect(host, port, true);
        }


        public void Connect(string host, int port, bool useSSL)
        {
            // The host string is also the name the server certificate must match; the IP overloads
            // pass the address text here.
            SSLConfiguration.TargetHost = host;
            try
            {
                // Connection and handshake failures both surface as ServerException, with the
                // original exception as the inner one.
                _socket.Connect(host, port);
                _stream = new NetworkStream(_socket, ownsSocket: true);
                if (useSSL)
                    SwitchToSSL();
                else
                    SetStreamsForSocket(_stream);
            }
            catch (Exception ex)
            {
                throw new ServerException(ex.Message, ex);
            }

            // The greeting hook runs outside the try, so its exceptions propagate unwrapped.
            GetServerGreeting();
        }

        /// <summary>
        /// Protected so subclasses can upgrade an open plain connection in place: the current
        /// stream is wrapped, and a new reader and writer replace the old ones.
        /// </summary>
        protected void SwitchToSSL()
        {
            _stream = getSSLStream(_stream);
            SetStreamsForSocket(_stream);
        }

        public void Connect(IPAddress ipAddress, int port, bool useSSL)
        {
            Connect(new IPEndPoint(ipAddress, port), useSSL);
        }

        public void Connect(IPEndPoint ipEndPoint, bool useSSL)
        {
            // The address text becomes the host, so an SSL connection made this way checks the
            // certificate against the IP string.
            var address = ipEndPoint.Address.ToString();
            Connect(address, ipEndPoint.Port, useSSL);
        }
        #endregion

        #region Send()

        public void Send(string command)
        {
            // Fails with ServerException before writing when the socket is not connected; write
            // and flush errors are wrapped the same way.
            CheckConnection();
            Guard.Check();

            Log.Write(Messages.Client + command);
            try
            {
                Writer.WriteLine(command);
                Writer.Flush();
            }
            catch (Exception ex)
            {
                throw new ServerException(ex.Message, ex);
            }
        }

        #endregion

        #region CheckConnection()

        /// <summary>
        /// Refuses a login without user name or password before anything is sent.
        /// </summary>
        protected static void CheckUserNameAndPasswordForNull(string user, string password)
        {
            Guard.NotNull(user, "user");
            Guard.NotNull(password, "password");
        }

        private void CheckConnection()
        {
            if (!Connected)
                throw new ServerException(Messages.NotConnected);
        }
        #endregion

        #region Socket/Stream Access

        /// <summary>
        /// Requires a live connection; the cast holds for IP sockets, whose LocalEndPoint is an
        /// IPEndPoint.
        /// </summary>
        internal IPAddress LocalIPEndPoint()
        {
            CheckConnection();
            return ((IPEndPoint)_socket.LocalEndPoint).Address;
        }

        #endregion

        #region Close()

        protected virtual void CloseCommand()
        {
        }

        /// <summary>
        /// Dispose runs in finally, so reader and writer are closed even when CloseCommand or the
        /// flush throws; an unconnected client goes straight to Dispose.
        /// </summary>
        public void Close()
        {
            try
            {
                if (Connected)
                {
                    CloseCommand();
                    Writer.Flush();
                }
            }
            finally
            {
                Dispose();
            }
        }

        /// <summary>
        /// With throwExceptions false, every failure from Close is swallowed, after Dispose has
        /// already been attempted.
        /// </summary>
        public void Close(bool throwExceptions)
        {
            try
            {
                Close();
            }
            catch
            {
                if (throwExceptions)
                {
                    throw;
                }
            }
        }

        #endregion

        #region Dispose()

        /// <summary>
        /// The writer is closed first so that its buffered text is flushed before the shared stream
        /// goes away, and any failure is rethrown as ServerException. The socket closes through the
        /// owning stream, so a client that never connected has no streams and its socket is left as
        /// it is.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (Writer != null) Writer.Close();
                if (Reader != null) Reader.Close();
            }
            catch (Exception ex)
            {
                throw new ServerException(ex.Message, ex);
            }
        }

        #endregion
        #endregion
    }
}
