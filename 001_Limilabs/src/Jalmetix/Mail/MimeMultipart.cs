using System;
using System.Collections.Generic;
using System.Text;
using Limilabs.Mail.Headers;
using Limilabs.Mail;

namespace Limilabs.Mail.MIME {
	/// <summary>
	/// A MIME part that contains subparts.
	/// </summary>
	[Serializable]
	public class MimeMultipart : MimeBase {

		private List<MimeBase> parts;

		internal MimeMultipart(HeaderCollection headerCollection)
			: base(headerCollection) {
            parts = new List<MimeBase>();
		}

		internal MimeMultipart()
			: this(new HeaderCollection()) {
		}

	    /// <summary>
		/// Gets all the parts of this multipart
		/// </summary>
		public List<MimeBase> Parts {
			get {
				return parts;
			}
		}

		/// <summary>
		/// Gets or sets the boundary between the different parts of this multipart in
		/// the rendered mail message.
		/// </summary>
		public string Boundary {
			get {
				return ContentTypeHeader["boundary"];
			}
			set {
				ContentTypeHeader["boundary"] = value;
			}
		}

		internal override void ParseBody(MailString body) {
            // Each child string is parsed by a new MimeFactory, so nested multiparts are parsed
            // recursively.
            List<MailString> childs = findAllChildsStrings(body);
            UpdateMimeParts(childs);
		}

        internal virtual void UpdateMimeParts(List<MailString> childs) {
            var factory = new MimeFactory();
            foreach(MailString child in childs) {
                Parts.Add(factory.Parse(child));
            }
		}

		private List<MailString> findAllChildsStrings(MailString body) {
            // Without a boundary, the whole body becomes one child and is parsed again as a
            // complete part.
            if(Boundary == null) {
                List<MailString> result = new List<MailString>();
				result.Add(body);
				return result;
			}
			return new BoundaryStringParser(body, Boundary).RawParts;
		}

		internal override void RenderBody(System.Text.StringBuilder aBuilder) {
			// With boundary "b" and two parts, this writes "\r\n--b\r\n" + part1 +
			// "\r\n--b\r\n" + part2 + "\r\n--b--": the line break before each boundary belongs
			// to the boundary (RFC 2046), so a part's content ends where it ended.
			foreach(MimeBase part in Parts) {
				aBuilder.Append(Util.Crlf);
				aBuilder.Append("--");
				aBuilder.Append(Boundary);
				aBuilder.Append(Util.Crlf);
				part.Render(aBuilder);
			}
			aBuilder.Append(Util.Crlf + "--" + Boundary + "--");
		}
	}
}
