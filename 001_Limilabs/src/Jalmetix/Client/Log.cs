/*
 * Writes diagnostic lines, each stamped with the thread and the time, to System.Diagnostics.Trace
 * under one fixed category. Output only happens when the static flag or the BooleanSwitch is
 * enabled.
 */
using System;
using System.Diagnostics;
using System.Threading;

namespace Limilabs.Client
{
  /// <summary>
  /// Internal logging class.
  /// </summary>
  public class Log
  {
    private static readonly BooleanSwitch _switch = new BooleanSwitch("OpenPOP2.NET", string.Empty);
    private static bool _enabled = false;

    /// <summary>
    /// Gets or sets value indicating whether the logging is enabled.
    /// </summary>
    public static bool Enabled
    {
      get
      {
        // Logging is on when either the flag or the switch is set, so a switch enabled through
        // configuration works even while the flag is false.
        if (_enabled)
        {
          return true;
        }
        return SwitchEnabled;
      }
      set
      {
        _enabled = value;
        // The switch is set as well, so assigning false turns logging fully off rather than only
        // clearing the flag.
        SwitchEnabled = _enabled;
      }
    }

    internal static void Write(string message)
    {
      if (Enabled)
      {
        Trace.WriteLine(PrepareMessage(message), "OpenPOP2.NET");
      }
    }

    internal static void WriteFragment(string message)
    {
      if (Enabled)
      {
        Trace.Write(PrepareMessage(message), "OpenPOP2.NET");
      }
    }

    private static string PrepareMessage(string message)
    {
      // The prefix holds the current thread's hash code and the local time, so interleaved lines
      // from several threads can be told apart.
      return String.Format("[OpenPOP2] [{0}] [{1}] {2}", Thread.CurrentThread.GetHashCode(), DateTime.Now, message);
    }

    private static bool SwitchEnabled
    {
      get { return _switch.Enabled; }
      set { _switch.Enabled = value; }
    }
  }
}
