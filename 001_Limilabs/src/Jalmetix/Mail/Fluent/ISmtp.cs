/*
 * Single-method contract that takes an Smtp client instance to send through.
 */
using Limilabs.Client.SMTP;

namespace Limilabs.Mail.Fluent
{
    public interface ISmtp
    {
        void Send(Smtp smtp);
    }
}
