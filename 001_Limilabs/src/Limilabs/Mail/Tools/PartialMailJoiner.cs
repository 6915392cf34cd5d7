using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Limilabs.Mail.Headers;
using Limilabs.Mail.MIME;

namespace Limilabs.Mail.Tools
{
    /// <summary>
    /// Search for one or multiple partial (sometimes incorrectly called chained) emails and create one big email
    /// from the list of partial emails.
    /// </summary>
    public class PartialMailJoiner
	{
		private readonly List<IMail> list = new List<IMail>();

        /// <summary>
        /// If set to true partial emails without headers numbering
        /// will be treated as partial emails. Check attributes
        /// Total and Number.
        /// 
        /// This is most useful when checking an incomplete partial email
        /// and you just want to know how many components has the email.
        /// </summary>
        public bool IgnoreNumbers { get; set; }

        /// <summary>
        /// If set to true partial emails without the Message-ID header will be treated as
        /// partial emails. This is most useful when checking an incomplete partial email
        /// and you just want to know how many components has the email.
        /// </summary>
        public bool IgnoreId { get; set; }

        public bool IgnoreFirstMessageHeaders { get; set; }

		/// <summary>
		/// Adds email to the processing list.
		/// Use this function if you want to know when
		/// the list is full and can be joined. Email is definitely
		/// partial when function returns true.
		/// </summary>
		/// <param name="email"></param>
		/// <returns>
		/// True - when partial email can be created.
		/// </returns>
		public bool Add(IMail email)
		{
			PublicHelper.CheckNotNull(email, "message");
			PublicHelper.Check(email.IsPartial, "Email is not partial.");

			list.Add(email);

			IMail firstEmail;
			List<MimeMessagePartial> parts = Wrap(list, out firstEmail);

			try
			{
				ValidateEmails(parts);
			}
			catch
			{
				list.Remove(email);
				throw;
			}

			MissingPartsReport report = CountMissingParts(parts);

			return report.Success;
		}

		public IMail Join()
		{
			PublicHelper.Check(list.Count > 0, "List is empty");
			
			IMail firstEmail;
			List<MimeMessagePartial> parts = Wrap(list, out firstEmail);
			IMail joinedEmail = new MailBuilder().CreateFromEml(CreateEml(parts));

		    if (!IgnoreFirstMessageHeaders)
		    {
		        CopyHeaders(firstEmail, joinedEmail);
		        // Read again, so that the mail's fields show the headers copied.
		        joinedEmail = new MailBuilder().CreateFromEml(joinedEmail.RenderEml());
		    }

		    list.Clear();
			
			return joinedEmail;
		}
		
	    public byte[] JoinData()
		{
			PublicHelper.Check(list.Count > 0, "List is empty");
            
			IMail firstEmail;
			List<MimeMessagePartial> parts = Wrap(list, out firstEmail);
			byte[] data = CreateEml(parts);
            
			list.Clear();

			return data;
        }
        
        public IMail Join(List<IMail> emails)
        {
            foreach (IMail email in emails)
            {
                Add(email);
            }
            return Join();
        }

        void ValidateEmails(List<MimeMessagePartial> parts)
        {
            PublicHelper.CheckNotNull(parts, "parts");
            PublicHelper.Check(parts.Count > 0, "Zero valid parts found.");
            
            if (!IgnoreId)
            {
                //Check if all parts have id
                if (parts.Find((MimeMessagePartial x) => x.Id == null) != null)
                    throw new ArgumentException("Some parts have missing Id field.");

                //Check if all parts have the same Id
                string id = parts[0].Id;
                if (!parts.TrueForAll(x => x.Id == id))
                    throw new ArgumentException("Parts belongs to different emails.");
            }

            if (!IgnoreNumbers)
            {

                //Check if any header has missing total
                if (parts.Find((MimeMessagePartial x) => x.Total == null) != null)
                    throw new ArgumentException("Some parts have missing Total field.");

                //Check if total for all parts is the same
                int total = (int)parts[0].Total;
                if (!parts.TrueForAll(x => x.Total == total))
                    throw new ArgumentException("Parts have different total.");

                //Check if all parts has Number and if it is between (1...Total)
                if (!parts.TrueForAll(x => x.Number > 0 && x.Number <= total))
                    throw new ArgumentException("Some parts have incorrect or missing Number field.");
            }

        }

