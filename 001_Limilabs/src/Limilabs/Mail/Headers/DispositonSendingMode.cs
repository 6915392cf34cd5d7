using System.Diagnostics.CodeAnalysis;
using System;

namespace Limilabs.Mail.Headers;

/// <summary>
/// Disposition sending
/// whether the MDN was sent automatically or as the result of a user action.
/// </summary>
[Serializable]
public class DispositonSendingMode : BasicConstant
{
    internal DispositonSendingMode(string name) : base(name) { }

    /// <summary>
    /// Sent manually
    /// </summary>
    public static readonly DispositonSendingMode SentManually = new("MDN-sent-manually");
    /// <summary>
    /// Sent automatically;
    /// </summary>
    public static readonly DispositonSendingMode SentAutomatically = new("MDN-sent-automatically");
}
