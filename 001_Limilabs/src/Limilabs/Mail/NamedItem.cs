/*
 * An ItemBase that adds a settable ItemKind and an optional Name.
 */
namespace Limilabs.Mail;

internal class NamedItem : ItemBase
{
    public ItemKind Kind { get; set; }

    public string? Name { get; set; }
}
