using System.Collections.Generic;
using System.Text;

namespace Limilabs.Mail.Headers;

/// <summary>
/// Merges the rendered values of a list header (addresses, keywords) into the value of a single
/// header field: the values are joined by the separator and a space, and a value that would make
/// the line longer than <see cref="MaxLineLength"/> starts a continuation line ("\r\n\t").
/// </summary>
class MultiValuesCommaHeaderHandler
{
    /// <summary>
    /// The longest line the merged values are let to make (RFC 5322 2.1.1 recommends 78
    /// characters a line).
    /// </summary>
    const int MaxLineLength = 76;

    readonly char _separator;

    public MultiValuesCommaHeaderHandler()
        : this(',')
    {
    }

    public MultiValuesCommaHeaderHandler(char separator)
    {
        _separator = separator;
    }

    /// <summary>
    /// One header value holding all the values, or none when there are no values.
    /// </summary>
    public List<string> Merge(List<string> values)
    {
        var result = new List<string>();
        if (values.Count == 0)
            return result;

        var sb = new StringBuilder();
        int lineLength = 0;

        foreach (string value in values)
        {
            if (sb.Length > 0)
            {
                sb.Append(_separator);
                lineLength++;

                if (lineLength + 1 + FirstLineLength(value) > MaxLineLength)
                {
                    sb.Append("\r\n\t");
                    lineLength = 1;
                }
                else
                {
                    sb.Append(' ');
                    lineLength++;
                }
            }

            sb.Append(value);
            lineLength = LastLineLength(value, lineLength);
        }

        result.Add(sb.ToString());
        return result;
    }

    static int FirstLineLength(string value)
    {
        int index = value.IndexOf("\r\n");
        return index < 0 ? value.Length : index;
    }

    static int LastLineLength(string value, int lineLength)
    {
        int index = value.LastIndexOf("\r\n");
        if (index < 0)
            return lineLength + value.Length;

        return value.Length - index - 2;
    }
}
