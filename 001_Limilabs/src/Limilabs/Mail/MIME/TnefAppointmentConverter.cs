/*
 * Turns a parsed TNEF message into a calendar holding one event when a flag on the message is set,
 * and otherwise returns an empty list. GetCalendars parses the event UID from a property looked up
 * by GUID and id, and takes the method from a string on the message. It copies the start, end,
 * location and summary into the event, then wraps the appointment as a MimeCalendar.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Limilabs.Mail.MIME;
using Limilabs.Mail.Appointments;

namespace Limilabs.Mail.MIME
{
    [___0__(616)]
    internal class TnefAppointmentConverter
    {
        private readonly __00_0__ _message;

        public TnefAppointmentConverter(__00_0__ message)
        {
            __0__00_00._0(message, ____00._0(""));
            this._message = message;
        }

        public List<MimeCalendar> GetCalendars()
        {
            if (!this._message.___00)
                return new List<MimeCalendar>();

            Appointment appointment = new Appointment();
            // ProductId is appended to rather than replaced, so its existing value stays as a
            // prefix.
            appointment.ProductId += ____00._0("");

            Event calendarEvent = appointment.AddEvent();

            // The UID is not read directly: the property's bytes go through a reader to a parser,
            // whose result becomes the UID.
            __0__000 globalObjectId = ((__00____)this._message).__00.__00<__0__000>(new Guid(____00._0(""
            )), 3);

            ___00_00__ reader = new ___00_00__(new MemoryStream(globalObjectId.__0));

            __0_0000 parser = new __0_0000();
            parser._0(reader);

            string uid = parser.__0;

            calendarEvent.UID = uid;

            appointment.Method = this.GetMethod(this._message.__00_, calendarEvent);

            calendarEvent.Start = ((__00____)this._message).__00.___<___000__>(__0_00__.___00_0_)._0;
            calendarEvent.End = ((__00____)this._message).__00.___<___000__>(__0_00__.___00__0)._0;

            ((__00____)this._message).__00.__00<__0__0__>(new Guid(
                                                                 ____00._0("")), 2);

            __0__0__ location = ((__00____)this._message).__00.__00<__0__0__>(new Guid(
                                                                             ____00._0("")), 33288);
            calendarEvent.Location = location.GetText(((__00____)this._message).__0_);

            calendarEvent.Summary = this._message._0();

            // Exactly one calendar is returned on this path.
            return new List<MimeCalendar> { new MimeFactory().CreateMimeCalendar(appointment) };
        }

        /// <summary>
        /// Maps the string to a calendar method. The three reply variants also set every
        /// participant's status to accepted, declined or tentative. Unrecognized values fall back
        /// to Request.
        /// </summary>
        private Method GetMethod(String method, Event calendarEvent)
        {
            if (String.Equals(method, ____00._0("")))
                return Method.Request;

            if (method == ____00._0(""))
                return Method.Cancel;

            if (method == ____00._0(""))
            {
                calendarEvent.Participants.ForEach(x => { x.Status = ParticipationStatus.Accepted; });
                return Method.Reply;
            }

            if (method == ____00._0(""))
            {
                calendarEvent.Participants.ForEach(x => { x.Status = ParticipationStatus.Declined; });
                return Method.Reply;
            }

            if (method == ____00._0(""))
            {
                calendarEvent.Participants.ForEach(x => { x.Status = ParticipationStatus.Tentative; });
                return Method.Reply;
            }

            return Method.Request;
        }
    }
}
