namespace Limilabs.Mail.Headers;

/// <summary>
/// Finds, one after another, the positions in a text at which it is split into words.
/// </summary>
interface IWordSplitterEnumerator
{
    /// <summary>
    /// The position of the next separator, or -1 when there is none left.
    /// </summary>
    int MoveNext();
}
