/*
 * Decodes one property header from a little-endian stream: a 16-bit type, a 16-bit group id, an
 * optional named-property identity and an optional 32-bit value count. Build must run before
 * GetLength or WordType is used, because it sets the type, the count flag and the count. RtfParser
 * then reads GetLength values of WordType and stores them through Add. Group ids from 0x8000 to
 * 0xFFFE mark named properties, whose GUID and numeric id or Unicode name follow the group id.
 */
using System;
using System.Collections.Generic;
using ControlWordType = MapiPropertyType;
using RtfReader = Mail.IO.LittleEndianReader;

namespace Limilabs.Mail.Rtf;

internal class ControlWord
{
    public Group NormalGroup { get; private set; }

    public NamedProperty NamedProperty { get; private set; }

    public ControlWordType WordType { get; private set; }

    private bool hasParameter;

    private int parameter;

    /// <summary>
    /// Both ends are inclusive: 0x8001 and 0xFFFE count as named, while 0x7FFF and 0xFFFF do not.
    /// </summary>
    public bool IsNamed => (ushort)NormalGroup >= 0x8000 &&
                           (ushort)NormalGroup <= 0xFFFE;

    private readonly List<Part> parts;

    public List<Part> Parts => parts;

    public Part Part()
    {
        if (parts.Count == 0)
            return null;
        return parts[0];
    }

    public T GetFirst<T>() where T : class
    {
        return Part() as T;
    }

    public ControlWord()
    {
        parts = new List<Part>();
    }

    /// <summary>
    /// The calls follow the stream layout of type, group, named identity, then count, and
    /// reordering them would misread every later field.
    /// </summary>
    internal void Build(RtfReader r)
    {
        ReadRtfControlWord(r);

        ReadParameter();

        NormalGroup = (Group)r.ReadUInt16();

        AppendRange(r);

        BuildParts(r);
    }

    private void BuildParts(RtfReader r)
    {
        if (!hasParameter)
            return;

        parameter = (int)r.ReadUInt32();
    }

    private void AppendRange(RtfReader r)
    {
        if (IsNamed)
            NamedProperty = new NamedProperty(r);
    }

    /// <summary>
    /// For example, a Unicode word with a count of 3 returns 3, and a Long without the multi-value
    /// bit returns 1.
    /// </summary>
    public int GetLength()
    {
        if (!hasParameter)
            return 1;
        // Null values carry no data, so a repeat count for them reads nothing.
        if (WordType == ControlWordType.Null)
            return 1;
        return parameter;
    }

    private void ReadParameter()
    {
        // These variable-length types always carry a count field, even without the multi-value
        // bit, so a count precedes even a single string.
        if (WordType == ControlWordType.String8 ||
            WordType == ControlWordType.Unicode ||
            WordType == ControlWordType.Object ||
            WordType == ControlWordType.Binary)
            hasParameter = true;
    }

    private void ReadRtfControlWord(RtfReader r)
    {
        WordType = (ControlWordType)r.ReadUInt16();
        // The flag is taken from the raw value before the mask on the next line clears bit 0x1000.
        hasParameter = (WordType & ControlWordType.MultiValue) != 0;
        WordType &= (ControlWordType)0xEFFF; // Drop the parameter mask
    }

    public void Add(Part b)
    {
        parts.Add(b);
    }

    public override string ToString()
    {
        if (IsNamed)
        {
            return string.Format("Header: {0}, Type: {1}, Parameter: {2}", NormalGroup,
                NamedProperty, WordType, Part());
        }
        else
        {
            return string.Format("Header: {0}, Type: {1}, Parameter: {2}", NormalGroup,
                WordType, 
                Part());
        }
    }
}

internal class NamedProperty
{
    private const uint IdKind = 0u;
    private const uint StringKind = 1u;

    private readonly Guid guid;
    private readonly string name;
    private readonly uint id;

    public Guid Guid => guid;

    public string Name => name;

    public uint Id => id;

    /// <summary>
    /// Reads a 16-byte GUID, then a 32-bit kind. Kind 0 is followed by a numeric id and kind 1 by a
    /// length-prefixed Unicode name. Any other kind reads nothing more, leaving Name null and Id
    /// zero.
    /// </summary>
    public NamedProperty(RtfReader r)
    {
        GuidPart guidPart = new GuidPart();
        guidPart.Read(r);
        guid = guidPart.Value;

        uint kind = r.ReadUInt32();
        if (kind == IdKind)
        {
            id = r.ReadUInt32();
        }
        else if (kind == StringKind)
        {
            UnicodeStringPart namePart = new UnicodeStringPart();
            namePart.Read(r);
            name = namePart.Value;
        }
    }

    public override string ToString()
    {
        return string.Format("Name: {0}, Guid: {1}, Id: {2}", Name, Guid, Id.ToString());
    }
}
