using System.Collections.Generic;
using Limilabs.Mail.Headers;
using Limilabs.Mail.MIME;

namespace Limilabs.Mail;

class AutomaticHeadersRemover {
    readonly HeaderStorage headers;

    public bool Recursive { get; set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="AutomaticHeadersRemover"/>.
    /// </summary>
    /// <param name="mail">The mail.</param>
    public AutomaticHeadersRemover(IMail mail) : this(mail.Headers.GetStorage()) {}

    /// <summary>
    /// Initializes a new instance of the <see cref="AutomaticHeadersRemover"/>.
    /// </summary>
    /// <param name="mime">The mime.</param>
    public AutomaticHeadersRemover(MimeBase mime) : this(mime.Headers.GetStorage()) {
        headers = mime.Headers.GetStorage();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="AutomaticHeadersRemover"/>.
    /// </summary>
    /// <param name="headers">The headers.</param>
    public AutomaticHeadersRemover(HeaderStorage headers) {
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

    static bool ShouldRemove(HeaderBase header) {
        return ManagedByMailBuilder.Headers.Contains(header.Name) || header.IsCustomExtendedHeader;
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
