/*
 * Base request that carries only the target name; its protected constructor means only subclasses
 * create it.
 */
namespace Limilabs.Client.Authentication
{
    public class ClientAuthenticationRequest
    {
        readonly string targetName;

        public string TargetName => targetName;

        protected ClientAuthenticationRequest ( string targetName )
        {
            this.targetName = targetName;
        }
    }
}
