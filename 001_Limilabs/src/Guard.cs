/*
 * Argument checks that throw ArgumentNullException or ArgumentException, plus Check, which throws
 * LicenseInvalidException when FilePathSearch reports an old trial. Each check that takes a
 * parameter name validates that name first, so a null or whitespace name throws before the value
 * is examined.
 */
using System;

[___0__(288)]
class Guard {
    internal const string TrialExpired = "The trial period of the mail library has ended; a licence file is needed.";

    /// <summary>
    /// The licence check before each command: a process without a valid licence runs as a trial,
    /// and an old trial is refused.
    /// </summary>
    public static void Check() {
        if (FilePathSearch.get().IsOldTrial())
            throw new Limilabs.Mail.Licensing.LicenseInvalidException(TrialExpired);
    }

    public static void NotNull(object value, string parameterName) {
        CheckParameterName(parameterName, "parameterName");
        if (value == null)
            throw new ArgumentNullException(parameterName);
    }

    public static void NotNull(object value, string parameterName, string message) {
        CheckParameterName(parameterName, "parameterName");
        if (value == null)
            throw new ArgumentNullException(parameterName, message);
    }

    /// <summary>
    /// When the condition is false, name becomes the ArgumentException message.
    /// </summary>
    public static void IsTrue(bool condition, string name) {
        CheckParameterName(name, "parameterName");

        if (!condition)
            throw new ArgumentException(name);
    }

    public static void IsFalse(bool condition, string name) {
        IsTrue(!condition, name);
    }

    /// <summary>
    /// Unlike the other checks, message itself is not validated.
    /// </summary>
    public static void ThrowIf(bool condition, string message) {
        if (condition)
            throw new ArgumentException(message);
    }

    public static void NotEmpty(string value, string parameterName) {
        CheckParameterName(parameterName, "parameterName");
        if (value == null)
            throw new ArgumentNullException(parameterName);

        // Only the exact empty string is rejected; a whitespace-only value passes.
        if (value == string.Empty)
            throw new ArgumentException(parameterName + " cannot be empty.", parameterName);
    }

    public static void ValidEmail(string value, string parameterName) {
        CheckParameterName(parameterName, "parameterName");
        NotEmpty(value, parameterName);
        // Only an IncorrectFormat result is rejected; any other validation result lets the address
        // through.
        if (new Limilabs.Mail.Tools.AddressValidator().ValidateFormat(value) == Limilabs.Mail.Tools.AddressValidationResult.IncorrectFormat)
            throw new ArgumentException(string.Format("Email address '{0}' is not valid.", value), parameterName);
    }

    /// <summary>
    /// Validates the name argument of the other checks; for example, NotNull(x, " ") throws
    /// ArgumentException whatever x is.
    /// </summary>
    private static void CheckParameterName(string value, string parameterName) {
        if (value == null)
            throw new ArgumentNullException(string.Format("Message parameter '{0}' cannot be null.", parameterName));

        if (value.Trim() == "")
            throw new ArgumentException(string.Format("Message parameter '{0}' cannot be whitespace.", parameterName));
    }
}
