namespace Limilabs.Mail.Headers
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
		MimeDisposition Value { get; set; }
		string FileName { get; set; }
    } // interface IContentDisposition
} // namespace Limilabs.Mail.Headers
