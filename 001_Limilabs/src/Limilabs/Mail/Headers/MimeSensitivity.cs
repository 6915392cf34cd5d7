using System;

namespace Limilabs.Mail.Headers;

/// <summary>
///     Enum to specify the sender's sensitivity for a message.
/// </summary>
[Serializable]
public class MimeSensitivity : BasicConstant
{
    internal MimeSensitivity(string other) : base(other) {}
    
    public static MimeSensitivity Personal = new MimeSensitivity("personal");
    public static MimeSensitivity Private = new MimeSensitivity("private");
    public static MimeSensitivity CompanyConfidential = new MimeSensitivity("company-confidential");
}
