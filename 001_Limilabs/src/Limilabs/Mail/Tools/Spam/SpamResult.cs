namespace Limilabs.Mail.Tools.Spam
{
    /// <summary>
    /// The score of a message: the probability that it is spam, and whether that reaches the
    /// filter's threshold.
    /// </summary>
    public class SpamResult
    {
        public SpamResult(double probability, bool isSpam)
        {
            Probability = probability;
            IsSpam = isSpam;
        }

        /// <summary>
        /// From 0 (ham) to 1 (spam).
        /// </summary>
        public double Probability { get; private set; }

        public bool IsSpam { get; private set; }
    }
}
