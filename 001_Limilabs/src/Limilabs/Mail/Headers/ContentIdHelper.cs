using System.Diagnostics.CodeAnalysis;
using System;

namespace Limilabs.Mail.Headers;

/// <summary>
/// Includes a helper for content id in Html Anchor href.
/// </summary>
[Serializable]
public class ContentIdHelper
{
    /// <summary>
    /// Decodes href value to content id
    /// </summary>
    public static string DecodeContentId(string cid)
    {
        return UrlDecoder.Decode(cid);
    }
    /// <summary>
    /// Checks if anchors' href is a content id value.
    /// </summary>
    public static bool IsContentId(string? href)
    {
        return href?.Trim().StartsWith(@"cid:") ?? false;
    }
    /// <summary>
    /// Gets content id from anchors' href value.
    /// </summary>
    public static string? GetContentId(string? href)
    {
        href = href?.Trim();

        if (href?.StartsWith(@"cid:") == true)
            return DecodeContentId(href.Substring(4));

        return null;
    }
}
