using System;
using Limilabs.Mail.Headers;

namespace Limilabs.Mail.MIME
{
    /// <summary>
    /// MimeReport.
    /// </summary>
    [Serializable]
    public class MimeReport : MimeMultipart
    {
        internal MimeReport( HeaderCollection headers ) : base( headers ) { }

        internal MimeReport()
        {
            ContentType = ContentType.MultipartReport;
        }

        /// <summary>
        /// Gets or sets mime report type.
        /// </summary>
        /// <value>Type.</value>
        public MimeReportType ReportType
        {
            get { return new MimeReportType( ContentTypeHeader[ "report-type" ] ); }
            set { ContentTypeHeader[ "report-type" ] = value.Name; }
        }

        /// <summary>
        /// Gets human readable message describing report in detail.
        /// </summary>
        public MimeBase? Description
        {
            get
            {
                if ( Parts.Count == 0 )
                    return null;

                return Parts[ 0 ];
            }
        }

        /// <summary>
        /// Gets delivery status notification.
        /// </summary>
        public MimeDeliveryStatusNotification? DeliveryStatusNotification
        {
            get { return (MimeDeliveryStatusNotification?)Parts.Find( x => x is MimeDeliveryStatusNotification ); }
        }

        /// <summary>
        /// Gets message disposition notification.
        /// </summary>
        public MimeMessageDispositionNotification? MessageDispositionNotification
        {
            get { return (MimeMessageDispositionNotification?)Parts.Find( x => x is MimeMessageDispositionNotification ); }
        }

        /// <summary>
        /// Gets original mail - if there is any.
        /// </summary>
        public IMail? GetMail()
        {
            return ( Parts.Find( x => x is IMailContainer ) as IMailContainer )?.Message;
        }
    }
}
