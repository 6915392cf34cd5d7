/*
 * Request variant with only a target name; SspiContext acquires credentials for it without passing
 * any identity.
 */
namespace Limilabs.Client.Authentication
{
    internal class ClientAuthenticationRequest_Default : ClientAuthenticationRequest
    {
        public ClientAuthenticationRequest_Default ( string targetName )
            : base ( targetName )
        {
        }
    }
}
