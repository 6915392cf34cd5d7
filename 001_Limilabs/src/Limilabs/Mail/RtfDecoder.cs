using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Limilabs.Mail;

/// <summary>
/// Turns RTF into its plain text. Groups that hold no text (font, colour and style tables,
/// document information, pictures, objects, headers and footers, ignorable \* destinations) are
/// skipped; \par, \line and \row become line breaks, \tab and \cell a tab; \'hh is read in the
/// document's code page (\ansicpg, else Windows-1252), \uN as a Unicode character whose \ucN
/// fallback characters are skipped.
/// </summary>
class RtfDecoder {
    /// <summary>
    /// Destination words that set the skip flag. It lasts until the enclosing group closes, so the
    /// rest of that group is dropped too.
    /// </summary>
    static readonly HashSet<string> SkippedGroups = new HashSet<string> {
        "fonttbl", "colortbl", "stylesheet", "info", "pict", "object", "header", "footer", "listtable", "listoverridetable"
    };

    readonly StringBuilder text = new StringBuilder();
    readonly List<byte> bytes = new List<byte>();
    /// <summary>
    /// The code page used when the document names none.
    /// </summary>
    Encoding encoding = Encoding.GetEncoding(1252);
    bool skip;
    int fallback;

    public string Decode(string rtf) {
        var groups = new Stack<(bool skip, int uc)>();
        int uc = 1;
        int i = 0;
        while (i < rtf.Length) {
            char c = rtf[i++];
            if (c == '{') {
                groups.Push((skip, uc));
            }
            else if (c == '}') {
                if (groups.Count > 0) {
                    (skip, uc) = groups.Pop();
                }
                fallback = 0;
            }
            else if (c == '\\' && i < rtf.Length) {
                char next = rtf[i++];
                if (next >= 'a' && next <= 'z') {
                    int start = i - 1;
                    while (i < rtf.Length && rtf[i] >= 'a' && rtf[i] <= 'z') {
                        i++;
                    }
                    string word = rtf.Substring(start, i - start);
                    int paramStart = i;
                    if (i < rtf.Length && rtf[i] == '-') {
                        i++;
                    }
                    while (i < rtf.Length && char.IsDigit(rtf[i])) {
                        i++;
                    }
                    int.TryParse(rtf.Substring(paramStart, i - paramStart), out int param);
                    bool hasParam = i - paramStart > 0;
                    // One space after a control word is its delimiter, not text.
                    if (i < rtf.Length && rtf[i] == ' ') {
                        i++;
                    }

                    if (word == "par" || word == "line" || word == "row") {
                        Append("\r\n");
                    }
                    else if (word == "tab" || word == "cell") {
                        Append("\t");
                    }
                    else if (word == "u" && hasParam) {
                        Append(((char) (param < 0 ? param + 65536 : param)).ToString());
                        // The next uc characters or bytes are the fallback for readers without
                        // Unicode. In a skipped group nothing was appended, so nothing is dropped.
                        fallback = skip ? 0 : uc;
                    }
                    else if (word == "uc") {
                        uc = param;
                    }
                    else if (word == "ansicpg" && hasParam) {
                        // Bytes already buffered are decoded first, so they keep the code page
                        // they were written in.
                        Flush();
                        encoding = Encoding.GetEncoding(param);
                    }
                    else if (word == "bin") {
                        // \binN is followed by N raw bytes, which are stepped over unread.
                        i += param;
                    }
                    else if (SkippedGroups.Contains(word)) {
                        skip = true;
                    }
                }
                else if (next == '\'') {
                    if (i + 2 <= rtf.Length && byte.TryParse(rtf.Substring(i, 2), NumberStyles.HexNumber, null, out byte b)) {
                        AppendByte(b);
                    }
                    // The two characters are passed over whether or not they parse as hex.
                    i += 2;
                }
                else if (next == '*') {
                    skip = true;
                }
                else if (next == '~') {
                    AppendChar('\u00A0');
                }
                else if (next == '_') {
                    AppendChar('-');
                }
                else if (next == '\r' || next == '\n') {
                    // An escaped line break counts as \par, while bare CR and LF are ignored
                    // below.
                    Append("\r\n");
                }
                else if (next == '\\' || next == '{' || next == '}') {
                    AppendChar(next);
                }
            }
            else if (c != '\r' && c != '\n') {
                AppendChar(c);
            }
        }

        // Decodes any bytes left from trailing \'hh escapes.
        Flush();
        return text.ToString();
    }

    void AppendChar(char c) {
        if (skip) {
            return;
        }
        if (fallback > 0) {
            fallback--;
            return;
        }
        Append(c.ToString());
    }

    void AppendByte(byte b) {
        if (skip) {
            return;
        }
        if (fallback > 0) {
            fallback--;
            return;
        }
        bytes.Add(b);
    }

    void Append(string s) {
        if (skip) {
            return;
        }
        // Buffered bytes go first so that the text stays in document order.
        Flush();
        text.Append(s);
    }

    void Flush() {
        if (bytes.Count > 0) {
            text.Append(encoding.GetString(bytes.ToArray()));
            bytes.Clear();
        }
    }
}
