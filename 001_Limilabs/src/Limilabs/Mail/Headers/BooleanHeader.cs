/*
 * Parses a header value into a nullable boolean: QuotedValueDecoder first drops parenthesized
 * comments, then bool.TryParse runs. For example, "(x)true" gives true, and any text that is not a
 * boolean gives null.
 */
using System;

namespace Limilabs.Mail.Headers
{
    [Serializable]
    class BooleanHeader : NullableHeaderValue<bool>
    {
        public BooleanHeader(string header) : base(header)
        {
        }

        protected override bool? Parse(string value)
        {
            if (bool.TryParse(new QuotedValueDecoder().DecodeValue(value), out bool result))
                return result;
            return null;
        }
    }
}
