/*
 * Holds an explicit user, domain and password for AcquireCredentialsHandle, which receives it by
 * reference. Each string marshals as a UTF-16 pointer followed by its character count, plus a
 * flags value.
 */
using System.Runtime.InteropServices;

namespace Limilabs.Client.Authentication
{
    /// <summary>
    /// From Sspi.h
    /// </summary>
    [StructLayoutAttribute ( LayoutKind.Sequential )]
    internal struct SEC_WINNT_AUTH_IDENTITY
    {
        /// <summary>
        /// Field order must stay as it is, because LayoutKind.Sequential maps the fields in
        /// declaration order onto the native structure.
        /// </summary>
        [MarshalAs ( UnmanagedType.LPWStr )]
        readonly string user;
        readonly int userLength;

        [MarshalAs ( UnmanagedType.LPWStr )]
        readonly string domain;
        readonly int domainLength;

        [MarshalAs ( UnmanagedType.LPWStr )]
        readonly string password;
        readonly int passwordLength;
        readonly int flags;

        /// <summary>
        /// The parameter order is domain, user, password, which differs from the field order. A
        /// null string marshals as a null pointer and gets a length of 0.
        /// </summary>
        internal SEC_WINNT_AUTH_IDENTITY ( string domain, string user, string password )
        {
            this.user = user;
            this.userLength = SafeLength ( user );
            this.password = password;
            this.passwordLength = SafeLength ( password );
            this.domain = domain;
            this.domainLength = SafeLength ( domain );
            this.flags = 2;
        }

        /// <summary>
        /// Counts UTF-16 code units, not bytes, and returns 0 for null, so null and empty both
        /// report a length of 0.
        /// </summary>
        static int SafeLength ( string value )
        {
            return value == null ? 0 : value.Length;
        }
    }
}
