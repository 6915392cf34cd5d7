/*
 * Builds the list of header fields a DKIM signature covers and renders it in a chosen canonical
 * form. Construction picks a DKIM-Signature header, orders the signed headers from its header
 * list, and appends a copy of that signature header with the signature value removed; the
 * To...String methods then join this list with CRLF.
 */
using Limilabs.Mail.DKIM;

namespace Limilabs.Client;

class DKIMSignatureReader {
    /// <summary>
    /// Every constructor calls Set, which either fills this list or throws, so the rendering
    /// methods see a built list.
    /// </summary>
    List<DKIMHeader> headers = default!;

    public DKIMSignatureReader(string rawMessage) {
        Set(RawMessage.FromString(rawMessage), null);
    }

    public DKIMSignatureReader(RawMessage rawMessage) {
        Set(rawMessage, null);
    }

    public DKIMSignatureReader(RawMessage rawMessage, DKIMLookup lookup) {
        ThrowIf.ArgumentNull(rawMessage, nameof(rawMessage));
        ThrowIf.ArgumentNull(lookup, nameof(lookup));

        Set(rawMessage, lookup);
    }

    void Set(RawMessage rawMessage, DKIMLookup? lookup) {
        foreach (DKIMHeader dkimHeader in rawMessage.Headers(DKIMHeader.Name)) {
            DKIMSignatureInfo info = new DKIMSignatureInfoParser().Parse(dkimHeader.Value());
            // Without a lookup the first signature header returned is used; with one, the first
            // whose selector and domain key matches.
            if (lookup == null || info.GetLookup() == lookup) {
                headers = Sort(rawMessage, info.HeaderList);
                headers.Add(MakeSignatureHeader(dkimHeader));
                return;
            }
        }

        throw new Exception("Signature not found");
    }

    DKIMHeader MakeSignatureHeader(DKIMHeader dkimHeader) {
        DKIMHeader result = dkimHeader.Copy();

        // The signature is found by parsing the raw value so the removed text matches the header
        // as stored; working on a copy leaves the message's own header untouched.
        RemoveSignature(result, new DKIMSignatureInfoParser().Parse(result.RAWValue).Signature);

        return result;
    }

    void RemoveSignature(DKIMHeader dkimHeader, string? signature) {
        if (!string.IsNullOrEmpty(signature)) {
            dkimHeader.RemoveFromValue(signature, "");
        }
    }

    List<DKIMHeader> Sort(RawMessage rawMessage, List<string> headersToSign) {
        Dictionary<string, List<DKIMHeader>> dict = new();

        foreach (string header in headersToSign) {
            if (!dict.ContainsKey(header)) {
                dict.Add(header, rawMessage.Headers(header));
            }
        }

        List<DKIMHeader> signedList = new();

        // Each repeat of a name takes the last remaining instance and removes it, so with three
        // Received headers and a list naming Received twice, the third and then the second are
        // signed; names with no instance left are skipped.
        foreach (string header in headersToSign) {
            List<DKIMHeader> headers = dict[header];

            if (headers.Count > 0) {
                int index = headers.Count - 1;

                signedList.Add(headers[index]);
                headers.RemoveAt(index);
            }
        }

        return signedList;
    }

    public string ToRelaxedString() {
        return string.Join("\r\n", headers.ConvertAll(x => x.Relaxed()).ToArray());
    }

    public string ToNowspString() {
        return string.Join("\r\n", headers.ConvertAll(x => x.Nowsp()).ToArray());
    }

    public string ToSimpleString() {
        return string.Join("\r\n", headers.ConvertAll(x => x.Simple()).ToArray());
    }

    public string Canonicalize(CanonicalizationType canonicalization) {
        if (canonicalization == CanonicalizationType.Simple) {
            return ToSimpleString();
        }

        if (canonicalization == CanonicalizationType.Relaxed) {
            return ToRelaxedString();
        }

        if (canonicalization == CanonicalizationType.Nowsp) {
            return ToNowspString();
        }

        throw new ArgumentOutOfRangeException("Unknown canonicalization type: " + canonicalization);
    }
}
