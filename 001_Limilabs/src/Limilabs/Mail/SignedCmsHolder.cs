using System;
using System.Security.Cryptography.Pkcs;

namespace Limilabs.Mail
{
    /// <summary>
    /// Gives a document's CMS signature when it is asked for, with whether the message must stay
    /// signed and the boundary of its signed multipart.
    /// </summary>
    [Serializable]
    internal class SignedCmsHolder
    {
        [NonSerialized]
        private readonly Func<SignedCms> _source;
        private bool _mustCmsSign = true;
        private string _boundary;

        public SignedCmsHolder(Func<SignedCms> source)
        {
            _source = source;
        }

        public SignedCms getSignedCms()
        {
            return _source();
        }

        public bool MustCmsSign
        {
            get { return _mustCmsSign; }
        }

        public string Boundary
        {
            get { return _boundary; }
        }

        public void setMustCmsSign(bool value)
        {
            _mustCmsSign = value;
        }

        public void setBoundary(string value)
        {
            _boundary = value;
        }
    }
}
