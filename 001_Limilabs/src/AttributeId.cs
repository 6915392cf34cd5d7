/// <summary>
/// The id of a TNEF attribute: the low word of its attribute tag (MS-OXTNEF), whose high word
/// is its AttributeType.
/// </summary>
internal enum AttributeId : ushort
{
    From = 0x8000,
    Subject = 0x8004,
    MessageClass = 0x8008,
    MessageId = 0x8009,
    AttachData = 0x800F,
    AttachTitle = 0x8010,
    DateCreated = 0x8012,
    DateModified = 0x8013,
    AttachRenderData = 0x9002,
    MessageProperties = 0x9003,
    RecipientTable = 0x9004,
    Attachment = 0x9005,
    OemCodePage = 0x9007,
}
