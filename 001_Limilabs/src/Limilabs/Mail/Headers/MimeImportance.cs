/*
 * Fixed importance values, each wrapping its lowercase header token.
 */
using System;

namespace Limilabs.Mail.Headers;

[Serializable]
public class MimeImportance : BasicConstant
{
    internal MimeImportance(string other) : base(other) {}
    
    public static MimeImportance High = new MimeImportance("high");
    public static MimeImportance Normal = new MimeImportance("normal");
    public static MimeImportance Low = new MimeImportance("low");
}
