/*
 * Wraps the decoded text of the Delivery-Status-Notification-Requested header in a DSNAction. The
 * string constructor passes its argument to the base class as the header name.
 */
using System;

namespace Limilabs.Mail.Headers
{
    [System.Serializable]
    internal class DeliveryStatusNotificationRequested : HeaderValue<DSNAction>
    {
        public DeliveryStatusNotificationRequested() : base("Delivery-Status-Notification-Requested") { }
        public DeliveryStatusNotificationRequested(string netValue)
            : base(netValue) { }

        protected override DSNAction Parse(string value)
        {
            return new DSNAction(new EncodedWordDecoder().Decode(value));
        }
    }
}
