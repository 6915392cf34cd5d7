/*
 * Builds NTLMv2 and NTLM2 session responses from a password and challenges. NTOWFv2 derives a
 * per-user key from the ORDCrypt NT hash. Blob lays out version, timestamp, client challenge and
 * target info. Response keys Hmac with that key over the server challenge plus blob and prepends
 * the result to the blob. The static fixedTimestamp, set through SetTimestamp, replaces the
 * encoded time in every blob built after it is set.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Limilabs.Client.Authentication
{
    internal class NTv2
    {
        /// <summary>
        /// When non-null, GetBytes returns this array instead of the encoded time; it is static, so
        /// it applies to every caller until SetTimestamp(null) is called.
        /// </summary>
        static byte[] fixedTimestamp;

        /// <summary>
        /// Keys Hmac with the ORDCrypt.NTOWFv1 hash over the UTF-16 bytes of the upper-cased user
        /// name followed by the domain as given. For example, user "bob" and domain "Corp" hash
        /// "BOBCorp". A null domain concatenates as empty, and a null user name throws
        /// NullReferenceException.
        /// </summary>
        internal static byte[] NTOWFv2 ( string domain, string userName, string password )
        {
            byte[] v1_hash = ORDCrypt.NTOWFv1 ( password );
            string description = userName.ToUpperInvariant () + domain;
            return ComputeHmac ( Encoding.Unicode.GetBytes ( description ), v1_hash );
        }

        /// <summary>
        /// A new Hmac is created for each call; the argument order is data first, then key.
        /// </summary>
        static byte[] ComputeHmac ( byte[] data, byte[] key ) => new Hmac ().Create ( data, key );

        /// <summary>
        /// Computes the proof over the challenge followed by the blob, keyed by the v2 hash, and
        /// returns the proof followed by the blob. The result length is the proof length plus the
        /// blob length.
        /// </summary>
        static byte[] Response ( byte[] v2_hash, byte[] blob, byte[] challenge )
        {
            byte[] data = new byte[challenge.Length + blob.Length];
            Array.Copy ( challenge, 0, data, 0, challenge.Length );
            Array.Copy ( blob, 0, data, challenge.Length, blob.Length );
            byte[] proof = ComputeHmac ( data, v2_hash );
            byte[] response = new byte[proof.Length + blob.Length];
            Array.Copy ( proof, 0, response, 0, proof.Length );
            Array.Copy ( blob, 0, response, proof.Length, blob.Length );
            return response;
        }

        /// <summary>
        /// Builds a fresh blob from the target info, client challenge and time, then the response.
        /// Equal inputs give equal bytes, so only the time and the client challenge make responses
        /// differ.
        /// </summary>
        public static byte[] NTLMv2_Response ( string domain, string userName, string password, byte[] target, byte[] challenge, byte[] clientChallenge, DateTime time )
        {
            byte[] v2_hash = NTOWFv2 ( domain, userName, password );
            byte[] blob = Blob ( target, clientChallenge, time );
            return Response ( v2_hash, blob, challenge );
        }

        /// <summary>
        /// The layout is 4 version bytes, 4 zero bytes, the 8-byte timestamp, the client challenge,
        /// 4 zero bytes, the target bytes and 4 zero bytes. For example, an 8-byte client challenge
        /// and a 40-byte target give 4+4+8+8+4+40+4 = 72 bytes. The timestamp length is taken from
        /// the array, so a fixed timestamp of another length shifts the later fields.
        /// </summary>
        static byte[] Blob ( byte[] target, byte[] clientChallenge, DateTime time )
        {
            byte[] version = new byte[] { 0x01, 0x01, 0, 0 };
            byte[] reserved1 = new byte[4];
            byte[] resered3 = new byte[4];
            byte[] reserved4 = new byte[4];

            byte[] timestamp8Bytes = GetBytes ( time );
            byte[] blob = new byte[version.Length + reserved1.Length + timestamp8Bytes.Length + clientChallenge.Length + resered3.Length + target.Length + reserved4.Length];

            // ofs is the write position, and each copy advances it by the length of the piece just
            // written, so the order of these copies defines the layout.
            int ofs = 0;
            Array.Copy ( version, 0, blob, ofs, version.Length );
            ofs += version.Length;
            Array.Copy ( reserved1, 0, blob, ofs, reserved1.Length );
            ofs += reserved1.Length;
            Array.Copy ( timestamp8Bytes, 0, blob, ofs, timestamp8Bytes.Length );
            ofs += timestamp8Bytes.Length;
            Array.Copy ( clientChallenge, 0, blob, ofs, clientChallenge.Length );
            ofs += clientChallenge.Length;
            Array.Copy ( resered3, 0, blob, ofs, resered3.Length );
            ofs += resered3.Length;
            Array.Copy ( target, 0, blob, ofs, target.Length );
            ofs += target.Length;
            // There is no advance after the last piece, because the array was sized to end exactly
            // here.
            Array.Copy ( reserved4, 0, blob, ofs, reserved4.Length );
            return blob;
        }

        /// <summary>
        /// Encodes the file time little-endian, taking the low byte first and shifting right by 8
        /// each round. For example, 0x0102 gives 02 01 00 00 00 00 00 00.
        /// </summary>
        static byte[] GetBytes ( DateTime time )
        {
            // The fixed timestamp is returned as the same array instance, not as a copy, and the
            // time argument is ignored.
            if (fixedTimestamp != null)
            {
                return fixedTimestamp;
            }

            long timestampLong = GetTimestamp ( time );
            var timestamp8Bytes = new byte[8];
            for (int i = 0; i < 8; i++)
            {
                timestamp8Bytes[i] = (byte)timestampLong;
                timestampLong >>= 8;
            }

            return timestamp8Bytes;
        }

        /// <summary>
        /// Converts to UTC, then to a Windows file time, a count of 100-nanosecond intervals.
        /// ToFileTime throws ArgumentOutOfRangeException for times before the file-time epoch.
        /// </summary>
        public static long GetTimestamp ( DateTime time )
        {
            return time.ToUniversalTime ().ToFileTime ();
        }

        /// <summary>
        /// Overload for callers that already hold serialized blob bytes; it skips blob construction
        /// and never reads fixedTimestamp.
        /// </summary>
        public static byte[] NTLMv2_Response ( string domain, string userName, string password, byte[] challenge, byte[] blob_bytes )
        {
            return Response ( NTOWFv2 ( domain, userName, password ), blob_bytes, challenge );
        }

        /// <summary>
        /// Forms a 16-byte nonce from the first 8 bytes of the server challenge and the first 8
        /// bytes of the client challenge. It takes the first 8 bytes of the nonce's MD5 hash and
        /// encrypts them with ORDCrypt.DES under the NT hash, which gives 24 bytes. Either
        /// challenge being shorter than 8 bytes makes Array.Copy throw.
        /// </summary>
        public static byte[] NTLM2_SessionResponse ( string password, byte[] challenge, byte[] clientChallenge )
        {
            byte[] v1_hash = ORDCrypt.NTOWFv1 ( password );
            MD5 md5 = MD5.Create ();
            byte[] sessionNonce = new byte[16];
            Array.Copy ( challenge, 0, sessionNonce, 0, 8 );
            Array.Copy ( clientChallenge, 0, sessionNonce, 8, 8 );
            byte[] sessionHash = md5.ComputeHash ( sessionNonce );
            byte[] sessionKey = new byte[8];
            Array.Copy ( sessionHash, 0, sessionKey, 0, 8 );
            return ORDCrypt.DES ( v1_hash, sessionKey );
        }

        /// <summary>
        /// Sets the process-wide override read by GetBytes; null restores time-based timestamps.
        /// The array is kept by reference, so later changes to it appear in new blobs.
        /// </summary>
        public static void SetTimestamp ( byte[] timestamp )
        {
            fixedTimestamp = timestamp;
        }
    }
}
