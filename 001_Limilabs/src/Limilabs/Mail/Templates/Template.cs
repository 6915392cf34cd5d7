using System.Collections.Generic;
using System.Text;

namespace Limilabs.Mail.Templates;

/// <summary>
/// A text template: plain text with fields in square brackets ("[FileName]"), each rendered as
/// the value of that name in the data (empty for null); "\[" and "\]" write the brackets
/// themselves. DataFrom sets the data, which falls back to the permanent data.
/// </summary>
class Template
{
    private readonly List<TemplatePart> _parts;
    private TemplateDataSource? _permanent;
    private TemplateDataSource _data = new TemplateDataSource(null, null);

    public Template(List<TemplatePart> parts)
    {
        _parts = parts;
    }

    public static Template Create(string template)
    {
        return new Template(new TemplateParser(template).Parse());
    }

    public Template PermanentDataFrom(TemplateDataSource data)
    {
        _permanent = data;
        _data = data;
        return this;
    }

    public Template DataFrom(object data)
    {
        _data = new TemplateDataSource(data, _permanent);
        return this;
    }

    public string Render()
    {
        var output = new StringBuilder();
        foreach (TemplatePart part in _parts)
        {
            if (part.IsFunction)
            {
                output.Append(_data.GetValue(part.Text.Trim()));
            }
            else
            {
                output.Append(part.Text);
            }
        }
        return output.ToString();
    }
}
