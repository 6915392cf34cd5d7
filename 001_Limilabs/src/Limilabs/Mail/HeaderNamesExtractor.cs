using System.Collections.Generic;
using System.IO;

namespace Limilabs.Mail;

/// <summary>
/// Reads the list of known message header names the library ships as an embedded resource
/// (HeaderNames.txt in the given resource folder): one header a line, its name first; blank
/// lines and lines starting with '#' are skipped.
/// </summary>
class HeaderNamesExtractor {
    private readonly string _folder;

    public HeaderNamesExtractor(string folder) {
        _folder = folder;
    }

    public List<string> Extract() {
        var lines = new List<string>();
        string name = _folder + ".HeaderNames.txt";
        using (Stream stream = typeof(HeaderNamesExtractor).Assembly.GetManifestResourceStream(name)) {
            if (stream == null) {
                throw new MailException("Resource " + name + " not found.");
            }

            using (var reader = new StreamReader(stream)) {
                string? line;
                while ((line = reader.ReadLine()) != null) {
                    line = line.Trim();
                    if (line.Length > 0 && !line.StartsWith("#")) {
                        lines.Add(line);
                    }
                }
            }
        }

        return lines;
    }
}
