namespace Limilabs.Mail.Rtf;

/// <summary>
/// The id of a MAPI property in a TNEF property list: the high word of its property tag, whose
/// low word is its MapiPropertyType. Ids from 0x8000 up are named properties.
/// </summary>
internal enum Group : ushort
{
    MessageClass = 0x001A,
    Subject = 0x0037,
    RecipientType = 0x0C15,
    RtfCompressed = 0x1009,
    BodyHtml = 0x1013,
    InternetMessageId = 0x1035,
    InReplyToId = 0x1042,
    DisplayName = 0x3001,
    AddressType = 0x3002,
    EmailAddress = 0x3003,
    /// <summary>
    /// PR_SEARCH_KEY, the property that the attMessageID attribute stands for.
    /// </summary>
    MessageId = 0x300B,
    AttachDataObject = 0x3701,
    AttachMethod = 0x3705,
    AttachLongFileName = 0x3707,
    RenderingPosition = 0x370B,
    AttachMimeTag = 0x370E,
    AttachContentId = 0x3712,
    AttachContentLocation = 0x3713,
    /// <summary>
    /// PR_INTERNET_CPID, the code page of the message's bodies.
    /// </summary>
    CodePage = 0x3FDE,
}
