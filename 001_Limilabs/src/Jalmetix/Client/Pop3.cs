using System;
using System.Text.RegularExpressions;
using System.Net.Sockets;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Limilabs.Client.Authentication;
using Mail.Protocols.Progress;

namespace Limilabs.Client.POP3
{
  /// <summary>
  /// This class implements a workaround Pop3 client according to RFC 1939.
  /// </summary>
  public class Pop3 : TcpTextClient
  {
    /// <summary>
    /// Stays null unless the greeting contained a timestamp. Null means APOP cannot be used.
    /// </summary>
    private string _timestamp;
    public const int DefaultPort = 110;
    public const int DefaultSSLPort = 995;

    /// <summary>
    /// The default constructor uses IPv4.
    /// </summary>
    public Pop3() : this(AddressFamily.InterNetwork)
    { }

    private readonly Pop3Extensions _supportedAuthenticationMethods = new Pop3Extensions();
    private readonly UidCollection _messageUIDCollection = new UidCollection();

    /// <summary>
    /// Initializes a new instance of the <see cref="Pop3"/> class.
    /// </summary>
    public Pop3(AddressFamily addressFamily) : base(addressFamily)
    { }

    /// <summary>
    /// Matches the first angle-bracketed token containing an '@'. The lazy quantifiers stop the
    /// match at the first closing bracket.
    /// </summary>
    private static readonly Regex _timestampRegex = new Regex(@"<.+?@.*?>", RegexOptions.Compiled);

    /// <summary>
    /// Indicates whether server sent a timestamp at the beginning of connection.
    /// </summary>
    public bool HasTimeStamp
    {
      get { return _timestamp != null; }
    }

    internal void SetTimestamp(string message)
    {
      // This regex will find the timestamp that the server supplies us to use for APOP
      Match timestampMatch = _timestampRegex.Match(message);

      if (timestampMatch.Success)
      {
        _timestamp = timestampMatch.Value;
      }
    }

    /// <summary>
    /// Order matters here. The greeting must be read and checked before CAPA is sent, and
    /// capabilities must be known before any login picks a method.
    /// </summary>
    protected override void GetServerGreeting()
    {
      Pop3Response response = new Pop3Response();
      response.GetResponse(Reader);

      if (response.Status != Pop3ResponseStatus.Positive)
      {
        throw new ServerException(response.Message);
      }

      SetTimestamp(response.Message);

      // CAPA failures are tolerated here because not every server supports the command.
      SupportedExtensions(false);

      base.GetServerGreeting();
    }

    /// <summary>
    /// Connect to server.
    /// </summary>
    public void Connect(string host)
    {
      Connect(host, DefaultPort);
    }

    /// <summary>
    /// Connect to server using SSL.
    /// </summary>
    public void ConnectSSL(string host)
    {
      Connect(host, DefaultSSLPort, true);
    }

    /// <summary>
    /// Upgrade an existing plain POP3 connection to SSL using the POP3 STLS command.
    /// </summary>
    public void STLS()
    {
      // SendCommand throws on a negative reply, so the TLS handshake only starts after the server
      // accepted STLS.
      SendCommand("STLS");

      this.SwitchToSSL();
      // Capabilities are fetched again after the upgrade, because a server may advertise different
      // methods once the connection is encrypted.
      this.SupportedExtensions(false);
    }

    /// <summary>
    /// Sends command to a server.
    /// </summary>
    /// <param name="command">The command with parameters.</param>
    /// <param name="throwException">Indicates whether <see cref="ServerException"/> when response is negative.</param>
    /// <returns><see cref="Pop3Response"/> object.</returns>
    public Pop3Response SendCommand(string command, bool throwException)
    {
      Send(command);

      Pop3Response response = new Pop3Response();
      response.GetResponse(Reader);

      // When throwException is false, both negative and unrecognised replies are returned to the
      // caller unchecked.
      if (throwException && response.Status != Pop3ResponseStatus.Positive)
        throw new ServerException(response.Message);

      return response;
    }
    /// <summary>
    /// Sends command to a server.
    /// </summary>
    /// <param name="command">The command with parameters.</param>
    /// <returns><see cref="Pop3Response"/> object.</returns>
    public Pop3Response SendCommand(string command)
    {
      return SendCommand(command, true);
    }

    public Pop3MultiLineResponse SendMultiLineCommand(string command, bool throwException)
    {
      Send(command);

      Pop3MultiLineResponse response = new Pop3MultiLineResponse();
      response.GetResponse(Reader);

      if (throwException && response.Status != Pop3ResponseStatus.Positive)
        throw new ServerException(response.Message);

      return response;
    }

