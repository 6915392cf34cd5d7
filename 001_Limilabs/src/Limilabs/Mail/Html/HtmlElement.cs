using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace Limilabs.Mail.Html;

/// <summary>
/// Element node in HTML tree.
/// </summary>
internal class HtmlElement : HtmlNode
{
    HtmlToken? _endTag;
    List<HtmlNode> _children = null!;
    Dictionary<string, string?>? _attributes;

    /// <summary>
    /// Closing tag of the element, null when the element has none.
    /// </summary>
    public HtmlToken? EndTag
    {
        get => _endTag;
        set => _endTag = value;
    }

    /// <summary>
    /// Child nodes of the element.
    /// </summary>
    public List<HtmlNode> Children
    {
        get => _children;
        private set => _children = value;
    }

    Dictionary<string, string?> Attributes => _attributes ??= ParseAttributes();

    public HtmlElement(HtmlToken token) : base(token)
    {
        Children = new List<HtmlNode>();
    }

    /// <summary>
    /// Finds first descendant element with the given name.
    /// </summary>
    public HtmlElement? FindElement(string name)
    {
        return FindElement(name, out _);
    }

    /// <summary>
    /// Finds first descendant element with the given name and returns its parent.
    /// </summary>
    public HtmlElement? FindElement(string name, out HtmlElement? parent)
    {
        foreach (HtmlNode node in Children)
        {
            if (node is HtmlElement element)
            {
                if (element.Token.Name == name)
                {
                    parent = this;
                    return element;
                }
                HtmlElement? found = element.FindElement(name, out parent);
                if (found != null)
                    return found;
            }
        }
        parent = null;
        return null;
    }

    /// <summary>
    /// Returns direct child elements with the given name.
    /// </summary>
    public List<HtmlElement> GetChildElements(string name)
    {
        var result = new List<HtmlElement>();
        foreach (HtmlNode node in Children)
        {
            if (node is HtmlElement element && element.Token.Name == name)
                result.Add(element);
        }
        return result;
    }

    /// <summary>
    /// Removes all descendant elements with the given name.
    /// </summary>
    public void RemoveElements(string name)
    {
        var remaining = new List<HtmlNode>();
        foreach (HtmlNode node in Children)
        {
            if (node is HtmlElement element)
            {
                if (element.Token.Name == name)
                    continue;
                element.RemoveElements(name);
            }
            remaining.Add(node);
        }
        Children = remaining;
    }

    /// <summary>
    /// Returns attribute value, null when attribute is not present.
    /// </summary>
    public string? GetAttribute(string name)
    {
        if (!Attributes.ContainsKey(name))
            return null;
        return Attributes[name];
    }

    /// <summary>
    /// Sets attribute value and rebuilds the tag.
    /// </summary>
    public void SetAttribute(string name, string value)
    {
        Attributes[name] = value;
        UpdateTagText();
    }

    /// <summary>
    /// Removes attribute and rebuilds the tag.
    /// </summary>
    public void RemoveAttribute(string name)
    {
        Attributes.Remove(name);
        UpdateTagText();
    }

    void UpdateTagText()
    {
        var builder = new StringBuilder();
        builder.Append("");
        builder.Append(Token.Name);
        foreach (KeyValuePair<string, string?> attribute in Attributes)
        {
            if (attribute.Value == null)
                builder.AppendFormat("", attribute.Key);
            else
                builder.AppendFormat("", attribute.Key, attribute.Value);
        }
        if (EndTag == null)
            builder.Append("");
        builder.Append("");
        Token.Text = builder.ToString();
    }

    Dictionary<string, string?> ParseAttributes()
    {
        var result = new Dictionary<string, string?>();
        if (string.IsNullOrEmpty(Token.AttributesText))
            return result;

        var regex = new Regex("");
        foreach (Match match in regex.Matches(Token.AttributesText))
        {
            string name = match.Groups[""].Value;
            string? value = null;
            if (match.Groups[""].Success)
                value = match.Groups[""].Value;

            name = name.ToLowerInvariant();
            if (result.ContainsKey(name))
                result[name] = value;
            else
                result.Add(name, value);
        }
        return result;
    }

    public override void Visit(HtmlVisitor visitor)
    {
        visitor.Visit(this);
    }

    public override string ToString()
    {
        return Token.ToString();
    }
}
