/*
 * Runs a TCP listener on the loopback address. A background accept loop hands each connection in
 * turn to a subclass's Serve, and the subclass scripts the protocol and can move the stream onto
 * TLS with the shared certificate. A test constructs the server, connects to Port, and disposes
 * the server to stop the listener and end the loop.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;

namespace Tests
{
    /// <summary>
    /// A scripted server on 127.0.0.1 for the tests, on a port of its own: it serves one client at
    /// a time (Serve), over TLS with Data/server.pfx where the script asks for it.
    /// </summary>
    public abstract class LoopbackServer : IDisposable
    {
        public static readonly X509Certificate2 Certificate = new X509Certificate2(
            Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "server.pfx"), "test");

        /// <summary>
        /// Port 0 lets the operating system pick a free port, which Port reads back once the
        /// listener has started.
        /// </summary>
        private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);

        protected LoopbackServer()
        {
            _listener.Start();
            // Started after the listener, so Port is valid and connections queue as soon as the
            // constructor returns. The thread is a background thread so it never keeps the test
            // process alive.
            new Thread(Run) { IsBackground = true }.Start();
        }

        public int Port
        {
            get { return ((IPEndPoint)_listener.LocalEndpoint).Port; }
        }

        private void Run()
        {
            try
            {
                while (true)
                {
                    using (TcpClient client = _listener.AcceptTcpClient())
                    {
                        // An IOException ends only this client. The SocketException or
                        // ObjectDisposedException that Stop causes in AcceptTcpClient ends the
                        // whole loop.
                        try
                        {
                            Serve(client.GetStream());
                        }
                        catch (IOException)
                        {
                        }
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

        protected abstract void Serve(Stream stream);

        protected static string Decode(string base64)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(base64));
        }

        protected static Stream StartTls(Stream stream)
        {
            var ssl = new SslStream(stream, false);
            // Authenticates as server with TLS 1.2 only, no client certificate and no revocation
            // check. The SslStream takes ownership of the inner stream.
            ssl.AuthenticateAsServer(Certificate, false, System.Security.Authentication.SslProtocols.Tls12, false);
            return ssl;
        }

        public void Dispose()
        {
            _listener.Stop();
        }
    }
}
