using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;

namespace Mail
{
[CodeSize(17)]
internal class EncryptionKeyPreferenceAttribute : Pkcs9AttributeObject {

	#region 함수 
	public EncryptionKeyPreferenceAttribute(byte[] encodedData) : base(new Oid(ObjectIdentifier.EncryptionKeyPreference.Value), encodedData) {
	}

	public static EncryptionKeyPreferenceAttribute Create(X509Certificate2 certificate) {
		var attributeID = new IssuerAndSerialNumber(certificate);
		return new EncryptionKeyPreferenceAttribute(attributeID.Encode());
	}

		#endregion
}
}
