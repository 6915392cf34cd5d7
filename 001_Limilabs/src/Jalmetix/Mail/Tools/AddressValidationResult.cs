/*
 * Possible outcomes of validating an address, from format through SMTP.
 */
namespace Limilabs.Mail.Tools
{
	public enum AddressValidationResult
	{
		Success,
		IncorrectFormat,
		NoMXRecord,
		SmtpRejection,
		SmtpError
	}
} // namespace Limilabs.Mail.Tools
