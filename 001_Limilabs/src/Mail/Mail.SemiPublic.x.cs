/*
 * Builds a PKCS #9 attribute under the Microsoft encryption key preference OID from the
 * certificate's IssuerAndSerialNumber encoding, passed on with its outer tag unchanged.
 */
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;

namespace Mail
{
[___0__(17)]
internal class MicrosoftEncryptionKeyPreferenceAttribute : Pkcs9AttributeObject {
	#region 함수 

	public MicrosoftEncryptionKeyPreferenceAttribute(byte[] encodedData) : base(new Oid(ObjectIdentifier.MicrosoftEncryptionKeyPreference.Value), encodedData) {
	}

	public static MicrosoftEncryptionKeyPreferenceAttribute Create(X509Certificate2 certificate) {
		var attributeID = new IssuerAndSerialNumber(certificate);
		return new MicrosoftEncryptionKeyPreferenceAttribute(attributeID.Encode());
	}

		#endregion
}
}
