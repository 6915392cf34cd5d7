/*
 * Holds a free-text header value that is decoded when parsed and, when rendered, folded so that no
 * line passes 78 characters. The first line is shortened to leave room for the header name.
 * Outside UTF8 mode the text goes through a UTF-8 HeaderEncoder before folding.
 */
using System;

namespace Limilabs.Mail.Headers
{
    [System.Serializable]
    internal class Comments : HeaderValue<string>
    {
        public Comments(string header)
            : base(header) { }

        protected override String Parse(string value)
        {
            return new HeaderDecoder().Decode(value);
        }
        protected override string Render()
        {
            var max_rfc_compilant_header_len = 78;
            // Two characters are reserved beyond the name. For example, an 8-character name leaves
            // 78 - 10 = 68 characters for the first line.
            var prefix_length = (Name.Length + 2);
            var firstLine_len = max_rfc_compilant_header_len - prefix_length;

            // In UTF8 mode the raw value is folded as it is, with no encoding step.
            if(RenderMode == HeaderRenderMode.UTF8)
            {
                return new HeaderLineFolder(firstLine_len, max_rfc_compilant_header_len).Fold(Value);
            }
            
            var encoder = new HeaderEncoder(KnownEncodings.Utf8);
            encoder.Configuration.FirstLineLength = firstLine_len;
            // Encoded output is limited to 75-character lines, below the 78-character folding
            // limit.
            encoder.Configuration.MaxLineLength = 75;
            return new HeaderLineFolder(firstLine_len, max_rfc_compilant_header_len).Fold(encoder.Encode(Value));
        }
    }
}
