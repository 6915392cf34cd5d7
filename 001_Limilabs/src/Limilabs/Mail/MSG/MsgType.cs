/*
 * Names MSG message classes as constants and provides static checks that classify a message type.
 * IsSMIME is true when the type is one of the constants in isSignedOrEncrypted, or when its name
 * matches one of several S/MIME or TNEF class strings. Each name check returns false for null and
 * compares using StringEnum.Equals.
 */
using System;
using System.Collections.Generic;

namespace Limilabs.Mail.MSG;

/// <summary>
/// MSG type.
/// See MS-OXOMSG and MS-OXSHARE specs for the complete list.
/// </summary>
[Serializable]
public class MsgType : BasicConstant
{
    /// <summary>
    /// The constructor is internal, so only this assembly can create new message types.
    /// </summary>
    internal MsgType(string @base) : base(@base)
    {
    }

    internal static bool IsSMIME(MsgType? msgType)
    {
        // List membership uses the default equality of MsgType. Because the list includes Note and
        // the meeting, report, sharing, task and document types, IsSMIME also returns true for
        // those types, not only for the S/MIME class names. A null argument goes to Contains,
        // which finds nothing because the list holds no null, and every name check then returns
        // false.
        return isSignedOrEncrypted.Contains(msgType!) || IsSMIMEClear(msgType) ||
               IsSMIMEMultipartSignedMultiPart(msgType) || IsSMIMEEncrypted(msgType) ||
               IsSMIMEOpaqueSigned(msgType) || IsSMIMEClearSignedMultiPart(msgType) ||
               IsSMIMEMultipartSigned(msgType) || IsTNEF(msgType);
    }

    internal static bool IsSMIMEMultipartSigned(MsgType? msgType)
    {
        if (msgType == null)
            return false;

        return StringEnum.Equals(msgType.Name,
            "IPM.Note.SMIME.MultipartSigned");
    }

    internal static bool IsSMIMEOpaqueSigned(MsgType? msgType)
    {
        if (msgType == null)
            return false;

        return StringEnum.Equals(msgType.Name,
            "IPM.Note.Signed.SMIME.SMIME");
    }

    private static bool IsSMIMEClearSignedMultiPart(MsgType? msgType)
    {
        if (msgType == null)
            return false;

        return StringEnum.Equals(msgType.Name, "IPM.Note.Signed.SMIME");
    }

    internal static bool IsSMIMEClear(MsgType? msgType)
    {
        if (msgType == null)
            return false;

        return StringEnum.Equals(msgType.Name, "IPM.Note.SMIME.Clear.SMIME");
    }

    /// <summary>
    /// Compares against the same class string as IsSMIMEMultipartSigned, so the two methods always
    /// agree.
    /// </summary>
    internal static bool IsSMIMEMultipartSignedMultiPart(MsgType? msgType)
    {
        if (msgType == null)
            return false;

        return StringEnum.Equals(msgType.Name, "IPM.Note.SMIME.MultipartSigned");
    }

    internal static bool IsSMIMEEncrypted(MsgType? msgType)
    {
        if (msgType == null)
            return false;

        return StringEnum.Equals(msgType.Name, "IPM.Note.SMIME.SMIME");
    }

    private static bool IsTNEF(MsgType? msgType)
    {
        if (msgType == null)
            return false;

        return StringEnum.Equals(msgType.Name, "IPM.Note.tnef");
    }

    /// <summary>
    /// Static fields are initialised in text order, so these constants exist before
    /// isSignedOrEncrypted is built from them. If the list were moved above them, it would be
    /// filled with nulls.
    /// </summary>
    public static MsgType Note = new("IPM.Note");
    /// <summary>
    /// No name check uses the exact strings held by NoteSMIMEMultipartSigned or NoteSMIME, so
    /// IsSMIME matches these two only through the list.
    /// </summary>
    public static MsgType NoteSMIMEMultipartSigned = new("IPM.Note.Signed");
    public static MsgType NoteSMIME = new("IPM.Note.SMIME.Clear");
    public static MsgType ScheduleMeetingRequest = new("IPM.Schedule.Meeting.Request");
    public static MsgType ScheduleMeetingResponseNegative = new("IPM.Schedule.Meeting.Resp.Neg");
    public static MsgType ScheduleMeetingResponsePositive = new("IPM.Schedule.Meeting.Resp.Pos");
    public static MsgType ScheduleMeetingResponseTentative = new("IPM.Schedule.Meeting.Resp.Tent");
    public static MsgType ScheduleMeetingCanceled = new("IPM.Schedule.Meeting.Canceled");
    public static MsgType ScheduleMeetingNotification = new("IPM.Notification.Meeting");
    public static MsgType ScheduleMeetingNotificationForward = new("IPM.Notification.Meeting.Forward");
    public static MsgType ReportDR = new("REPORT.IPM.Note.DR");
    public static MsgType ReportNDR = new("REPORT.IPM.Note.NDR");
    public static MsgType ReportDelayedDR = new("REPORT.IPM.Note.Delayed");
    public static MsgType RecallReport = new("REPORT.IPM.Note.Recall");
    public static MsgType RecallReportFailure = new("REPORT.IPM.Note.Recall.Failure");
    public static MsgType Sharing = new("IPM.Sharing");
    public static MsgType Contact = new("IPM.Contact");
    public static MsgType Post = new("IPM.Post");
    public static MsgType StickyNote = new("IPM.StickyNote");
    public static MsgType Task = new("IPM.Task");
    public static MsgType Document = new("IPM.Document");

    /// <summary>
    /// NoteSMIME and NoteSMIMEMultipartSigned appear twice, which does not change Contains. The
    /// meeting notification forward, recall report, contact, post and sticky note types are not
    /// listed, so IsSMIME is false for them.
    /// </summary>
    internal static List<MsgType> isSignedOrEncrypted =
    [
        Note,
        NoteSMIME,
        NoteSMIMEMultipartSigned,
        NoteSMIME,
        NoteSMIMEMultipartSigned,
        ScheduleMeetingRequest,
        ScheduleMeetingResponseNegative,
        ScheduleMeetingResponsePositive,
        ScheduleMeetingResponseTentative,
        ScheduleMeetingCanceled,
        ScheduleMeetingNotification,
        Sharing,
        ReportDR,
        ReportNDR,
        ReportDelayedDR,
        Task,
        Document
    ];
}
