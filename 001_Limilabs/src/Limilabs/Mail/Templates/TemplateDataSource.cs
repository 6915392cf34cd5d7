using System.Collections;
using System.Reflection;

namespace Limilabs.Mail.Templates;

/// <summary>
/// The values a template's fields are filled from: the keys of a dictionary or the public
/// properties of an object, then, for a name it lacks, the source it falls back to.
/// </summary>
class TemplateDataSource
{
    private readonly object? _data;
    private readonly TemplateDataSource? _fallback;

    public TemplateDataSource(object? data, TemplateDataSource? fallback)
    {
        _data = data;
        _fallback = fallback;
    }

    public object? GetValue(string name)
    {
        if (_data is IDictionary dictionary)
        {
            if (dictionary.Contains(name))
            {
                return dictionary[name];
            }
        }
        else if (_data != null)
        {
            PropertyInfo? property = _data.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
            if (property != null)
            {
                return property.GetValue(_data, null);
            }
        }
        if (_fallback != null)
        {
            return _fallback.GetValue(name);
        }
        throw new TemplateException("Unknown field [" + name + "] in the template.");
    }
}
