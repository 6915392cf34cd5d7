/*
 * Parses one POP3 status line into a status and the text that follows the status marker.
 * GetResponse reads a single line and tests it against the positive markers, then the negative
 * ones, the long form before the short form. It stores the remainder with one leading space
 * dropped. A line that matches no marker gets Error status and keeps the whole line as its
 * message. The setters are private, so only GetResponse fills a response.
 */
using System;

namespace Limilabs.Client.POP3
{
  /// <summary>
  /// Represents POP3 server response.
  /// </summary>
  public class Pop3Response
  {
    internal Pop3Response()
    {
    }

    private Pop3ResponseStatus _status;
    /// <summary>
    /// Status of the response.
    /// </summary>
    public Pop3ResponseStatus Status
    {
      get { return _status; }
    }

    private void SetStatus(Pop3ResponseStatus value)
    {
      _status = value;
    }

    private string _message;
    /// <summary>
    /// Message from server.
    /// </summary>
    public string Message
    {
      get { return _message; }
    }

    private void SetMessage(string value)
    {
      _message = value;
    }

    internal void GetResponse(System.IO.TextReader reader)
    {
      string line = new PesimisticTextReader(reader).ReadLine();

      // The first matching marker wins, so the order of these tests decides which status is set
      // when one marker is a prefix of another.
      if (line.StartsWith(Pop3ResponseConstants.Ok))
      {
        SetResponse(Pop3ResponseStatus.Positive, CleanOKer(line.Substring(Pop3ResponseConstants.Ok.Length)));
      }
      else if (line.StartsWith(Pop3ResponseConstants.OkShort))
      {
        SetResponse(Pop3ResponseStatus.Positive, CleanOKer(line.Substring(Pop3ResponseConstants.OkShort.Length)));
      }
      else if (line.StartsWith(Pop3ResponseConstants.Err))
      {
        SetResponse(Pop3ResponseStatus.Negative, CleanOKer(line.Substring(Pop3ResponseConstants.Err.Length)));
      }
      else if (line.StartsWith(Pop3ResponseConstants.ErrShort))
      {
        SetResponse(Pop3ResponseStatus.Negative, CleanOKer(line.Substring(Pop3ResponseConstants.ErrShort.Length)));
      }
      else
      {
        SetResponse(Pop3ResponseStatus.Error, line);
      }
    }

    /// <summary>
    /// Drops at most one leading space, so a remainder of two spaces followed by text still starts
    /// with one space.
    /// </summary>
    private static string CleanOKer(string maybeOneCharTooMany)
    {
      if (maybeOneCharTooMany.StartsWith(" "))
      {
        return maybeOneCharTooMany.Substring(1);
      }
      else
      {
        return maybeOneCharTooMany;
      }
    }

    private void SetResponse(Pop3ResponseStatus status, string message)
    {
      SetStatus(status);
      SetMessage(message);
    }

    /// <summary>
    /// Returns a response message.
    /// </summary>
    public override string ToString()
    {
      return Message;
    }
  }
}
