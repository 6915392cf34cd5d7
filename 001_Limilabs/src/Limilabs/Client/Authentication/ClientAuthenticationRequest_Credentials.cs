/*
 * Request variant carrying an explicit user and password along with the target name; the user
 * string is wrapped in a DomainUser when the request is built.
 */
namespace Limilabs.Client.Authentication
{
    internal class ClientAuthenticationRequest_Credentials : ClientAuthenticationRequest
    {
        readonly DomainUser credentials;
        readonly string password;

        public DomainUser Credentials => credentials;

        public string Password => password;

        public ClientAuthenticationRequest_Credentials ( string user, string password, string targetName )
            : base ( targetName )
        {
            // SspiContext later reads Domain and User from this object and passes an empty domain
            // when Domain is null.
            credentials = new DomainUser ( user );
            this.password = password;
        }
    }
}
