/*
 * Lists three encoding choices for mail headers, marked serializable.
 */
using System;

namespace Limilabs.Mail.Headers.Constants
{
	[Serializable]
	public enum HeaderEncoding
	{
		Base64,
		Bit7,
		QuotedPrintable
	}
}
