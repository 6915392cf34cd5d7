using System;
using System.Collections.Generic;
using System.Text;

namespace Mail
{
/// <summary>
/// An ASN.1 object identifier: its dotted value and its BER content octets.
/// </summary>
internal class ObjectIdentifier {
	/// <summary>
	/// id-aa-encrypKeyPref (RFC 5751 2.5.3): the certificate replies should be encrypted for.
	/// </summary>
	public static readonly ObjectIdentifier EncryptionKeyPreference = new ObjectIdentifier("1.2.840.113549.1.9.16.2.11");

	/// <summary>
	/// Microsoft's attribute of the same meaning, which Outlook reads.
	/// </summary>
	public static readonly ObjectIdentifier MicrosoftEncryptionKeyPreference = new ObjectIdentifier("1.3.6.1.4.1.311.16.4");

	private readonly byte[] rawData;

	public ObjectIdentifier(byte[] data) {
		rawData = data;
	}

	public ObjectIdentifier(string value) {
		var arcs = Array.ConvertAll(value.Split('.'), ulong.Parse);
		var data = new List<byte>();
		for (var i = 1; i < arcs.Length; i++) {
			var arc = i == 1 ? arcs[0] * 40 + arcs[1] : arcs[i];
			var start = data.Count;
			do {
				data.Insert(start, (byte)((arc & 0x7f) | (data.Count > start ? 0x80u : 0u)));
				arc >>= 7;
			} while (arc != 0);
		}
		rawData = data.ToArray();
	}

	public byte[] RawData {
		get { return rawData; }
	}

	public string Value {
		get {
			var value = new StringBuilder();
			ulong arc = 0;
			foreach (var octet in rawData) {
				arc = (arc << 7) | (uint)(octet & 0x7f);
				if ((octet & 0x80) != 0) {
					continue;
				}
				if (value.Length == 0) {
					var first = Math.Min(arc / 40, 2);
					value.Append(first).Append('.').Append(arc - first * 40);
				}
				else {
					value.Append('.').Append(arc);
				}
				arc = 0;
			}
			return value.ToString();
		}
	}
}
}
