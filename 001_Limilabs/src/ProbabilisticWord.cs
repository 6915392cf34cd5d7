/*
 * Immutable word with a probability; Significance is the distance from 0.5, so 0.9 and 0.1 both
 * give 0.4 and 0.5 gives 0.
 */
using System;
using System.Globalization;

class ProbabilisticWord
{
    readonly string _word;
    readonly double _probability;
    readonly double _interest;

    public string Word
    {
        get { return _word; }
    }

    public double Probability
    {
        get { return _probability; }
    }

    public double Significance
    {
        get { return _interest; }
    }

    public ProbabilisticWord(string word, double probability)
    {
        _word = word;
        _probability = probability;
        _interest = Math.Abs(0.5 - probability);
    }

    /// <summary>
    /// The invariant culture keeps the decimal separator independent of the current thread culture.
    /// </summary>
    public override string ToString()
    {
        return string.Format(
            ____00._0(""),
            Probability.ToString(
                ____00._0(""),
                CultureInfo.InvariantCulture
                ),
            Word);
    }
}
