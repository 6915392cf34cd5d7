using System.Diagnostics.CodeAnalysis;
using System;

namespace Limilabs.Mail.Headers;

/// <summary>
/// Disposition type
/// the MDN gateway's understanding of the final disposition of the message,
/// after completion of its attempts to process the message automatically according to the field values
/// </summary>
[Serializable]
public class DispositonType : BasicConstant
{
    internal DispositonType(string name) : base(name) { }

    /// <summary>
    /// The message has been displayed to the user.
    /// Because a return receipt functions solely as an indication that the message has been displayed to the recipient, it 
    /// specifies only one DISPOSITION value, "displayed".
    /// </summary>
    public static readonly DispositonType Displayed = new("displayed");
    /// <summary>
    /// The message has been deleted.
    /// It may or may not have been displayed to the user prior to being deleted
    /// </summary>
    public static readonly DispositonType Deleted = new("deleted");
    /// <summary>
    /// The message has been sent elsewhere
    /// </summary>
    public static readonly DispositonType Dispatched = new("dispatched");
    /// <summary>
    /// The message has been processed by some mechanism automatic handling, without user involvement.
    /// </summary>
    public static readonly DispositonType Processed = new("processed");
    /// <summary>
    /// User denied authorisation for automatic sending an MDN
    /// </summary>
    public static readonly DispositonType Denied = new("denied");
    /// <summary>
    /// The message has not yet been processed; the MDN is being generated early in anticipation of possible failure later.
    /// </summary>
    public static readonly DispositonType Failed = new("failed");
}
