using System.Net.Mail;

namespace Mail.Utilities
{
	/// <summary>
	/// Represents a port value or port range.
	/// </summary>
	internal class PortRange
	{
        /// <summary>
        /// Lowest allowed port value.
        /// </summary>
        public int Lower { get; }

        /// <summary>
        /// Highest allowed port value.
        /// </summary>
        public int Upper { get; }

        /// <summary>
        /// Create a new instance of PortRange with the given bounds.
        /// </summary>
        /// <param name="lower">Lowest allowed port value</param>
        /// <param name="upper">Highest allowed port value</param>
        public PortRange( int lower, int upper )
        {
            this.Lower = lower;
            this.Upper = upper;
        }
        
        /// <summary>
        /// Checks if given port (<paramref name="value"/>) is within the range.
        /// </summary>
        /// <param name="value">Port to check</param>
        /// <returns>True if the port if within the range (equal to upper or lower bounds included).</returns>
        public bool Contains(int value)
        {
            return value >= Lower && value <= Upper;
        }
	}

}