    public Pop3MultiLineResponse SendMultiLineCommand(string command)
    {
      return SendMultiLineCommand(command, true);
    }

    /// <summary>
    /// Login using the best authentication method supported by the server.
    /// </summary>
    public void UseBestLogin(string user, string password)
    {
      // Chooses the login from the capabilities gathered during greeting or STLS.
      switch (_supportedAuthenticationMethods.GetBest())
      {
        case BestAuthenticationMethod.Apop:
          // APOP needs the greeting timestamp. Without it, this falls back to USER/PASS.
          if (HasTimeStamp)
          {
            LoginAPOP(user, password);
          }
          else
          {
            Login(user, password);
          }
          break;
        case BestAuthenticationMethod.Plain:
          LoginPLAIN(user, password);
          break;
        case BestAuthenticationMethod.CramMD5:
          LoginCRAM(user, password);
          break;
        case BestAuthenticationMethod.DigestMD5:
          LoginDIGEST(user, password);
          break;
        case BestAuthenticationMethod.TrySSL:
          // STLS is attempted only on a plain connection, and only when the server offers it.
          // After the upgrade the method runs again on the refreshed capability list. Because
          // SSLStream is then set, it cannot loop back into STLS.
          if (SSLStream == null && _supportedAuthenticationMethods.Contain(Pop3Extension.STLS))
          {
            STLS();
            UseBestLogin(user, password);
          }
          else
          {
            Login(user, password);
          }
          break;
        default:
          throw new ArgumentOutOfRangeException();
      }
    }

    /// <summary>
    /// Login using USER and PASS command.
    /// </summary>
    /// <param name="user">Username.</param>
    /// <param name="password">Password.</param>
    /// <remarks>http://tools.ietf.org/html/rfc1939#section-7</remarks>
    public void Login(string user, string password)
    {
      CheckUserNameAndPasswordForNull(user, password);

      SendCommand("USER " + user);
      // The password is only sent after USER was accepted, because a rejected USER throws first.
      SendCommand("PASS " + password);
    }
    /// <summary>
    /// Login using AUTH PLAIN command.
    /// </summary>
    /// <param name="user">Username.</param>
    /// <param name="password">Password.</param>
    /// <remarks>http://tools.ietf.org/html/rfc5034#section-5 and http://tools.ietf.org/html/rfc4616#section-2</remarks>
    public void LoginPLAIN(string user, string password)
    {
      // An empty first argument means no separate identity to act as, so the user logs in as
      // themselves.
      LoginPLAIN(string.Empty, user, password);
    }
    /// <summary>
    /// Login using AUTH PLAIN command with administrator privilidges
    /// </summary>
    /// <param name="user">Username.</param>
    /// <param name="adminUser">Administrator username.</param>
    /// <param name="adminPassword">Administrator password.</param>
    public void LoginPLAIN(string user, string adminUser, string adminPassword)
    {
      // Only the credentials being authenticated are checked for null. The first argument may be
      // empty.
      CheckUserNameAndPasswordForNull(adminUser, adminPassword);

      // The PLAIN payload goes in a separate line, after the server's continuation reply to AUTH
      // PLAIN.
      SendCommand("AUTH PLAIN");

      string response = new LoginAuthentication(Encoding.UTF8).GetAnswer(user, adminUser, adminPassword);

      SendCommand(response);
    }

    /// <summary>
    /// Login using AUTH CRAM-MD5 command.
    /// </summary>
    /// <remarks>http://tools.ietf.org/html/rfc2195</remarks>
    public void LoginCRAM(string user, string password)
    {
      CheckUserNameAndPasswordForNull(user, password);

      Pop3Response response = SendCommand("AUTH CRAM-MD5");

      // The server's reply text carries the challenge that the CRAM response is computed from.
      CramMd5Authentication cramLogin = new CramMd5Authentication(Encoding.UTF8);

      SendCommand(cramLogin.GetAnswer(user, password, response.Message));
    }

    /// <summary>
    /// Login using AUTH DIGEST-MD5 command.
    /// </summary>
    /// <remarks>http://tools.ietf.org/html/rfc2831</remarks>
    public void LoginDIGEST(string user, string password)
    {
      CheckUserNameAndPasswordForNull(user, password);

      // Request the auth
      Pop3Response response = SendCommand("AUTH DIGEST-MD5");

      // Create the credential carrier
      DigestMD5Login login = new DigestMD5Login(user, password, "POP3", response.Message);

      SendCommand(login.Prepare());

      // Have to return a empty AUTH response here (not sure why as most SASL mechanism
      // work without it but some servers require it)
      SendCommand(string.Empty);
    }

