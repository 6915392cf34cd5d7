namespace Limilabs.Mail.DKIM
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Text;
    using Limilabs.Mail.Headers;

    /// <summary>
    /// The DKIM-Signature header. It holds the first signature of the message; setting a new one
    /// renders its tag list in front of the signatures the message already had, which are kept.
    /// </summary>
    [Serializable]
    internal class DKIMSignatureHeader : HeaderBase
    {
        private DKIMSignatureInfo _info;
        private string _parsedValue;
        private List<string> _others = new List<string>();

        public DKIMSignatureHeader()
            : base("DKIM-Signature")
        {
        }

        /// <summary>
        /// The first signature; null when the message has none.
        /// </summary>
        public DKIMSignatureInfo SignatureInformation
        {
            get { return _info; }
            set
            {
                if (_parsedValue != null)
                    _others.Insert(0, _parsedValue);
                _parsedValue = null;
                _info = value;
                OnChanged();
            }
        }

        /// <summary>
        /// True when there is a signature whose tags are complete, b= included.
        /// </summary>
        public bool isValid()
        {
            return _info != null && _info.IsValid(true);
        }

        public override void ParseHeaderValue(List<string> values)
        {
            _others = new List<string>(values);
            _parsedValue = null;
            _info = null;
            if (_others.Count == 0)
                return;
            _parsedValue = _others[0];
            _others.RemoveAt(0);
            _info = new DkimSignatureParser().Parse(_parsedValue);
        }

        public override List<string> GetHeaderValue()
        {
            var values = new List<string>();
            if (_info != null)
                values.Add(_parsedValue ?? Render(_info));
            values.AddRange(_others);
            return values;
        }

        /// <summary>
        /// "v=1; a=; c=; d=; s=; [i=; l=; t=; x=;] h=; bh=; b=". With relaxed header
        /// canonicalization h=, bh= and b= go on folded lines; with simple the value stays on one
        /// line, so that it reads back the same after unfolding.
        /// </summary>
        private static string Render(DKIMSignatureInfo info)
        {
            string fold = info.HeaderCanonicalization == CanonicalizationType.Simple ? " " : "\r\n\t";
            var sb = new StringBuilder();
            sb.Append("v=1; a=").Append(info.HashAlgorithmName);
            sb.Append("; c=").Append(Name(info.HeaderCanonicalization)).Append('/').Append(Name(info.BodyCanonicalization));
            sb.Append("; d=").Append(info.Domain).Append("; s=").Append(info.Selector).Append(';');
            if (!string.IsNullOrEmpty(info.Identity))
                sb.Append(" i=").Append(info.Identity).Append(';');
            if (info.Length != null)
                sb.Append(" l=").Append(info.Length.Value.ToString(CultureInfo.InvariantCulture)).Append(';');
            if (info.Timestamp != null)
                sb.Append(" t=").Append(Seconds(info.Timestamp.Value)).Append(';');
            if (info.Expiration != null)
                sb.Append(" x=").Append(Seconds(info.Expiration.Value)).Append(';');
            sb.Append(fold).Append("h=").Append(string.Join(":", (info.SignedHeaders ?? new List<string>()).ToArray())).Append(';');
            sb.Append(fold).Append("bh=").Append(info.BodyHash == null ? string.Empty : Convert.ToBase64String(info.BodyHash)).Append(';');
            sb.Append(fold).Append("b=");
            string signature = info.IsSigned ? info.EncodedSignature : string.Empty;
            for (int i = 0; i < signature.Length; i += 72)
            {
                if (i > 0 && fold != " ")
                    sb.Append(fold);
                sb.Append(signature, i, Math.Min(72, signature.Length - i));
            }
            return sb.ToString();
        }

        private static string Name(CanonicalizationType type)
        {
            return (type ?? CanonicalizationType.Simple).Name;
        }

        private static string Seconds(DateTime time)
        {
            return ((long)(time.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds).ToString(CultureInfo.InvariantCulture);
        }
    }
}
