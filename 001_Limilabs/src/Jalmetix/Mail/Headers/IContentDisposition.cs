namespace Jalmetix.Mail.Headers
{
    /// <summary>
    /// Zawartość nagłówka Content-Desposition
    /// </summary>
    public interface IContentDisposition
    {
		/// <summary>
		/// Holds parameters of the header by key, beside the disposition value and file name.
		/// </summary>
		string this[string key] {get;set;}
		Constants.MimeDisposition Value { get; set; }
		string FileName { get; set; }
    } // interface IContentDisposition
} // namespace Jalmetix.Mail.Headers
