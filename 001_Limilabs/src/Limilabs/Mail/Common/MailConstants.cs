namespace Limilabs.Mail.Common;

/// <summary>
/// Text templates for rendering mail elements.
/// </summary>
static class MailConstants
{
    /// <summary>
    /// A group of addresses (RFC 5322 3.4): {0} is the display name, {1} the list of its members.
    /// </summary>
    public const string AddressDisplayTemplate = "{0}: {1};";
}
