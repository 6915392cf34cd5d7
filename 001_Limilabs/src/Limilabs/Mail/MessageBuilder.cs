using Limilabs.Mail.Headers;

namespace Limilabs.Mail
{
	/// <summary>
	/// Determines the generic priority of a message.
	/// </summary>
	class MessageBuilder
	{
		readonly IMail message;

		/// <summary>
		/// Initializes a new instance of the <see cref="MessageBuilder"/> class.
		/// </summary>
		/// <param name="message">The message.</param>
		public MessageBuilder(IMail message)
		{
			this.message = message;
		}

        public GenericPriority GetPriority()
        {
            if (this.message.Priority == Mail.Headers.MimePriority.Urgent)
                return GenericPriority.High;

            if (this.message.Priority == Mail.Headers.MimePriority.NonUrgent)
                return GenericPriority.Low;

            if (this.message.Importance == Mail.Headers.MimeImportance.High)
                return GenericPriority.High;

            if (this.message.Importance == Mail.Headers.MimeImportance.Low)
                return GenericPriority.Low;

            if (message.XPriority == 1)
                return GenericPriority.High;

            if (message.XPriority == 5)
                return GenericPriority.Low;

            return GenericPriority.Normal;
        }
	}
}
