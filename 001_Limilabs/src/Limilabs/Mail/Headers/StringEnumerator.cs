using System.Collections.Generic;

namespace Limilabs.Mail.Headers;

/// <summary>
/// Splits a string at the separator positions an <see cref="IWordSplitterEnumerator"/> reports;
/// the separators themselves are dropped, the words are trimmed and blank words are skipped.
/// </summary>
class StringEnumerator
{
    readonly string _value;

    public StringEnumerator(string value)
    {
        _value = value ?? string.Empty;
    }

    /// <summary>
    /// The words of the string; with <paramref name="count"/> pieces cut the rest stays in the last
    /// one.
    /// </summary>
    public List<string> Split(IWordSplitterEnumerator splitter, int count)
    {
        var words = new List<string>();
        int start = 0;
        int pieces = 1;

        while (pieces < count)
        {
            int index = splitter.MoveNext();
            if (index < 0)
                break;

            Add(words, _value.Substring(start, index - start));
            start = index + 1;
            pieces++;
        }

        if (start <= _value.Length)
            Add(words, _value.Substring(start));

        return words;
    }

    static void Add(List<string> words, string word)
    {
        word = word.Trim();
        if (word.Length > 0)
            words.Add(word);
    }
}
