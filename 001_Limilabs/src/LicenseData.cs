/*
 * Holds the fields of a license and converts them to and from an XmlDocument. Parse requires every
 * element except Expires and throws an error naming any missing path. ParseExpires turns optional
 * yyyy-MM-dd text into a date, and ToXml writes the same elements back, in the same order, under a
 * new License root.
 */
using System;
using System.Globalization;
using System.Xml;

[___0__(570)]
internal class LicenseData
{
  	public Guid Id;

  	public DateTime? Expires;

  	public string Product;

  	public string Customer;

  	public string Email;

  	public string Signature;

  	public bool IsProduct(string product)
	{
		return this.Product == product;
	}

  	public bool IsValidOn(DateTime date)
	{
		// A license without Expires is never valid here. Expires parses to midnight, so a date
		// later on the expiry day compares greater and fails.
		return this.Expires != null && date <= this.Expires;
	}

  	public static LicenseData Parse(XmlDocument document)
	{
		if (document.SelectSingleNode("License/") == null)
		{
			throw new Exception("License/");
		}
		// Besides missing elements, malformed Guid or expiry text throws FormatException from the
		// Guid constructor or from ParseExact.
		return new LicenseData
		{
			Id = new Guid(LicenseData.ReadRequired(document, "License/Guid/")),
			Product = LicenseData.ReadRequired(document, "License/Product/"),
			Expires = LicenseData.ParseExpires(document),
			Customer = LicenseData.ReadRequired(document, "License/Customer/"),
			Email = LicenseData.ReadRequired(document, "License/Email/"),
			Signature = LicenseData.ReadRequired(document, "License/Signature/")
		};
	}

  	private static DateTime? ParseExpires(XmlDocument document)
	{
        string text = LicenseData.ReadOptional(document, "License/Expires/");
		// Only an absent element means no expiry; an empty one gives "" and ParseExact throws.
		if (text == null)
		{
			return null;
		}
		return new DateTime?(DateTime.ParseExact(text, "yyyy-MM-dd", CultureInfo.InvariantCulture));
	}

  	public XmlDocument ToXml()
	{
        XmlDocument ownerDocument = new XmlDocument();
        XmlElement xmlElement = ownerDocument.CreateElement("License");
		ownerDocument.AppendChild(xmlElement);
		LicenseData.AddElement(xmlElement, "License/Guid/", this.Id.ToString());
		LicenseData.AddElement(xmlElement, "License/Product/", this.Product);
		// Expires must be set here; Value throws InvalidOperationException when it is null.
		LicenseData.AddElement(xmlElement, "License/Expires/", this.Expires.Value.ToString("yyyy-MM-dd"));
		LicenseData.AddElement(xmlElement, "License/Customer/", this.Customer);
		LicenseData.AddElement(xmlElement, "License/Email/", this.Email);
		LicenseData.AddElement(xmlElement, "License/Signature/", this.Signature);
		return ownerDocument;
	}

  	private static string ReadOptional(XmlDocument document, string xpath)
	{
        XmlNode xmlNode = document.SelectSingleNode(xpath);
		if (xmlNode == null)
		{
			return null;
		}
		return xmlNode.InnerText;
	}

  	private static string ReadRequired(XmlDocument document, string xpath)
	{
        XmlNode xmlNode = document.SelectSingleNode(xpath);
		if (xmlNode == null)
		{
			throw new Exception("Missing: " + xpath);
		}
		return xmlNode.InnerText;
	}

  	private static void AddElement(XmlNode parent, string name, string value)
	{
        // The element is created through the parent's OwnerDocument so that AppendChild accepts it
        // as a node of the same document.
        XmlElement xmlElement = parent.OwnerDocument.CreateElement(name);
		xmlElement.InnerText = value;
		parent.AppendChild(xmlElement);
	}
}
