/*
 * Picks a MIME structure class for a content type and then stores that content type on the result.
 * Create_ checks calendar, vCard and text first, then the top-level MimeType and MimeSubtype. Any
 * other type falls back to MimeStructure.
 */
using Limilabs.Mail.Headers;

namespace Limilabs.Client.IMAP
{
    internal class MimeStructureFactory
    {
        public static MimeBaseStructure Create(ContentType contentType)
        {
            var structure = Create_(contentType);
            // The assignment happens after creation, so a null content type is stored as null on
            // the text structure chosen for it.
            structure.ContentType = contentType;
            return structure;
        }

        private static MimeBaseStructure Create_(ContentType contentType)
        {
            if ( ContentType.IsCalendar(contentType) )
                return new MimeTextStructure();
            if ( ContentType.IsVCard(contentType) )
                return new MimeTextStructure();
            if ( ContentType.IsText(contentType) )
                return new MimeTextStructure();

            // Null, together with top-level text and message types not caught above, gets a text
            // structure.
            if ( contentType == null ||
                 contentType.MimeType == MimeType.Text ||
                 contentType.MimeType == MimeType.Message )
            {
                return new MimeTextStructure();
            }
            if ( contentType.MimeType == MimeType.Multipart )
            {
                // The related and Rfc822 subtypes share RelatedStructure.
                if ( contentType.MimeSubtype == MimeSubtype.Related ||
                     contentType.MimeSubtype == MimeSubtype.Rfc822 )
                {
                    return new RelatedStructure();
                }
                if ( contentType.MimeSubtype == MimeSubtype.Alternative )
                {
                    return new AlternativePart();
                }
                // Mixed, report and any multipart subtype not listed here all end up as
                // MultipartStructure.
                if ( contentType.MimeSubtype == MimeSubtype.Mixed )
                {
                    return new MultipartStructure();
                }
                if ( contentType.MimeSubtype == MimeSubtype.Report )
                {
                    return new MultipartStructure();
                }
                if ( contentType.MimeSubtype == MimeSubtype.Signed )
                {
                    return new SignedStructure();
                }
                return new MultipartStructure();
            }
            // Any remaining top-level type gets the plain MimeStructure.
            return new MimeStructure();
        }
    }
}
