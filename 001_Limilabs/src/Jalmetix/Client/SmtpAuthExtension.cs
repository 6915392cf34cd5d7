/*
 * Represents the AUTH line of an SMTP server's capability list. Parse splits its value on spaces
 * into SmtpAuthenticationMethod entries, and Supports looks a method up in that list.
 */
using System;
using System.Collections.Generic;

namespace Limilabs.Client.SMTP
{
    /// <summary>
    /// Allows for differentiation of AUTH methods based on what is allowed by the SMTP server
    /// </summary>
    public class SmtpAuthExtension : SmtpExtension
    {
        #region constructors

        internal SmtpAuthExtension() : base("AUTH")
        {
            Methods = new List<SmtpAuthenticationMethod>();
        }

        #endregion

        #region public properties

        private List<SmtpAuthenticationMethod> methods;

        public List<SmtpAuthenticationMethod> Methods
        {
            get { return methods; }
            private set { methods = value; }
        }

        #endregion

        #region internal methods

        /// <summary>
        /// Each call appends, so parsing twice keeps earlier methods; a null value leaves the list
        /// unchanged, and two spaces in a row add an entry with an empty name.
        /// </summary>
        internal override void Parse(string value)
        {
            if (value != null)
            {
                foreach (var method in value.Split(' '))
                    Methods.Add(new SmtpAuthenticationMethod(method));
            }
        }

        #endregion

        #region public methods

        public bool Supports(SmtpAuthenticationMethod method)
        {
            return Methods.Contains(method);
        }

        #endregion
    }
}
