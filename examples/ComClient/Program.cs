using System;
using MailComWrapper;
using Microsoft.VisualBasic;

/// <summary>
/// Does what a COM client of MailComWrapper does: gets the factory by its ProgId, sets the key
/// store, asks the licence folder, and lists the inbox subjects of an IMAP account.
/// Usage: ComClient.exe server user password [machine-key-store: true|false]
/// </summary>
internal static class Program
{
    private static int Main(string[] args)
    {
        if (args.Length < 3)
        {
            Console.Error.WriteLine("usage: ComClient.exe server user password [true|false]");
            return 2;
        }

        var factory = (IMailServiceFactory)Interaction.CreateObject("MailComWrapper.MailServiceFactory");
        factory.UseMachineKeyStore(args.Length > 3 && bool.Parse(args[3]));
        Console.WriteLine("Licence file: " + factory.GetLicenseFolder());
        try
        {
            Console.Write(factory.Create(args[0], args[1], args[2]).GetSubjects());
            return 0;
        }
        catch (Exception ex)
        {
            Console.Error.WriteLine("Error: " + ex.Message);
            return 1;
        }
    }
}
