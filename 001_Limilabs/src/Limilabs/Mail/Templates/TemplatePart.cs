/*
 * Holds one parsed template piece, either literal or function, plus a function that renders a
 * sub-template once for each item of a named collection.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace Limilabs.Mail.Templates;

class TemplatePart
{
    public string Text { get; private set; }

    public bool IsFunction { get; private set; }

    public static TemplatePart Create(string text)
    {
        // Empty text throws here, and TemplateParser.Flush never passes any.
        if (string.IsNullOrEmpty(text))
        {
            throw new TemplateException("Impossible");
        }
        return new TemplatePart
        {
            Text = text,
            IsFunction = false
        };
    }

    public static TemplatePart CreateFunction(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            throw new TemplateException("Impossible");
        }
        return new TemplatePart
        {
            Text = text,
            IsFunction = true
        };
    }

    public override string ToString()
    {
        // Functions are shown with their brackets restored, but backslash escapes are not
        // restored.
        if (!IsFunction)
        {
            return Text;
        }
        return "[" + Text + "]";
    }
}

class ForEachTemplatePart : TemplateFunction
{
    private readonly string _name;

    private readonly List<TemplatePart> parts;

    public ForEachTemplatePart(string s, List<TemplatePart> parts)
    {
        _name = s;
        this.parts = parts;
    }

    /// <summary>
    /// The sub-template is built once, with this function's data as permanent data, and then
    /// receives each item of the enumerable stored under _name. Dictionaries go through the
    /// dictionary overload, and one rendering is appended per item.
    /// </summary>
    public override void Render(StringBuilder output)
    {
        var template = (new Template(parts)).PermanentDataFrom(data);
        // A value under _name that is not enumerable makes this cast throw.
        foreach (object value in (IEnumerable)data.GetValue(_name))
        {
            if (value is IDictionary)
            {
                template.DataFrom((IDictionary)value);
            }
            else
            {
                template.DataFrom(value).Render();
            }
            output.Append(template.Render());
        }
    }
}