        void CheckForMissingParts(List<MimeMessagePartial> parts)
        {
            MissingPartsReport report = CountMissingParts(parts);

            if (report.Success == false)
            {
                throw new ArgumentException(report.ToString());
            }
        }

        internal class MissingPartsReport
        {
            public readonly List<string> Errors = new List<string>();
            public bool Success
            {
                get { return Errors.Count == 0; }
            }

            public override string ToString()
            {
                StringBuilder sb = new StringBuilder();

                foreach (string error in Errors)
                {
                    sb.AppendLine(error);
                }

                return sb.ToString();
            }
        }

        MissingPartsReport CountMissingParts(List<MimeMessagePartial> parts)
        {
            if (IgnoreNumbers)
            {
                return new MissingPartsReport();
            }

            int total = (int) parts[0].Total;

            SortedSet<int> received = new SortedSet<int>();

            foreach (MimeMessagePartial mem in parts)
            {
                received.Add((int)mem.Number - 1);
            }

            MissingPartsReport report = new MissingPartsReport();

            int next = 0;
            foreach (int index in received)
            {
                if (index < next || index >= total)
                    continue;
                AddMissingRange(report, next, index - 1);
                next = index + 1;
            }
            AddMissingRange(report, next, total - 1);

            return report;
        }

        private static void AddMissingRange(MissingPartsReport report, int first, int last)
        {
            if (first > last)
                return;
            if (first == last)
                report.Errors.Add(string.Format("Missing part: {0}", first + 1));
            else
                report.Errors.Add(string.Format("Missing parts: {0}-{1}", first + 1, last + 1));
        }

        /// <summary>
        /// Sorts parts by Number
        /// </summary>
        /// <param name="validParts"></param>
        List<MimeMessagePartial> Sort(List<MimeMessagePartial> validParts)
        {
            if (IgnoreNumbers)
            {
                return validParts;
            }

            validParts = new List<MimeMessagePartial>(validParts);

            validParts.Sort(SortFunc);
            return validParts;

        }

        List<MimeMessagePartial> Wrap(List<IMail> emails, out IMail firstPart)
        {
            List<MimeMessagePartial> validParts = new List<MimeMessagePartial>();

            firstPart = emails[0];

            foreach (IMail email in emails)
            {
                MimeMessagePartial mem = (MimeMessagePartial)email.Document.Root;

                if (!IgnoreNumbers)
                {
                    if (mem.Number == 1)
                    {
                        firstPart = email;
                    }
                }


                validParts.Add(mem);
            }

            return validParts;
        }

	    byte[] CreateEml(List<MimeMessagePartial> validParts)
        {
			CheckForMissingParts(validParts);
			validParts = Sort(validParts);

            int size = 0;
            foreach (MimeMessagePartial mem in validParts)
            {
                size += mem.Data.Length;
            }

            using (MemoryStream ms = new MemoryStream(size))
            {

                foreach (MimeMessagePartial mem in validParts)
                {
                    ms.Write(mem.Data, 0, mem.Data.Length);
                }

                return ms.GetBuffer();
            }
        }

        static void CopyHeaders(IMail from, IMail to)
        {
            var ignore = new List<string>
                             {
                                 HeaderNames.MessageId,
                                 HeaderNames.MimeVersion,
                                 HeaderNames.Subject,
                                 HeaderNames.XMailer
                             };

            foreach (string header in to.Headers.AllKeys)
            {
                if (header.StartsWith("X-") || header.StartsWith("Content-") || ignore.Contains(header))
                    continue;
                to.Headers.Remove(header);
            }

            foreach (HeaderField item in from.Headers)
            {
                if (item.Name.StartsWith("X-") || item.Name.StartsWith("Content-") || ignore.Contains(item.Name))
                    continue;
                to.Headers.Add(item.Clone());
            }
        }

        int CompareNumbers(int? a, int? b)
        {
            if (a > b)
                return 1;
            if (a < b)
                return -1;
            return 0;
        }

        int SortFunc(MimeMessagePartial a, MimeMessagePartial b)
        {
            return CompareNumbers(a.Number, b.Number);
        }
    }
}
