namespace Limilabs.Mail
{
	/// <summary>
	/// Message Class Reader.
	/// </summary>
	internal abstract class BaseMessageReader
    {
        /// <summary>
        /// Removes quotes. Returns null if input is null.
        /// </summary>
        public static string? RemoveTopAndTailQuotes(string? input)
        {
            if (input != null && input.Length > 1 && input.StartsWith("\"") && input.EndsWith("\""))
                input = input.Substring(1, input.Length - 2);
            return input?.Replace("\"\"", "\"").Replace("\\\"", "\"");
        }

        /// <summary>
        /// Unescapes quotes. Returns null if input is null.
        /// </summary>
        public static string? UnescapeQuotes(string? input)
        {
            return input?.Replace("\"\"", "\"").Replace("\\\"", "\"");
        }

        /// <summary>
        /// Returns null if input is null.
        /// </summary>
        public static string? TrimOrNull(string? input)
        {
            if (input == null)
                return null;

            return Extract(input.Trim(), input);
        }

        /// <summary>
        /// Returns null if input is null.
        /// </summary>
        public static string? TrimInternalOrNull(string? input)
        {
            if (input == null)
                return null;

            return Extract(input, input);
        }

        static string Extract(string input, string original)
        {
            if (input.StartsWith("<") && input.EndsWith(">"))
            {
                if (input == "<>")
                    return "";
                else
                    return input.Substring(1, input.Length - 2);
            }

            return original;
        }
}
}