    /// <summary>
    /// Login using APOP command.
    /// </summary>
    /// <remarks>http://tools.ietf.org/html/rfc1939#section-7</remarks>
    public void LoginAPOP(string user, string password)
    {
      CheckUserNameAndPasswordForNull(user, password);

      // APOP cannot be used unless the greeting contained a timestamp.
      if (_timestamp == null)
      {
        // APOP cannot be used on this server because the welcome message did not contain a timestamp.
        throw new ServerException("This server did not issue a MD5-compatible timestamp in it's welcome message. Cannot authenticate in APOP mode.");
      }

      CramMd5 apop = new CramMd5(Encoding.UTF8);

      SendCommand(apop.GetAnswer(user, password, _timestamp));
    }


    /// <summary>
    /// Returns an account statistics about email count and size.
    /// </summary>
    /// <returns><see cref="AccountStats"/> object.</returns>
    public AccountStats GetAccountStat()
    {
      Pop3Response response = SendCommand("STAT");
      // An empty STAT reply cannot be parsed, so it is rejected before parsing.
      if (response.Message.Length == 0)
        throw new ServerException("Malformed server answer");

      return AccountStats.Parse(response.Message);
    }
    /// <summary>
    /// Deletes an email.
    /// </summary>
    /// <param name="messageNumber">Message id.</param>
    public void DeleteMessage(long messageNumber)
    {
      // The invariant culture keeps the message number free of culture-specific digit grouping.
      string command = "DELE " + messageNumber.ToString(CultureInfo.InvariantCulture);

      // send the command to the server
      SendCommand(command);

      //garbage collect the unique id's etc.

      _messageUIDCollection.Clear();
    }
    /// <summary>
    /// Retieves specified number of first lines of the email.
    /// </summary>
    /// <param name="messageNumber">Message id.</param>
    /// <returns>String containing message headers.</returns>
    public string GetHeaders(long messageNumber)
    {
      // TOP with zero body lines returns only the header section.
      Pop3MultiLineResponse response = SendMultiLineCommand("TOP " + messageNumber.ToString(CultureInfo.InvariantCulture) + " 0");
      return response.MultiLineMessage;
    }
    /// <summary>
    /// Returns an email message.
    /// </summary>
    /// <param name="messageNumber">Message id.</param>
    /// <returns>String containing message.</returns>
    public string GetMessage(long messageNumber)
    {
      Pop3MultiLineResponse response = SendMultiLineCommand("RETR " + messageNumber.ToString(CultureInfo.InvariantCulture));
      return response.MultiLineMessage;
    }

    private void GetUIDsFromServer()
    {
      Pop3MultiLineResponse response = SendMultiLineCommand("UIDL");

      try
      {
        // Any parsing failure of the UIDL listing is reported as a server error, with the original
        // exception kept as the inner exception.
        _messageUIDCollection.AssignUids(response.GetLineList());
      }
      catch (Exception e)
      {
        // whatever went wrong
        throw new ServerException("Malformed server answer", e);
      }
    }

    private void GetUIDsFromServerIfNecessary()
    {
      if (_messageUIDCollection.HasUIDs()) return;

      GetUIDsFromServer();
    }

    /// <summary>
    /// Returns a dictionary of message number as key and it's UID as value.
    /// </summary>
    public Dictionary<long, string> ListUniqueID()
    {
      // The listing is always refreshed from the server before the dictionary is returned.
      GetUIDsFromServer();
      return _messageUIDCollection.GetUidMessageNumberMapping();
    }

    public List<string> GetAll()
    {
      GetUIDsFromServer();
      return _messageUIDCollection.GetUids();
    }

    /// <summary>
    /// Retrieves specified number of first lines of the email, by UID.
    /// </summary>
    public string GetHeadersByUID(string uid)
    {
      GetUIDsFromServerIfNecessary();
      return GetHeaders(_messageUIDCollection.GetMessageNumber(uid));
    }

    /// <summary>
    /// Returns an email message, by UID.
    /// </summary>
    public string GetMessageByUID(string uid)
    {
      GetUIDsFromServerIfNecessary();
      return GetMessage(_messageUIDCollection.GetMessageNumber(uid));
    }

