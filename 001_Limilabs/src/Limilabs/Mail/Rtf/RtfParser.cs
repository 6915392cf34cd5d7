/*
 * Parses a counted list of property records into a ControlWordCollection and offers lookups over
 * the result. Parse reads a 32-bit record count, then for each record lets ControlWord.Build read
 * the header and reads GetLength values of its type through PartReader. Headers and values must
 * therefore alternate exactly as in the stream. The lookups return the first matching record and
 * then its first value, giving null when either is missing or the value has another type.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ITextPart = ITextSource;
using RtfReader = Mail.IO.LittleEndianReader;

namespace Limilabs.Mail.Rtf;

class RtfParser
{
    readonly RtfReader reader;

    public RtfParser(RtfReader reader)
    {
        this.reader = reader;
    }

    public ControlWordCollection Parse()
    {
        ControlWordCollection parts = new ControlWordCollection();
        
        int rtfControlWords = (int)reader.ReadUInt32();  //number of next control words
        for (int i = 0; i < rtfControlWords; i++)
        {
            ControlWord control = new ControlWord();
            parts.Add(control);
            control.Build(reader);

            PartReader partReader = new PartReader(reader);
            // GetLength is evaluated on every pass but stays fixed once Build has run.
            for (int j = 0; j < control.GetLength(); j++)
            {
                Part parameter = partReader.ReadPart(control.WordType);
                control.Add(parameter);
            }
        }

        return parts;
    }
}

class ControlWordCollection : List<ControlWord>
{
    public Encoding Encoding
    {
        get
        {
            // Only an Integer32Part counts, so a code-page record holding another part type gives
            // null, as does a missing record.
            Integer32Part codePage = Find<Integer32Part>(Group.CodePage);
            if (codePage != null)
                return new CodePageResolver().GetEncoding(codePage.Value);
            return null;
        }
    }

    public ControlWord Find(Group group)
    {
        Group temp = group;
        return Find(delegate (ControlWord x) { return x.NormalGroup == temp; });
    }

    public ControlWord Find(Guid guid, int name)
    {
        Guid temp1 = guid;
        int temp2 = name;
        return Find(delegate(ControlWord x)
        {
            // Only named properties match. The id comparison widens both sides to long, so a
            // negative name never equals the unsigned id.
            return x.NamedProperty != null &&
                   x.NamedProperty.Guid == temp1 &&
                   (long)x.NamedProperty.Id == temp2;
        });
    }

    public string Find(Group group, Encoding encoding)
    {
        // Returns null when the group is missing or its first value cannot supply text.
        return Find<ITextPart>(group)?.GetText(encoding);
    }

    public T Find<T>(Group group) where T: class
    {
        ControlWord control = Find(group);
        if (control == null)
            return null;
        return control.GetFirst<T>();
    }

    public T Find<T>(Guid guid, int name) where T: class
    {
        ControlWord control = Find(guid, name);
        if (control == null)
            return null;
        return control.GetFirst<T>();
    }
}
