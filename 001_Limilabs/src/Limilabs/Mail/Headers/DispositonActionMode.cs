using System.Diagnostics.CodeAnalysis;
using System;

namespace Limilabs.Mail.Headers;

/// <summary>
/// Disposition action
/// notification recipient's reaction to receiving and processing the corresponding message.
/// </summary>
[Serializable]
public class DispositonActionMode : BasicConstant
{
    internal DispositonActionMode(string name) : base(name) { }

    /// <summary>
    /// User-mode action
    /// </summary>
    public static readonly DispositonActionMode ManualAction = new("manual-action");
    /// <summary>
    /// Automatic action modes
    /// </summary>
    public static readonly DispositonActionMode AutomaticAction = new("automatic-action");
}
