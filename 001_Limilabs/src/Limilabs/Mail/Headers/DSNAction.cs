using System.Diagnostics.CodeAnalysis;
using System;

namespace Limilabs.Mail.Headers;

/// <summary>
/// Action - the action performed for the recipient for which this DSN was issued
/// </summary>
[Serializable]
[SuppressMessage("ReSharper", "InconsistentNaming")]
public class DSNAction : BasicConstant
{
    internal DSNAction(string name) : base(name) { }

    /// <summary>
    /// Alert the sender that the message was not delivered to the recipient
    /// </summary>
    public static readonly DSNAction Failed = new("failed");

    /// <summary>
    /// Alert the sender that the message was not deliverable, however the message may still be delivered in the future
    /// </summary>
    public static readonly DSNAction Delayed = new("delayed");

    /// <summary>
    /// Tell the sender that the message was delivered
    /// </summary>
    public static readonly DSNAction Delivered = new("delivered");

    /// <summary>
    /// Alert the sender that the message has been relayed to an alternate email address
    /// </summary>
    public static readonly DSNAction Relayed = new("relayed");

    /// <summary>
    /// Alert the sender that the message has been delivered to a mailing list
    /// </summary>
    public static readonly DSNAction Expanded = new("expanded");
}
