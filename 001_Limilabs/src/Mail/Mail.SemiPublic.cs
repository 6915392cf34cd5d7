/*
 * Builds a PKCS #9 attribute under the encryption key preference OID, whose value is the
 * certificate's encoded IssuerAndSerialNumber. Create encodes it and then overwrites the first
 * byte, the outer tag, leaving length and content unchanged.
 */
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;

namespace Mail
{
[___0__(17)]
internal class EncryptionKeyPreferenceAttribute : Pkcs9AttributeObject {

	#region 함수 
	public EncryptionKeyPreferenceAttribute(byte[] encodedData) : base(new Oid(ObjectIdentifier.EncryptionKeyPreference.Value), encodedData) {
	}

	public static EncryptionKeyPreferenceAttribute Create(X509Certificate2 certificate) {
		var attributeID = new IssuerAndSerialNumber(certificate);
		byte[] encoded = attributeID.Encode();
		// [0] IMPLICIT IssuerAndSerialNumber (RFC 5751 2.5.3): the context tag replaces the SEQUENCE tag.
		encoded[0] = 0xA0;
		return new EncryptionKeyPreferenceAttribute(encoded);
	}

		#endregion
}
}
