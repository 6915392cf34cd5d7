namespace Limilabs.Client.Authentication
{
    /// <summary>
    /// SECPKG_ATTR values of QueryContextAttributes.
    /// </summary>
    internal enum ContextAttribute
    {
        Sizes = 0
    }
}
