/*
 * Parses and writes the route and time data of a Received-style header. Parse cuts the text at the
 * last semicolon and decodes the part after it as the date. It tokenizes the part before it, and
 * ParseTokens groups those tokens under the keywords from, by, via, with, id and for. PackHeader
 * writes the filled fields back in that fixed order, separated by tabs, followed by a semicolon
 * and the time.
 */
#region

using System;
using System.Collections.Generic;
using System.Text;

#endregion

namespace Jalmetix.Mail.Headers
{
    [Serializable]
    public class ReceivedEntry
    {
        /// <summary>
        /// Matching is exact and case-sensitive, so a token such as FROM is treated as a value, not
        /// a keyword.
        /// </summary>
        private static readonly List<string> _keys = new List<string>
                                                          {
                                                              "from",
                                                              "by",
                                                              "via",
                                                              "with",
                                                              "id",
                                                              "for"
                                                          };

        public string From { get; set; }
        public string By { get; set; }
        public string Via { get; set; }
        public string With { get; set; }
        public string Id { get; set; }
        public string For { get; set; }
        public DateTime? Date { get; set; }

        internal static ReceivedEntry Parse(string text)
        {
            TimeStampHelper recPart = SplitTimeStamp(text);
            ReceivedEntry entry = new ReceivedEntry();
            entry.Date = Time.DecodeTime(recPart.DateTimeData);
            StringParser beforeTime = new StringParser(recPart.RecievedData);

            List<string> strings = beforeTime.AllTokensList();
            
            TokenBag<string, string> bag = ParseTokens(strings);
            entry.From = bag.TokenValue("from");
            entry.By = bag.TokenValue("by");
            entry.Via = bag.TokenValue("via");
            entry.With = bag.TokenValue("with");
            entry.Id = bag.TokenValue("id");
            entry.For = bag.TokenValue("for");

            return entry;
        }

        private static TokenBag<string, string> ParseTokens(List<string> list)
        {
            TokenBag<string, string> tb = new TokenBag<string, string>();
            string name = null;
            StringBuilder builder = new StringBuilder();
            foreach (string value  in list)
            {
                // Tokens before the first keyword go into the builder but are dropped when that
                // keyword resets it. Values after a keyword are appended with nothing between
                // them; for example, the tokens from, a.example, by, b, c give from = a.example
                // and by = bc.
                if(_keys.Contains(value))
                {
                    if(name != null)
                        tb.AddValue(name, builder.ToString().Trim());

                    name = value;
                    builder.Length = 0;
                }
                else
                {
                    builder.Append(value);
                }
            }
            // Flushes the value of the last keyword, since no later keyword triggers it.
            if (name != null)
                tb.AddValue(name, builder.ToString().Trim());

            return tb;
        }

        private static TimeStampHelper SplitTimeStamp(string text)
        {
            TimeStampHelper returnData = new TimeStampHelper();
            // The last semicolon is used, so semicolons in the route part stay with it; for
            // example, 'from a by b; date' splits into 'from a by b' and 'date'.
            int stampPosition = text.LastIndexOf(";");
            
            // With no semicolon the whole text is route data, and a null date string is passed to
            // Time.DecodeTime.
            if (stampPosition == -1)
            {
                returnData.RecievedData = text;
                returnData.DateTimeData = null;
            }
            else
            {
                returnData.RecievedData = text.Substring(0, stampPosition);
                returnData.DateTimeData = text.Substring(stampPosition+1).Trim();

            }
            return returnData;
        }

        
        internal string PackHeader()
        {
            StringBuilder builder = new StringBuilder();
            AppendTokenIfNotEmpty(builder, "from", From);
            AppendTokenIfNotEmpty(builder, "by", By);
            AppendTokenIfNotEmpty(builder, "via", Via);
            AppendTokenIfNotEmpty(builder, "with", With);
            AppendTokenIfNotEmpty(builder, "id", Id);
            AppendTokenIfNotEmpty(builder, "for", For);
            AppendTimeStamp(builder);
            return builder.ToString();
        }

        private void AppendTimeStamp(StringBuilder builder)
        {
            builder.Append(";");
            if (Date.HasValue)
                builder.Append(Time.EncodeTime(Date.Value));
            else
                builder.Append(Time.EncodeTime(DateTime.Now));
        }

        private static void AppendTokenIfNotEmpty(StringBuilder builder, string name, string value)
        {
            if (string.IsNullOrEmpty(value))
                return;

            // A tab separates pairs but is not written before the first one.
            if (builder.Length > 0)
                builder.Append("\t");

            builder.Append(name);
            builder.Append("\t");
            builder.Append(value);
        }

        public override string ToString()
        {
            return PackHeader();
        }
    }
}
