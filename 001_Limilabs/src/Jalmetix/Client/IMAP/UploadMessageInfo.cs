using System;
using System.Collections.Generic;
using System.Globalization;

namespace Jalmetix.Client.IMAP
{
  /// <summary>
  /// Informations about message ready to upload to the server.
  /// </summary>
  public class UploadMessageInfo
  {
    private List<Flag> _flags;
    private string _internalDate;

    public UploadMessageInfo()
    {
      Flags = new List<Flag>();
    }

    /// <summary>
    /// Message flags. Default is no flag.
    /// </summary>
    /// <seealso cref="ImapClient.AppendMessage"/>
    public List<Flag> Flags
    {
      get { return _flags; }
      set { _flags = value; }
    }

    /// <summary>
    /// An internal date. Default is current server time.
    /// </summary>
    /// <seealso cref="ImapClient.AppendMessage"/>
    /// <seealso cref="SetInternalDate"/>
    public string InternalDate
    {
      get { return _internalDate; }
      set { _internalDate = value; }
    }

    /// <summary>
    /// Sets an internal date from DateTime.
    /// </summary>
    public void SetInternalDate(DateTime dateTime)
    {
      // The date is formatted with the invariant culture so month names and digits do not follow
      // the local culture. The fixed time-zone suffix is appended after formatting.
      InternalDate = dateTime.ToString(ImapTextClient.InternalDateStringFormat, System.Globalization.DateTimeFormatInfo.InvariantInfo) + ImapTextClient.InternalDateStringFormatTimeZone;
    }

    /// <summary>
    /// Writes the optional flag list and then the optional quoted date, each followed by one space,
    /// so whatever the caller adds next starts after a separator. With no flags and a null date,
    /// nothing is written.
    /// </summary>
    internal void Render(CommandCollection commands)
    {
      // An empty flag list writes nothing, not an empty pair of delimiters.
      if (Flags.Count > 0)
      {
        RenderFlags(commands);
        commands.Add(new ImapCommand(" "));
      }
      if (InternalDate != null)
      {
        RenderInternalDate(commands);
        commands.Add(new ImapCommand(" "));
      }
    }

    private void RenderFlags(CommandCollection commands)
    {
      commands.Add(new ImapCommand(ImapTextClient.BeginFlagsDelimiter));
      for (int i = 0; i < Flags.Count; i++)
      {
        commands.Add(new ImapCommand(Flags[i].FullName));
        // The space is written only between flags, never after the last one. For example, two
        // flags give "(A B)", using the delimiters' own text.
        if (i < Flags.Count - 1)
        {
          commands.Add(new ImapCommand(" "));
        }
      }
      commands.Add(new ImapCommand(ImapTextClient.EndFlagsDelimiter));
    }

    private void RenderInternalDate(CommandCollection commands)
    {
      // The date is sent inside double quotes because the formatted value contains spaces.
      commands.Add(new ImapCommand('\"'));
      commands.Add(new ImapCommand(InternalDate));
      commands.Add(new ImapCommand('\"'));
    }
  }
}
