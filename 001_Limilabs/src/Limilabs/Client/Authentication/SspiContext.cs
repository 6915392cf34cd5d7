/*
 * Runs the client side of an SSPI handshake for one request, then encrypts messages once it is
 * complete. The first Continue acquires a credential handle, using the caller's logon for
 * ClientAuthenticationRequest_Default and otherwise the supplied user, domain and password. Each
 * Continue passes the server token to InitializeSecurityContext and returns the next token to
 * send, until a zero status clears ContinueNeeded. After that, Continue decrypts the server
 * message and returns an encrypted reply. The credential and context handles are fields reused
 * across calls, so calls on one instance must follow the handshake order.
 */
using System;
using System.Runtime.InteropServices;

namespace Limilabs.Client.Authentication
{
    [System.Security.SecuritySafeCritical]
    internal class SspiContext
    {
        public const uint SECURITY_NATIVE_DREP = 0;

        /// <summary>
        /// Gives the number of bytes reserved for each output token.
        /// </summary>
        const int SECURITY_BUFFER_SIZE = 12288;

        /// <summary>
        /// Acquired by the first InitializeBytes call and passed to every InitializeSecurityContext
        /// call after it.
        /// </summary>
        SSPIHandle credential;
        /// <summary>
        /// Written by each InitializeSecurityContext call and passed into the next one, then used
        /// by Encipher and Decipher.
        /// </summary>
        SSPIHandle context;

        readonly Endianness endianness;
        readonly ContextFlags contextFlags;

        /// <summary>
        /// Stays false until the credential handle is acquired, then becomes true; InitializeBytes
        /// acquires credentials only while it is false.
        /// </summary>
        bool firstCall;
        readonly ClientAuthenticationRequest authenticationRequest;
        readonly string securityPackage;

        bool continueNeeded;

        public bool ContinueNeeded
        {
            get => continueNeeded;
            private set => continueNeeded = value;
        }

        /// <summary>
        /// ContinueNeeded starts true, so the first Continue enters the handshake.
        /// </summary>
        public SspiContext ( ClientAuthenticationRequest request, string securityPackage, Endianness endianness, ContextFlags contextFlags )
        {
            authenticationRequest = request;
            this.securityPackage = securityPackage;
            this.endianness = endianness;
            this.contextFlags = contextFlags;
            ContinueNeeded = true;
        }

        /// <summary>
        /// Pass null on the first call to get the initial token, then pass each server token. Once
        /// the context is complete, the next call takes the message path below.
        /// </summary>
        public byte[] Continue ( byte[] challenge )
        {
            if (ContinueNeeded)
            {
                return InitializeBytes ( challenge );
            }

            // Past the handshake, only Windows NT version 5.1 passes this check; on any other
            // platform ThrowHelper.NotSupportedException is called with the challenge.
            if (Environment.OSVersion.Platform != PlatformID.Win32NT || Environment.OSVersion.Version.Major != 5 || Environment.OSVersion.Version.Minor != 1)
            {
                ThrowHelper.NotSupportedException ( challenge, "" );
            }

            // With prefix 0, the whole challenge becomes the stream buffer and the decrypted
            // result is discarded; the reply is the fixed 4-byte message below, encrypted.
            Decipher ( 0, challenge );
            challenge = new byte[] { 0x01, 0x00, 0x00, 0x00 };
            return Encipher ( challenge );
        }

        byte[] InitializeBytes ( byte[] challenge )
        {
            SspiLifeTime lifeTime;
            SecurityBufferDescriptor output;

            if (!firstCall)
            {
                int error;
                // A Default request passes no identity. Any other request must be
                // ClientAuthenticationRequest_Credentials, or the cast throws
                // InvalidCastException.
                if (authenticationRequest is ClientAuthenticationRequest_Default)
                {
                    error = Win32.AcquireCredentialsHandle ( null, securityPackage, CredentialUse.Outbound, IntPtr.Zero, IntPtr.Zero, 0, IntPtr.Zero, out credential, out lifeTime );
                }
                else
                {
                    var req = (ClientAuthenticationRequest_Credentials)authenticationRequest;
                    // A null domain is replaced by an empty string, and the user and password are
                    // passed as given.
                    var identity = new SEC_WINNT_AUTH_IDENTITY ( req.Credentials.Domain ?? "", req.Credentials.User, req.Password );
                    error = Win32.AcquireCredentialsHandle ( null, securityPackage, CredentialUse.Outbound, IntPtr.Zero, ref identity, 0, IntPtr.Zero, out credential, out lifeTime );
                }

                // Any nonzero status is a failure, and ThrowError always throws.
                if (error != 0)
                {
                    ThrowError ( "AcquireCredentialsHandle failed with error: " + error, error );
                }

                // Set only after success, so a failed acquisition is tried again on the next call.
                firstCall = true;
            }

            // Creates a single output buffer of SECURITY_BUFFER_SIZE bytes, which the finally
            // frees on every path.
            output = new SecurityBufferDescriptor ( SECURITY_BUFFER_SIZE );
            try
            {
                int error;
                if (challenge == null)
                {
                    // On the first leg there is no existing context and no input token.
                    error = Win32.InitializeSecurityContext ( ref credential, IntPtr.Zero, authenticationRequest.TargetName, contextFlags, 0, endianness, IntPtr.Zero, 0, out context, out output, out uint _, out lifeTime );
                }
                else
                {
                    // On later legs the server token is copied into unmanaged memory, and the
                    // current context handle goes in and is replaced by the new one.
                    var input = new SecurityBufferDescriptor ( challenge );
                    try
                    {
                        error = Win32.InitializeSecurityContext ( ref credential, ref context, authenticationRequest.TargetName, contextFlags, 0, endianness, ref input, 0, out context, out output, out uint _, out lifeTime );
                    }
                    finally
                    {
                        input.Dispose ();
                    }
                }

                // Negative statuses are failures; zero and positive statuses, such as a
                // continue-needed code, count as success.
                if (!Succeeded ( error ))
                {
                    ThrowError ( (uint)error );
                }

                // A zero status means the context is complete, and any positive status keeps the
                // handshake going. For example, a zero on the second leg sends the next Continue
                // down the message path.
                ContinueNeeded = error != 0;

                // The token is copied into managed memory before the finally frees the unmanaged
                // buffer.
                return output.GetBytes ();
            }
            finally
            {
                output.Dispose ();
            }
        }

