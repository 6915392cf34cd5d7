namespace Limilabs.Mail {
  using System;

  /// <summary>
  /// Exceptions created by mail library.
  /// </summary>
  [Serializable]
  public class MailException : ApplicationException  {
    internal MailException(string message) : base(message) { }
    /// <summary>
    /// The message is a composite format string, so literal braces must be doubled or string.Format
    /// throws.
    /// </summary>
    internal MailException(string message, params object[] args) : base(string.Format(message, args)) { }
    internal MailException(string message, Exception innerException) : base(message, innerException) { }

    /// <summary>
    /// Throws ArgumentNullException naming the argument when it is null.
    /// </summary>
    internal static void ThrowIfNull(object value, string name) {
      if (value == null) {
        throw new ArgumentNullException(name);
      }
    }
  }
}
