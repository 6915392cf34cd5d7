/*
 * Base for NTLM messages. Write emits the 8-byte signature and then Type as a little-endian uint,
 * and Read checks both and throws on any mismatch; subclasses can override both because they are
 * virtual. BinaryRepresentation runs Write into memory, and StringRepresentation base64-encodes
 * that result. The static helpers convert between strings and ASCII or UTF-16LE bytes.
 */
using System;
using System.IO;
using System.Text;

namespace Limilabs.Client.Authentication
{
    internal abstract class NegotiateMessage
    {
        private static readonly byte[] signature = new byte[] { 0x4E, 0x54, 0x4C, 0x4D, 0x53, 0x53, 0x50, 0x00 }; //NTLMSSP00

        private MessageHeader myHeader;
        readonly int myType;

        public MessageHeader Header {
            get { return myHeader; }
            set { myHeader = value; }
        }

        public int Type {
            get { return myType; }
        }

        /// <summary>
        /// The type given by the subclass is fixed for the object's life, and Read requires the
        /// incoming type field to equal it.
        /// </summary>
        protected NegotiateMessage ( int type )
        {
            myType = type;
        }

        protected virtual void Read ( BinaryReader br )
        {
            if (!ReadSignature ( br )) {
                throw new Exception ( "NTLM Signature does not match or not available" );
            }

            // The type is read as a uint and compared against Type cast to uint, so both sides
            // compare as unsigned values.
            var messageType = br.ReadUInt32 ();
            if (messageType != (uint)Type) {
                throw new Exception ( string.Format ( "Message type is wrong: [{0}] expected: [{1}]", messageType, Type ) );
            }
        }

        /// <summary>
        /// Stops at the first mismatching byte and leaves the reader just past it. A stream shorter
        /// than the signature makes ReadByte throw EndOfStreamException instead of returning false.
        /// </summary>
        bool ReadSignature ( BinaryReader br )
        {
            foreach (byte t in signature) {
                if (br.ReadByte () != t)
                    return false;
            }
            return true;
        }

        protected virtual void Write ( BinaryWriter bw )
        {
            bw.Write ( signature );
            bw.Write ( (uint)Type );
        }

        /// <summary>
        /// Flush pushes the BinaryWriter's buffered output into the MemoryStream before ToArray
        /// copies it. The using then disposes only the stream.
        /// </summary>
        public byte[] BinaryRepresentation ()
        {
            using (var ms = new MemoryStream()) {
                var bw = new BinaryWriter ( ms );
                Write ( bw );
                bw.Flush ();
                return ms.ToArray ();
            }
        }

        public string StringRepresentation ()
        {
            return Convert.ToBase64String ( BinaryRepresentation () );
        }

        /// <summary>
        /// Encoding.ASCII turns characters outside 7-bit ASCII into '?', so non-ASCII values do not
        /// round-trip.
        /// </summary>
        protected internal static byte[] AppendOEM ( string value )
        {
            return Encoding.ASCII.GetBytes ( value );
        }

        protected static string ReadOEM ( byte[] value )
        {
            return Encoding.ASCII.GetString ( value );
        }

        /// <summary>
        /// Produces UTF-16 little-endian bytes, two bytes per char.
        /// </summary>
        protected internal static byte[] AppendUnicode ( string value )
        {
            return Encoding.Unicode.GetBytes ( value );
        }

        protected static string ReadUnicode ( byte[] value )
        {
            return Encoding.Unicode.GetString ( value );
        }
    }
}
