using System.Text;

namespace Limilabs.Mail.Templates;

/// <summary>
/// A part of a template that renders itself from the template's data.
/// </summary>
abstract class TemplateFunction
{
    protected TemplateDataSource data;

    public abstract void Render(StringBuilder output);
}
