using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;
using Limilabs.Mail;

internal class BundleLoader : ILicenseLoader
{
    private static readonly ILicenseLoader _source;
    private static string _assemblyTitle;
    private static string _licenseFileName;
    private static DateTime _compileDate;
    private readonly ILicenseProvider provider;
    private readonly ILicenseValidator validator;
    private static LicenseStatus licenseStatus;

    public static ILicenseLoader Instance {
        get {
            return _source;
        }
    }

    static BundleLoader() {
        LoadConstants();
        _source = new BundleLoader(
			new LoaderGroup(new ILicenseProvider[] {
				new FileLoader(_licenseFileName, null),
				new FileLoader(_licenseFileName, ""),
				new AppDataLoader(_licenseFileName)
			}),
			new AssemblyLicenseValidator()
		);
    }

    private static void LoadConstants() {
        _assemblyTitle = AssemblyAttributes.Get<AssemblyTitleAttribute>().Title;
        _licenseFileName = AssemblyAttributes.Get<LicenseFileNameAttribute>().Value;
        _compileDate = AssemblyAttributes.Get<BuildDateAttribute>().Date;
    }

    private readonly object lockObj = new object();

    internal BundleLoader(ILicenseProvider provider, ILicenseValidator validator) {
        this.provider = provider;
        this.validator = validator;
    }

    public string GetLicensePath() {
        return SearchForFileLoader(provider).GetPath();
    }

    private static FileLoader SearchForFileLoader(ILicenseProvider licenseProvider) {
        if (licenseProvider is FileLoader fileLoader) {
            return fileLoader;
        }
        var loaders = licenseProvider as LoaderGroup;
        if (loaders == null) {
            throw new Exception("Could not obtain license path.");
        }
        return (FileLoader)loaders.loaders.Find(x => x is FileLoader);
    }

    public bool IsOldTrial() {
        if (GetLicenseStatus() == LicenseStatus.Ok) { return false; }
        return DateTime.Now - _compileDate > TimeSpan.FromDays(365*1);
    }

    public LicenseStatus Load() {
        return licenseStatus = DoLoad();
    }

    public LicenseStatus GetLicenseStatus() {
		EnsureInitialized();
        return licenseStatus;
    }

	private void EnsureInitialized() {
		if (licenseStatus != LicenseStatus.Uninitialized) {
			return;
		}
		lock (lockObj) {
			if (licenseStatus != LicenseStatus.Uninitialized) {
				return;
			}
			licenseStatus = DoLoad();
		}
	}

    internal LicenseStatus DoLoad() {
        try {
			if (!IsLicensePresent()) {
				return LicenseStatus.UnknownLicense;
			}
			LicenseFile licenseFile;
			if (!LoadLicenseFile(LoadLicenseFile(), out licenseFile)) {
				return LicenseStatus.FileError;
			}
            LicenseKey publicKey = GetPublicKey();
			if (!CheckXmlSignature(publicKey, licenseFile)) {
				return LicenseStatus.SignatureError;
			}
			License license;
			if (!TryParseXml(licenseFile, out license)) {
				return LicenseStatus.ParseError;
			}
            if (!CheckLicensePublisher(license)) {
				return LicenseStatus.PublisherError;
			}
            if (!CheckLicenseExpirationDate(license)) {
				return LicenseStatus.TimeError;
			}
            if (!CheckLicenseMachine(license)) {
				return LicenseStatus.MachineError;
			}
        } 
		catch (Exception e){
			Log.Write("Error while vertifying license. | " + e.ToString());
			return LicenseStatus.Error;
		}
		Log.Write("");
		return LicenseStatus.Ok;
    }

	private bool IsLicensePresent() {
		Log.Write("");
		return provider.IsLicensePresent();
	}

	private string LoadLicenseFile() {
		Log.Write("");
		return provider.Load();
	}

    private static bool LoadLicenseFile(string content, out LicenseFile license) {
		Log.Write("");
        try {
			license = LicenseFile.Parse(content);
        }
        catch (Exception) {
            license = null;
            return false;
        }
		return true;
    }

    private LicenseKey GetPublicKey() {
		Log.Write("");
        return validator.GetPublicKey();
    }

    private static bool CheckXmlSignature(LicenseKey publicKey, LicenseFile license) {
		Log.Write("");
		bool isOk = CheckSignature(publicKey.Key, license.Content);
		Log.Write($"Public key: {isOk}");
		return isOk;
    }

    private static bool TryParseXml(LicenseFile license, out License xmlLicense) {
		Log.Write("");
        try {
			xmlLicense = License.FromXML(license.Content);
        }
        catch (Exception) {
            xmlLicense = null;
            return false;
        }
        return true;
    }

    private bool CheckLicensePublisher(License license) {
		Log.Write("Actual publisher: " + license.Publisher + ".");
		return license.CheckProduct(_assemblyTitle);
    }

    private bool CheckLicenseExpirationDate(License license) {
		Log.Write("");
		return license.CheckDate(_compileDate);
    }

	internal bool CheckLicenseMachine(License license) {
		Log.Write("");
        var machineIds = new MachineIdProvider("").GetAllId()
            .ConvertAll(x => new Guid(x));

        return !machineIds.Contains(license.MachineID);
    }
	
