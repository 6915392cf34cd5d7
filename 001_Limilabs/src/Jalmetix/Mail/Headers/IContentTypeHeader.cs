using System;
using Limilabs.Mail.Headers.Constants;

namespace Limilabs.Mail.Headers
{
    /// <summary>
    /// Zawartość nagłówka Content-Type
    /// </summary>
    public interface IContentTypeHeader
	{
		ContentType Value { get; set; }
		/// <summary>
		/// Holds parameters of the header by key, beside the content type value and Name.
		/// </summary>
		string this[string optionsKey] {get; set;}
		string Name { get; set; }
    } // interface IContentTypeHeader
} // namespace Limilabs.Mail.Headers
