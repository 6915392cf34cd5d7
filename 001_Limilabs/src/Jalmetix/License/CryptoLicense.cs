using System;
using System.Xml;
using System.Collections;
using System.Reflection;
using System.Security.Cryptography;
using System.IO;
using System.Text;

namespace Jalmetix.License
{
	/// <summary>
	/// Custom license attributeclass
	/// </summary>
	[AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class,Inherited = true,AllowMultiple=false)]
	public class CryptoLicenseAttribute : Attribute 
	{
		/// <summary>
		/// Name.
		/// </summary>
		public readonly string Name;
		/// <summary>
		/// License file name.
		/// </summary>
		public readonly string LicenseFileName;

		/// <summary>
		/// Default constructor.
		/// </summary>
		/// <param name="name">Name.</param>
		/// <param name="licenseFileName">License file name.</param>
		public CryptoLicenseAttribute(string name,string licenseFileName)
		{
			Name = name;
			LicenseFileName = licenseFileName;
		}
	}

	/// <summary>
	/// Summary description for License.
	/// </summary>
	public class CryptoLicense
	{
		private string name = null;
		/// <summary>
		/// Gets licensed user name.
		/// </summary>
		public string Name
		{
			get{ return name; }
		}
		
		private string component = null;

		private byte[] hashKey = null;
		private System.Type type = null;
		private System.Security.Cryptography.RSACryptoServiceProvider RSA = null;

		private int validStateL = -1;

		/// <summary>
		/// Default constructor.
		/// </summary>
		/// <param name="name">Licensed user name.</param>
		/// <param name="component">Licensed component.</param>
		/// <param name="hashKey">License signature.</param>
		/// <param name="type">Licensed type.</param>
		public CryptoLicense(string name,string component,byte[] hashKey,Type type)
		{
			this.name = name;
			this.component = component;
			this.hashKey = hashKey;
			this.type = type;
		}

		/// <summary>
		/// Loads license from file.
		/// </summary>
		/// <param name="fileName">License file name.</param>
		/// <param name="type">Licensed type.</param>
		private CryptoLicense(string fileName,Type type)
		{
			XmlDocument doc = new XmlDocument();
			// With no resolver, external entities or DTDs named in the license file are never
			// fetched.
			doc.XmlResolver = null;
			doc.Load(fileName);

			// Only direct children of the first node are read. Unknown elements are ignored, a
			// repeated element keeps its last value, and a missing signature leaves hashKey null.
			XmlNode root = doc.FirstChild;
			for(int i=0;i<root.ChildNodes.Count;i++){
				XmlNode c = root.ChildNodes[i];
				if(c.Name == "name"){
					name = c.InnerText;
				}
				if(c.Name == "component"){
					this.component = c.InnerText;
				}
				if(c.Name == "signature"){
					hashKey = System.Convert.FromBase64String(c.InnerText);
				}			
			}

			this.type = type;
		}

		/// <summary>
		/// The key comes from the licensed type's assembly on first use and is reused for later
		/// calls.
		/// </summary>
		private System.Security.Cryptography.RSACryptoServiceProvider CSP
		{
			get {
				if(RSA == null){
					RSA = KeyLoader.LoadLocalKey(type.Assembly);
				}
				return RSA;
			}
		}

		/// <summary>
		/// Gets if license is valid.
		/// </summary>
		public bool IsValid()
		{
			// A license made without a file has a null name, so it fails here without loading the
			// key.
			if(name == null){
				return false;
			}

			// The signed data is name then component as UTF-16 little-endian bytes; a null
			// component adds nothing to the string.
			UnicodeEncoding convertor = new UnicodeEncoding();
			byte[] byteData = convertor.GetBytes(name + component);

			// Any failure, including a null signature or a key that cannot be loaded, counts as
			// invalid rather than throwing.
			try{
				return CSP.VerifyData(byteData, typeof(System.Security.Cryptography.MD5), hashKey);
			}
			catch{
				return false;
			}
		}

		/// <summary>
		/// Checks if license is valid. Remembers result of that check.
		/// </summary>
		public bool IsValidL()
		{
			// -1 means not yet checked. The first result is kept and never recomputed, even if the
			// file changes.
			if(validStateL == -1){
				validStateL = IsValid() ? 1 : 0;
			}

			if(validStateL != 1){
				return false;
			}

			return true;
		}

		/// <summary>
		/// Key and IV come from the public modulus: bytes 0-15 form the 128-bit key and bytes 16-23
		/// the 64-bit IV, so the modulus must be at least 24 bytes.
		/// </summary>
		private ICryptoTransform CreateDecryptor(RSAParameters rsa)
		{
			TripleDES tdesProvider;
			byte[] configKey,configIV;

			tdesProvider = TripleDES.Create();
			tdesProvider.KeySize = 128;
		    tdesProvider.BlockSize = 64;
			
			configKey = new byte[tdesProvider.KeySize / 8]; 
			configIV  = new byte[tdesProvider.BlockSize / 8];

			Array.Copy(rsa.Modulus,0,configKey,0,configKey.Length);
			Array.Copy(rsa.Modulus,configKey.Length,configIV,0,configIV.Length);

			return tdesProvider.CreateDecryptor(configKey,configIV);
		}

		/// <summary>
		/// Decrypts string.
		/// </summary>
		/// <param name="encryptedData">Encrypted data bytes</param>
		/// <returns>Returns decrypted string.</returns>
		public string DecryptString(byte[] encryptedData)
		{
			// Only public parameters are exported, so decryption needs no private key.
			RSAParameters RSA2 = CSP.ExportParameters(false);

			ICryptoTransform decrypto = CreateDecryptor(RSA2);

			MemoryStream ms = new MemoryStream(encryptedData);
			CryptoStream sw = new CryptoStream(ms,decrypto,CryptoStreamMode.Read);

			StreamReader reader = new StreamReader(sw);
			try{
				return reader.ReadToEnd();
			}
			finally{
				reader.Close();
				sw.Close();
				ms.Close();
			}
		}

		/// <summary>
		/// Crypto license for specific type.
		/// </summary>
		/// <param name="type">Type which license to create.</param>
		/// <returns>Returns license for <b>type</b>.</returns>
		public static CryptoLicense CreateFromType(Type type)
		{
			// A class attribute wins over the assembly one. With neither, the path line below
			// throws, which Validate reports as a load failure.
			CryptoLicenseAttribute licenseAttribute =
				(CryptoLicenseAttribute)Attribute.GetCustomAttribute(type,typeof(CryptoLicenseAttribute),true);
			
			// Look from assembly if class doesn't have license attribute
			if(licenseAttribute == null){
				licenseAttribute = 
					(CryptoLicenseAttribute)Attribute.GetCustomAttribute(type.Assembly,typeof(CryptoLicenseAttribute),true);
			}

			// Resolved against the application base directory, not the current directory.
			string licenseFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory,licenseAttribute.LicenseFileName);
			if(File.Exists(licenseFile) == false){
				// A missing file gives an empty license that IsValid rejects, not an exception.
				return new CryptoLicense(null,null,null,type);
			}
			return new CryptoLicense(licenseFile,type);
		}
	}

	/// <summary>
	/// Provides validated licenses for types. Loaded licenses are cached.
	/// </summary>
	public class CryptoLicenseProvider
	{
		/// <summary>
		/// Keyed by Type; each license stays for the process lifetime, valid or not.
		/// </summary>
		private static Hashtable licenses = new Hashtable();

		private static CryptoLicense LoadLicense(Type type)
		{
			CryptoLicense license = CryptoLicense.CreateFromType(type);

			licenses.Add(type,license);

			return license;
		}

		/// <summary>
		/// Validates license for specified type.
		/// </summary>
		/// <param name="type">Type which license to validate.</param>
		/// <exception cref="LicenseInvalidException">This exception is raised when license is invalid.</exception>
		/// <returns>Returns validated license.</returns>
		public static CryptoLicense Validate(Type type)
		{
			return Validate(type,true);
		}

		/// <summary>
		/// Validates license for specified type.
		/// </summary>
		/// <param name="type">Type which license to validate.</param>
		/// <param name="validate">Specifies if license must be valid.</param>
		/// <exception cref="LicenseInvalidException">This exception is raised when license is invalid and <b>validate</b> parameter is specified.</exception>
		/// <returns>Returns validated license.</returns>
		public static CryptoLicense Validate(Type type,bool validate)
		{
			// Unlocked reads rely on Hashtable allowing readers alongside one writer. The second
			// read under the lock stops two threads adding the same type, which would make Add
			// throw.
			CryptoLicense license = (CryptoLicense)licenses[type];
			if(license == null){
				lock(licenses){
					license = (CryptoLicense)licenses[type];
					if(license == null){
						try{
							// A failed load adds nothing, so the next call retries.
							license = LoadLicense(type);
						}
						catch(Exception x){
							// License failed to load, make it invalid.
							throw new LicenseInvalidException("Loading license failed: " + x.Message,x);
						}
					}
				}
			}
			
			// This checks the signature on every call instead of the cached IsValidL result. An
			// invalid license is still cached and is returned when validate is false.
			if(validate && license.IsValid() == false){
				throw new LicenseInvalidException("License is invalid.");
			}
			
			return license;
		}
	}
}
