/*
 * Maps file extensions to MIME content types and back, using two static tables filled once from a
 * text resource of "extension:content-type" lines. When several lines share an extension or a
 * content type, the first line read wins in that direction and later ones are skipped. When the
 * table yields no entry, a lookup falls back to application/octet-stream or to an empty extension.
 */
using System;
using Limilabs.Mail.Headers;

namespace Limilabs.Mail.MSG;

internal class ContentTypeMap
{
    private static readonly SafeDictionary<string, ContentType> _byExtension;

    private static readonly SafeDictionary<ContentType, string> _byContentType;

    static ContentTypeMap()
    {
        _byExtension = new SafeDictionary<string, ContentType>();
        _byContentType = new SafeDictionary<ContentType, string>();

        foreach (string item in new TextResource("").ReadLines())
        {
            // Only the first two fields of each line are used: the extension before the colon and
            // the content type after it.
            string[] parts = item.Split(':', StringSplitOptions.None);

            string extension = parts[0];
            var contentType = ContentType.Parse(parts[1]);

            if (!_byExtension.ContainsKey(extension))
                _byExtension.Add(extension, contentType);

            if (!_byContentType.ContainsKey(contentType))
                _byContentType.Add(contentType, extension);
        }
    }

    public ContentType GetContentTypeByExtension(string extension)
    {
        return _byExtension[extension] ?? ContentType.ApplicationOctetStream;
    }

    public ContentType GetContentTypeByFileName(string fileName)
    {
        // The file name is reduced to its extension by PathHelper, so file names go through the
        // same first-wins table and fallback.
        return GetContentTypeByExtension(PathHelper.GetExtension(fileName));
    }

    public string GetExtension(ContentType contentType)
    {
        string? extension = _byContentType[contentType];
        return extension ?? "";
    }
}
