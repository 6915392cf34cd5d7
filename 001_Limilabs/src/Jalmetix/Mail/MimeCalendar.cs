namespace Limilabs.Mail.MIME {
  using System;
  using Appointments;
  using Headers;
  using Headers.Constants;

  /// <summary>
  /// MimePart with the calendar contents.
  /// </summary>
  [Serializable]
  public class MimeCalendar : MimeText {
    private Appointment _appointment;

    /// <summary>
    /// Constructor necessary to ensure calendar CONTENT-TYPE.
    /// </summary>
    internal MimeCalendar(HeaderCollection headers)
      : base(headers) { }

    /// <summary>
    /// Gets appointment - if it is not set, we try to deserialize appointment from Calendar.
    /// </summary>
    /// <returns>Appointment contained inside calendar.</returns>
    internal Appointment GetAppointment() {
      // Parsed from Text on the first call and then cached, so later changes to Text are not
      // reflected.
      return _appointment ?? (_appointment = CalendarDeserializer.Deserialize(Text));
    }

    /// <summary>
    /// It affects rendering of calendar message on the mail client side.
    /// </summary>
    public string ContentTypeMethod {
      get {
        // Reads and writes the method parameter of Content-Type.
        return ContentTypeHeader["method"];
      }
      set {
        ContentTypeHeader["method"] = value;
      }
    }

    /// <summary>
    /// Binds the appointment with this calendar part and renders it as the part's text.
    /// </summary>
    internal void SetAppointment(Appointment value) {
      Check.Require(value, "value can't be null");
      _appointment = value;
      // Text is regenerated from the appointment, so after this call both describe the same data.
      Text = value.RenderFinal();
    }

    /// <summary>
    /// Appointment shall have different Content-Type from 'plain text'.
    /// </summary>
    protected override void ChooseContentType(string fileName) {
      // The file name is ignored; calendar parts are always text/calendar.
      ContentType = ContentType.TextCalendar;
    }
  }
}
