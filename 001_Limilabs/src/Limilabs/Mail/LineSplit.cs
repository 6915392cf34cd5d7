/*
 * Splits a byte segment at the earliest line separator found by any of five separator kinds,
 * decodes the bytes before it, and returns that line with the remaining bytes. The bytes are
 * decoded as UTF-8 when valid, otherwise with the fallback encoding.
 */
using System.Text;

namespace Limilabs.Mail;

class LineSplit {
    public string Line { get; set; }

    public ByteSegment Remainder { get; set; }

    /// <summary>
    /// Splits the data at the earliest separator and decodes the first part.
    /// </summary>
    /// <param name="data">The data.</param>
    public static LineSplit Parse(ByteSegment data) {
        LineSeparator separator = new DefaultLineSeparator();
        var index = separator.Index(data);
        foreach (var candidate in Separators) {
            var candidateIndex = candidate.Index(data);
            // An alternative wins when it is found and either the default was not found or it
            // occurs strictly earlier. If the default and an alternative both sit at index 10, the
            // default is kept. Among the alternatives, the earlier array entry wins a tie.
            if (candidateIndex >= 0 && (index < 0 || candidateIndex < index)) {
                index = candidateIndex;
                separator = candidate;
            }
        }

        var parts = separator.Split(data, index);
        var bytes = parts[0].ToArray();
        var encoding = Utf8Validator.IsValid(bytes) ? Encoding.UTF8 : EncodingHelper.Fallback;

        return new LineSplit {Line = encoding.GetString(bytes), Remainder = parts[1]};
    }

    static readonly LineSeparator[] Separators = {
        new FirstAlternativeSeparator(),
        new SecondAlternativeSeparator(),
        new ThirdAlternativeSeparator(),
        new FourthAlternativeSeparator()
    };
}
