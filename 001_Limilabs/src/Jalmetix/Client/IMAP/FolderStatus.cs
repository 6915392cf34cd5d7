/*
 * Holds the counts and UID values reported for an IMAP folder. Setting any of the four numeric
 * properties raises OnStatusChanged, so a listener hears about each single change. Flags is a
 * plain list, and editing it raises nothing.
 */
using System;
using System.Collections.Generic;

namespace Limilabs.Client.IMAP
{
    #region Folder status
    /// <summary>
    /// IMAP Folder Status
    /// </summary>
    public class FolderStatus
    {
        private long _count;
        private long _recent;
        private long _uidValidity;
        private long _uidNext;
        /// <summary>
        /// Event calls on attribute's set
        /// </summary>
        internal event EventHandler OnStatusChanged;
        /// <summary>
        /// Only this assembly can create a status, which starts with zero counts and an empty flag
        /// list.
        /// </summary>
        internal FolderStatus()
        {
            Flags = new List<Flag>();
        }

        /// <summary>
        /// Message quantity
        /// </summary>
        public long MessageCount
        {
            get { return _count; }
            set
            {
                _count = value;
                // The event fires even when the new value equals the old one.
                RaiseOnStatusChanged();
            }
        }

        /// <summary>
        /// recent messages
        /// </summary>
        public long Recent
        {
            get { return _recent; }
            set
            {
                _recent = value;
                RaiseOnStatusChanged();
            }
        }

        public long UIDValidity
        {
            get { return _uidValidity; }
            set
            {
                _uidValidity = value;
                RaiseOnStatusChanged();
            }
        }

        public long UIDNext
        {
            get { return _uidNext; }
            set
            {
                _uidNext = value;
                RaiseOnStatusChanged();
            }
        }

        /// <summary>
        /// Folder's flags
        /// </summary>
        public List<Flag> Flags { get; private set; }

        private void RaiseOnStatusChanged()
        {
            // With no subscriber the event is null, so raising is skipped.
            if (OnStatusChanged != null)
                OnStatusChanged(this, EventArgs.Empty);
        }
    }
    #endregion

}
