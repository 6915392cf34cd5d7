/*
 * Keeps a text part's string and its encoded bytes in step. Setting Text encodes it with the
 * default encoding, stores the bytes and then runs the ProcessText hook. ProcessData goes the
 * other way: it decodes bytes with the declared or guessed encoding and then runs the hook.
 */
using System;
using System.Text;
using Limilabs.Infrastructure.Text;
using Limilabs.Mail.Headers;

namespace Limilabs.Mail.MIME
{
    /// <summary>
    /// MimeText.
    /// </summary>
    [Serializable]
    public class MimeText : MimeData
    {
        string _content = StringTable.Get("");

        /// <summary>
        /// Gets or sets the text that this part contains.
        /// </summary>
        /// <value>The text.</value>
        public string Text
        {
            get { return _content; }
            set
            {
                Guard.NotNull( value, nameof( value ) );

                SetText(value);
                ProcessText( value );
            }
        }

        // -----------------

        /// <summary>
        /// Gets the charset match.
        /// </summary>
        public CharsetMatch CharsetMatch => CharacterCoding.Match;

        /// <summary>
        /// Gets or sets the character encoding.
        /// </summary>
        /// <value>The encoding.</value>
        public System.Text.Encoding Encoding
        {
            // When no charset has been set, the encoding comes from GuessEncoding, which inspects
            // the raw data.
            get { return CharacterCoding.Encoding ?? GuessEncoding(); }
            set
            {
                CharacterCoding.Encoding = value;
                // Changing the encoding re-encodes the current text into the data bytes, so both
                // stay consistent.
                SetDataWithoutProcessing( value.GetBytes( Text ) );
            }
        }

        // -----------------

        internal MimeText(HeaderCollection headers) : base(headers) { }

        internal MimeText() : this(new HeaderCollection())
        {
            ContentType = ContentType.TextPlain;
            Encoding = Encodings.Default;
        }

        internal void SetText(string value)
        {
            _content = value;
            // SetText resets to the default encoding before re-encoding, which discards any
            // encoding chosen earlier.
            Encoding = Encodings.Default;
            SetDataWithoutProcessing(Encoding.GetBytes( value ) );
        }

        internal override void ProcessData(byte[] data)
        {
            base.ProcessData( data );

            TextDecoder decoder = new(Encoding);
            _content = TextConverter.ToText(decoder.Decode(data));
            
            // Errors from the ProcessText hook are logged, not thrown, so a failing subclass hook
            // does not stop data loading.
            try
            {
                ProcessText( Text );
            }
            catch ( Exception e )
            {
                Log.Error( e.ToString() );
            }
        }

        internal virtual void ProcessText( string? value )
        {
        }

        internal virtual System.Text.Encoding GuessEncoding()
        {
            // Data that does not match the default encoding is read with the fallback encoding
            // instead.
            if ( !EncodingDetector.MatchesDefault( Data ) )
                return Encodings.Fallback;

            return Encodings.Default;
        }

        /// <summary>
        /// Returns a <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
        /// </returns>
        public override string ToString()
        {
            string text = Text;
            // Text longer than 50 characters is cut to its first 50 for display, and a suffix is
            // appended.
            if ( Text?.Length > 50 )
                text = Text?.Substring( 0, 50 ) + StringTable.Get("");

            return base.ToString() + StringTable.Get("") + text + StringTable.Get("");
        }
    }
}
