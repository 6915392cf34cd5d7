/*
 * Re-serializes an HTML string through the extracted tag tree after removing some elements. If an
 * encoding detected from the document head differs from the configured one, the output is turned
 * into bytes with the configured encoding and passed to an EncodingExtractor built for the
 * detected encoding.
 */
namespace Limilabs.Mail
{
    using Limilabs.Mail.MIME;
    using System;
    using System.Text;

    internal class XHtmlParser
    {
        /// <summary>
        /// Encoding used to turn the rewritten HTML back into bytes; the parameterless constructor
        /// uses EncodingHelper.Default.
        /// </summary>
        private readonly Encoding xmlEncoding;

        public XHtmlParser()
            : this(EncodingHelper.Default)
        {
        }

        public XHtmlParser(Encoding xmlEncoding)
        {
            this.xmlEncoding = xmlEncoding;
        }

        public string Parse(string xml)
        {
            // Null or empty input is returned unchanged.
            if (string.IsNullOrEmpty(xml))
                return xml;

            HtmlSource source = HtmlSource.Create(xml);
            Encoding detected = new EncodingDetector(null).Detect(source.Head());
            // Reset is needed because reading Head for detection advanced the source, and Html
            // must read from the start.
            source.Reset();

            ExtractedHtml document = source.Html;
            document.RemoveElements(StringHelper.Decode(""));
            document.RemoveElements(StringHelper.Decode(""));
            document.RemoveElements(StringHelper.Decode(""));

            // The input length is used only as the starting capacity of the writer.
            StringWriterHtml writer = new StringWriterHtml(xml.Length);
            document.Visit(writer);
            string html = writer.ToString();

            // When nothing is detected, or the detected encoding equals the configured one, the
            // serialized text is returned as it is.
            if (detected != null && !object.Equals(detected, xmlEncoding))
            {
                html = new EncodingExtractor(detected).Extract(xmlEncoding.GetBytes(html));
            }

            return html;
        }
    }
}
