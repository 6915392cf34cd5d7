using System;

namespace Limilabs.Client
{
    /// <summary>
    /// Progress data for a transfer, passed to ProgressHandler.
    /// </summary>
    public class ProgressEventArgs : EventArgs
    {
        #region fields

        /// <summary>
        /// Number of already transmitted bytes.
        /// </summary>
        long _bytes;
        /// <summary>
        /// Number of total bytes.
        /// </summary>
        long _total;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets number of transfered bytes.
        /// </summary>
        public long Bytes {
            get { return _bytes; }
            // Private setters keep instances immutable once constructed.
            private set { _bytes = value; }
        }

        /// <summary>
        /// Gets total number of bytes to transfer.
        /// </summary>
        public long Total {
            get { return _total; }
            private set { _total = value; }
        }

        #endregion

        #region .ctor

        /// <summary>
        /// Initializes the ProgressEventArgs object.
        /// </summary>
        /// <param name="bytes">Number of already processed bytes</param>
        /// <param name="total">Total number of bytes</param>
        public ProgressEventArgs(long bytes, long total)
        {
            // No check is made that bytes does not exceed total, or that either value is
            // non-negative.
            this.Bytes = bytes;
            this.Total = total;
        }

        #endregion
    }
}
