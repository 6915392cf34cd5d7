using System.Collections.Generic;

namespace Limilabs.Client.IMAP
{
    /// <summary>
    /// Converts lists to lists of a base type.
    /// </summary>
    internal static class ListConverter
    {
        public static List<TOut> Cast<TIn, TOut>(List<TIn> list) where TIn : TOut
        {
            return list.ConvertAll(x => (TOut)x);
        }
    }
}
