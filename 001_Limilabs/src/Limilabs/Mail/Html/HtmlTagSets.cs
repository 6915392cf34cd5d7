/*
 * Holds three sets of tag names, each built once in the static constructor from its own resource
 * list, and answers whether a name is self-closing, block or ignored. Each set is a dictionary
 * that maps a name to itself and is used only for key lookups.
 */
using System.Collections.Generic;

namespace Limilabs.Mail.Html;

/// <summary>
/// Sets of known HTML tag names.
/// </summary>
internal static class HtmlTagSets
{
    internal static readonly Dictionary<string, string> SelfClosingTags;
    internal static readonly Dictionary<string, string> BlockTags;
    internal static readonly Dictionary<string, string> IgnoredTags;

    static HtmlTagSets()
    {
        BlockTags = CreateSet<string>(new ResourceList("").GetItems());
        SelfClosingTags = CreateSet<string>(new ResourceList("").GetItems());
        IgnoredTags = CreateSet<string>(new ResourceList("").GetItems());
    }

    /// <summary>
    /// Dictionary.Add throws on a duplicate item, so a repeated name in any resource list makes the
    /// static constructor fail.
    /// </summary>
    static Dictionary<T, T> CreateSet<T>(IEnumerable<T> items) where T : notnull
    {
        var result = new Dictionary<T, T>();
        foreach (T item in items)
            result.Add(item, item);
        return result;
    }

    /// <summary>
    /// Lookups use the default string comparer, so names must match case exactly.
    /// </summary>
    public static bool IsSelfClosing(string name)
    {
        return SelfClosingTags.ContainsKey(name);
    }

    public static bool IsBlock(string name)
    {
        return BlockTags.ContainsKey(name);
    }

    public static bool IsIgnored(string name)
    {
        return IgnoredTags.ContainsKey(name);
    }
}
