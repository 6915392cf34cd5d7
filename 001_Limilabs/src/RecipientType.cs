/// <summary>
/// The kind of a recipient of a TNEF recipient table, the value of the MAPI property
/// PR_RECIPIENT_TYPE (1 To, 2 Cc, 3 Bcc).
/// </summary>
internal enum RecipientType
{
}
