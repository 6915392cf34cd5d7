namespace Limilabs.Client.Authentication
{
    /// <summary>
    /// Chooses authentication mechanism
    /// </summary>
    public enum SSPIMechanism
    {
        /// <summary>
        /// NTLM is two step exchange of port available on .NET 2.0
        /// </summary>
        NTLM,
        /// <summary>
        /// Kerberos is three step exchange of port available on .NET 3.0
        /// </summary>
        Kerberos,
        /// <summary>
        /// This option allows for system to decide.
        /// </summary>
        Negotiate
    }
}
