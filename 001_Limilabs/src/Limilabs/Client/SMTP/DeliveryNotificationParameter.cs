/*
 * Turns a set of delivery-status-notification flags into the NOTIFY parameter of an SMTP command,
 * or into no parameter at all when the options are None.
 */
using System.Collections.Generic;

namespace Limilabs.Client.SMTP
{
    class DeliveryNotificationParameter(DeliveryNotificationOptions dsnOptions)
    {
        readonly DeliveryNotificationOptions Options = dsnOptions;

        public DsnParameter? GetParameter()
        {
            if (Options == SMTP.DeliveryNotificationOptions.None)
                return null;

            var values = new List<string>();

            // NEVER cannot be combined with the other keywords, so it returns at once: with Never
            // and OnFailure both set, the result is just NOTIFY=NEVER.
            if (HasNotificationOption(SMTP.DeliveryNotificationOptions.Never))
            {
                values.Add("NEVER");
                return new DsnParameter("NOTIFY", string.Join(",", [.. values]));
            }

            if (HasNotificationOption(SMTP.DeliveryNotificationOptions.OnSuccess))
                values.Add("SUCCESS");

            if (HasNotificationOption(SMTP.DeliveryNotificationOptions.OnFailure))
                values.Add("FAILURE");

            if (HasNotificationOption(SMTP.DeliveryNotificationOptions.Delay))
                values.Add("DELAY");

            return new DsnParameter("NOTIFY", string.Join(",", [.. values]));
        }

        bool HasNotificationOption(DeliveryNotificationOptions options)
        {
            // True when any bit of the given flag overlaps the stored options.
            return (Options & options) > 0;
        }
    }
}
