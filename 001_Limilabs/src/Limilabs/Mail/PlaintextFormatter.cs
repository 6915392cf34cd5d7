using System.IO;
using System.Text;
using Limilabs.Mail.Templates;

namespace Limilabs.Mail;

class PlaintextFormatter {
    readonly IMail mail;

    /// <summary>
    /// Initializes a new instance of the <see cref="PlaintextFormatter"/>.
    /// </summary>
    /// <param name="mail">The mail.</param>
    public PlaintextFormatter(IMail mail) {
        this.mail = mail;
    }

    /// <summary>
    /// Generates the html from plaintext.
    /// </summary>
    /// <returns></returns>
    public string Format() {
        if (mail.IsHtml) {
            return mail.Html;
        }

        return Template.Create("SimpleMail").DataFrom(new {mail.Subject, Body = TextToHtml(mail.Text)}).Render();
    }

    #region Private

    string TextToHtml(string text) {
        var sb = new StringBuilder();
        var reader = new StringReader(text);
        string? line;
        while ((line = reader.ReadLine()) != null) {
            if (sb.Length > 0) {
                sb.AppendLine(string.Empty);
            }

            sb.Append(new TextFormatter().Format(line));
        }

        return sb.ToString();
    }

    #endregion
}