    /// <summary>
    /// Deletes an email, by UID.
    /// </summary>
    public void DeleteMessageByUID(string uid)
    {
      GetUIDsFromServerIfNecessary();
      DeleteMessage(_messageUIDCollection.GetMessageNumber(uid));
      _messageUIDCollection.Clear();
    }
    /// <summary>
    /// Returns an email's UID.
    /// </summary>
    /// <param name="messageNumber">Message id.</param>
    /// <returns>String containing message headers.</returns>
    public string ListUniqueID(long messageNumber)
    {
      // For a positive reply the message has the form "<ordinal> <uid>", after the +OK prefix has
      // been removed, so the second word is the UID.
      Pop3Response response = SendCommand("UIDL " + messageNumber.ToString(CultureInfo.InvariantCulture));

      // response will be in the form +OK <ordinal> <UID>
      // we want to extract the UID from the return message - we should really make sure we are getting a +OK though....
      string[] str = response.Message.Split(' ');
      return str[1];
    }

    /// <summary>
    /// Returns a dictionary of message number as key and the size of the message as value.
    /// </summary>
    public Dictionary<long, long> ListSize()
    {
      Pop3MultiLineResponse response = SendMultiLineCommand("LIST");
      return new Pop3MessageListParser(response).Parse();
    }

    public Dictionary<string, long> ListSizeByUID()
    {
      GetUIDsFromServerIfNecessary();

      Dictionary<string, long> dic = new Dictionary<string, long>();

      // Each message number from LIST is mapped to its UID. Dictionary.Add throws if two numbers
      // map to the same UID.
      foreach (KeyValuePair<long, long> kvp in ListSize())
      {
        dic.Add(_messageUIDCollection.GetUid(kvp.Key), kvp.Value);
      }

      return dic;
    }

    public long ListSizeByUID(string uid)
    {
      GetUIDsFromServerIfNecessary();
      return ListSize(_messageUIDCollection.GetMessageNumber(uid));
    }

    /// <summary>
    /// Returns an email message size.
    /// </summary>
    /// <param name="messageNumber">Message id.</param>
    /// <returns>Message size.</returns>
    public long ListSize(long messageNumber)
    {
      Pop3Response response = SendCommand("LIST " + messageNumber.ToString(CultureInfo.InvariantCulture));

      // response will be in the form +OK <ordinal> <size>
      // we want to extract the size from the return message
      try
      {
        // The message has the form "<ordinal> <size>", so the second word is the size. For
        // example, "3 1205" gives 1205.
        return long.Parse(response.Message.Split(' ')[1], CultureInfo.InvariantCulture.NumberFormat);
      }
      catch (Exception e)
      {
        // whatever went wrong
        throw new ServerException("Malformed server answer", e);
      }
    }

    /// <summary>
    /// Ends connection.
    /// </summary>
    protected override void CloseCommand()
    {
      // QUIT is sent before the base class tears the connection down.
      SendCommand("QUIT");
      base.CloseCommand();
    }

    /// <summary>
    /// Returns an array of capabilities of a POP3 server.
    /// </summary>
    public List<string> Capability()
    {
      return SupportedExtensions(true);
    }

    private List<string> SupportedExtensions(bool throwException)
    {
      Pop3MultiLineResponse response = SendMultiLineCommand("CAPA", throwException);

      // Don't throw if unable to get the CAPA, some servers just don't support it
      // and return an error...
      if (response.Status == Pop3ResponseStatus.Positive)
      {
        // Capabilities are only updated from a positive reply. Otherwise the previously gathered
        // list is returned.
        _supportedAuthenticationMethods.Fill(response.GetLineList());
      }
      return _supportedAuthenticationMethods.ToList();
    }

    /// <summary>
    /// Does nothing. Server responds with +OK anyway.
    /// </summary>
    public void Noop()
    {
      SendCommand("NOOP");
    }

    public List<Pop3Extension> SupportedExtensions()
    {
      return _supportedAuthenticationMethods.ToParsedList();
    }

    public List<Pop3AuthenticationMethod> SupportedAuthenticationMethods()
    {
      List<Pop3AuthenticationMethod> list = _supportedAuthenticationMethods.GetAuthenticationMethods();

      // APOP is not reported as a capability so we need to check if it is supported
      if (HasTimeStamp)
      {
        list.Add(Pop3AuthenticationMethod.APOP);
      }

      return list;
    }
  }
}
