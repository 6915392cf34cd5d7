/*
 * Turns one server capability line into an extension object, mapping the first word to a type and
 * handing the remainder to that object's Parse.
 */
using System;
using Limilabs.Mail;

namespace Limilabs.Client.POP3
{
    class Pop3ExtensionService
    {
        private Pop3Extension Map(string extension)
        {
            if ( StringUtils.EqualsIgnoreCase( extension, "" ) )
                return new Pop3LoginDelayExtension();

            if ( StringUtils.EqualsIgnoreCase( extension, "" ) )
                return new Pop3SaslExtension();

            if ( StringUtils.EqualsIgnoreCase( extension, "" ) )
                return new Pop3UTF8Extension();

            return new Pop3Extension(extension);
        }

        public Pop3Extension Parse( string line )
        {
            // Splits only at the first space, so "SASL PLAIN LOGIN" gives name SASL and argument
            // "PLAIN LOGIN"; a line with no space leaves the argument null and the extension's
            // Parse is not called.
            var parts = line.Split( new[] { ' ' }, 2 );

            var name = parts[0];
            var arg = parts.Length == 2 ? parts[1] : null;

            var ext = Map( name );

            if (arg != null)
                ext.Parse(arg);

            return ext;
        }
    }
}
