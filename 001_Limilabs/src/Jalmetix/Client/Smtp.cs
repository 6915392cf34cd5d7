/*
 * SMTP client built on TcpTextClient. On connect it reads the greeting and sends EHLO, and the
 * extension lines of a positive reply fill the capabilities that UseBestLogin, TryStartTLS and the
 * extension lists read. Every command goes through SendCommand, which sends one line, parses one
 * SmtpResponse and can throw ServerException on a non-positive reply. SendMessage runs MAIL FROM,
 * then RCPT TO for each recipient, then DATA, then the dot-stuffed body and a terminating ".".
 */
using System;
using Limilabs.Mail;
using System.Net.Sockets;
using System.Collections.Generic;
using System.Text;
using Limilabs.Client.Authentication;

namespace Limilabs.Client.SMTP
{
  /// <summary>
  /// https://tools.ietf.org/html/rfc5321
  /// https://tools.ietf.org/html/rfc2821
  /// </summary>
  public class Smtp : TcpTextClient
  {
    public const int DefaultPort = 25;
    public const int DefaultSSLPort = 465;
    /// <summary>
    /// Used only by RcptToWithDeliveryNotification, so only recipients sent through SendMessage get
    /// the DSN parameter. Direct RcptTo calls ignore it.
    /// </summary>
    private DeliveryNotificationOptions _deliveryNotification;

    public Smtp() : this(AddressFamily.InterNetwork)
    { }

    /// <summary>
    /// Filled by each positive EHLO or HELO reply. It decides the login method and whether STARTTLS
    /// can be tried.
    /// </summary>
    private readonly Capabilities _supportedAuthenticationMethods = new Capabilities();

    public Smtp(AddressFamily addressFamily)
      : base(addressFamily)
    { }

    public DeliveryNotificationOptions DeliveryNotification
    {
      get
      {
        return _deliveryNotification;
      }
      set
      {
        _deliveryNotification = value;
      }
    }

    protected override void GetServerGreeting()
    {
      // The greeting must be positive or ServerException is thrown. EHLO then runs before the base
      // class finishes the greeting.
      GetResponse(GetResponse(), true);
      Ehlo();
      base.GetServerGreeting();
    }

    public void Connect(string host)
    {
      Connect(host, DefaultPort);
    }

    public void ConnectSSL(string host)
    {
      Connect(host, DefaultSSLPort, true);
    }

    /// <summary>
    /// Upgrade an existing plain SMTP connection to SSL using the STARTTLS command.
    /// </summary>
    public void StartTLS()
    {
      // STARTTLS must succeed, because SendCommand throws otherwise, before the stream is
      // switched. EHLO then runs again so capabilities are read over the secured connection.
      SendCommand(SmtpCommand.StartTLS.ToCommandString());
      SwitchToSSL();
      Ehlo();
    }


    /// <summary>
    /// Sends command to a server.
    /// </summary>
    /// <param name="command">The command with parameters.</param>
    /// <param name="throwException">Indicates whether <see cref="ServerException"/> when response is negative.</param>
    public SmtpResponse SendCommand(string command, bool throwException)
    {
      Send(command);
      // Reads exactly one response per command, so every command sent must be followed by this
      // read to keep replies in step.
      return GetResponse(GetResponse(), throwException);
    }
    public SmtpResponse SendCommand(string command)
    {
      return SendCommand(command, true);
    }

    /// <summary>
    /// Default behavior.
    /// </summary>
    public SmtpResponse Ehlo()
    {
      //According to RFC 2821 you are required to send your domain name as parameter for Lhlo/Helo command
      string domain = string.Concat('[', LocalIPEndPoint().ToString(), ']');
      // EhloHelo tries EHLO first and falls back to HELO.
      return Ehlo(HeloType.EhloHelo, domain);
    }

    public SmtpResponse Helo(string domain)
    {
      return Ehlo(HeloType.Helo, domain);
    }

    public SmtpResponse Ehlo(string domain)
    {
      return Ehlo(HeloType.Ehlo, domain);
    }

    /// <param name="heloType"><see cref="HeloType.EhloHelo"/> helo behavior, <see cref="HeloType.Helo"/> for sending HELO command, <see cref="HeloType.Ehlo"/> for sending EHLO command</param>
    public SmtpResponse Ehlo(HeloType heloType, string domain)
    {
      Guard.NotNull(domain, "domain");
      SmtpResponse response;
      switch (heloType)
      {
        case HeloType.Helo:
          response = SendCommand("HELO " + domain);
          break;
        case HeloType.Ehlo:
          //Both, ESMTP clients and ESMTP servers MUST treat the EHLO keyword as case-insensitive.
          response = SendCommand("EHLO " + domain);
          break;
        case HeloType.EhloHelo:
          // Neither attempt throws. The caller gets the HELO reply when EHLO is refused, even if
          // HELO is refused too.
          response = SendCommand("EHLO " + domain, false);
          if (!response.IsPositive)
            response = SendCommand("HELO " + domain, false);
          break;
        default:
          throw new ArgumentOutOfRangeException();
      }
      if (response.IsPositive)
      {
        // The first reply line is skipped and the rest are parsed as capabilities. For example, a
        // three-line EHLO reply gives two capability lines.
        _supportedAuthenticationMethods.Parse(response.Lines.GetRange(1, response.Lines.Count - 1));
      }
      return response;
    }

