/*
 * Stores the DKIM-Signature header as a list of parsed signature objects. Each raw value is parsed
 * by DKIMSignatureParser, and rendering regenerates one string per signature. The list's Changed
 * event is forwarded to OnChanged, so edits through Signatures mark the header as changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Limilabs.Mail.DKIM;

namespace Limilabs.Mail.Headers
{
    [System.Serializable]
    class DKIMSignature : HeaderValue
    {
        public DKIMSignature() : base("DKIM-Signature")
        {
            _signatures = new BindingList<DKIMSignatureInfo>();
            _signatures.Changed += SignaturesChanged;
        }
        public override void ParseHeaderValue(List<string> values)
        {
            // Parsing replaces the whole list. The handler must therefore be attached to the new
            // list, or later edits would not raise OnChanged.
            _signatures = new BindingList<DKIMSignatureInfo>(
                values.ConvertAll(x => new DKIMSignatureParser().Parse(x)));
            _signatures.Changed += SignaturesChanged;
        }

        public override List<string> GetHeaderValue()
        {
            return _signatures.ConvertAll(x => x.GenerateString());
        }

        private BindingList<DKIMSignatureInfo> _signatures;
        public IList<DKIMSignatureInfo> Signatures
        {
            get 
            {
                return _signatures;
            }
        }

        public DKIMSignatureInfo Signature
        {
            get
            {
                // Returns the first signature, or null when there are none.
                return _signatures.Count > 0 ? _signatures[0] : null;
            }
        }

        /// <summary>
        /// Adds signature to the list.
        /// If another signature with the same id already exists, it will be replaced.
        /// </summary>
        public void Add(DKIMSignatureInfo signature)
        {
            // Matching is by GetId only, so signatures with equal ids are treated as the same
            // entry.
            var id = signature.GetId();
            DKIMSignatureInfo old = Signatures.FirstOrDefault(other => id == other.GetId());
            Signatures.Remove(old);
            // Because the old entry is removed first, the new signature goes to the end of the
            // list rather than taking the old one's position.
            Signatures.Add(signature);
        }

        private void SignaturesChanged(object sender, EventArgs e)
        {
            OnChanged();
        }
    }
}
