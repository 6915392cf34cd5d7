using System;
using System.Globalization;
using System.Text;

namespace Limilabs.Mail.Tools.Spam
{
    class LearnedWord
    {
        private readonly string m_word;
        private int m_spamCount;
        private int m_hamCount;

        public string Word
        {
            get { return m_word; }
        }

        /// <summary>
        /// Gets the count.
        /// </summary>
        /// <value>The count.</value>
        public int Total
        {
            get { return HamCount + SpamCount; }
        }
        /// <summary>
        /// Gets the spam count.
        /// </summary>
        /// <value>The spam count.</value>
        public int SpamCount
        {
            get { return m_spamCount; }
            private set { m_spamCount = value; }
        }

        /// <summary>
        /// Gets or sets the ham count.
        /// </summary>
        /// <value>The ham count.</value>
        public int HamCount
        {
            get { return m_hamCount; }
            private set { m_hamCount = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LearnedWord"/> class.
        /// </summary>
        /// <param name="word">The word.</param>
        public LearnedWord(string word)
        {
            this.m_word = word;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LearnedWord"/> class.
        /// </summary>
        /// <param name="word">The word.</param>
        /// <param name="spamCount">The spam count.</param>
        /// <param name="hamCount">The ham count.</param>
        public LearnedWord(string word, int spamCount, int hamCount)
        {
            this.m_word = word;
            this.SpamCount = spamCount;
            this.HamCount = hamCount;
        }

        /// <summary>
        /// Notify the database that spam containing this feature has been found.
        /// </summary>
        public void SpamFound()
        {
            ++SpamCount;
        }

        /// <summary>
        /// Notify the database that ham containing this feature has been found.
        /// </summary>
        public void HamFound()
        {
            ++HamCount;
        }

        /// <summary>
        /// Returns probability that given word will teach you that an email is spam.
        /// </summary>
        public ProbabilisticWord Probabilistic(double abstainedWeight, double maxAbstainedWeight)
        {
            double p = ((SpamCount) * abstainedWeight) / (SpamCount * abstainedWeight + HamCount * maxAbstainedWeight);

            if (p > 0.9999) p = 0.9999;
            if (p < 0.0001) p = 0.0001;

            return new ProbabilisticWord(Word, p);
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>        
        public override string ToString()
        {
            return string.Format("{0}, {1}",
                Probabilistic(0.5, 0.5), Total);
        }

        public string ToDictionaryString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(SpamCount.ToString(CultureInfo.InvariantCulture));
            sb.Append(" ");
            sb.Append(HamCount.ToString(CultureInfo.InvariantCulture));
            sb.Append(" ");
            sb.Append(Word);
            return sb.ToString();
        }

        public static LearnedWord Parse(string text)
        {
            string[] data = text.Split(new char[] {' '}, 3);
            return new LearnedWord(data[2], int.Parse(data[0]), int.Parse(data[1]));
        }


    }

}
