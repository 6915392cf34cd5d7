/// <summary>
/// How an attachment's data is held (the MAPI property PR_ATTACH_METHOD).
/// </summary>
internal enum AttachMethod
{
    EmbeddedMessage = 5,
    Ole = 6,
}
