using System;
using System.Collections.Generic;
using System.Globalization;

namespace Limilabs.Client.IMAP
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
    /// No flags and no date: the server's defaults.
    /// </summary>
    public static UploadMessageInfo Empty()
    {
      return new UploadMessageInfo();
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
      InternalDate = dateTime.ToString(Imap.InternalDateStringFormat, System.Globalization.DateTimeFormatInfo.InvariantInfo) + Imap.InternalDateStringFormatTimeZone;
    }

    /// <summary>
    /// Writes the optional flag list and then the optional quoted date, each followed by one space,
    /// so whatever the caller adds next starts after a separator. With no flags and a null date,
    /// nothing is written.
    /// </summary>
    internal void Render(ImapCommandList commands)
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

    private void RenderFlags(ImapCommandList commands)
    {
      commands.Add(new ImapCommand(Imap.BeginFlagsDelimiter));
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
      commands.Add(new ImapCommand(Imap.EndFlagsDelimiter));
    }

    private void RenderInternalDate(ImapCommandList commands)
    {
      // The date is sent inside double quotes because the formatted value contains spaces.
      commands.Add(new ImapCommand('\"'));
      commands.Add(new ImapCommand(InternalDate));
      commands.Add(new ImapCommand('\"'));
    }
  }
}
