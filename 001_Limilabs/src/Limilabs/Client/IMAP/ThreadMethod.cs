using System.Collections.Generic;
using Limilabs.Mail;
using _ = __0.__00;

namespace Limilabs.Client.IMAP
{
    /// <summary>
    /// THREAD algorithm.
    /// </summary>
    [System.Serializable]
    public class ThreadMethod : BasicConstant
    {
        internal ThreadMethod(string value)
                : base(value)
        {
        }

        /// <summary>
        /// Chooses best thread method from provided values.
        /// </summary>
        public static ThreadMethod ChooseBest(IList<ThreadMethod> methods)
        {
            if( methods.Contains( References ))
            {
                return References;
            }
            if( methods.Contains( OrderedSubject ))
            {
                return OrderedSubject;
            }
            return null;
        }

        /// <summary>
        /// Any messages with the same base subject. Base subject is defined by removing
        /// any subject leaders (e.g.  "Re:", "Fwd:", "[foo]:") or trailers (e.g.  "(fwd)") and
        /// converting to a consistent case.  Each subject thread is ordered by date.
        /// </summary>
        public static ThreadMethod OrderedSubject = new ThreadMethod(____00._0("NmyvPg8AEYLVX3nhOfqx/Q=="));
        /// <summary>
        /// Groups all messages in a mailbox into threads using the surrounding mail context; threads are sorted according to the
        /// oldest message in each thread.  Messages are ordered within a thread by date, and not sorted.
        /// </summary>
        public static ThreadMethod References = new ThreadMethod(_.__0(5));
    }
}
