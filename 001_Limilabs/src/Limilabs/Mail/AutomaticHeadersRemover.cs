using System.Collections.Generic;
using Limilabs.Mail.Headers;
using Limilabs.Mail.MIME;

namespace Limilabs.Mail;

class AutomaticHeadersRemover {
    readonly HeaderCollection headers;

    public bool Recursive { get; set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="AutomaticHeadersRemover"/>.
    /// </summary>
    /// <param name="mail">The mail.</param>
    public AutomaticHeadersRemover(IMail mail) : this(mail.Headers) {}

    /// <summary>
    /// Initializes a new instance of the <see cref="AutomaticHeadersRemover"/>.
    /// </summary>
    /// <param name="mime">The mime.</param>
    public AutomaticHeadersRemover(MimeBase mime) : this(mime.Headers) {
        headers = mime.Headers;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="AutomaticHeadersRemover"/>.
    /// </summary>
    /// <param name="headers">The headers.</param>
    public AutomaticHeadersRemover(HeaderCollection headers) {
        this.headers = headers;
        Recursive    = true;
    }

    /// <summary>
    /// Removes all headers managed automatically.
    /// </summary>
    public void Remove(IMail mail) {
        Remove(mail.Document.Root);
    }

    /// <summary>
    /// Removes all headers managed automatically.
    /// </summary>
    public void Remove(MimeBase mime) {
        RemoveHeaders(mime.Headers);
    }

    static bool ShouldRemove(HeaderField header) {
        return ManagedByMailBuilder.Headers.Contains(header.Key) || header.IsCustomExtendedHeader;
    }

    void RemoveHeaders(HeaderCollection headersToModify) {
        if (Recursive) {
            foreach (var header in headers) {
                if (ShouldRemove(header)) {
                    headersToModify.Remove(header.Name);
                }
            }
        }

        foreach (var header in headers) {
            if (ShouldRemove(header)) {
                if (Recursive) {
                    headersToModify.Add(header);
                }
                else {
                    if (!headersToModify.Contains(header.Name)) {
                        headersToModify.Add(header);
                    }
                }
            }
        }
    }
}
