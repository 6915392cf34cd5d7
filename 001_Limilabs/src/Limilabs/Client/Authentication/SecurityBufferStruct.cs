/*
 * Represents one SSPI buffer entry as it sits in unmanaged memory: a byte count, a buffer type and
 * a pointer to AllocHGlobal data. The constructors either reserve an uninitialized buffer of a
 * given size or copy managed bytes in, and they leave the pointer zero when there is nothing to
 * hold. Dispose frees the pointer.
 */
using System;
using System.Runtime.InteropServices;

namespace Limilabs.Client.Authentication
{
    /// <summary>
    /// The field order is count, type, pointer; SecurityBufferDescriptor reads and writes entries
    /// at these offsets by hand.
    /// </summary>
    [StructLayout ( LayoutKind.Sequential, Size = 12 )]
    internal struct SecurityBufferStruct : IDisposable
    {
        public int count;
        public int type;
        public IntPtr token;

        /// <summary>
        /// The type defaults to BufferTypes.Token. A size of 0 or less keeps that value as the
        /// count but allocates nothing.
        /// </summary>
        public SecurityBufferStruct ( int bufferSize )
        {
            this.count = bufferSize;
            this.type = (int)BufferTypes.Token;
            this.token = IntPtr.Zero;
            if (bufferSize <= 0)
            {
                return;
            }

            this.token = Marshal.AllocHGlobal ( bufferSize );
        }

        /// <summary>
        /// A null array throws NullReferenceException here; only the two-argument constructor
        /// accepts null.
        /// </summary>
        public SecurityBufferStruct ( byte[] secBufferBytes )
        {
            this.count = secBufferBytes.Length;
            this.type = (int)BufferTypes.Token;
            this.token = IntPtr.Zero;
            if (secBufferBytes.Length <= 0)
            {
                return;
            }

            this.token = Marshal.AllocHGlobal ( this.count );
            Marshal.Copy ( secBufferBytes, 0, this.token, this.count );
        }

        /// <summary>
        /// A null array is treated as empty, giving a count of 0 and no allocation.
        /// </summary>
        public SecurityBufferStruct ( byte[] secBufferBytes, int secBufferType )
        {
            this.count = secBufferBytes == null ? 0 : secBufferBytes.Length;
            this.type = secBufferType;
            this.token = IntPtr.Zero;
            if (this.count <= 0)
            {
                return;
            }

            this.token = Marshal.AllocHGlobal ( this.count );
            Marshal.Copy ( secBufferBytes, 0, this.token, this.count );
        }

        /// <summary>
        /// Zeroes only this copy's pointer; other copies of the struct still hold the address that
        /// was freed.
        /// </summary>
        public void Dispose ()
        {
            if (this.token == IntPtr.Zero)
            {
                return;
            }

            Marshal.FreeHGlobal ( this.token );
            this.token = IntPtr.Zero;
        }
    }
}