    public List<SmtpExtension> SupportedExtensions()
    {
      return _supportedAuthenticationMethods.SmtpExtensions();
    }

    public List<SmtpAuthenticationMethod> SupportedAuthenticationMethods()
    {
      return _supportedAuthenticationMethods.AuthenticationMethods();
    }

    public void UseBestLogin(string user, string password)
    {
      switch (_supportedAuthenticationMethods.GetBest())
      {
        case SmtpBestAuthenticationMethod.Plain:
          Login(user, password);
          break;
        case SmtpBestAuthenticationMethod.AuthPlain:
          LoginPLAIN(user, password);
          break;
        case SmtpBestAuthenticationMethod.CramMD5:
          LoginCRAM(user, password);
          break;
        case SmtpBestAuthenticationMethod.DigestMD5:
          LoginDIGEST(user, password);
          break;
        case SmtpBestAuthenticationMethod.TryStartTLS:
        case SmtpBestAuthenticationMethod.TrySsl:
          // Recursion stops because TryStartTLS returns false once SSLStream is set. Without
          // STARTTLS it falls back to AUTH LOGIN.
          if (TryStartTLS())
          {
            UseBestLogin(user, password);
          }
          else
          {
            Login(user, password);
          }
          break;
        case SmtpBestAuthenticationMethod.TryStartTLSP:
          if (TryStartTLS())
          {
            UseBestLogin(user, password);
          }
          else
          {
            // In this case no login command is sent at all; only a log line is written.
            Log.Write("Try STARTTLSP");
          }
          break;
        default:
          throw new ArgumentOutOfRangeException();
      }
    }

    private bool TryStartTLS()
    {
      // Needs a plain connection (no SSLStream yet) and a server that allows STARTTLS.
      if (SSLStream == null && _supportedAuthenticationMethods.CanUse_StartTLS())
      {
        StartTLS();
        return true;
      }
      return false;
    }


    //RFC 2554
    public void Login(string user, string password)
    {
      CheckUserNameAndPasswordForNull(user, password);

      // Each of the three steps must get a positive reply, or SendCommand throws and the remaining
      // steps are not sent.
      SendCommand("AUTH LOGIN");

      //you've got to specify your username in Base64
      SendCommand(StringExtensions.ToEncodedUTF8(user));

      //same goes for your password
      SendCommand(StringExtensions.ToEncodedUTF8(password));
    }

    //RFC 2595

    /// <summary>
    /// Login using AUTH Plain command.
    /// </summary>
    public void LoginPLAIN(string user, string password)
    {
      // Calls the three-argument overload with an empty first argument, so the given user and
      // password fill the second and third.
      LoginPLAIN(string.Empty, user, password);
    }

    public void LoginPLAIN(string user, string adminUser, string adminPassword)
    {
      // Only the second and third arguments are checked; the first may be empty, as in the
      // two-argument overload.
      CheckUserNameAndPasswordForNull(adminUser, adminPassword);

      // The encoded answer goes on the same line as AUTH PLAIN, so only one round trip is needed.
      SendCommand("AUTH PLAIN " + new LoginAuthentication(Encoding.UTF8).GetAnswer(user, adminUser, adminPassword));
    }

    //RFC 2195

    /// <summary>
    /// Login using AUTH CRAM-MD5 command.
    /// </summary>
    /// <remarks>http://tools.ietf.org/html/rfc2195</remarks>
    public void LoginCRAM(string user, string password)
    {
      CheckUserNameAndPasswordForNull(user, password);

      SmtpResponse response = SendCommand("AUTH CRAM-MD5");

      CramMd5Authentication cramLogin = new CramMd5Authentication(Encoding.UTF8);

      // The server's challenge text from the AUTH reply is passed to GetAnswer to build the
      // response.
      SendCommand(cramLogin.GetAnswer(user, password, response.Message));
    }

    //RFC 2831

    public void LoginDIGEST(string user, string password)
    {
      CheckUserNameAndPasswordForNull(user, password);

      SmtpResponse response = SendCommand("AUTH DIGEST-MD5");

      // "smtp" is passed as the service name together with the server's challenge.
      DigestMD5Login login = new DigestMD5Login(user, password, "smtp", response.Message);

      SendCommand(login.Prepare());

      // Have to return a empty AUTH response here (not sure why as most SASL mechanism
      // work without it but some servers require it)
      SendCommand(string.Empty);
    }

    public void LoginOAUTH(string key)
    {
      // The key is sent in the same line as the mechanism name.
      SendCommand("AUTH XOAUTH2 " + StringExtensions.ToEncodedUTF8(key));
    }

