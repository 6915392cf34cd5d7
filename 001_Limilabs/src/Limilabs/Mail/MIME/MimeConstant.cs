/*
 * Declares two shared MimeConstant values, First and Second, each built from a string passed to
 * the BasicConstant base.
 */
using System;

namespace Limilabs.Mail.MIME
{
    [System.Serializable]
    [___0__(0)]
    internal class MimeConstant : BasicConstant
    {
        internal MimeConstant(String value) : base(value) { }

        static public MimeConstant First = new MimeConstant(____00._0(""));
        static public MimeConstant Second = new MimeConstant(____00._0(""));
    }
}
