/*
 * The two report types, delivery-status and disposition-notification, as shared constant
 * instances.
 */
using System;

namespace Limilabs.Mail.Headers;

/// <summary>
///     @see http://www.faqs.org/rfcs/rfc1892.html
/// </summary>
[Serializable]
public class MimeReportType : BasicConstant
{
    internal MimeReportType(string other) : base(other) {}

    public static MimeReportType DeliveryStatus = new MimeReportType("delivery-status");
    public static MimeReportType DispositionNotification = new MimeReportType("disposition-notification");
}
