/*
 * Declares one method that returns text for a caller-supplied encoding.
 */
using System.Text;

internal interface ITextSource
{
    string GetText(Encoding encoding);
}
