/*
 * Dual COM interface whose single call returns mailbox message subjects as one string.
 */
using System.Runtime.InteropServices;

namespace MailComWrapper
{
    [ComVisible(true)]
    [Guid("3262FD72-DCA3-4943-8D01-97E54808FBC6")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IMailService
    {
        string GetSubjects();
    }
}
