using System;
using Limilabs.Mail.Headers;

namespace Limilabs.Mail.MIME;

/// <summary>
/// Represents the root MIME part of the Multipart/Report content type for a Delivery Status Notification (https://tools.ietf.org/html/rfc3464)
/// </summary>
public class DsnRoot
{
    private HeaderCollection _headers;

    private DateHeader _arrivalDate;

    private DateHeader _date;

    private string? _body;

    internal Action? Changed;

    /// <summary>
    /// A required field, indicating the host classifying mail delivery failure.
    /// </summary>
    public string? ReportingMTA
    {
        get
        {
            return this[""];
        }
        set
        {
            this[""] = value;
            UpdateBody();
        }
    }

    /// <summary>
    /// The MTA that delivered a message via SMTP
    /// </summary>
    public string? ReceivedFromMTA
    {
        get
        {
            return this[""];
        }
        set
        {
            this[""] = value;
            UpdateBody();
        }
    }

    /// <summary>
    /// Indicates when the MTA Reported first received the message.
    /// </summary>
    public DateTime? ArrivalDate
    {
        get
        {
            return _arrivalDate.Value;
        }
        set
        {
            _arrivalDate.Value = value;
            UpdateBody();
        }
    }

    /// <summary>
    /// The date in the DSN Header, not the required Arrival Date field
    /// </summary>
    public DateTime? Date
    {
        get
        {
            return _date.Value;
        }
        set
        {
            _date.Value = value;
            UpdateBody();
        }
    }

    /// <summary>
    /// The email header
    /// </summary>
    public string? this[string name]
    {
        get
        {
            return _headers[name];
        }
        set
        {
            _headers[name] = value;
            UpdateBody();
        }
    }

    /// <summary>
    /// The per-message DSN fields as text, not including per-recipient values.
    /// </summary>
    ///  <remarks>The changes in body will automatically be reflected in header collection </remarks>
    public string? Body
    {
        get
        {
            return _body;
        }
        set
        {
            _body = value;
            ParseBody();
        }
    }

    internal void OnChanged()
    {
        Changed?.Invoke();
    }

    private void ParseBody()
    {
        _headers = HeaderCollection.Parse(_body);
        CreateDateHeaders();
    }

    private void UpdateBody()
    {
        _body = _headers.GetText();
        OnChanged();
    }

    internal DsnRoot()
    {
        _headers = new HeaderCollection();
        CreateDateHeaders();
    }

    private void CreateDateHeaders()
    {
        _arrivalDate = new DateHeader("");
        _date = new DateHeader("");
        _headers.Add(_arrivalDate);
        _headers.Add(_date);
    }
}
