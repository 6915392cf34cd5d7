namespace Limilabs.Mail.Headers
{
    public enum MimeType
    {
        Text,
        Multipart,
        Image,
        Application,
        Message,
        Other,
        None,  		// Used if the data type is not known. For example, if the data has no content type field.
    }
}
