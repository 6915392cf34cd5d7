/*
 * Declares the shared interfaces, enums and a tree-node callback delegate that other mail code
 * builds on; nothing here holds state or logic of its own.
 */
using System.Collections.Generic;

internal interface IMimeSniffHandler
{
	MimeSniffState State { get; }
	int LineNumber { get; }
	string Field { get; }
	string Line { get; }
	MimeSniffHandlerResult Mime { get; }
	MimeSniffHandlerHeaders Headers { get; }
	MimeSniffHandlerBody Body { get; }
	List<MimeSniffHandlerField> Fields { get; }
	MimeSniffHandlerPart CurrentPart { get; }
	MimeSniffHandlerContent Content { get; }
	List<MimeSniffHandlerBoundary> RelatedBoundaries { get; }
}

/// <summary>
/// Every member has an explicit value, from 0 to 9, so stored or transmitted ushort values keep
/// their meaning even if the members are reordered.
/// </summary>
enum SmtpAuthMechanisms : ushort
{
	None = 0,
	ExchangeAuthToken = 1,
	ExternalAuthorization = 2,
	GSSAPI = 3,
	IntraLmNeagotiate = 4,
	Plain = 5,
	CramMD5 = 6,
	DigestMD5 = 7,
	KerberosV4 = 8,
	Login = 9
}

/// <summary>
/// Numbering starts at 1, so default(Base64LineBreakBehavior), which is 0, matches neither named
/// member.
/// </summary>
enum Base64LineBreakBehavior : byte { Never = 1, Always = 2 };

enum MimeSniffState : int { None = 0, Headers = 1, Body = 2, Completed = 3 }

enum ImapLiteralFormat : int { Synchronizing = 0, NonSynchronizing = 1 }

enum Base64Operation : int { Encode = 0, Decode = 1, Unknown = 2, Invalid = 3 };

enum SmtpTransferEncoding : int { Unknown = 0, SevenBit = 1, EightBit = 2 }

internal interface ISecureTransport
{
	int Read(byte[] buffer);
}

internal interface ISmtpReplyVisitor
{
	void VisitText(SmtpTextReplyNode node);
	void VisitBreak(SmtpBreakReplyNode node);
	void VisitSpecial(SmtpSpecialReplyNode node);
	void VisitImage(SmtpImageReplyNode node);
}

/// <summary>
/// As with Base64LineBreakBehavior, the default value 0 is neither Fold nor NoFold.
/// </summary>
enum HeaderFoldingBehavior : byte { Fold = 1, NoFold = 2 }

internal delegate void TreeNodeHandler<T>(TreeNode<T> node);

internal interface IInfoLog
{
	void Info(string message);
}
