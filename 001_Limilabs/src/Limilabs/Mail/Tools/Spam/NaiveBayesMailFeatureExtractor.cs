/*
 * Builds the word list a naive Bayes spam filter learns from and scores. Body words come from
 * whichever of the HTML-derived text or the plain text the comparer judges more detailed. Subject
 * words and address features are prefixed with their field name, and the Message-ID host, content
 * type and boundary are added. Each word of the remaining headers is prefixed with the header
 * name. Repeated words are kept, so a word appears once per occurrence.
 */
using System;
using System.Collections.Generic;
using Limilabs.Mail.Headers;

namespace Limilabs.Mail.Tools.Spam
{
    /// <summary>
    /// Extract feature/words from an IMail
    /// </summary>
    class NaiveBayesMailFeatureExtractor
    {
        readonly NaiveBayesWordSplitter wordSplitter = new NaiveBayesWordSplitter();
        readonly MailBoxCollectionFeatureExtractor featureSplitter = new MailBoxCollectionFeatureExtractor();

        ///<summary>
        ///Builds a representation of an email into a group of attributes
        ///that naive bayes can use.  The algorithm used here will 
        ///consider the entire email, including all headers.
        ///</summary>
        ///<param name="message">The <see cref="Limilabs.Mail.IMail"/> representation of the email in question.</param>
        public List<string> GetFeaturesFrom(IMail message)
        {
            List<string> list = new List<string>();
            
            string? textFromHtml = message.GetTextFromHtml();
            HtmlToTextVsOriginalTextComparer comparer = new HtmlToTextVsOriginalTextComparer();
            // Only one body version is used, so a word present in both the HTML and the plain text
            // is not counted twice.
            if (comparer.IsMoreDetailed(textFromHtml, message.Text))
                list.AddRange(GetWordsFrom(textFromHtml));
            else
                list.AddRange(GetWordsFrom(message.Text));

            // Prefixes keep fields apart: the subject word "free" becomes the key "subject: free",
            // which is learned separately from the body word "free".
            list.AddRange(GetWordsFrom(message.Subject).ConvertAll(x => "subject: " + x));
            list.AddRange(featureSplitter.GetFeaturesFrom(message.From).ConvertAll(x => "from: " + x));
            list.AddRange(featureSplitter.GetFeaturesFrom(message.To).ConvertAll(x => "to: " + x));
            list.AddRange(featureSplitter.GetFeaturesFrom(message.Cc).ConvertAll(x => "cc: " + x));
            list.AddRange(featureSplitter.GetFeaturesFrom(message.ReplyTo).ConvertAll(x => "reply-to: " + x));
            list.AddRange(featureSplitter.GetFeaturesFrom(message.Sender).ConvertAll(x => "sender: " + x));
            list.AddRange(GetHostname(message.MessageID));

            list.AddRange(GetContentType(message.Document.Root.ContentTypeHeader));
            
            // MIME-Version, Message-ID and the headers already turned into prefixed features above
            // are dropped, so the loop below does not add them a second time.
            List<string> headers = message.Headers.AllKeys;
            headers.Remove(HeaderNames.MimeVersion);
            headers.Remove(HeaderNames.MessageId);      /* contains shortened version of our hostname */
            headers.Remove(HeaderNames.From);           /* added above */
            headers.Remove(HeaderNames.Sender);         /* added above */
            headers.Remove(HeaderNames.To);
            headers.Remove(HeaderNames.Cc); 
            headers.Remove(HeaderNames.ReplyTo);        /* added above */
            headers.Remove(HeaderNames.Subject);        /* added above */
            
            // Each value of a repeated header is split on its own. For example, a header "X-Spam"
            // with value "yes now" gives "X-Spam yes" and "X-Spam now".
            foreach (string header in headers)
                foreach (string value in message.Headers.GetValues(header))
                    foreach (string word in wordSplitter.SplitWords(value))
                        list.Add(header + " " + word);  

            return list;
        }

        IEnumerable<string> GetContentType(IContentTypeHeader? header)
        {
            List<string> list = new List<string>();
            if (header is null)
                return list;

            if (header.Value != null)
                list.Add("content-type: " + header.Value);

            // The multipart boundary parameter is recorded as its own feature, separate from the
            // content type value.
            if (header["boundary"] != null)
                list.Add("boundary: " + header["boundary"]);

            return list;
        }

        IEnumerable<string> GetHostname(string? messageId)
        {
            List<string> list = new List<string>();
            if (messageId is null)
                return list;

            // The Message-ID is read as a mailbox address without validation, and only its domain
            // part is kept. An empty domain adds nothing.
            String domainPart = MailBox.CreateWithoutValidation(messageId).DomainPart;
            if (!string.IsNullOrEmpty(domainPart))
                list.Add("Hostname: " + domainPart);

            return list;
        }

        List<string> GetWordsFrom(string? text)
        {
            return wordSplitter.SplitWords(text);
        }
    }
}
