/*
 * Builds the MAIL FROM command line for a sender address from the caller's parameters, adding
 * SMTPUTF8 and BODY=8BITMIME when international addressing is on.
 */
namespace Limilabs.Client.SMTP
{
    class MailFromCommand(string email)
    {
        readonly string Email = email;
        readonly DsnParametersList DsnParams = new();
        bool SMTPUTF8;

        public DsnParametersList DsnParameters => DsnParams;

        public bool InternationalAddress
        {
            get => SMTPUTF8;
            set => SMTPUTF8 = value;
        }

        public string BuildCommand()
        {
            // A copy keeps the SMTPUTF8 pair out of DsnParams, so repeated builds do not duplicate
            // it.
            DsnParametersList parameters = new(DsnParams);

            if (SMTPUTF8)
            {
                parameters.Add(new DsnParameter("SMTPUTF8"));
                parameters.Add(new DsnParameter("BODY", "8BITMIME"));
            }

            // For a@b with InternationalAddress set and no other parameters, this gives "MAIL
            // FROM:<a@b> SMTPUTF8 BODY=8BITMIME".
            return
                string.Format("MAIL FROM:<{0}>{1}",
                    Email,
                    parameters.BuildParameters()
                );
        }
    }
}
