/*
 * Parses response bytes into ResponseItem trees by walking a ByteReader one byte at a time.
 * ReadItem dispatches on the current byte to quoted strings, brace-counted literals, parenthesized
 * lists or atoms, and an atom may carry a bracketed section and an angle-bracket partial. Every
 * reader shares the one reader position and leaves Current on the byte after what it consumed.
 * Top-level parsing stops at the first line break outside a literal, while lists and sections skip
 * line breaks. The NIL token becomes a null Value for atoms and literals but not for quoted
 * strings.
 */
using System;
using System.IO;
using System.Text;
using System.Linq;
using System.Collections.Generic;

namespace System.Security.Cryptography.Pkcs
{
    internal class ResponseParser {
  private readonly ByteReader _reader;

  /// <summary>
  /// When true, '[' is an ordinary atom byte, so no sections or partial are parsed.
  /// </summary>
  public bool TreatBracketsAsText{
    get;
    set;
  }

  public ResponseParser (DataBuffer data)
    : this (new ByteReader (data)) { }

  /// <summary>
  /// Advances once so Current is the first byte before ReadItem inspects it.
  /// </summary>
  private ResponseParser (ByteReader reader) {
    _reader = reader;
    _reader.MoveNext ();
  }

  /// <summary>
  /// Collects items until ReadItem returns null; for "A (B C)\r\nD" that gives A and the list (B
  /// C), and D is never read.
  /// </summary>
  public List<ResponseItem> Parse () {
    List<ResponseItem> containers = new List<ResponseItem> ();
    while (true) {
      ResponseItem? container = this.ReadItem ();
      if (container != null) {
        containers.Add (container);

        continue;
      }

      break;
    }

    return containers;
  }

  private void SkipSpaces () {
    while (!_reader.IsAtEnd () && IsSpace ()) {
      _reader.MoveNext ();
    }
  }

  private void SkipSpacesAndNewLines () {
    while (!_reader.IsAtEnd () && (IsSpace () || IsNewLine ())) {
      _reader.MoveNext ();
    }
  }

  private void SkipNewLines () {
    while (!_reader.IsAtEnd () && IsNewLine ()) {
      _reader.MoveNext ();
    }
  }

  /// <summary>
  /// Returns null at end of data or at a line break, consuming the break.
  /// </summary>
  private ResponseItem? ReadItem () {
    SkipSpaces ();

    if (_reader.IsAtEnd () || IsNewLine ()) {
      SkipNewLines ();
      return null;
    }

    if (IsQuote ()) {
      return ReadQuoted ();
    }

    if (IsOpenBrace ()) {
      return ReadLiteral (false, false);
    }

    if (IsOpenParen ()) {
      return ReadList ();
    }

    return ReadAtom (false, false);
  }

  /// <summary>
  /// Steps past '(' and reads children until ')' is consumed; unterminated input returns the
  /// children read so far.
  /// </summary>
  private ResponseItem ReadList () {
    ResponseItem container = new ResponseItem ();
    if (_reader.MoveNext ()) {
      while (true) {
        SkipSpacesAndNewLines ();
        if (_reader.IsAtEnd ()) {
          break;
        }

        if (IsQuote ()) {
          container.Add (ReadQuoted ());
        } else if (IsOpenBrace ()) {
          container.Add (ReadLiteral (true, false));
        } else if (IsOpenParen ()) {
          container.Add (ReadList ());
        } else if (IsCloseParen ()) {
          _reader.MoveNext ();
          break;
        } else {
          container.Add (ReadAtom (true, false));
        }
      }
    }

    return container;
  }

  /// <summary>
  /// For "{5}\r\nhello" the value is "hello": the digits between the braces give a byte count that
  /// is read after the line break. Without a valid count and line break, the raw text from '{'
  /// onward becomes the value instead.
  /// </summary>
  private ResponseItem ReadLiteral (bool inList, bool inSection) {
    System.IO.MemoryStream vcontainer = new System.IO.MemoryStream ();
    vcontainer.WriteByte (_reader.Current);
    StringBuilder sb = new StringBuilder ();
    if (_reader.MoveNext ()) {
      do {
        if (IsCloseBrace ()) {
          vcontainer.WriteByte (_reader.Current);
          break;
        }

        sb.Append ((char)_reader.Current);
        vcontainer.WriteByte (_reader.Current);
      } while (_reader.MoveNext ());
    }

    if (_reader.MoveNext ()) {
      DataBuffer lineEnd = _reader.Read (2);
      vcontainer.Write (lineEnd.ToArray (), 0, lineEnd.Length);
      // The count may have surrounding whitespace and is parsed with the invariant culture.
      if (lineEnd.SameAs (KnownBuffers.NewLine) && int.TryParse (sb.ToString (), System.Globalization.NumberStyles.AllowLeadingWhite | System.Globalization.NumberStyles.AllowTrailingWhite, System.Globalization.CultureInfo.InvariantCulture, out int ssize)) {
        System.IO.MemoryStream mstream = new System.IO.MemoryStream ();
        byte[] ss__ = _reader.Read (ssize).ToArray ();
        mstream.Write (ss__, 0, ss__.Length);
        // Any non-delimiter bytes right after the counted data are appended to the same value.
        this.ReadRest (mstream, inList, inSection);
        ResponseItem container = new ResponseItem ();
        byte[] container_b = mstream.ToArray ();
        container.Value = NilToNull (container_b);
        return container;
      }
    }

    // Fallback: the brace text and any bytes already read after it are kept as an ordinary token.
    ReadRest (vcontainer, inList, inSection);
    ResponseItem container2 = new ResponseItem ();
    byte[] container_b2 = vcontainer.ToArray ();
    container2.Value = NilToNull (container_b2);
    return container2;
  }