    public SmtpResponse MailFrom(string from)
    {
      return MailFrom(from, new List<CommandParameter>(), true);
    }

    public SmtpResponse MailFrom(string from, bool throwException)
    {
      return MailFrom(from, new List<CommandParameter>(), throwException);
    }

    public SmtpResponse MailFrom(string from, List<CommandParameter> parameters, bool throwException)
    {
      string s = string.Format("MAIL FROM:<{0}>{1}", from, ToString(parameters));
      return SendCommand(s, throwException);
    }

    public SmtpResponse RcptTo(string to)
    {
      return RcptTo(to, new List<CommandParameter>(), true);
    }

    public SmtpResponse RcptTo(string to, bool throwException)
    {
      return RcptTo(to, new List<CommandParameter>(), throwException);
    }

    public SmtpResponse RcptTo(string to, List<CommandParameter> parameters, bool throwException)
    {
      string s = string.Format("RCPT TO:<{0}>{1}", to, ToString(parameters));
      return SendCommand(s, throwException);
    }

    private SmtpResponse RcptToWithDeliveryNotification(string to, bool throwException)
    {
      DeliveryNotificationParameter options = new DeliveryNotificationParameter(DeliveryNotification);
      List<CommandParameter> parameters = new List<CommandParameter>();
      // A parameter is added only when the delivery options produce one; otherwise RCPT TO has no
      // extra text.
      DsnParameter parameter = options.GetParameter();

      if (parameter != null)
      {
        parameters.Add(new CommandParameter(parameter.Key, parameter.Value));
      }

      return RcptTo(to, parameters, throwException);
    }

    private static string ToString(List<CommandParameter> parameters)
    {
      StringBuilder sb = new StringBuilder();
      // Each parameter adds a space and its name, plus "=value" only when the value is not null.
      // An empty list gives an empty string.
      parameters.ForEach(delegate (CommandParameter parameter)
      {
        sb.Append(" ");
        sb.Append(parameter.Name);
        if (parameter.Value != null)
        {
          sb.Append("=");
          sb.Append(parameter.Value);
        }
      });
      return sb.ToString();
    }

    public SmtpResponse Data()
    {
      return Data(true);
    }

    public SmtpResponse Data(bool throwException)
    {
      return SendCommand(SmtpCommand.Data.ToCommandString(), throwException);
    }

    public SmtpResponse SendMessage(IMail mail)
    {
      return SendMessage(mail, true);
    }

    public SmtpResponse SendMessage(ISmtpMail mail)
    {
      return SendMessage(mail, true);
    }

    public SmtpResponse SendMessage(IMail mail, bool throwException)
    {
      return SendMessage(new LocalSmtpMail(mail), throwException);
    }


    public SmtpResponse SendMessage(ISmtpMail mail, bool throwException)
    {
      // A period at the start of any line after a line break is doubled, so a body line holding
      // only "." cannot end the data early.
      string message = mail.RenderEml().Replace("\r\n.", "\r\n..");
      SmtpResponse response = MailFrom(mail.From, throwException);
      // With throwException false, the first rejected step is returned and the remaining steps are
      // not sent. An open mail transaction is reset first.
      if (!response.IsPositive)
      {
        return GetResponse(response, throwException);
      }

      foreach (string to in mail.To)
      {
        response = RcptToWithDeliveryNotification(to, throwException);
        if (!response.IsPositive)
        {
          // RSET does not throw, and its reply is read but not returned, so the rejection from
          // RCPT TO is what the caller gets.
          SendCommand("RSET", false);
          return GetResponse(response, throwException);
        }
      }
      response = Data(throwException);
      if (!response.IsPositive)
      {
        SendCommand("RSET", false);
        return GetResponse(response, throwException);
      }
      // Send ends the message with a line end of its own, so the one the message may end with is left off.
      Send(message.EndsWith("\r\n") ? message.Substring(0, message.Length - 2) : message);
      // The lone "." ends the data, and the reply read after it tells whether the server accepted
      // the message.
      Send(".");
      return GetResponse(GetResponse(), throwException);
    }

    SmtpResponse GetResponse()
    {
      SmtpResponse response = new SmtpResponse();
      response.ParseResult(Reader);
      return response;
    }

    /// <summary>
    /// Returns the same response unchanged when it is positive or when throwException is false;
    /// otherwise it throws ServerException with the response text.
    /// </summary>
    static SmtpResponse GetResponse(SmtpResponse response, bool throwException)
    {
      if (!response.IsPositive)
      {
        if (throwException)
        {
          throw new ServerException(response.ToText());
        }
      }
      return response;
    }

    /// <summary>
    /// Ends connection.
    /// </summary>
    protected override void CloseCommand()
    {
      // If QUIT gets a non-positive reply, SendCommand throws and base.CloseCommand is not
      // reached.
      SendCommand("QUIT");
      base.CloseCommand();
    }
  }
}
