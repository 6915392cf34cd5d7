/*
 * Turns a BER identifier byte into an empty node of the matching class, which the caller then
 * fills with Read. Context-specific elements become BerSet or BerSequence by the constructed bit
 * alone, and every other class is mapped by tag number as universal. The decoded flag and class
 * then overwrite whatever the node's constructor set.
 */
using System;

namespace Mail
{
[___0__(339)]
internal class BerFactory {
	#region 함수 

	public BerBase Create(byte identifier) {
		// The byte splits into a tag number (low five bits), a constructed flag (0x20) and a class
		// (top two bits). For example, 0xA3 gives tag 3, constructed, class bits 0x80.
		var tag = (BerTag)(identifier & 0x1f);
		var constructed = (identifier & 0x20) != 0;
		var tagClass = (BerTagClass)(identifier & 0xc0);

		BerBase result;
		if (tagClass == BerTagClass.ContextSpecific) {
			result = CreateContextSpecific((byte)tag, constructed);
		}
		else {
			result = CreateUniversal(tag);
		}

		result.Constructed = constructed;
		result.TagClass = tagClass;
		return result;
	}

	private BerBase CreateContextSpecific(int tagNumber, bool constructed) {
		if (constructed) {
			return new BerSet();
		}
		return new BerSequence();
	}

	private static BerBase CreateUniversal(BerTag tag) {
		switch (tag) {
		case BerTag.Set:
			return new BerSet();
		case BerTag.TaggedSet:
			return new BerTaggedSet();
		case BerTag.EndOfContent:
			return new BerTerminator();
		case BerTag.Integer:
			return new BerInteger();
		case BerTag.BitString:
			return new BerBitString();
		case BerTag.Sequence:
			return new BerSequence();
		case BerTag.RelativeOid:
			return new BerRelativeOid();
		case BerTag.ObjectIdentifier:
			return new BerObjectIdentifier();
		case BerTag.OctetString:
			return new BerOctetString();
		case BerTag.NumericString:
			return new BerNumericString();
		case BerTag.Ia5String:
			return new BerIa5String();
		case BerTag.VisibleString:
			return new BerVisibleString();
		case BerTag.Utf8String:
			return new BerUtf8String();
		case BerTag.GeneralizedTime:
			return new BerGeneralizedTime();
		case BerTag.BmpString:
			return new BerBmpString();
		case BerTag.Boolean:
		case BerTag.Real:
		case BerTag.Enumerated:
		case BerTag.ObjectDescriptor:
		case BerTag.External:
		case BerTag.PrintableString:
		case BerTag.T61String:
		case BerTag.VideotexString:
		case BerTag.UtcTime:
		case BerTag.GraphicString:
		case BerTag.GeneralString:
			// These tags keep raw content only, and tags not listed throw NotSupportedException.
			return new BerBase(tag);
		default:
			throw new NotSupportedException(string.Format(StringTable.Get(""), tag));
		}
	}

		#endregion
}
}
