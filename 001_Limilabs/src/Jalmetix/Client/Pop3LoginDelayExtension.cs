using System;

namespace Limilabs.Client.POP3
{
  /// <summary>
  /// LOGIN-DELAY extension.
  /// </summary>
  /// <remarks>http://tools.ietf.org/html/rfc2449#section-6.1</remarks>
  public class Pop3LoginDelayExtension : Pop3Extension
  {
    private TimeSpan _value;

    internal Pop3LoginDelayExtension()
      : base("LOGIN-DELAY")
    {

    }

    /// <summary>
    /// Maximum login delay.
    /// </summary>
    public TimeSpan Value
    {
      get { return _value; }
    }

    private void SetValue(TimeSpan value)
    {
      _value = value;
    }

    internal override void Parse(string value)
    {
      // The argument starts with a whole number of seconds. For example, "900" or "900 USER"
      // gives 15 minutes. A non-numeric value throws a FormatException.
      SetValue(TimeSpan.FromSeconds(int.Parse(value.Split(' ')[0])));
    }
  }
}
