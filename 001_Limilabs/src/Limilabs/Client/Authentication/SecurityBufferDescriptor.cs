/*
 * Represents an SSPI buffer descriptor: a version, an entry count in Size, and Token pointing at
 * unmanaged memory holding Size SecurityBufferStruct entries. Each entry has a count, a type and a
 * data pointer. The constructors allocate this memory with AllocHGlobal, GetBytes concatenates
 * every entry's data into one managed array, and Dispose frees the entry data and the entry array.
 * Because this is a struct, copies share the same pointers, and Dispose clears Token only on the
 * variable it is called on.
 */
using System;
using System.Runtime.InteropServices;

namespace Limilabs.Client.Authentication
{
    internal struct SecurityBufferDescriptor : IDisposable
    {
        /// <summary>
        /// Every constructor sets this to 0.
        /// </summary>
        public int Version;

        /// <summary>
        /// Gives the number of entries at Token; Dispose and GetBytes handle a count of 1 on a
        /// separate path.
        /// </summary>
        public int Size;

        /// <summary>
        /// Points to AllocHGlobal memory holding Size entries; IntPtr.Zero marks a disposed
        /// descriptor.
        /// </summary>
        public IntPtr Token;

        /// <summary>
        /// Creates a single entry whose data is size bytes of uninitialized unmanaged memory;
        /// SspiContext uses it to receive output tokens.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        public SecurityBufferDescriptor ( int size )
        {
            Version = 0;
            Size = 1;
            SecurityBufferStruct ush1 = new SecurityBufferStruct ( size );
            Token = Marshal.AllocHGlobal ( Marshal.SizeOf (ush1) );
            // fDeleteOld is false because the target memory was just allocated and holds no
            // earlier structure.
            Marshal.StructureToPtr ( ush1, Token, false );
        }

        /// <summary>
        /// Creates a single entry holding an unmanaged copy of the bytes; a zero-length array gives
        /// an entry with a zero data pointer.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        public SecurityBufferDescriptor ( byte[] secBufferBytes )
        {
            this.Version = 0;
            this.Size = 1;
            SecurityBufferStruct ush1 = new SecurityBufferStruct ( secBufferBytes );
            this.Token = Marshal.AllocHGlobal ( Marshal.SizeOf (ush1) );
            Marshal.StructureToPtr ( ush1, this.Token, false );
        }

        /// <summary>
        /// Writes one entry per SecurityBuffer, field by field, at offset index times the entry
        /// size, and each entry's data is a fresh unmanaged copy. A null or empty array throws
        /// ArgumentException.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        internal SecurityBufferDescriptor ( SecurityBuffer[] securityBufferArray )
        {
            if (securityBufferArray == null || securityBufferArray.Length == 0)
            {
                throw new ArgumentException ( "Empty array" );
            }

            Version = 0;
            Size = securityBufferArray.Length;
            // In a 32-bit process each entry is 12 bytes, so three buffers take 36 bytes.
            Token = Marshal.AllocHGlobal ( Marshal.SizeOf ( typeof ( SecurityBufferStruct ) ) * Size );
            for (int index = 0; index < securityBufferArray.Length; ++index)
            {
                SecurityBufferStruct securityBufferStruct = new SecurityBufferStruct ( securityBufferArray[index].token, securityBufferArray[index].BufferType );
                int structOffset;
                // Within an entry, count is at offset 0, type follows count, and the pointer
                // follows both; structOffset is where the entry starts.
                Marshal.WriteInt32 ( this.Token, structOffset = index * Marshal.SizeOf ( typeof ( SecurityBufferStruct ) ), securityBufferStruct.count );
                int ofs;
                Marshal.WriteInt32 ( this.Token, ofs = structOffset + Marshal.SizeOf ( securityBufferStruct.count ), securityBufferStruct.type );
                Marshal.WriteIntPtr ( this.Token, ofs = structOffset + Marshal.SizeOf ( securityBufferStruct.count ) + Marshal.SizeOf ( securityBufferStruct.type ), securityBufferStruct.token );
            }
        }

        public void Dispose ()
        {
            Dispose ( true );
        }

        [System.Security.SecuritySafeCritical]
        private void Dispose ( bool disposing )
        {
            // With no allocation there is nothing to free, so a second Dispose on the same
            // variable does nothing.
            if (this.Token == IntPtr.Zero)
            {
                return;
            }

            // For a single entry, the entry is read back and SecurityBufferStruct frees its data
            // pointer.
            if (this.Size == 1)
            {
                ((SecurityBufferStruct)Marshal.PtrToStructure ( this.Token, typeof ( SecurityBufferStruct ) )).Dispose ();
            }
            else
            {
                // Frees the data pointers of the entries from index 1 upward, reading each pointer
                // at the offset past the two int fields.
                for (int index = 1; index < this.Size; ++index)
                {
                    Marshal.FreeHGlobal ( Marshal.ReadIntPtr ( this.Token, index * Marshal.SizeOf ( typeof ( SecurityBufferStruct ) ) + Marshal.SizeOf ( typeof ( int ) ) + Marshal.SizeOf ( typeof ( int ) ) ) );
                }
            }

            // The entry array is freed last because the loop above reads pointers out of it.
            // Zeroing Token makes later GetBytes calls throw ObjectDisposedException.
            Marshal.FreeHGlobal ( this.Token );
            this.Token = IntPtr.Zero;
        }

        /// <summary>
        /// Concatenates the data of all entries in index order. Counts are read from unmanaged
        /// memory at call time, so they reflect any sizes a native call wrote back.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        public byte[] GetBytes ()
        {
            // This empty array is returned when Size is 0 or when the single entry's count is not
            // positive.
            byte[] buffer = new byte[0];
            if (this.Token == IntPtr.Zero)
            {
                throw new ObjectDisposedException ( "The object is disposed." );
            }

            if (this.Size == 0)
            {
                return buffer;
            }

            if (this.Size == 1)
            {
                SecurityBufferStruct securityBufferStruct1 = (SecurityBufferStruct)Marshal.PtrToStructure ( this.Token, typeof ( SecurityBufferStruct ) );
                if (securityBufferStruct1.count > 0)
                {
                    buffer = new byte[securityBufferStruct1.count];
                    Marshal.Copy ( securityBufferStruct1.token, buffer, 0, securityBufferStruct1.count );
                }
            }
            else
            {
                int totalLength = 0;
                int offset;
                // The first pass sums the counts to size the result. For example, counts 16, 5 and
                // 0 give 21 bytes, with entry 1's data at offset 16.
                for (int index = 0; index < this.Size; ++index)
                {
                    int ofs = index * Marshal.SizeOf ( typeof ( SecurityBufferStruct ) );
                    totalLength += Marshal.ReadInt32 ( this.Token, ofs );
                }

                buffer = new byte[totalLength];
                offset = 0;
                // The second pass copies each entry's data at the running offset.
                for (int index = 0; index < this.Size; ++index)
                {
                    int ofs1 = index * Marshal.SizeOf ( typeof ( SecurityBufferStruct ) );
                    int count = Marshal.ReadInt32 ( this.Token, ofs1 );
                    int ofs2 = ofs1 + Marshal.SizeOf ( typeof ( int ) ) + Marshal.SizeOf ( typeof ( int ) );
                    Marshal.Copy ( Marshal.ReadIntPtr ( this.Token, ofs2 ), buffer, offset, count );
                    offset += count;
                }
            }

            return buffer;
        }
    }
}
