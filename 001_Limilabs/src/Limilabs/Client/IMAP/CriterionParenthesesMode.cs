using System.Linq;

namespace Limilabs.Client.IMAP
{
    /// <summary>
    /// Defines when to enclose the rendered criterion in parenthesis.
    /// </summary>
    public enum CriterionParenthesesMode
    {
        /// <summary>
        /// The criterion rendering is never enclosed in parenthesis.
        /// </summary>
        Never,

        /// <summary>
        /// The criterion searches rendering is always enclosed in parenthesis.
        /// </summary>
        Always,

        /// <summary>
        /// The criterion applies parenthesis only when the immediate parent is an AND or NOT operator
        /// AND there are more than that has 1 criterion.<br/>
        /// For Example the criterion searches rendering will not be enclosed in parenthesis:<br/>
        /// <c>NOT Header.Contains("Subject", "The big red house") OR From.Contains("John Dow")</c><br/>
        /// But the criterion searches will be enclosed in parenthesis when it will appear in the following context:<br/>
        /// <c>NOT (Header.Contains("Subject", "The big red house") AND From.Contains("John Dow"))</c> <br/>
        /// For backawrds compatibility with IMAP servers still ignoring parenthesis around single criterion<br/>
        /// this method also guarantee that parenthesis will not be added around single term.<br/>
        /// So only more complex context such as one of the 3 cases belows can occur:<br/>
        /// <c>NOT (A AND B)</c>, <c>(A AND NOT B)</c> or <c>NOT (A AND NOT B)</c>
        /// </summary>
        OnNestedAnd
    }
}
