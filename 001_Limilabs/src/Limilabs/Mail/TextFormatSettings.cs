/*
 * Holds newline constants and a set of mutable string settings. The constructor fills the TextNN
 * properties with fixed strings. It then sets every line-ending property from one newline string
 * through SetNewLine. SetNewLine can be called again later to switch all of them together.
 */
namespace Limilabs.Mail
{
	internal class TextFormatSettings
	{
		public const string CR = "\r";

		public const string LF = "\n";

		public const string CRLF = "\r\n";

		public const string LFCR = "\n\r";

		public bool Enabled { get; set; }

		public string Text01 { get; set; }

		public string Text02 { get; set; }

		public string Text03 { get; set; }

		public string Text04 { get; set; }

		public string Text05 { get; set; }

		public string Text06 { get; set; }

		public string Text07 { get; set; }

		public string Text08 { get; set; }

		public string Text09 { get; set; }

		public string Text10 { get; set; }

		public string Text11 { get; set; }

		public string Text12 { get; set; }

		public string Text13 { get; set; }

		public string Text14 { get; set; }

		public string Text15 { get; set; }

		public string NewLine { get; set; }

		public string DoubleNewLine { get; set; }

		public string LineBreak { get; set; }

		public string DoubleLineBreak { get; set; }

		public string LineEnd { get; set; }

		public string Text16 { get; set; }

		/// <summary>
		/// Chains to the newline overload, so both constructors run the same initialization.
		/// </summary>
		public TextFormatSettings()
			: this("")
		{
		}

		public TextFormatSettings(string newLine)
		{
			Text16 = "";
			Text14 = "";
			Text13 = "YnlAcN9DLuORZB0pj2R5DA==";
			Text12 = "";
			Text11 = "";
			Text10 = "Wa5AW+UO6OiwhuixiHXTtw==";
			Text09 = "NY05BqfgAjjZY2IzudCKSA==";
			Text08 = "NY05BqfgAjjZY2IzudCKSA==";
			Text07 = "NY05BqfgAjjZY2IzudCKSA==";
			Text06 = "NY05BqfgAjjZY2IzudCKSA==";
			Text05 = "";
			Text04 = "";
			Text03 = "";
			Text02 = "";
			Text01 = "sT2S+J+FAN8BVH4N8xamUQ==";
			SetNewLine(newLine);
		}

		/// <summary>
		/// All five line-ending properties come from the one argument. With "\r\n", NewLine,
		/// LineBreak and LineEnd become "\r\n", and DoubleNewLine and DoubleLineBreak become
		/// "\r\n\r\n".
		/// </summary>
		public void SetNewLine(string newLine)
		{
			// The argument goes to Check.NotNull before any property is assigned.
			Check.NotNull(newLine, "");
			NewLine = newLine;
			DoubleNewLine = newLine + newLine;
			LineBreak = newLine;
			DoubleLineBreak = newLine + newLine;
			LineEnd = newLine;
		}
	}
}
