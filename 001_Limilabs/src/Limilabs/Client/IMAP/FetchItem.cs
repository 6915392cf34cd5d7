/*
 * A BasicConstant holding one fetch item name, which only this assembly can create.
 */
namespace Limilabs.Client.IMAP
{
    [System.Serializable]
    internal class FetchItem : Limilabs.Mail.BasicConstant
    {
        internal FetchItem(string value)
                : base( value)
        {
        }
    }
}
