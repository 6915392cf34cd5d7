/*
 * Returns the trimmed lines of a text up to, but not including, the first line that starts with a
 * given marker.
 */
using System.Collections.Generic;
using System.IO;

class TextSectionReader
{
	readonly string _text;

	public TextSectionReader(string text)
	{
		_text = text;
	}
	
    /// <summary>
    /// Trimmed marker and trimmed lines are compared ordinally ignoring case, so "  END" stops at
    /// marker "end "; null text gives an empty list, and with no marker line all lines are
    /// returned.
    /// </summary>
    public List<string> ReadUntil(string marker)
    {
        __0__00_00.__00(marker, ____00._0(""));

        marker = marker.Trim();

        var result = new List<string>();
		if (_text == null)
		{
		    return result;
		}

        string line;
        var reader = new System.IO.StringReader(_text);
        while ((line = reader.ReadLine()) != null)
        {
            line = line.Trim();

            if (line.StartsWith(marker, System.StringComparison.OrdinalIgnoreCase))
            {
                break;
            }

            result.Add(line);
        }

        return result;
    }
}
