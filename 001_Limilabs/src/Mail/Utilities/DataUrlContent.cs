using System;
using System.Net.Mail;
using System.Text;

namespace Mail.Utilities
{
    /// <summary>
    /// Represents the content of a data: value.
    /// </summary>
	internal class DataUrlContent
	{
        /// <summary>
        /// Gets the content bytes of the value.
        /// </summary>
		public byte[] Content { get; private set; }
        /// <summary>
        /// Gets or sets the MIME type of the content. For example text/html for HTML and text/plain for plain text. Content type will NOT contain character set.
        /// </summary>
		public string ContentType { get; private set; }

        public static bool IsDataUrl( string content )
        {
           return content.StartsWithInsensitive( "data:" );
        }

        /// <summary>
        /// Parses a data: rfc2397 --formatted string
        /// </summary>
        /// <param name="data">Data: string in the format "data:[&lt;content type&gt;][;charset=&lt;character set&gt;][;&lt;encoding&gt;],&lt;content&gt;"</param>
        /// <returns>Object representing the encoded value</returns>
        public static DataUrlContent Parse( string data )
		{
            if ( !IsDataUrl( data ) )
            {
                throw new ArgumentException( "Value does not represent an encoded value as per rfc2397, see documentation for formatting help.", nameof( data ) );
            }

            string[] dataParts = data.Split ( new [] { ',' }, 2);
            string mainContent = dataParts[1];
            string[] metadata = dataParts [0].Split ( new [] { ':' }, 2)[1].Split ( new [] { ';' });

            string contentType = ArrayUtilities.FirstOrDefault<string>( metadata );
            LookupTable<string, string> parameters = ParseParameters( metadata );
            string encoding = ArrayUtilities.LastOrDefault<string>( metadata );

            Encoding charset = GetCharset( parameters[ "charset" ]);
            bool isBinary = encoding.EqualsInsensitive( "base64" );

            DataUrlContent result = new DataUrlContent
            {
                ContentType = contentType,
                Content = isBinary ?
                    new Base64StringEncoding().Decode( mainContent )
                    : charset.GetBytes( Uri.UnescapeDataString( mainContent ) )
            };
            return result;
        }

        private static Encoding GetCharset( string name )
        {
            Encoding charset = Encoding.ASCII;
            if ( !string.IsNullOrEmpty( name ) )
            {
                try
                {
                    charset = Encoding.GetEncoding( name );
                }
                catch
                {
                    //Ignore
                }
            }

            return charset;
        }
        
        private static LookupTable<string, string> ParseParameters( string[] metadata )
        {
            LookupTable<string, string> parameters = new LookupTable<string, string>();
            foreach (string part in metadata )
            {
                string[] paramParts = part.Split ( new [] { '=' }, 2);
                if ( paramParts.Length == 2)
                {
                    parameters.Add( paramParts[0].ToLowerInvariant().DecodeMimeString(), paramParts[1].DecodeMimeString() );
                }
            }
            return parameters;
        }
    }
}