    internal static bool CheckSignature(AsymmetricAlgorithm publicKey, XmlDocument xmlDocument) {
        var namespaces = new XmlNamespaceManager(xmlDocument.NameTable);
        namespaces.AddNamespace("dsig", SignedXml.XmlDsigNamespaceUrl);

        var signedXml = new SignedXml(xmlDocument);
        var xmlDigitalSignature = (XmlElement)xmlDocument.SelectSingleNode("//dsig:Signature", namespaces);
        if (xmlDigitalSignature == null) {
            throw new Exception("Element dsig:Signature not found");
        }

        signedXml.LoadXml(xmlDigitalSignature);
        bool publicKeyCheck = signedXml.CheckSignature(publicKey);
        using (var provider = GetRSAProvider()) {
            bool privateKeyCheck = signedXml.CheckSignature(provider);
            Log.Write($"PublicKey check: {publicKeyCheck}, privateKeyCheck: {privateKeyCheck}");
            return (publicKeyCheck && !privateKeyCheck);
        }
    }

    internal static bool CheckSignatureByDigest(AsymmetricAlgorithm publicKey, XmlDocument xmlDocument) {
        var namespaces = new XmlNamespaceManager(xmlDocument.NameTable);
        namespaces.AddNamespace("dsig", SignedXml.XmlDsigNamespaceUrl);

        var xmlDigitalSignature = (XmlElement)xmlDocument.SelectSingleNode("//dsig:Signature", namespaces);
        if (xmlDigitalSignature == null) {
            throw new Exception("Element dsig:Signature not found");
        }

        string digestValueText = xmlDocument.SelectSingleNode("//dsig:DigestValue", namespaces).InnerText.Trim();
        string signatureValueText = xmlDocument.SelectSingleNode("//dsig:SignatureValue", namespaces).InnerText.Trim();

        string digestMethod = xmlDocument.SelectSingleNode("//dsig:DigestMethod", namespaces).Attributes["Algorithm"].Value.Trim();

        XmlNode licenseNode = xmlDocument.SelectSingleNode("//License", namespaces);
        var samples = new XmlDocument();
        samples.LoadXml(licenseNode.OuterXml);

        XmlNode digitalSignatureNode = samples.SelectSingleNode("//dsig:Signature", namespaces);
        digitalSignatureNode.ParentNode.RemoveChild(digitalSignatureNode);
        string sampleXmlString = GetStringOutput(samples);
        Log.Write($"Sample xml raw: {sampleXmlString}");

        XmlNode infoNode = xmlDocument.SelectSingleNode("//dsig:SignedInfo", namespaces);
        var infoNodes = new XmlDocument();
        infoNodes.LoadXml(infoNode.OuterXml);
        string infoXmlString = GetStringOutput(infoNodes);
        Log.Write($"Info node raw: {infoXmlString}");

        HashAlgorithm hashAlgorithm;
        string hashAlgorithmName;
        if (digestMethod == SignedXml.XmlDsigSHA256Url) {
            hashAlgorithm = SHA256.Create();
            hashAlgorithmName = "SHA256";
        }
        else if (digestMethod == SignedXml.XmlDsigSHA1Url) {
            hashAlgorithm = SHA1.Create();
            hashAlgorithmName = "SHA1";
        }
        else {
            throw new Exception("Unknown digest method: " + digestMethod);
        }

        string sampleXmlHash = new StringUtils().FromByteArray(hashAlgorithm.ComputeHash(Encodings.Default.GetBytes(sampleXmlString)));
        string digestValueCorrect = new StringUtils().FromByteArray(Convert.FromBase64String(digestValueText));
        Log.Write($"Digest value: {digestValueCorrect} should be equal to Sample Xml Hash: {sampleXmlHash}");
        if (digestValueCorrect != sampleXmlHash) {
            return false;
        }

        var signatureValueBytes = Convert.FromBase64String(signatureValueText);
        var infoBytes = Encodings.Default.GetBytes(infoXmlString);
        var infoHash = hashAlgorithm.ComputeHash(infoBytes);

        bool publicKeyCheck = ((RSACryptoServiceProvider)publicKey).VerifyHash(infoHash, hashAlgorithmName, signatureValueBytes);
        using (var provider = GetRSAProvider()) {
            bool privateKeyCheck = provider.VerifyHash(infoHash, hashAlgorithmName, signatureValueBytes);
            Log.Write($"PublicKey check: {publicKeyCheck}, privateKeyCheck: {privateKeyCheck}");
            return (publicKeyCheck && !privateKeyCheck);
        }
    }

	private static string GetStringOutput(XmlDocument doc) {
		var transform = new XmlDsigC14NTransform();
		transform.LoadInput(doc);
		using (var reader = new StreamReader((Stream)transform.GetOutput(typeof(Stream)), Encoding.UTF8)) {
			return reader.ReadToEnd();
		}
	}

    private static RSACryptoServiceProvider GetRSAProvider() {
        string[] data = new string[] {
            "<rsa-key-blob-1>",
            "<rsa-key-blob-2>",
            "<rsa-key-blob-3>",
            "<rsa-key-blob-4>",
            "<rsa-key-blob-5>"
        };
        var provider = new RSACryptoServiceProvider {
            PersistKeyInCsp = false
        };
        provider.ImportCspBlob(Convert.FromBase64String(data[new Random().Next(0, data.Length - 1)]));
        return provider;
    }
}
