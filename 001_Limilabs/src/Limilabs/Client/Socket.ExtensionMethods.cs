/*
 * Adds two Socket helpers: one turns on TCP keep-alive and sets its timing through the keep-alive
 * IOControl, and the other checks whether the connection is still usable by sending zero bytes
 * without blocking.
 */
using System;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using Limilabs.Client.IMAP;
using Limilabs.Mail;

// ReSharper disable once CheckNamespace
namespace Limilabs.Client
{
    /// <summary>
    /// Socket Extension Methods
    /// </summary>
    internal static class SocketExtensions
    {
        /// <summary>
        /// Enables the TCP keep-alives with custom interval.
        /// </summary>
        /// <param name="keepAliveTime">The keep alive time.</param>
        /// <param name="keepAliveInterval">The keep alive interval.</param>
        public static void EnableTCPKeepAlive(this Socket socket,
                                              TimeSpan keepAliveTime,
                                              TimeSpan keepAliveInterval)
        {
            socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.KeepAlive, true);

            var keepAlive = (uint)keepAliveTime.TotalMilliseconds;
            var keepAliveTimeout = (uint)keepAliveInterval.TotalMilliseconds;

            // The buffer holds the three 32-bit fields of the keep-alive control structure: the
            // on/off flag, the idle time and the probe interval, with both times in milliseconds.
            // The idle time is also written into the flag slot, where any nonzero value means on.
            var size = Marshal.SizeOf(typeof(uint));
            var joinedArray = new byte[size * 3];

            BitConverter.GetBytes(keepAlive).CopyTo(joinedArray, 0);
            BitConverter.GetBytes(keepAlive).CopyTo(joinedArray, size);
            BitConverter.GetBytes(keepAliveTimeout).CopyTo(joinedArray, size * 2);

            socket.IOControl(IOControlCode.KeepAliveValues, joinedArray, null);
        }

        public static bool IsSocketConnected(this Socket socket) {
            var origBlockingState = socket.Blocking;
            try {
                var buffer = new byte[0];
                // Non-blocking mode makes the empty send return or fail at once instead of
                // waiting; the finally block restores the caller's mode on every path.
                socket.Blocking = false;
                socket.Send(buffer, 0, SocketFlags.None);
                return true;
            }
            catch (SocketException e) {
                if (e.NativeErrorCode.Equals(10035)) // is the same as EWOULDBLOCK, meaning that would block
                    return true;

                return false;
            }
            finally {
                socket.Blocking = origBlockingState;
            }
        }
    }
}
