/*
 * Reads property values from a compound storage, where each property sits in its own stream named
 * from the property id and type. GetString tries the Unicode stream first and falls back to the
 * 8-bit stream, decoded with the caller's encoding, only when no Unicode stream exists. A missing
 * stream gives null in every getter, and decoded strings have their trailing null characters
 * removed.
 */
using System.Text;

namespace Limilabs.Mail.MSG;

internal class MsgPropertyReader
{
    private readonly CompoundStorage _storage;

    public MsgPropertyReader(CompoundStorage storage)
    {
        _storage = storage;
    }

    public string? GetString(PropertyId id, Encoding encoding)
    {
        return GetUnicodeString(id) ?? GetString8(id, encoding);
    }

    public string? GetUnicodeString(PropertyId id)
    {
        return GetUnicodeString(CompoundEntry.GetStreamName(id, PropertyType.Unicode));
    }

    public string? GetUnicodeString(string streamName)
    {
        return ReadString(streamName, TextEncodings.Unicode);
    }

    private string? GetString8(PropertyId id, Encoding encoding)
    {
        return GetString8(CompoundEntry.GetStreamName(id, PropertyType.String8), encoding);
    }

    private string? GetString8(string streamName, Encoding encoding)
    {
        return ReadString(streamName, encoding);
    }

    public byte[]? GetBinary(PropertyId id, PropertyType type)
    {
        return ReadBytes(CompoundEntry.GetStreamName(id, PropertyType.Binary));
    }

    public string? GetBinaryString(PropertyId id, PropertyType type, Encoding encoding)
    {
        return ReadString(CompoundEntry.GetStreamName(id, PropertyType.Binary), encoding);
    }

    private string? ReadString(string streamName, Encoding encoding)
    {
        byte[]? data = ReadBytes(streamName);
        if (data == null) return null;
        
        // Removing trailing nulls keeps a stored terminator, such as a final zero code unit in a
        // Unicode stream, out of the returned string.
        return StringUtil.RemoveTrailingNulls(encoding.GetString(data));
    }

    public byte[]? GetBinary(PropertyId id)
    {
        return ReadBytes(CompoundEntry.GetStreamName(id, PropertyType.Binary));
    }

    /// <summary>
    /// Unlike the binary getters, this one builds the stream name from the type the caller passes
    /// in.
    /// </summary>
    public byte[]? GetBytes(PropertyId id, PropertyType type)
    {
        return ReadBytes(CompoundEntry.GetStreamName(id, type));
    }

    private byte[]? ReadBytes(string streamName)
    {
        CompoundStream? stream = _storage.GetStream(streamName);
        if (stream == null) return null;
        
        return stream.Data;
    }
}
