using System.Text.RegularExpressions;

namespace Limilabs.Mail.Tools
{
    /// <summary>
    /// Checks an e-mail address: ValidateFormat tells whether it has the form local-part@domain
    /// (RFC 5322 dot-atom or quoted local part, a domain of dot-separated labels or an address
    /// literal).
    /// </summary>
    public class AddressValidator
    {
        private static readonly Regex _format = new Regex(
            @"^(""([^""\\]|\\.)*""|[A-Za-z0-9!#$%&'*+/=?^_`{|}~-]+(\.[A-Za-z0-9!#$%&'*+/=?^_`{|}~-]+)*)@([A-Za-z0-9]([A-Za-z0-9-]*[A-Za-z0-9])?(\.[A-Za-z0-9]([A-Za-z0-9-]*[A-Za-z0-9])?)*|\[[^\[\]\\]*\])$");

        public AddressValidationResult ValidateFormat(string email)
        {
            if (email == null || !_format.IsMatch(email))
                return AddressValidationResult.IncorrectFormat;
            return AddressValidationResult.Success;
        }
    }
}