        static bool Succeeded ( int error )
        {
            return error >= 0;
        }

        /// <summary>
        /// Maps a few status codes to text and throws SSPIException, giving unknown codes a generic
        /// message. The cast back to int makes the number in the message negative for these codes.
        /// </summary>
        void ThrowError ( uint error )
        {
            string message;
            switch (error)
            {
                case 0x80090301:
                    message = "The handle specified is invalid.";
                    break;
                case 0x80090303:
                    message = "The specified target is unknown or unreachable.";
                    break;
                case 0x80090305:
                    message = string.Format ( "The requested security package {0} does not exist.", securityPackage );
                    break;
                case 0x8009030C:
                    message = "Logon failure. Unknown user or bad password.";
                    break;
                case 0x8009030D:
                    message = "The credentials supplied to the package were not recognized.";
                    break;
                case 0xC000005E:
                    message = "There are currently no logon servers available to service the logon request.";
                    break;
                default:
                    message = "We don't recognize this error number.";
                    break;
            }

            ThrowError ( message, (int)error );
        }

        /// <summary>
        /// Builds "Error &lt;message&gt; (&lt;code&gt;)." and always throws, so no caller code
        /// after a ThrowError call runs.
        /// </summary>
        void ThrowError ( string message, int error )
        {
            throw new SSPIException ( string.Format ( "Error {0} ({1}).", message, error ), error );
        }

        /// <summary>
        /// Reads the context's trailer and block sizes, wraps the message in token, data and
        /// padding buffers of those sizes, and encrypts them in place. It returns the three buffers
        /// concatenated, using the counts the call wrote back.
        /// </summary>
        public byte[] Encipher ( byte[] message )
        {
            int error = Win32.QueryContextAttributes ( ref context, ContextAttribute.Sizes, out SecPkgContext_Sizes attributes );
            if (error != 0)
            {
                ThrowError ( "QueryContextAttributes failed with error: " + error, error );
            }

            // The data buffer is an unmanaged copy, so the caller's message array is left
            // unchanged.
            var messageDescriptor = new SecurityBufferDescriptor ( new SecurityBuffer[] { new SecurityBuffer ( new byte[(int)attributes.cbSecurityTrailer], BufferTypes.Token ), new SecurityBuffer ( message, BufferTypes.Data ), new SecurityBuffer ( new byte[(int)attributes.cbBlockSize], BufferTypes.Padding ) } );
            try
            {
                error = Win32.EncryptMessage ( ref context, 0x80000001, ref messageDescriptor, 0 );
                if (error != 0)
                {
                    ThrowError ( "EncryptMessage failed with error: " + error, error );
                }

                return messageDescriptor.GetBytes ();
            }
            finally
            {
                messageDescriptor.Dispose ();
            }
        }

        /// <summary>
        /// Splits enc_msg at prefixLength into a data buffer and a stream buffer, decrypts them,
        /// and returns the first prefixLength bytes of the concatenated buffers. prefixLength must
        /// lie between 0 and enc_msg.Length; a value of 0 returns an empty array.
        /// </summary>
        public byte[] Decipher ( int prefixLength, byte[] enc_msg )
        {
            var byte_cipher = new byte[prefixLength];
            Array.Copy ( enc_msg, 0, byte_cipher, 0, prefixLength );
            int suffixLength = enc_msg.Length - prefixLength;
            var byte_signature = new byte[suffixLength];
            Array.Copy ( enc_msg, prefixLength, byte_signature, 0, suffixLength );

            var SupplementaryBuffers = new SecurityBufferDescriptor ( new[] {
                new SecurityBuffer ( byte_cipher, BufferTypes.Data ) ,
                new SecurityBuffer ( byte_signature, BufferTypes.Stream ) } );

            try
            {
                // The quality value that DecryptMessage returns is not examined.
                int error = Win32.DecryptMessage ( ref context, ref SupplementaryBuffers, 0, out uint quality );
                if (error != 0)
                {
                    ThrowError ( "DecryptMessage failed with error: " + error, error );
                }

                var bytes = new byte[prefixLength];
                Array.Copy ( SupplementaryBuffers.GetBytes (), 0, bytes, 0, prefixLength );
                return bytes;

            }
            finally
            {
                SupplementaryBuffers.Dispose ();
            }

        }
    }
}
