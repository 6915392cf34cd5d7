using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;

namespace Limilabs.Mail.Tools.Spam
{
    public class NaiveBayesLearn : ISpamFilter
    {
        /// <summary>
        /// Gets or sets the weight given to spam classifications due to abstaining decisions.
        /// </summary>
        /// <value>
        /// The abstained weight.
        /// </value>
        public double AbstainedWeight { get; set; }

        /// <summary>
        /// Gets or sets the weight given to ham classifications due to abstaining decisions.
        /// </summary>
        /// <value>
        /// The abstained max weight.
        /// </value>
        public double AbstainedMaxWeight { get; set; }
        
        /// <summary>
        /// Gets or sets the probability threshold for classifying an email as spam.
        /// </summary>
        /// <value>
        /// The spam classification threshold.
        /// </value>
        public double SpamClassificationThreshold { get; set; }

        public int SkippThreshold { get; set; }

        private Dictionary<string, LearnedWord> learned_facts = new Dictionary<string, LearnedWord>();

        public NaiveBayesLearn()
        {
            AbstainedWeight = 0.5;
            AbstainedMaxWeight = 0.5;
            SpamClassificationThreshold = 0.8;
            SkippThreshold = 3;
        }

        /// <summary>
        /// Gets the learned word.
        /// </summary>
        /// <param name="word">The word.</param>
        /// <returns></returns>
        private LearnedWord GetLearnedWord(string word)
        {
            LearnedWord learnedWord;
            learned_facts.TryGetValue(word, out learnedWord);
            if (learnedWord == null)
            {
                learnedWord = new LearnedWord(word);
                learned_facts.Add(word, learnedWord);
            }
            return learnedWord;
        }

        /// <summary>
        /// Learns as spam.
        /// </summary>
        /// <param name="words">The words.</param>
        public void LearnAsSpam(IEnumerable<string> words)
        {
            foreach (string word in words)
            {
                GetLearnedWord(word).SpamFound();

                string lower = word.ToLowerInvariant();
                if (lower != word)
                    GetLearnedWord(lower).SpamFound();
            }
        }

        /// <summary>
        /// Learns as ham.
        /// </summary>
        /// <param name="words">The words.</param>
        public void LearnAsHam(IEnumerable<string> words)
        {
            foreach (string word in words)
            {
                GetLearnedWord(word).HamFound();

                string lower = word.ToLowerInvariant();
                if (lower != word)
                    GetLearnedWord(lower).HamFound();
            }
        }

        internal ProbabilisticWord Probabilistic(string word)
        {
            LearnedWord learnedWord;
            learned_facts.TryGetValue(word, out learnedWord);
            if (skip(learnedWord))
            {
                //check if we can find a lower-cased version of the word
                learned_facts.TryGetValue(word.ToLowerInvariant(), out learnedWord);
            }
            //if the word is neither upper or lower-cased
            if (skip(learnedWord))
                return new ProbabilisticWord(word, AbstainedWeight);

            return learnedWord.Probabilistic(AbstainedWeight, AbstainedMaxWeight);
        }

        private bool skip(LearnedWord learnedWord)
        {
            return learnedWord == null || learnedWord.Total <= SkippThreshold;
        }

        /// <summary>
        /// Gets the most significant probabilistic words.
        /// </summary>
        /// <param name="words">The words.</param>
        /// <returns></returns>
        private List<ProbabilisticWord> GetMostSignificant(IEnumerable<string> words)
        {
            List <ProbabilisticWord> probabilistics = new List <ProbabilisticWord>();
            foreach (string word in words)
            {
                probabilistics.Add(Probabilistic(word));
            }

            probabilistics.Sort(delegate (ProbabilisticWord x, ProbabilisticWord y) { return y.Significance.CompareTo(x.Significance); });
            probabilistics = probabilistics.Take(15).ToList();
            return probabilistics;
        }

        /// <summary>
        /// Computes spam probability.
        /// </summary>
        /// <param name="words">The words.</param>
        /// <returns></returns>
        private double CalculateProbability(IEnumerable<string> words)
        {
            List<ProbabilisticWord> probabilistics = GetMostSignificant(words);

            double sum = 0.0;
            foreach (ProbabilisticWord probabilistic in probabilistics)
            {
                sum += Math.Log(1 - probabilistic.Probability) - Math.Log(probabilistic.Probability);
            }
            return 1.0 / (1 + Math.Exp(sum));
        }

        /// <summary>
        /// Computes the spam probability of items in features list. 
        /// </summary>
        /// <param name="words">The features.</param>
        /// <returns></returns>
        public SpamResult Analyze(IEnumerable<string> words)
        {
            double probability = CalculateProbability(words);
            
            return new SpamResult(probability, probability >= SpamClassificationThreshold);
        }

        /// <summary>
        /// Learns the words of the message (body, subject, addresses, headers) as spam.
        /// </summary>
        public void LearnSpam(IMail email)
        {
            LearnAsSpam(new NaiveBayesMailFeatureExtractor().GetFeaturesFrom(email));
        }

        /// <summary>
        /// Learns the words of the message as ham.
        /// </summary>
        public void LearnHam(IMail email)
        {
            LearnAsHam(new NaiveBayesMailFeatureExtractor().GetFeaturesFrom(email));
        }

        /// <summary>
        /// The spam probability of the message's words.
        /// </summary>
        public SpamResult Examine(IMail email)
        {
            return Analyze(new NaiveBayesMailFeatureExtractor().GetFeaturesFrom(email));
        }

        #region DataStorage

        /// <summary>
        /// Saves the state of the database to file.
        /// </summary>
        /// <param name="path">The path.</param>
        public void SaveDictionary(string path)
        {
            using (StreamWriter sw = File.CreateText(path))
            {
                sw.WriteLine("1.0");
                foreach (LearnedWord word in learned_facts.Values)
                    sw.WriteLine(word.ToDictionaryString());                
            }
        }

        /// <summary>
        /// Loads the state of the database from file.
        /// </summary>
        /// <param name="path">The path.</param>
        public void LoadDictionary(string path)
        {
            using (StreamReader sr = File.OpenText(path))
            {
                if (sr.ReadLine() != "1.0")
                    throw new Exception("Unknown file version");

                learned_facts = new Dictionary<string, LearnedWord>();
                string line;
                while ((line = sr.ReadLine()) != null)
                {
                    LearnedWord word = LearnedWord.Parse(line);
                    learned_facts.Add(word.Word, word);
                }
            }
        }

        public void LoadPreviousVersionDictionary(string path)
        {
            using (FileStream fs = File.OpenRead(path))
            {
                BinaryFormatter bf = new BinaryFormatter();
                bf.Binder = new LearnedWordBinder();
                Dictionary <string, LearnedWordPreviousVersionFormat> oldList = (Dictionary<string, LearnedWordPreviousVersionFormat>) bf.Deserialize(fs);
                learned_facts = new Dictionary<string, LearnedWord>();

                foreach (LearnedWordPreviousVersionFormat old in oldList.Values)
                {
                    learned_facts.Add(old.Word, new LearnedWord(old.Word, old.SpamCount, old.HamCount));
                }
            }
        }

        #endregion
    }

}
