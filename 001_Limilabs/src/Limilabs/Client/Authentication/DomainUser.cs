namespace Limilabs.Client.Authentication
{
    /// <summary>
    /// A Windows user name with its domain: "DOMAIN\user" or "user@domain"; a name without either
    /// has no domain.
    /// </summary>
    internal class DomainUser
    {
        public DomainUser(string userWithDomain)
        {
            int slash = userWithDomain.IndexOf('\\');
            int at = userWithDomain.LastIndexOf('@');
            if (slash >= 0)
            {
                Domain = userWithDomain.Substring(0, slash);
                User = userWithDomain.Substring(slash + 1);
            }
            else if (at >= 0)
            {
                User = userWithDomain.Substring(0, at);
                Domain = userWithDomain.Substring(at + 1);
            }
            else
            {
                User = userWithDomain;
            }
        }

        public string User { get; }

        public string Domain { get; }
    }
}
