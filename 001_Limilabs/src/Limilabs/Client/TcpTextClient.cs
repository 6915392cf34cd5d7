/*
 * Wraps one TCP socket as a text command client: the constructor creates a stream socket with
 * 20-second timeouts and a default SSL configuration, then Connect, BeginConnect plus EndConnect,
 * or Attach open a connection, wrap it in a NetworkStream, optionally stack an SslStream on it,
 * and finally call the virtual GetServerGreeting hook. The shared field baseStream is always the
 * outermost stream, and it is replaced as layers are added: first by StartSSL, then by the
 * write-ignoring wrapper from BeginClosing. Send writes through that outermost stream. Close runs
 * the virtual CloseCommand and then Dispose. Failures while connecting, sending or disposing are
 * rethrown as ServerException, with the original as the inner exception.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using Limilabs.Mail;

namespace Limilabs.Client
{
    /// <summary>
    /// Subclasses hook into the connection lifecycle by overriding GetServerGreeting, which runs
    /// after every successful connect or attach, and CloseCommand, which runs from Close while
    /// still connected.
    /// </summary>
    public class TcpTextClient : IDisposable
    {
        /// <summary>
        /// Replaced by Attach. Once a NetworkStream is built over it with ownsSocket true,
        /// disposing that stream also closes this socket.
        /// </summary>
        private Socket socket;
        /// <summary>
        /// Null until a connect or attach succeeds. StartSSL and BeginClosing wrap the current
        /// value, so the field ends up holding the outermost layer.
        /// </summary>
        private Stream baseStream;
        private SSLConfiguration sslConfiguration;
        /// <summary>
        /// Neither flag is ever cleared, so each one marks a one-way transition for this instance.
        /// </summary>
        private bool isEncrypted;
        private bool isClosing;

        /// <summary>
        /// Runs once per process, before the first instance is created or any static member is
        /// used.
        /// </summary>
        static TcpTextClient()
        {
            StaticInitializer.Instance().Run();
        }

        public TcpTextClient(AddressFamily addressFamily)
        {
            socket = new Socket(addressFamily, SocketType.Stream, ProtocolType.Tcp);

            // Default timeouts
            ReceiveTimeout = TimeSpan.FromSeconds(20);
            SendTimeout = TimeSpan.FromSeconds(20);

            SetSSLConfiguration(new SSLConfiguration());
        }

        public SSLConfiguration SSLConfiguration
        {
            get { return sslConfiguration; }
        }

        private void SetSSLConfiguration(SSLConfiguration value)
        {
            sslConfiguration = value;
        }

        public TimeSpan ReceiveTimeout
        {
            get
            {
                return TimeSpan.FromMilliseconds(socket.ReceiveTimeout);
            }
            set
            {
                // The cast truncates the fraction, so a TimeSpan of 1.5 ms is stored as 1 ms. The
                // getter then reads back the truncated value.
                socket.ReceiveTimeout = (int) value.TotalMilliseconds;
            }
        }

        public TimeSpan SendTimeout
        {
            get
            {
                return TimeSpan.FromMilliseconds(socket.SendTimeout);
            }
            set
            {
                socket.SendTimeout = (int) value.TotalMilliseconds;
            }
        }

        public bool Connected
        {
            get
            {
                try
                {
                    // After Dispose the socket may throw ObjectDisposedException; that case is
                    // reported as not connected instead.
                    return SocketHelper.IsConnected(socket);
                }
                catch (ObjectDisposedException)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Set timespan before TcpKeepAlive drops the connection and TcpKeepAlive interval.
        /// </summary>
        public void TcpKeepAlive(TimeSpan keepAliveTime, TimeSpan keepAliveInterval)
        {
            SocketHelper.SetTcpKeepAlive(socket, keepAliveTime, keepAliveInterval);
        }

        /// <summary>
        /// Gets the underlying network Socket.
        /// </summary>
        public Socket Socket { get { return socket; } }

        public bool IsEncrypted
        {
            get { return isEncrypted; }
        }

        private void SetIsEncrypted(bool value)
        {
            isEncrypted = value;
        }

        internal bool IsClosing()
        {
            return isClosing;
        }

        private void SetIsClosing(bool value)
        {
            isClosing = value;
        }

        public Stream Stream
        {
            get { return baseStream; }
        }

        internal static void ValidateLoginParameters(string login, string password)
        {
            // Rejects a null or empty login but only a null password, so an empty password passes.
            if (string.IsNullOrEmpty(login) || password == null)
            {
                throw new Exception(StringTable.Get(2127435553));
            }
        }

        public void AttachSSL(Socket socket, string targetHost)
        {
            // The host name is stored first so that the SSL handshake inside Attach validates the
            // certificate against it.
            SSLConfiguration.TargetHost = targetHost;
            Attach(socket, true);
        }

        /// <summary>
        /// Initializes client with existing Socket.
        /// </summary>
        public void Attach(Socket socket)
        {
            Attach(socket, false);
        }

        /// <summary>
        /// Initializes client with existing Socket.
        /// </summary>
        public void Attach(Socket socket, bool useSSL)
        {
            // Disposes the current stream and closes the current socket, including the one made by
            // the constructor, before adopting the supplied socket.
            Dispose();
            this.socket = socket;

            // The true argument makes the stream own the socket, so disposing the stream closes
            // the socket.
            baseStream = new NetworkStream(this.socket, true);

            if (useSSL)
                StartSSL();

            GetServerGreeting();
        }

        protected virtual void GetServerGreeting()
        {
            //get some server info if needed
        }

        /// <summary>
        /// Occurs when the client needs to validate the servers certificate.
        /// </summary>
        public event ServerCertificateValidateEventHandler ServerCertificateValidate
        {
            add { SSLConfiguration.ServerCertificateValidate += value; }
            remove { SSLConfiguration.ServerCertificateValidate -= value; }
        }


        /// <summary>
        /// With leaveInnerStreamOpen set to false, disposing the SslStream also disposes the stream
        /// beneath it. AuthenticateAsClient performs the handshake synchronously and throws if it
        /// fails, for example when the validation callback rejects the certificate.
        /// </summary>
        private SslStream GetSslStream(Stream stream)
        {
            var ssl = new SslStream(
                stream,
                false,
                SSLConfiguration.ValidateServerCertificate);

            ssl.AuthenticateAsClient(
                sslConfiguration.TargetHost,
                sslConfiguration.ClientCertificates,
                sslConfiguration.EnabledSslProtocols,
                sslConfiguration.CheckCertificateRevocation);

            return ssl;
        }

        /// <summary>
        /// Switches the current connection to SSL.
        /// </summary>
        internal void StartSSL()
        {
            // A connection that is already closing, or already encrypted, cannot be upgraded.
            // IsEncrypted is set before the handshake, so it is already true if GetSslStream
            // throws.
            if (IsClosing())
                throw new Exception(StringTable.Get(2127435529));

            if (IsEncrypted)
                throw new Exception(StringTable.Get(2127435604));

            SetIsEncrypted(true);
            baseStream = GetSslStream(baseStream);
        }

        internal void BeginClosing()
        {
            if (IsClosing())
                throw new Exception(StringTable.Get(2127435529));

            SetIsClosing(true);

            // Every later write goes through this wrapper, and from here on StartSSL refuses to
            // run.
            baseStream = new WriteIgnoreStream(baseStream);
        }

        public void Connect(string host, int port, bool useSSL)
        {
            SSLConfiguration.TargetHost = host;

            try
            {
                socket.Connect(host, port);
                baseStream = new NetworkStream(socket, true);

                if (useSSL)
                    StartSSL();
            }
            catch (Exception e)
            {
                // GetServerGreeting is called outside this try, so exceptions from an override
                // reach the caller unwrapped.
                throw new ServerException(e.Message,e);
            }

            GetServerGreeting();
        }

        public void Connect(string host, int port)
        {
            Connect(host, port, false);
        }

        public void ConnectSSL(string host, int port)
        {
            Connect(host, port, true);
        }

        public void Connect(IPAddress ipAddress, int port, bool useSSL)
        {
            Connect(new IPEndPoint(ipAddress, port), useSSL);
        }

        public void Connect(IPEndPoint ipEndPoint, bool useSSL)
        {
            // The address is converted to text and passed to the string overload, which then also
            // uses it as the SSL target host.
            string host = ipEndPoint.Address.ToString();
            Connect(host, ipEndPoint.Port, useSSL);
        }

        public IAsyncResult BeginConnect(IPEndPoint ipEndPoint, bool useSSL)
        {
            string host = ipEndPoint.Address.ToString();
            return BeginConnect(host, ipEndPoint.Port, useSSL);
        }

        public IAsyncResult BeginConnectSSL(string host, int port)
        {
            return BeginConnect(host, port, true, null);
        }

        public IAsyncResult BeginConnectSSL(string host, int port, AsyncCallback asyncCallback)
        {
            return BeginConnect(host, port, true, asyncCallback);
        }

        public IAsyncResult BeginConnect(string host, int port)
        {
            return BeginConnect(host, port, false, null);
        }

        public IAsyncResult BeginConnect(string host, int port, bool useSSL)
        {
            return BeginConnect(host, port, useSSL, null);
        }

        public IAsyncResult BeginConnect(string host, int port, bool useSSL, AsyncCallback asyncCallback)
        {
            SSLConfiguration.TargetHost = host;
            // The state object carries the SSL choice to EndConnect, because the socket's async
            // result is the only thing the two calls share.
            AsyncState state = new AsyncState();
            state.SetUseSSL(useSSL);
            return socket.BeginConnect(host, port, asyncCallback, state);
        }

        public void EndConnect(IAsyncResult result)
        {
            try
            {
                socket.EndConnect(result);
                baseStream = new NetworkStream(socket, true);

                // The cast assumes the result came from this class's BeginConnect; any other
                // result would fail here and surface as a ServerException.
                AsyncState state = (AsyncState)result.AsyncState;
                if (state.GetUseSSL())
                    StartSSL();
            }
            catch (Exception e)
            {
                throw new ServerException(e.Message,e);
            }

            GetServerGreeting();
        }

        public void Send(string command)
        {
            // Only the string overload checks the connection and calls UsageGuard; the byte
            // overload writes straight to the stream.
            CheckConnection();
            UsageGuard.Check();

            Log.Client(StringTable.Get(2127435682) + command);

            // The terminator from the string table is appended before encoding, so callers pass a
            // command without it.
            var cmd = EncodingProvider.GetCommandEncoding().GetBytes(command + StringTable.Get(2127442391));

            try
            {
                baseStream.Write(cmd, 0, cmd.Length);
                // Flushing sends the command at once instead of leaving it buffered, for example
                // in the SslStream.
                baseStream.Flush();
            }
            catch (Exception e)
            {
                throw new ServerException(e.Message,e);
            }
        }

        public void Send(byte[] bytes)
        {
            // The bytes are decoded for logging only when logging is on, which skips a full-buffer
            // conversion otherwise.
            if (Log.Enabled)
            {
                Log.Client(StringTable.Get(2127435682) + EncodingProvider.GetLogEncoding().GetString(bytes));
            }

            try
            {
                baseStream.Write(bytes, 0, bytes.Length);
                baseStream.Flush();
            }
            catch (Exception e)
            {
                throw new ServerException(e.Message,e);
            }
        }

        private void CheckConnection()
        {
            if (!Connected)
                throw new ServerException(StringTable.Get(2127435688));
        }

        /// <summary>
        /// IP address that is used by client to communicate with server.
        /// </summary>
        internal IPAddress clientIPAddress()
        {
            CheckConnection();
            // The local endpoint of a connected TCP socket is an IPEndPoint, which makes this cast
            // hold after CheckConnection passes.
            return ((IPEndPoint) socket.LocalEndPoint).Address;
        }

        /// <summary>
        /// Override to perform any additional things before closing the connection.
        /// </summary>
        protected virtual void CloseCommand(bool throwException)
        {
            //close nicely
        }

        /// <summary>
        /// Closes the client and its network connection.
        /// </summary>
        public void Close()
        {
            Close(true);
        }

        /// <summary>
        /// Closes the client and its network connection.
        /// </summary>
        public void Close(bool throwException)
        {
            try
            {
                // CloseCommand runs only while connected. Its exceptions are swallowed when
                // throwException is false, and Dispose runs in every case.
                if (Connected)
                    CloseCommand(true);
            }
            catch
            {
                if (throwException)
                    throw;
            }
            finally
            {
                Dispose();
            }
        }

        /// <summary>
        /// The stream is disposed before the socket is closed. Neither field is reset, so Connected
        /// reports false afterwards through the ObjectDisposedException path.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (baseStream != null)
                    baseStream.Dispose();
                socket.Close();
            }
            catch (Exception e)
            {
                throw new ServerException(e.Message,e);
            }
        }
    }
}
