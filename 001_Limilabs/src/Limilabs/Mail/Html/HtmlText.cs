namespace Limilabs.Mail.Html;

/// <summary>
/// Text node in HTML tree.
/// </summary>
internal class HtmlText : HtmlNode
{
    public HtmlText(HtmlToken token) : base(token)
    {
    }

    /// <summary>
    /// Returns decoded text of the node.
    /// </summary>
    public string GetText()
    {
        string decoded = HtmlEntityDecoder.Decode(Token.Text);
        return new HtmlTextNormalizer().Normalize(decoded);
    }

    public override void Visit(HtmlVisitor visitor)
    {
        visitor.Visit(this);
    }
}
