/*
 * Three header types for a MIME part: Content-Disposition, Content-Transfer-Encoding and
 * Content-Type. The disposition's FileName and the type's Name read the extended parameter when
 * GetExtendedValue gives one, else the plain parameter, and pass it through HeaderCoding.Decode.
 * Setting either one stores the plain parameter and clears every extended piece, so the getter
 * then returns the new value. Content-Type also keeps a resolved Encoding and its CharsetMatch in
 * step with the charset option, both after parsing and after any change to the options.
 */
using System;
using Limilabs.Infrastructure.Text;
using Limilabs.Infrastructure.Text.Encoding;
using Limilabs.Mail.Headers;

namespace Limilabs.Mail
{
    [Serializable]
    class ContentDispositionHeader : OptionsHeader<MimeDisposition>, IContentDisposition
    {
        public string FileName
        {
            get
            {
                // The extended parameter takes precedence; the plain filename parameter is used
                // only when GetExtendedValue returns null.
                var fileChunk = Options.GetExtendedValue(HeaderKeys.FileNameExtended) ?? Options[HeaderKeys.FileName];
                return HeaderCoding.Decode(fileChunk);
            }
            set
            {
                // In UTF8 render mode, or for null, the value is stored as given; otherwise it is
                // stored as HeaderCoding.Encode's UTF-8 form.
                if (this.RenderMode == HeaderRenderMode.UTF8 || value == null)
                    Options[HeaderKeys.FileName] = value;
                else
                    Options[HeaderKeys.FileName] = HeaderCoding.Encode(value, System.Text.Encoding.UTF8);

                // The getter prefers the extended parameter, so a stale extended value left in
                // place would hide the name just set.
                this.ClearExtendedFileName();
                OnChanged();
            }
        }

        void ClearExtendedFileName()
        {
            Options[HeaderKeys.FileNameExtended] = null;
            // Removes the unnumbered extended parameter and its pieces numbered 0 through 9, each
            // both with and without ExtendedSuffix.
            for (var i = 0; i < 10; i++)
            {
                Options[HeaderKeys.FileNameExtended + i] = null;
                Options[HeaderKeys.FileNameExtended + i + HeaderKeys.ExtendedSuffix] = null;
            }
        }

        public ContentDispositionHeader()
            : base(HeaderKeys.ContentDisposition)
        {
        }

        protected override MimeDisposition Parse(string value)
        {
            // Only double quotes at either end are trimmed, so "\"attachment\"" gives attachment.
            return new MimeDisposition(value.Trim('"'));
        }
    }

    [Serializable]
    class ContentTransferEncodingHeader : ValueHeader<MimeEncoding>
    {
        public ContentTransferEncodingHeader()
            : base(HeaderKeys.ContentTransferEncoding)
        {
        }

        protected override MimeEncoding Parse(string value)
        {
            return new MimeEncoding(new QuotedValueDecoder().DecodeValue(value));
        }
    }

    [Serializable]
    class ContentTypeHeader : OptionsHeader<ContentType>, IContentTypeHeader
    {
        System.Text.Encoding _charset;

        public CharsetMatch CharsetMatch { get; private set; }

        public System.Text.Encoding Charset
        {
            get { return _charset; }
            set
            {
                Check.Argument(value, "value");
                // The field, the match and the charset option are all set here, so an assigned
                // encoding is reported as Specified; for example, Encoding.UTF8 writes its
                // WebName, "utf-8".
                _charset = value;
                CharsetMatch = CharsetMatch.Specified;
                this[HeaderKeys.Charset] = value.WebName;
            }
        }

        public string Name
        {
            get
            {
                var fileChunk = Options.GetExtendedValue(HeaderKeys.NameExtended) ?? Options[HeaderKeys.Name];
                return HeaderCoding.Decode(fileChunk);
            }
            set
            {
                if (this.RenderMode == HeaderRenderMode.UTF8 || value == null)
                    Options[HeaderKeys.Name] = value;
                else
                    Options[HeaderKeys.Name] = HeaderCoding.Encode(value, System.Text.Encoding.UTF8);

                this.ClearExtendedName();
                OnChanged();
            }
        }

        void ClearExtendedName()
        {
            Options[HeaderKeys.NameExtended] = null;
            for (var i = 0; i < 10; i++)
            {
                Options[HeaderKeys.NameExtended + i] = null;
                Options[HeaderKeys.NameExtended + i + HeaderKeys.ExtendedSuffix] = null;
            }
        }

        public ContentTypeHeader()
            : base(HeaderKeys.ContentType)
        {
        }

        protected override ContentType Parse(string value)
        {
            return ContentType.Parse(value);
        }

        public override void ParseHeaderValue(System.Collections.Generic.List<string> values)
        {
            base.ParseHeaderValue(values);

            // The charset is resolved only after the base class has filled the options from the
            // raw value.
            UpdateCharset(this[HeaderKeys.Charset]);
        }

        void UpdateCharset(string charset)
        {
            CharsetMatch charsetMatch;
            // A null fallback makes CharsetTools use UTF-8: a missing charset gives UTF-8 with
            // Empty, and an unrecognised name such as "x-none" gives UTF-8 with Unknown.
            _charset = new CharsetTools(null).GetEncoding(charset, out charsetMatch);
            CharsetMatch = charsetMatch;
        }

        protected override void OnOptionsChanged()
        {
            base.OnOptionsChanged();
            // Re-resolving here keeps Charset in step when the charset option is edited directly.
            UpdateCharset(this[HeaderKeys.Charset]);
        }
    }
}
