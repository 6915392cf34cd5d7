/*
 * Keeps the raw Disposition value and splits it each time a part is read. For
 * "manual-action/MDN-sent-manually; displayed", Modes is the text before ';', ActionMode is
 * "manual-action", SendingMode is "MDN-sent-manually" and DispositionType is "displayed".
 */
using System;
using System.Collections.Generic;

namespace Limilabs.Mail.Headers
{
    /// <summary>
    /// Disposition of a disposition report (RFC 8098): "action-mode/sending-mode; type", for
    /// example "manual-action/MDN-sent-manually; displayed".
    /// </summary>
    [Serializable]
    internal class DispositionHeader : HeaderBase
    {
        private string _value;

        public DispositionHeader() : base("Disposition")
        {
        }

        public DispositonActionMode ActionMode
        {
            get
            {
                string modes = Modes;
                return modes == null ? null : new DispositonActionMode(modes.Split('/')[0].Trim());
            }
        }

        public DispositonSendingMode SendingMode
        {
            get
            {
                string modes = Modes;
                // Without a '/', IndexOf gives -1, so the whole mode text becomes the sending
                // mode.
                return modes == null ? null : new DispositonSendingMode(modes.Substring(modes.IndexOf('/') + 1).Trim());
            }
        }

        public DispositonType DispositionType
        {
            get
            {
                if (_value == null || _value.IndexOf(';') == -1)
                    return null;
                // The type is the text after the first ';' up to any '/', so "displayed/error"
                // gives "displayed".
                string type = _value.Substring(_value.IndexOf(';') + 1).Split('/')[0];
                return new DispositonType(type.Trim());
            }
        }

        private string Modes
        {
            get { return _value == null ? null : _value.Split(';')[0].Trim(); }
        }

        public override void ParseHeaderValue(List<string> values)
        {
            // Only the first value is kept; an empty list clears the value.
            _value = values.Count == 0 ? null : values[0];
        }

        public override List<string> GetHeaderValue()
        {
            return _value == null ? new List<string>() : new List<string> { _value };
        }
    }
}
