using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Security.Authentication;
using System;
using System.Collections.Generic;
using Limilabs.Mail;

namespace Limilabs.Client.IMAP
{
    #region Flags Class
    /// <summary>
    /// IMAP flag
    /// </summary>
    public class Flag
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="name">Flag name</param>
        public Flag(string name)
        {
            hz.awe(name, hv.avv(-1292007127));
            IsSystemFlag = name.StartsWith(hv.avv(-1291994052));
            // A system flag keeps its leading marker only in FullName, while Name holds the rest,
            // so the two differ by exactly one character for system flags.
            Name = IsSystemFlag ? name.Substring(1) : name;
            FullName = name;
        }

        // Common flags
        /// <summary>
        /// All flags in clause "FETCH ALL", "STORE"
        /// </summary>
        public static readonly Flag All = new Flag(hv.avv(-1291996899));
        /// <summary>
        /// Message has been read. Set by clients when a message is opened by
        /// its [RFC 822] Principal, or when a message is marked as read by the user
        /// without being opened (for example, by selecting the message and choosing an
        /// appropriate menu command).
        /// </summary>
        public static readonly Flag Seen = new Flag(hv.avv(-1291996824));
        /// <summary>
        /// New message
        /// </summary>
        public static readonly Flag New = new Flag(hv.avv(-1291996812));
        public static readonly Flag Recent = new Flag(hv.avv(-1291996861));
        /// <summary>
        /// Old message
        /// </summary>
        public static readonly Flag Old = new Flag(hv.avv(-1291996851));
        public static readonly Flag Draft = new Flag(hv.avv(-1291996840));
        public static readonly Flag Deleted = new Flag(hv.avv(-1291989339));
        public static readonly Flag Flagged = new Flag(hv.avv(-1291989324));
        public static readonly Flag Answered = new Flag(hv.avv(-1291989369));
        /// <summary>
        /// Like Seen, but this flag are down
        /// </summary>
        public static readonly Flag Unseen = new Flag(hv.avv(-1291989353));
        /// <summary>
        /// For searching only
        /// </summary>
        public static readonly Flag Unanswered = new Flag(hv.avv(-1291989279));
        /// <summary>
        /// For searching only
        /// </summary>
        public static readonly Flag Undeleted = new Flag(hv.avv(-1291989257));
        /// <summary>
        /// For searching only
        /// </summary>
        public static readonly Flag Undraft = new Flag(hv.avv(-1291989308));
        /// <summary>
        /// For searching only
        /// </summary>
        public static readonly Flag Unflagged = new Flag(hv.avv(-1291989289));
        /// <summary>
        /// In PERMANENTFLAGS: new keywords may be created. Not a flag of a message.
        /// </summary>
        public static readonly Flag Star = new Flag(@"\*");

        /// <summary>
        /// Refuses a missing flag before it is sent.
        /// </summary>
        internal static void EnsureValid(Flag flag)
        {
            hz.awe(flag, "flag");
        }

        /// <summary>
        /// This is System Flag - starts with '\'
        /// </summary>
        public bool IsSystemFlag { get; private set; }
        /// <summary>
        /// Name without '\'
        /// </summary>
        public string Name { get; private set; }
        /// <summary>
        /// Flag Name - include '\' if flag is system
        /// </summary>
        public string FullName { get; private set; }

        /// <summary>
        /// Compares two flags
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool Equals(Flag other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            // Equality compares FullName ignoring case, so a system flag and a keyword with the
            // same Name are never equal.
            return String.Compare(other.FullName, FullName, true) == 0;
        }

        /// <summary>
        /// Overriding for compare two object as flags
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // The exact type must match, so an instance of a derived class is never equal to a
            // Flag.
            if (obj.GetType() != typeof (Flag)) return false;
            return Equals((Flag) obj);
        }

        /// <summary>
        /// Hash code
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // The hash uses Name, not FullName. Flags that are equal by FullName still share a
            // Name, so equal flags always hash alike.
            return StringComparer.CurrentCultureIgnoreCase.GetHashCode(Name);
        }

        public static bool operator ==(Flag left, Flag right)
        {
            // This calls the static object.Equals, which returns true when both are null and false
            // when only one is. Using == here would recurse into this operator.
            return Equals(left, right);
        }

        public static bool operator !=(Flag left, Flag right)
        {
            return !Equals(left, right);
        }

        public override string ToString()
        {
            return FullName;
        }
    }
    #endregion
}
