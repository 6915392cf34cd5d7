/*
 * Builds a tag tree from a token stream under a synthetic html root. Parse recurses once per open
 * tag and keeps a stack of open tag names. A close tag matching any open name unwinds the stack to
 * it and is returned up the call chain until it reaches the frame that opened that tag, so inner
 * tags still open are left without a close tag. Close tags that match nothing are kept as ordinary
 * children. Open tags with an empty name take raw text through DataOutsideTag until their closing
 * token.
 */
namespace Limilabs.Mail
{
    using Limilabs.Mail.MIME;
    using System;
    using System.Collections.Generic;
    using System.Text;

    internal class XHtmlExtractor
    {
        /// <summary>
        /// Open tags nested deeper than this are added as flat leaves without recursing, which
        /// bounds the call depth on deeply nested input.
        /// </summary>
        private const int MAX_DEPTH = 512;
        /// <summary>
        /// Names of the tags currently open, innermost on top; Extract resets it and the tokenizer,
        /// so one instance can be reused call after call.
        /// </summary>
        private Stack<string> depth;
        private SpecialStringTokenizer tokenizer;

        #region Public methods

        public ExtractedHtml Extract(SpecialStringTokenizer source)
        {
            depth = new Stack<string>();
            tokenizer = source;
            // The root's name "html" is pushed onto the stack first, so a close tag named html
            // that reaches this level ends parsing and any tokens after it are not read.
            ExtractedHtml html = (ExtractedHtml)factory.Tag(SpecialStringToken.CreateTag("html"));
            Parse(html);
            return html;
        }

        #endregion

        #region Private methods

        private SpecialStringToken Parse(XmlTag tag)
        {
            depth.Push(((XmlToken)tag).Token.Name);

            SpecialStringToken token;
            while ((token = tokenizer.Next()) != null)
            {
                if (token.IsCloseTag)
                {
                    // Example: for <b><i></b>, the stack is [html, b, i]. Both i and b are popped,
                    // and </b> is returned from Parse(i). It does not close i, so it passes up to
                    // the frame for b, where it is stored as b's CloseTag.
                    if (depth.Contains(token.Name))
                    {
                        while (depth.Pop() != token.Name) { }
                        return token;
                    }

                    XmlTag closeTag = (XmlTag)factory.Tag(token);
                    tag.Children.Add(closeTag);
                    continue;
                }

                // Past the depth limit, open tags fall through to the leaf case below.
                if (token.IsOpenTag && depth.Count <= XHtmlExtractor.MAX_DEPTH)
                {
                    XmlTag parent = (XmlTag)factory.Tag(token);
                    tag.Children.Add(parent);

                    SpecialStringToken closeToken =
                        token.Name == StringHelper.Empty ?
                        DataOutsideTag(parent) :
                        Parse(parent);

                    // A close token that does not belong to this child is returned further up. A
                    // null token, meaning end of input, also unwinds every frame.
                    if (closeToken != null && closeToken.Closes(((XmlToken)parent).Token))
                    {
                        parent.CloseTag = closeToken;
                        continue; // everything ok
                    }

                    //There was an error.
                    return closeToken;
                }

                // Text and any other token become a leaf child of the current tag.
                tag.Children.Add(factory.Tag(token));
            }

            // Reached only at end of input; the frame removes its own name.
            depth.Pop();
            return null;
        }

        /// <summary>
        /// Concatenates the raw values of every token until one closes the given tag or input ends,
        /// then stores them as one text child if the text is not empty. Nested tags are not parsed
        /// here and the depth stack is not touched. The returned token is the closing one, or null
        /// at end of input.
        /// </summary>
        private SpecialStringToken DataOutsideTag(XmlTag tag)
        {
            StringBuilder data = new StringBuilder();

            while (true)
            {
                SpecialStringToken token = tokenizer.Next();
                if (token == null || token.Closes(((XmlToken)tag).Token))
                {
                    if (data.Length > 0)
                        tag.Children.Add(factory.Tag(SpecialStringToken.CreateText(data.ToString())));

                    return token;
                }

                data.Append(token.Value);
            }
        }

        #endregion

        private readonly XmlTagFactory factory = new XmlTagFactory();
    }
}
