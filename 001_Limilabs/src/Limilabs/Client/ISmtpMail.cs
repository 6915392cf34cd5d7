using System.Collections.Generic;

namespace Limilabs.Client
{
    /// <summary>
    /// What SMTP needs of a message: the envelope sender, the envelope recipients and the data.
    /// </summary>
    public interface ISmtpMail
    {
        string From { get; }
        List<string> To { get; }
        string RenderEml();
    }
}
