/*
 * MIME subtype constant built on BasicConstant. It offers a parser that keeps only the first word
 * of a header fragment and a set of shared predefined instances. Each instance's text is looked up
 * through StringTable when the class is first initialized.
 */
using System;
using Limilabs.Infrastructure.Text;
using Limilabs.Infrastructure.Text.Encoding;

namespace Limilabs.Mail.Headers
{
    [Serializable]
    public class MimeSubtype : BasicConstant
    {
        public MimeSubtype(string subtype) : base(subtype)
        {
            
        }

        internal static MimeSubtype Parse(string value)
        {
            Check.Argument(value, "value");

            // Spaces and tabs are both separators and empty entries are dropped, so "  html\tfoo"
            // yields "html".
            var split = value.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            // Input holding only whitespace, or nothing, leaves no tokens, and the subtype is then
            // built from an empty string.
            return new MimeSubtype(split.Length == 0 ? "" : split[0]);
        }

        /// <summary>
        /// These shared instances are created once per process and reused. Code that needs a
        /// subtype outside this set can call the public constructor or Parse.
        /// </summary>
        public readonly static MimeSubtype Plain = new MimeSubtype(StringTable.Get("JvlqJYkO"));
        public readonly static MimeSubtype Html = new MimeSubtype(StringTable.Get("Z2Zlm8Vkbz"));
        public readonly static MimeSubtype Related = new MimeSubtype(StringTable.Get("D2RmDZRoXkO8XD"));
        internal readonly static MimeSubtype MassRelated = new MimeSubtype(StringTable.Get("XRH2_JY8Qgh2"));
        public readonly static MimeSubtype Mixed = new MimeSubtype(StringTable.Get("6Ez2XJIkdky"));
        public readonly static MimeSubtype Alternative = new MimeSubtype(StringTable.Get("gZE8QUy_c2U8DgZRzE"));
        public readonly static MimeSubtype Digest = new MimeSubtype(StringTable.Get("0kYm_08lsg"));
        public readonly static MimeSubtype Report = new MimeSubtype(StringTable.Get("H24osRz_9k"));
        public readonly static MimeSubtype AppleDouble = new MimeSubtype(StringTable.Get("zKA8MIE8AIMW3E"));
        public readonly static MimeSubtype AppleFile = new MimeSubtype(StringTable.Get("k0JyIGk9smI8"));
        public readonly static MimeSubtype Partial = new MimeSubtype(StringTable.Get("sIo8PDB8oDwM"));
        public readonly static MimeSubtype Rfc822 = new MimeSubtype(StringTable.Get("S0Ulb88HhQQ8U"));
        public readonly static MimeSubtype Rfc822Headers = new MimeSubtype(StringTable.Get("K3VH_B8vSeMl83"));
        public readonly static MimeSubtype Signed = new MimeSubtype(StringTable.Get(""));
        public readonly static MimeSubtype DeliveryStatus = new MimeSubtype(StringTable.Get("a5G1_LVqXsM"));
        public readonly static MimeSubtype XDeliveryStatus = new MimeSubtype(StringTable.Get("yjI05Rc84ymREGk8"));
        public readonly static MimeSubtype DispositionNotification = new MimeSubtype(StringTable.Get("AWMcAw5N_dk_AII1"));
        public readonly static MimeSubtype OctetStream = new MimeSubtype(StringTable.Get("AKE4Ee8fLgr8cC"));
        public readonly static MimeSubtype Jpeg = new MimeSubtype(StringTable.Get("P_PJmpymyzJM"));
        public readonly static MimeSubtype Richtext = new MimeSubtype(StringTable.Get("fKpwfsI8DwNG"));
        public readonly static MimeSubtype Rtf = new MimeSubtype(StringTable.Get("LQik8Bbskw"));
        public readonly static MimeSubtype Xml = new MimeSubtype(StringTable.Get("E1MLMc2T0I_"));
        public readonly static MimeSubtype Csv = new MimeSubtype(StringTable.Get("GrWcHQmNiH0_s8"));
        public readonly static MimeSubtype Gif = new MimeSubtype(StringTable.Get("uDV2y_D8ab"));
        public readonly static MimeSubtype Tiff = new MimeSubtype(StringTable.Get("EIFusfm0DL"));
        public readonly static MimeSubtype Bmp = new MimeSubtype(StringTable.Get("LyWD8KDQWv"));
        public readonly static MimeSubtype Png = new MimeSubtype(StringTable.Get("Ql33W8AkIJ6"));
        public readonly static MimeSubtype Pdf = new MimeSubtype(StringTable.Get("Gk6OOw8GLXP"));
        public readonly static MimeSubtype Mpeg = new MimeSubtype(StringTable.Get("Ui4d8s7QE8mEaW"));
        public readonly static MimeSubtype Mp4 = new MimeSubtype(StringTable.Get("g4ko823Q760"));
        public readonly static MimeSubtype Zip = new MimeSubtype(StringTable.Get("rnQcXKJW9"));
        public readonly static MimeSubtype XZipCompressed = new MimeSubtype(StringTable.Get("RpEvcCYsqk8GIHdk"));
        public readonly static MimeSubtype GZip = new MimeSubtype(StringTable.Get("jiKWmH380Rl"));
        public readonly static MimeSubtype XGZip = new MimeSubtype(StringTable.Get("c0rUWTSLhy"));
        public readonly static MimeSubtype MsTnef = new MimeSubtype(StringTable.Get("kk2OnbqjRg"));
        public readonly static MimeSubtype VndMsTnef = new MimeSubtype(StringTable.Get("4RMb4WHCcy"));
        public readonly static MimeSubtype Calendar = new MimeSubtype(StringTable.Get("WhdkW_88hIP"));
        public readonly static MimeSubtype VCard = new MimeSubtype(StringTable.Get("cCksKxayrb"));
        public readonly static MimeSubtype XVCard = new MimeSubtype(StringTable.Get("YjHfFlz8gwp8NR5"));
        public readonly static MimeSubtype Directory = new MimeSubtype(StringTable.Get("AXuN88yd9JTiA"));
        public readonly static MimeSubtype MsWord = new MimeSubtype(StringTable.Get("F88WPZ7FU7nqbjk_j"));
        public readonly static MimeSubtype VndMsExcel = new MimeSubtype(StringTable.Get("hFYQl2QFoqI2xH8dl"));
        public readonly static MimeSubtype VndMsPowerPoint = new MimeSubtype(StringTable.Get("lO2V8jaLDthi7v8Ah"));
        public readonly static MimeSubtype Pkcs7Signature = new MimeSubtype(StringTable.Get("A4fuKfMQ0a22889"));
        public readonly static MimeSubtype XPkcs7Signature = new MimeSubtype(StringTable.Get("8oLo43u9wntc8yl"));
        public readonly static MimeSubtype Pkcs7Mime = new MimeSubtype(StringTable.Get("8eSkgZG1Ko8dWpQ5"));
        public readonly static MimeSubtype XPkcs7Mime = new MimeSubtype(StringTable.Get("SJ8BncePZd3o38l"));
        public readonly static MimeSubtype Hl7v2er7 = new MimeSubtype(StringTable.Get("Sk7RP3ob9ub"));
    }
}
