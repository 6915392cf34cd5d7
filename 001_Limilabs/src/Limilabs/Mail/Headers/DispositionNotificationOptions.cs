/*
 * Models the Disposition-Notification-Options header value "action/sending;type" as three parts.
 * Only the first raw value is read. Rendering needs all three parts and otherwise yields no value.
 * The setters raise OnChanged, while parsing does not.
 */
using System;
using System.Collections.Generic;

namespace Limilabs.Mail.Headers
{
    [System.Serializable]
    internal class DispositionNotificationOptions : HeaderValue
    {
        private DispositonActionMode _actionMode;
        private DispositonSendingMode _sendingMode;
        private DispositonType _dispositonType;

        public DispositonActionMode ActionMode
        {
            get { return _actionMode; }
            set { _actionMode = value; OnChanged(); }
        }

        public DispositonSendingMode SendingMode
        {
            get { return _sendingMode; }
            set { _sendingMode = value; OnChanged(); }
        }

        public DispositonType DispositonType
        {
            get { return _dispositonType; }
            set { _dispositonType = value; OnChanged(); }
        }

        public DispositionNotificationOptions() 
            : base("Disposition-Notification-Options") { }

        public override void ParseHeaderValue(List<string> values)
        {
            if (values.Count == 0)
            {
                _actionMode = null;
                _sendingMode = null;
                _dispositonType = null;
                return;
            }

            // Splits at the first ';'. For example, "a/b;c/d" gives "a/b" and "c/d", and only "c"
            // of the second part is kept as the disposition type.
            var until_sociable_part = values[0].Split(new []{';'}, 2);
            var actionTypes = until_sociable_part[0].Split(new[] { '/' }, 2);
            // The parts are not trimmed, so "a/b; c" yields the type " c".
            var sociable_part = until_sociable_part.Length > 1 ? until_sociable_part[1].Split(new[] { '/' }, 2) : null;

            _actionMode = new DispositonActionMode(actionTypes[0]);
            // Without a '/', the sending mode is null, and the value will then not render.
            _sendingMode = actionTypes.Length > 1 ? new DispositonSendingMode(actionTypes[1]) : null;
            _dispositonType = sociable_part == null ? null : new DispositonType(sociable_part[0]);
        }

        public override List<string> GetHeaderValue()
        {
            if (_actionMode == null || _sendingMode == null || _dispositonType == null)
                return new List<string>();

            List<string> values = new List<string>();
            values.Add(ActionMode.Name + '/' + SendingMode.Name + ';' + DispositonType.Name);
            return values;
        }
    }
}
