using System.Collections.Generic;

namespace Limilabs.Mail.Tools
{
    /// <summary>
    /// Basic Bounce support. 
    /// </summary>
    public class Bounce
    {
        /// <summary>
        /// Detectors run in this order and the first one that reports any address wins, so the
        /// order sets precedence between them.
        /// </summary>
        private readonly List<IBounceExaminer> _detectors = new()
        {
            new DsnExaminer(),
        };

        /// <summary>
        /// Examines the mail for possibile bounce.
        /// </summary>
        /// <param name="email">Email to check.</param>
        [System.Obsolete("Please use ExamineAll instead.")]
        public BounceResult Examine(IMail email)
        {
            var converter = this.ExamineAll(email);
            if (converter.Count > 0)
                return converter[0];

            // Returned when no detector found a bounce. Only the first result is kept, even when
            // several addresses bounced.
            return BounceResult.NOTABOUNCE;
        }

        /// <summary>
        /// Examines all addresses for possibile bounces.
        /// </summary>
        public List<BounceResult> ExamineAll(IMail email)
        {
            // Forwarded messages are never treated as bounces. They get an empty list, as do
            // messages no detector recognises.
            if (!email.IsForward)
            {
                foreach (var detector in _detectors)
                {
                    var result = detector.Examine(email);
                    if (result.Count > 0)
                        return result;
                }
            }

            return new List<BounceResult>();
        }
    }
}
