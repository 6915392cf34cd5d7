/*
 * Three shared instances naming the CRAM-MD5, LOGIN and PLAIN authentication mechanisms. Each is
 * created by passing its protocol name to the BasicConstant base, and the internal constructor
 * keeps new instances inside this assembly.
 */
using System;
using Limilabs.Mail;

namespace Limilabs.Client.Authentication
{
    [Serializable]
    internal class AuthenticationMethod : BasicConstant
    {
        internal AuthenticationMethod(string name) : base(name)
        {
        }

        public static AuthenticationMethod CramMd5 = new AuthenticationMethod("CRAM-MD5");
        public static AuthenticationMethod Login = new AuthenticationMethod("LOGIN");
        public static AuthenticationMethod Plain = new AuthenticationMethod("PLAIN");
    }
}
