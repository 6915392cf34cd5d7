namespace Limilabs.Mail.MIME {
  using System;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using Headers;
  using Headers.Constants;

  /// <summary>
  /// Delivery status notification - detailed information about
  /// how the message was delivered to its recipients.
  /// </summary>
  [Serializable]
  public class MimeDeliveryStatusNotification : MimeText {
    private HeaderCollection _headers;
    private readonly StringHeaderCollection _reportingMta = new StringHeaderCollection(HeaderKeys.ReportingMTA);
    private readonly StringHeaderCollection _receivedFromMta = new StringHeaderCollection(HeaderKeys.ReceivedFromMTA);
    private readonly ReceivedDateCollection _arrivalDate = new ReceivedDateCollection(HeaderKeys.ArrivalDate);
    private readonly ReceivedDateCollection _dsnDate = new ReceivedDateCollection(HeaderKeys.Date);
    private readonly List<RecipientDeliveryStatusNotification> _recipients = new List<RecipientDeliveryStatusNotification>();

    /// <summary>
    /// Creates DeliveryStatusNotification mime object.
    /// </summary>
    internal MimeDeliveryStatusNotification(HeaderCollection headers)
      : base(headers) { }

    /// <summary>
    /// Returns the name of the MTA that gave report.
    /// </summary>
    public string ReportingMTA {
      get {
        return _reportingMta.GetValue();
      }
    }

    /// <summary>
    /// ReceivedFromMTA from which the message was received.
    /// </summary>
    public string ReceivedFromMTA {
      get {
        return _receivedFromMta.GetValue();
      }
    }

    /// <summary>
    /// Gets the date when the message with report arrives.
    /// </summary>
    public DateTime? ArrivalDate {
      get {
        return _arrivalDate.GetValue();
      }
    }

    /// <summary>
    /// Gets the date when the message with the report was sent.
    /// </summary>
    public DateTime? Date {
      get {
        return _dsnDate.GetValue();
      }
    }

    /// <summary>
    /// Gets recipient dsn details.
    /// </summary>
    public RecipientDeliveryStatusNotification FirstRecipient {
      get {
        // Null when no recipient blocks were parsed.
        return _recipients.Count == 0 ? null : _recipients[0];
      }
    }

    /// <summary>
    /// Gets delivery status notifications of all recipients.
    /// </summary>
    public ReadOnlyCollection<RecipientDeliveryStatusNotification> Recipients {
      get {
        return _recipients.AsReadOnly();
      }
    }

    /// <summary>
    /// Parse headers to collection 
    /// </summary>
    internal override void ParseBody(MailString body) {
      // The base parse runs first so Text is filled before it is split into blocks.
      base.ParseBody(body);

      var tmpRecipients = GetRecipientDeliveryStatusNotifications();
      // The first block holds the per-message fields. The four field objects are Set into its
      // headers so the properties read from them.
      _headers = HeaderCollection.Parse(tmpRecipients[0]);
      _headers.Set(_reportingMta);
      _headers.Set(_receivedFromMta);
      _headers.Set(_arrivalDate);
      _headers.Set(_dsnDate);

      // Each further block describes one recipient. Consecutive or trailing blank lines produce
      // empty blocks, which become recipients with no lines.
      for (int i = 1; i < tmpRecipients.Count; i++) {
        _recipients.Add(new RecipientDeliveryStatusNotification(tmpRecipients[i]));
      }

      // case when there is no empty line inside things.
      if (tmpRecipients.Count == 1) {
        // With no blank line, the single block serves both as the per-message fields and as the
        // only recipient.
        _recipients.Add(new RecipientDeliveryStatusNotification(tmpRecipients[0]));
      }
    }

    /// <summary>
    /// Dsn part consists of two parts - first contains report (Reporting-MTA) about
    /// received mail. Second contains per-recipient information about delivery status of
    /// message.
    /// </summary>
    private List<List<string>> GetRecipientDeliveryStatusNotifications() {
      // The list always has at least one block, so index 0 is always present.
      List<List<string>> recipients = new List<List<string>>();
      List<string> recipient = new List<string>();
      recipients.Add(recipient);

      foreach (string s in new LineSplitter(Text).Lines()) {
        if (s == string.Empty) {
          recipient = new List<string>();
          recipients.Add(recipient);
        } else {
          recipient.Add(s);
        }
      }

      return recipients;
    }

    /// <summary>
    /// Gets header by name.
    /// </summary>
    /// <param name="name">Existing or not-existing header name.</param>
    /// <returns>When there's no header with specified name, null will be returned. Else header value.</returns>
    public string this[string name] {
      get {
        // Only the per-message fields are searched; per-recipient fields are in Recipients.
        return _headers[name];
      }
    }
  }
}
