/*
 * Models a content-disposition header as a disposition type plus a dictionary of options.
 * ParseHeaderValue decodes encoded words, splits off the type at the first ';' and fills the
 * dictionary, and RenderHeaderValue reverses this. GetMinimalDecodedExtendedOption rebuilds one
 * option from its dictionary entries. It reads either a single charset-encoded entry or a run of
 * numbered sections, mixing plain and encoded parts. Encoded sections are decoded with the charset
 * named by the first section.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace Limilabs.Mail.Headers
{
    [System.Serializable]
    internal class ContentDisposition
    {
        CacheDictionary _dict = new CacheDictionary();
        
        string _dispositionType;

        public string DispositionType
        {
            get { return _dispositionType; }

            set { _dispositionType = value; }
        }

        /// <summary>
        /// The IndexerName attribute only sets the metadata name of this indexer. Reads and writes
        /// go straight to the dictionary, and callers in this class treat a null result as an
        /// absent option.
        /// </summary>
        [System.Runtime.CompilerServices.IndexerName("____")]
        public string this[string optionsKey]
        {
            get { return _dict[optionsKey]; }
            set { _dict[optionsKey] = value; }
        }

        /// <summary>
        /// Returns null when neither the single encoded entry nor a first section exists for the
        /// key. Otherwise it returns the concatenated text of all consecutive sections, stopping at
        /// the first section number that has neither an encoded nor a plain entry.
        /// </summary>
        public string GetMinimalDecodedExtendedOption(String key)
        {
            // Encoded entries that carry no charset prefix are decoded as ASCII.
            Encoding encoding = KnownEncodings.Ascii;
            // A single encoded entry takes priority over any sectioned form of the same key.
            var option =  this[key + Constant.EncodedOptionSuffix]; 
            if (option != null)
            {
                byte[] bytes = DecodeOptionValue(option, ref encoding);

                return new CharsetDecoder(encoding).Decode(bytes);
            }

            StringBuilder builder = new StringBuilder();

            // Collects raw bytes from consecutive encoded sections, so that multi-byte characters
            // split across sections are decoded as one run.
            var sb = new MemoryStream();

            // The first section is looked up in encoded form first. The plain form is used only if
            // no encoded form exists.
            option = this[key + Constant.FirstEncodedSectionSuffix];
            if (option == null)
            {
                option = this[key + Constant.FirstSectionSuffix];
                if (option == null)
                    return null;

                builder.Append(option);
            }
            else
            {
                var bytes = DecodeOptionValue(option, ref encoding);
                sb.Write(bytes, 0, bytes.Length);
            }


            // Sections are numbered from 1 after the first section, and the loop ends at the first
            // missing number.
            int iteration = 1;
            while (true)
            {
                var iterationKey = key + Constant.SectionSeparator + iteration.ToString(CultureInfo.InvariantCulture);

                option = this[iterationKey + Constant.EncodedSectionSuffix];

                // Before a plain section is appended, and before the loop ends, any buffered
                // encoded bytes are decoded and appended. This keeps the text in section order.
                if (option == null)
                {
                    if (sb.Length > 0)
                    {
                        builder.Append(new CharsetDecoder(encoding).Decode(sb.ToArray()));
                        sb = new MemoryStream();
                    }

                    option = this[iterationKey];

                    if (option == null)
                        break;

                    builder.Append(option);
                }
                else
                {
                    // Later encoded sections carry no charset prefix. They are decoded straight to
                    // bytes and use the encoding found in the first section.
                    var bytes = Rfc2045Decoder.DecodeWord(option);
                    sb.Write(bytes, 0, bytes.Length);
                }

                iteration++;
            }

            return builder.ToString();
        }

        /// <summary>
        /// Sets encoding only when the value has the charset'language'data form. Otherwise the
        /// whole string is decoded and the caller's encoding is kept.
        /// </summary>
        internal static byte[] DecodeOptionValue(string option, ref Encoding encoding)
        {
            string charset = null, language = null, encoded = option;
            // The split limit of 3 keeps any apostrophes after the second one inside the data
            // part. For example, "utf-8'en'it's" gives "utf-8", "en" and "it's".
            string[] fields = option.Split(new char[] { '\'' }, 3);

            if (fields.Length == 3)
            {
                charset = fields[0];
                language = fields[1];
                encoded = fields[2];

                encoding = new CharsetResolver().GetEncoding(charset);
            }

            return Rfc2045Decoder.DecodeWord(encoded);
        }


        public void ParseHeaderValue(string rawHeaderValue)
        {            
            // State is reset first, so a null input leaves an empty disposition.
            _dict.Clear();
            _dispositionType = null;

            if (rawHeaderValue == null)
                return;

            rawHeaderValue = new EncodedWordDecoder().Decode(rawHeaderValue);

            // Splits only at the first ';'. For example, "attachment; filename=a.txt" gives the
            // type "attachment" and the options text " filename=a.txt".
            string[] fields = rawHeaderValue.Split(';', 2);
            _dispositionType = fields[0].Trim();

            if (fields.Length == 2)
                _dict = CacheDictionary.ParseOptions(fields[1]);
        }
        public string RenderHeaderValue()
        {
            // With no type, nothing is rendered, even if options are present.
            if (String.IsNullOrEmpty(_dispositionType))
                return null;

            if (_dict.Count == 0)
                return _dispositionType;

            StringBuilder builder = new StringBuilder();
            builder.Append(_dispositionType);
            builder.Append(";");
            RenderOptions(builder);

            return builder.ToString();
        }
        private void RenderOptions(StringBuilder builder)
        {
            _dict.RenderHeaderValue(builder);
        }
        public void Clear()
        {
            _dispositionType = null;
            _dict.Clear();
        }
    }
}
