/*
 * Declares a callback contract that builds a document one piece at a time, with separate calls for
 * text, special characters, breaks and images. It also declares the break, picture-format,
 * special-character and alignment values those calls carry. Each call is handed a DocumentContext.
 */
using System.Text;

internal interface IDocumentBuilder
{
    void BeginDocument(DocumentContext context);
    void InsertText(DocumentContext context, string text);
    void InsertSpecialChar(DocumentContext context, SpecialCharacter character);
    void InsertBreak(DocumentContext context, TextBreakKind kind);
    /// <summary>
    /// An image comes with its own width and height, a desired size and X and Y scales; its data
    /// arrives as a string, not as bytes.
    /// </summary>
    void InsertImage(DocumentContext context, PictureFormat format, int width, int height, int desiredWidth, int desiredHeight, int scaleX, int scaleY, string data);
    void EndDocument(DocumentContext context);
}

internal enum TextBreakKind
{
    Line = 0,
    Paragraph = 1,
    Page = 2,
    Section = 3,
}

internal enum PictureFormat
{
    Unknown = 0,
    Emf = 1,
    Png = 2,
    Jpeg = 3,
    Wmf = 4,
}

internal enum SpecialCharacter
{
    Tab = 0,
    NonBreakingSpace = 1,
    EmDash = 2,
    EnDash = 3,
    LeftSingleQuote = 4,
    RightSingleQuote = 5,
    LeftDoubleQuote = 6,
    RightDoubleQuote = 7,
    Bullet = 8,
    EmSpace = 9,
    EnSpace = 10,
    QuarterEmSpace = 11,
    OptionalHyphen = 12,
    NonBreakingHyphen = 13,
    ZeroWidthJoiner = 14,
    ZeroWidthNonJoiner = 15,
}

internal enum TextAlignment
{
    Left = 0,
    Center = 1,
    Right = 2,
    Justify = 3,
}
