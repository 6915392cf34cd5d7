using System;
using System.Text;

namespace Limilabs.Mail.Rtf;

/// <summary>
/// Gives the encoding of a Windows code page; null for one this runtime doesn't know, so that
/// the caller falls back to the encoding of the enclosing item.
/// </summary>
internal class CodePageResolver
{
    public Encoding GetEncoding(int codePage)
    {
        try
        {
            return Encoding.GetEncoding(codePage);
        }
        catch (ArgumentException)
        {
            return null;
        }
        catch (NotSupportedException)
        {
            return null;
        }
    }
}
