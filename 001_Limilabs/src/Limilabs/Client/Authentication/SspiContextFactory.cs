/*
 * Maps an SSPIMechanism to an SSPI package name and context settings. NTLM gets native byte order
 * with the connection flag only, while Kerberos and Negotiate get network byte order with
 * integrity added. GetMechanismName returns a separate label, and it is "GSSAPI" for both Kerberos
 * and Negotiate. Any other mechanism value throws ArgumentOutOfRangeException.
 */
using System;

namespace Limilabs.Client.Authentication
{
    internal class SspiContextFactory
    {
        public SspiContext Create ( SSPIMechanism mechanism, ClientAuthenticationRequest request )
        {
            // GetPackageName runs before the switch, so an unknown mechanism throws there first.
            string securityPackage = GetPackageName ( mechanism );
            switch (mechanism)
            {
                case SSPIMechanism.NTLM:
                    // NTLM requests only a connection context, without the integrity flag.
                    return new SspiContext ( request, securityPackage, Endianness.Native, ContextFlags.Connection );
                case SSPIMechanism.Kerberos:
                    return new SspiContext ( request, securityPackage, Endianness.Network, ContextFlags.Connection | ContextFlags.Integrity );
                case SSPIMechanism.Negotiate:
                    return new SspiContext ( request, securityPackage, Endianness.Network, ContextFlags.Connection | ContextFlags.Integrity );
                default:
                    throw new ArgumentOutOfRangeException ( "mechanism" );
            }
        }

        string GetPackageName ( SSPIMechanism mechanism )
        {
            switch (mechanism)
            {
                case SSPIMechanism.NTLM:
                    return "NTLM";
                case SSPIMechanism.Negotiate:
                    return "Negotiate";
                case SSPIMechanism.Kerberos:
                    return "Kerberos";
                default:
                    throw new ArgumentOutOfRangeException ( "mechanism" );
            }
        }

        /// <summary>
        /// Unlike GetPackageName, this returns one shared name for Kerberos and Negotiate, so the
        /// result cannot tell them apart.
        /// </summary>
        public string GetMechanismName ( SSPIMechanism mechanism )
        {
            switch (mechanism)
            {
                case SSPIMechanism.NTLM:
                    return "NTLM";
                case SSPIMechanism.Kerberos:
                case SSPIMechanism.Negotiate:
                    return "GSSAPI";
                default:
                    throw new ArgumentOutOfRangeException ( "mechanism" );
            }
        }
    }
}
