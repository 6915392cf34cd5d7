/*
 * Declares the secur32 SSPI functions SspiContext calls: credential acquisition, client context
 * initialization, size queries, and message encryption and decryption. Overloads differ in how
 * optional arguments marshal: IntPtr parameters let callers pass IntPtr.Zero for null, and ref
 * parameters pass the address of a managed struct. Every function returns the SSPI status as an
 * int, where negative values are errors. CharSet.Auto binds to the Unicode entry points on Windows
 * NT, so strings go as UTF-16.
 */
using System;
using System.Runtime.InteropServices;

namespace Limilabs.Client.Authentication
{
    internal class Win32
    {
        /// <summary>
        /// This overload passes an explicit identity by reference and is used for
        /// ClientAuthenticationRequest_Credentials.
        /// </summary>
        [DllImportAttribute ( "secur32", CharSet = CharSet.Auto )]
        public static extern int AcquireCredentialsHandle (
            string psPrincipal,
            string psPackage,
            CredentialUse fCredentialsUse,
            IntPtr _zero1,
            ref SEC_WINNT_AUTH_IDENTITY pvAuthData,
            int _zero2,
            IntPtr _zero3,
            out SSPIHandle phCredential,
            out SspiLifeTime ptsExpiry );

        /// <summary>
        /// This overload takes pvAuthData as an IntPtr; IntPtr.Zero makes the package use the
        /// caller's default credentials.
        /// </summary>
        [DllImportAttribute ( "secur32", CharSet = CharSet.Auto )]
        public static extern int AcquireCredentialsHandle (
            string psPrincipal,
            string psPackage,
            CredentialUse fCredentialsUse,
            IntPtr _zero1,
            IntPtr _zero2,
            int _zero3,
            IntPtr _zero4,
            out SSPIHandle phCredential,
            out SspiLifeTime ptsExpiry );

        /// <summary>
        /// First-leg overload: phContext and pInput are IntPtr so both can be IntPtr.Zero.
        /// SspiContext supplies a preallocated output descriptor in pOutput and reads the token
        /// from it afterwards. SetLastError only keeps Marshal.GetLastWin32Error readable, because
        /// the status comes back as the return value.
        /// </summary>
        [DllImportAttribute ( "secur32", CharSet = CharSet.Auto, SetLastError = true )]
        public static extern int InitializeSecurityContext (
            ref SSPIHandle phCredential,
        /* in, opt */IntPtr phContext,
        /* in, opt */                   // ISC_REQ context req,
            string targetName,
            ContextFlags contextReq,    // (ISC_REQ) 0x00000032,
            int _zero1,                 // Reserved 1
            Endianness TargetDataRep,
        /* in, opt */IntPtr pInput,
            int _zero2,                 // Reserved 2
            out SSPIHandle phNewContext,
        /* in, out */out SecurityBufferDescriptor pOutput,
            out uint pfContextAttr,     // (DEBUG ISC_RET results) 0x00000012,
            out SspiLifeTime ptsExpiry );

        /// <summary>
        /// Later-leg overload: the context handle and the input descriptor go by reference, and
        /// SspiContext passes the same context field as both phContext and phNewContext.
        /// </summary>
        [DllImportAttribute ( "secur32", CharSet = CharSet.Auto, SetLastError = true )]
        public static extern int InitializeSecurityContext (
            ref SSPIHandle phCredential,
        /* in, opt */ref SSPIHandle phContext,
        /* in, opt */                   // ISC_REQ context req,
            string targetName,
            ContextFlags contextReq,     // (ISC_REQ) 0x00000032,
            int _zero1,                 // Reserved 1
            Endianness TargetDataRep,   // SECURITY_NATIVE_DREP,
        /* in, opt */ref SecurityBufferDescriptor pInput,
            int _zero2,                 // Reserved 2
            out SSPIHandle phNewContext,
        /* in, out */out SecurityBufferDescriptor pOutput,
            out uint pfContextAttr,     // (DEBUG ISC_RET results) 0x00000012,
            out SspiLifeTime ptsExpiry );

        /// <summary>
        /// Being private, this declaration can be called only from inside this class.
        /// </summary>
        [DllImportAttribute ( "secur32.Dll", CharSet = CharSet.Auto )]
        private static extern int ImpersonateSecurityContext ( ref SSPIHandle phContext );

        /// <summary>
        /// Fills SecPkgContext_Sizes for the requested attribute; Encipher reads the trailer and
        /// block sizes from it.
        /// </summary>
        [DllImportAttribute ( "secur32.Dll", CharSet = CharSet.Auto )]
        public static extern int QueryContextAttributes (
            ref SSPIHandle phContext,
            ContextAttribute ulAttribute,
            out SecPkgContext_Sizes pContextAttributes );

        /// <summary>
        /// Encrypts the buffers described by pMessage in their unmanaged memory, which is why
        /// callers read the result back through the descriptor.
        /// </summary>
        [DllImportAttribute ( "secur32.Dll", CharSet = CharSet.Auto )]
        public static extern int EncryptMessage (
            ref SSPIHandle phContext,
            uint _zero,
            ref SecurityBufferDescriptor pMessage,
            uint MessageSeqNo );

        /// <summary>
        /// Decrypts in place in the described buffers and returns the protection quality through
        /// pfQOP.
        /// </summary>
        [DllImportAttribute ( "secur32.Dll", CharSet = CharSet.Auto )]
        public static extern int DecryptMessage (
            ref SSPIHandle phContext,
            ref SecurityBufferDescriptor pMessage,
            uint MessageSeqNo,
            out uint pfQOP );

        /// <summary>
        /// Server-side first-leg declaration with the context as IntPtr; TargetDataRep is a uint
        /// here, not an Endianness.
        /// </summary>
        [DllImportAttribute ( "secur32.Dll", CharSet = CharSet.Auto )]
        private static extern int AcceptSecurityContext (
            ref SSPIHandle phCredential,
        /* in, opt */IntPtr phContext,
        /* in, opt */ref SecurityBufferDescriptor pInput,
            uint fContextReq,
            uint TargetDataRep,         // SECURITY_NATIVE_DREP
            out SSPIHandle phNewContext,
        /* in, out */out SecurityBufferDescriptor pOutput,
            out uint pfContextAttr,
            out SspiLifeTime ptsTimeStamp );

        /// <summary>
        /// Server-side later-leg declaration, with the existing context handle passed by reference.
        /// </summary>
        [DllImportAttribute ( "secur32.Dll", CharSet = CharSet.Auto )]
        private static extern int AcceptSecurityContext (
            ref SSPIHandle phCredential,
        /* in, opt */ref SSPIHandle phContext,
        /* in, opt */ref SecurityBufferDescriptor pInput,
            uint fContextReq,
            uint TargetDataRep,         // SECURITY_NATIVE_DREP
            out SSPIHandle phNewContext,
        /* in, out */out SecurityBufferDescriptor pOutput,
            out uint pfContextAttr,
            out SspiLifeTime ptsTimeStamp );
    }
}
