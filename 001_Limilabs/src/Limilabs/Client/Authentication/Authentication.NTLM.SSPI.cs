/*
 * Interop structures for SSPI calls. SecurityBuffer is laid out sequentially so it can be passed
 * to native code, and it owns unmanaged memory from Marshal.AllocHGlobal that only Dispose
 * releases. SecurityBufferDescriptor simply pairs a managed byte array with a buffer type.
 */
using System;
using System.Security;
using System.Runtime.InteropServices;

namespace Limilabs.Client.Authentication
{
    [StructLayout(LayoutKind.Sequential)]
    internal struct SecurityBuffer : IDisposable
    {
        public int cbBuffer;
        public int BufferType;
        public IntPtr pvBuffer;

        /// <summary>
        /// Allocates uninitialized unmanaged memory of the given size, typed as a token buffer, for
        /// native code to write output into.
        /// </summary>
        [SecuritySafeCritical]
        public SecurityBuffer(int bufferSize)
        {
            cbBuffer = bufferSize;
            BufferType = (int)SecurityBufferType.SECBUFFER_TOKEN;
            pvBuffer = Marshal.AllocHGlobal(bufferSize);
        }

        /// <summary>
        /// Copies the managed bytes into fresh unmanaged memory of exactly their length.
        /// </summary>
        [SecuritySafeCritical]
        public SecurityBuffer(byte[] bufferData)
        {
            cbBuffer = bufferData.Length;
            BufferType = (int)SecurityBufferType.SECBUFFER_TOKEN;
            pvBuffer = Marshal.AllocHGlobal(cbBuffer);
            Marshal.Copy(bufferData, 0, pvBuffer, cbBuffer);
        }

        /// <summary>
        /// A null or empty array allocates nothing and leaves a zero pointer and size, so Dispose
        /// has nothing to free for such a buffer.
        /// </summary>
        [SecuritySafeCritical]
        public SecurityBuffer(byte[]? bufferData, SecurityBufferType bufferType)
        {
            BufferType = (int)bufferType;
            if (bufferData == null || bufferData.Length == 0)
            {
                cbBuffer = 0;
                pvBuffer = IntPtr.Zero;
            }
            else
            {
                cbBuffer = bufferData.Length;
                pvBuffer = Marshal.AllocHGlobal(cbBuffer);
                Marshal.Copy(bufferData, 0, pvBuffer, cbBuffer);
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        [SecuritySafeCritical]
        private void Dispose(bool disposing)
        {
            // Only this struct instance's pointer is zeroed, so copies of the struct still hold
            // the old address. Exactly one copy of a buffer should be disposed.
            if (pvBuffer != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(pvBuffer);
                pvBuffer = IntPtr.Zero;
            }
        }
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct SecurityBufferDescriptor
    {
        public byte[] UnmanagedToken;
        public SecurityBufferType SecBufferType;

        public SecurityBufferDescriptor(byte[] unmanagedToken, SecurityBufferType tokenType)
        {
            UnmanagedToken = unmanagedToken;
            SecBufferType = tokenType;
        }
    }
}