  /// <summary>
  /// Appends bytes until a delimiter; ')' ends it only inside a list and ']' only inside a section.
  /// </summary>
  private void ReadRest (System.IO.MemoryStream vcontainer, bool inList, bool inSection) {
    if (!_reader.IsAtEnd ()) {
      do {
        if (IsSpace () || IsOpenParen () || inList && IsCloseParen () || inSection && IsCloseBracket () || IsQuote () || IsOpenBrace () || IsNewLine ()) {
          break;
        }

        vcontainer.WriteByte (_reader.Current);
      } while (_reader.MoveNext ());
    }
  }

  /// <summary>
  /// Reads bytes up to a delimiter. For "BODY[TEXT]&lt;0&gt;" the value is "BODY", Sections holds
  /// TEXT and Partial holds "0".
  /// </summary>
  private ResponseItem ReadAtom (bool inList, bool inSection) {
    ResponseItem container = new ResponseItem ();
    System.IO.MemoryStream vcontainer = new System.IO.MemoryStream ();
    do {
      // The section and partial end the atom even if more bytes follow.
      if (IsOpenBracket () && !TreatBracketsAsText) {
        ReadSection (container);

        if (IsLessThan ()) {
          container.Partial = ReadPartial ();
        }

        break;
      }

      if (IsSpace () || IsOpenParen () || inList && IsCloseParen () || inSection && IsCloseBracket () || IsQuote () || IsOpenBrace () || IsNewLine ()) {
        break;
      }

      vcontainer.WriteByte (_reader.Current);
    } while (_reader.MoveNext ());

    // An empty atom keeps an empty array, so only NIL maps to null.
    container.Value = NilToNull (vcontainer.ToArray ());

    return container;
  }

  /// <summary>
  /// Steps past '[' and reads section items until ']' is consumed or data runs out.
  /// </summary>
  private void ReadSection (ResponseItem item) {
    if (_reader.MoveNext ()) {
      while (true) {
        SkipSpacesAndNewLines ();
        if (_reader.IsAtEnd ()) {
          break;
        }

        if (IsQuote ()) {
          item.Sections.Add (ReadQuoted ());
        } else if (IsOpenBrace ()) {
          item.Sections.Add (ReadLiteral (false, true));
        } else if (IsOpenParen ()) {
          item.Sections.Add (ReadList ());
        } else if (IsCloseBracket ()) {
          _reader.MoveNext ();
          break;
        } else {
          item.Sections.Add (ReadAtom (false, true));
        }
      }
    }
  }

  /// <summary>
  /// Skips '&lt;', collects bytes up to '&gt;', then steps past '&gt;'.
  /// </summary>
  private byte[] ReadPartial () {
    _reader.MoveNext ();
    System.IO.MemoryStream mstream = new System.IO.MemoryStream ();
    do {
      if (IsGreaterThan ()) {
        break;
      }

      mstream.WriteByte (_reader.Current);
    } while (_reader.MoveNext ());

    _reader.MoveNext ();
    return mstream.ToArray ();
  }

  /// <summary>
  /// A backslash is dropped and the byte after it is kept even if it is a quote, so \" yields ".
  /// The closing quote is consumed.
  /// </summary>
  private ResponseItem ReadQuoted () { // String block
    System.IO.MemoryStream container = new System.IO.MemoryStream ();
    if (_reader.MoveNext ()) {
      int skip = 0;
      do {
        if (skip > 0) {
          skip--;
        } else if (IsQuote ()) {
          break;
        } else if (IsBackslash ()) {
          skip = 1;

          // In a do-while, continue jumps to the MoveNext condition, which skips writing the
          // backslash.
          continue;
        }

        container.WriteByte (_reader.Current);
      } while (_reader.MoveNext ());
    }

    _reader.MoveNext ();
    return new ResponseItem () { Value = container.ToArray () };
  }

  private bool IsNewLine () {
    return IsCurrent ('\r') || IsCurrent ('\n');
  }

  private bool IsQuote () {
    return IsCurrent ('"');
  }

  private bool IsOpenParen () {
    return IsCurrent ('(');
  }

  private bool IsCloseParen () {
    return IsCurrent (')');
  }

  private bool IsOpenBracket () {
    return IsCurrent ('[');
  }

  private bool IsCloseBracket () {
    return IsCurrent (']');
  }

  private bool IsLessThan () {
    return IsCurrent ('<');
  }

  private bool IsGreaterThan () {
    return IsCurrent ('>');
  }

  private bool IsOpenBrace () {
    return IsCurrent ('{');
  }

  private bool IsCloseBrace () {
    return IsCurrent ('}');
  }

  private bool IsSpace () {
    return IsCurrent (' ');
  }

  private bool IsBackslash () {
    return IsCurrent ('\\');
  }

  /// <summary>
  /// False at end of data, so every Is* check is safe there.
  /// </summary>
  public bool IsCurrent (char ch) {
    return !_reader.IsAtEnd () && _reader.Current == ch;
  }

  private static readonly byte[] Nil = new byte[] { 78, 73, 76 }; // NIL

  /// <summary>
  /// A value equal to Nil becomes null, which lets callers tell an absent value from an empty one.
  /// </summary>
  private static byte[]? NilToNull (byte[] bytes) {
    if (!ByteArrays.AreEqual (bytes, Nil)) {
      return bytes;
    }

    return null;
  }
}
}
