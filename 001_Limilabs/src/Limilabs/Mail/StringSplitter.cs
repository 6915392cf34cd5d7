using System.Collections.Generic;

namespace Limilabs.Mail
{
	/// <summary>
	/// Splits text at the positions supplied by an enumerator.
	/// </summary>
	internal class StringSplitter
	{
		readonly string text;

		/// <summary>
		/// Initializes a new instance of the <see cref="StringSplitter"/> class.
		/// </summary>
		/// <param name="text">The text to split.</param>
		public StringSplitter(string text)
		{
			this.text = text;
		}

		/// <summary>
		/// Splits the text into at most <paramref name="maxParts"/> parts.
		/// </summary>
		public List<string> Split(SeparatorEnumerator separators, int maxParts)
		{
			if (maxParts <= 1)
				return new List<string> { text };

			List<string> parts = new List<string>();
			int found = 0;
			int start = 0;
			int index;

			while ((index = separators.MoveNext()) != -1)
			{
				parts.Add(text.Substring(start, index - start));
				start = index + 1;
				found++;
				if (found == maxParts - 1)
					break;
			}

			parts.Add(text.Substring(start));
			return parts;
		}
	}
}
