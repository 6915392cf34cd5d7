/*
 * Holds the top-level property list read from an MSG property stream, plus the recipient and
 * attachment counts from its header. Each accessor searches the list by property id and turns the
 * raw 64-bit Value into a flag, a code-page encoding or a time. A missing property gives false or
 * null.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Limilabs.Mail.MSG;

internal class MsgProperties
{
    public int RecipientCount { get; set; }
    public int AttachmentCount { get; set; }
    public List<MsgProperty> Properties { get; }

    public MsgProperties()
    {
        Properties = new List<MsgProperty>();
    }

    public bool IsUnicode()
    {
        MsgProperty? property = Find<MsgProperty>(PropertyId.StoreSupportMask);
        if (property == null) return false;

        // Tests bit 0x40000 of the store support mask; a missing property is treated as
        // non-Unicode.
        return (property.Value & 0x40000) != 0;
    }

    public Encoding? MessageEncoding
    {
        get
        {
            if (Find<MsgProperty>(PropertyId.MessageCodepage) is { } property) return new CodePageEncodings().GetEncoding((int)property.Value);
            
            return null;
        }
    }

    public Encoding? InternetEncoding
    {
        get
        {
            if (Find<MsgProperty>(PropertyId.InternetCodepage) is { } property) return new CodePageEncodings().GetEncoding((int)property.Value);
            
            return null;
        }
    }

    public DateTime? ClientSubmitTime => GetTime(PropertyId.ClientSubmitTime);

    public DateTime? MessageDeliveryTime => GetTime(PropertyId.MessageDeliveryTime);

    public DateTime? LastModificationTime => GetTime(PropertyId.LastModificationTime);

    private DateTime? GetTime(PropertyId id)
    {
        if (Find<MsgTimeProperty>(id) is { } property) return property.Time;
        
        return null;
    }

    /// <summary>
    /// Returns the first property with this id, or null when none matches or when the match is not
    /// a T, for example a time lookup on an entry that was read as a plain MsgProperty.
    /// </summary>
    public T? Find<T>(PropertyId id) where T : MsgProperty
    {
        PropertyId propertyId = id;
        return Properties.Find((MsgProperty x) => x.Id == propertyId) as T;
    }
}
