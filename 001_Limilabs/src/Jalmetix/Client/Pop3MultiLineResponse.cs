using System.Text;
using System.IO;
using System;
using System.Collections.Generic;

namespace Limilabs.Client.POP3
{
	/// <summary>
	/// A POP3 reply made of a status line followed by a dot-terminated body.
	/// </summary>
	public class Pop3MultiLineResponse
	{
    private readonly Pop3Response _response;
		private string _multiLineMessage;
		
		internal Pop3MultiLineResponse()
		{
      _response = new Pop3Response();
		}
		
    /// <summary>
    /// Gets status of the response.
    /// </summary>
    public Pop3ResponseStatus Status
    {
      get
      {
        return _response.Status;
      }
    }
		
    /// <summary>
    /// Gets description of the response.
    /// </summary>
    public string Message
    {
      get
      {
        return _response.Message;
      }
    }
    
    /// <summary>
		/// Gets multiline response message.
		/// </summary>
		public string MultiLineMessage
		{
			get
			{
				return _multiLineMessage;
			}
		}

		private void SetMultiLineMessage(string multiLineMessage)
		{
			_multiLineMessage = multiLineMessage;
		}

    /// <summary>
    /// Removes the dot-stuffing the server added. A body line sent as ".." is restored to ".".
    /// </summary>
    private void SetConvertCRLF(string multiLineMessage)
    {
      SetMultiLineMessage(multiLineMessage.Replace("\r\n..", "\r\n."));
    }

    /// <summary>
    /// Returns multiline message as list.
    /// </summary>
    public List<string> GetLineList()
    {
      StringReader sr = new StringReader(this.MultiLineMessage);
      List<string> list = new List<string>();
      string line;
      while ((line = sr.ReadLine()) != null)
      {
        list.Add(line);
      }
      return list;
    }
    
		internal void GetResponse(TextReader reader)
		{
      // The body is read only after a positive status line. Negative replies have no body, and
      // reading one would block.
      _response.GetResponse(reader);

      // If servers sends a message that it is ok, we need to get the multiline message in return.
      if (_response.Status == Pop3ResponseStatus.Positive)
      {
        SetConvertCRLF(GetMultiLineMessage(new PesimisticTextReader(reader)));
      }
		}

    private static string GetMultiLineMessage(PesimisticTextReader reader)
    {
      StringBuilder sb = new StringBuilder(2048);

      try
      {
        while (true)
        {
          string line = reader.ReadLine();

          // A null line means the stream ended before the terminating "." line.
          if (line == null)
            throw new ServerException("Unexpected close of connection.");

          // A lone "." ends the body. Stuffed lines such as ".." pass through here and are
          // unstuffed afterwards.
          if (line == ".")
            break;

          sb.Append(line);
          sb.Append("\r\n");
        }
        return sb.ToString();
      }
      catch (Exception e)
      {
        // Every read failure is wrapped as a ServerException, including the one thrown just above.
        throw new ServerException(e.Message, e);
      }
    }

    public override string ToString()
    {
      return this.Message;
    }
  }
}
