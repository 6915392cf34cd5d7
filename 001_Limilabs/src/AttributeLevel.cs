/// <summary>
/// Whether a TNEF attribute belongs to the message or to the attachment last begun.
/// </summary>
internal enum AttributeLevel : byte
{
    Message = 1,
    Attachment = 2,
}
