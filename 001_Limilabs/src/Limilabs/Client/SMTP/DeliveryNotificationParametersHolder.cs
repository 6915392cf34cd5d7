/*
 * Builds an SMTP command line from a fixed command prefix, the caller's own parameters and an
 * optional NOTIFY parameter derived from the chosen notification options.
 */
namespace Limilabs.Client.SMTP
{
    class DeliveryNotificationParametersHolder(string command)
    {
        readonly string Command = command;
        readonly DsnParametersList DsnParams = new();
        DeliveryNotificationOptions DsnOptions = SMTP.DeliveryNotificationOptions.None;

        public DsnParametersList DsnParameters => DsnParams;

        public DeliveryNotificationOptions DeliveryNotificationOptions
        {
            get => DsnOptions;
            set => DsnOptions = value;
        }

        public string BuildCommand()
        {
            // Working on a copy keeps the NOTIFY parameter out of DsnParams, so repeated builds do
            // not add it again.
            DsnParametersList parameters = new(DsnParams);

            var newParam = new DeliveryNotificationParameter(DsnOptions).GetParameter();
            if (newParam is not null)
            {
                parameters.Add(newParam);
            }

            // Each parameter brings its own leading space, so the parameters follow the command
            // text directly.
            return string.Format("{0}{1}", Command, parameters.BuildParameters());
        }
    }
}
