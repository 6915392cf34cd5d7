namespace Limilabs.Mail.Tools.Spam
{
	/// <summary>
	/// Interfejs filtrowania wiadomości email
	/// </summary>
	public interface ISpamFilter
	{
		/// <summary>
		/// Uczy filtr, że podany list jest spamem
		/// </summary>
		/// <param name="email"></param>
		void LearnSpam( IMail email );
		/// <summary>
		/// Counterpart of LearnSpam, teaching the filter that the message is not spam.
		/// </summary>
		void LearnHam( IMail email );
		/// <summary>
		/// Scores a message against what LearnSpam and LearnHam have taught.
		/// </summary>
		SpamResult Examine( IMail email );

	}
}
