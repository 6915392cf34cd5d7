/*
 * Exception for template parsing errors, created only inside this assembly.
 */
using System;

namespace Limilabs.Mail.Templates;

[Serializable]
public class TemplateException : Exception
{
    internal TemplateException(string s) : base(s) {}
    
    internal TemplateException(string s, Exception e) : base(s, e) {}
}
