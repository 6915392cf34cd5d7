/*
 * Represents one node of a parsed response: a byte value, child items, bracketed section items and
 * an optional partial range. ResponseParser builds these trees. Lookups then treat Items as
 * alternating name/value pairs, match names and sections through StringHelper.Matches, and decode
 * values to text with TextEncodings.Default. GetDecodedString adds a fallback that assembles a
 * value spread across several suffixed and numbered names.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;

namespace System.Security.Cryptography.Pkcs
{
    internal class ResponseItem {
  byte[]? _value;
  private readonly ItemList<ResponseItem> _items;
  /// <summary>
  /// Items parsed from brackets after an atom, e.g. TEXT in BODY[TEXT].
  /// </summary>
  private readonly ItemList<ResponseItem> _sections;
  /// <summary>
  /// Raw bytes found between angle brackets after a section; they are not parsed as a number.
  /// </summary>
  byte[]? _partial;

  public byte[]? Value{
    get {
      return _value;
    }
    internal set {
      _value = value;
    }
  }

  /// <summary>
  /// Null for lists, whose Value is never set, and for NIL atoms and literals.
  /// </summary>
  public string? Text{
    get {
      if (Value != null) {
        return _encoding.GetString (Value);
      }

      return null;
    }
  }

  public ItemList<ResponseItem> Items{
    get {
      return _items;
    }
  }

  public ItemList<ResponseItem> Sections{
    get {
      return _sections;
    }
  }

  public byte[]? Partial{
    get {
      return _partial;
    }
    set {
      _partial = value;
    }
  }

  /// <summary>
  /// Also true for an empty list "()", because only the child count is checked.
  /// </summary>
  public bool IsLeaf{
    get {
      return Items.Count == 0;
    }
  }

  private readonly System.Text.Encoding _encoding = TextEncodings.Default;

  internal ResponseItem () {
    this._items = new ItemList<ResponseItem> ();
    this._sections = new ItemList<ResponseItem> ();
  }

  public void Add (ResponseItem item) {
    Items.Add (item);
  }

  /// <summary>
  /// Searches the children for a two-element list whose first element matches name. For ((A 1) (B
  /// 2)) and name B it returns the item for 2, and null if no pair matches.
  /// </summary>
  public ResponseItem? FindPairValue (string name) {
    ResponseItem? pair = Items.Find (x => x.Items.Count == 2 && StringHelper.Matches (x.Items[0].Text, name));
    if (pair != null) {
      return pair.Items[1];
    }

    return null;
  }

  public string? GetString (string name) {
    return GetString (new ItemCriteria (name));
  }

  /// <summary>
  /// The plain entry wins; the multi-piece lookup runs only when name itself is absent.
  /// </summary>
  public string? GetDecodedString (string name) {
    string? value = GetString (name);
    if (value != null) {
      return value;
    }

    return GetContinuedString (name);
  }

  /// <summary>
  /// Builds a value from suffixed entries: first a single encoded entry, then a first piece under
  /// one of two names, then numbered pieces 1, 2, … until an index has neither an encoded nor a
  /// plain form.
  /// </summary>
  private string? GetContinuedString (string name) {
    // ParameterValueDecoder may replace this through ref, and the numbered pieces then decode with
    // that encoding.
    System.Text.Encoding encoding = TextEncodings.Fallback;

    string? entry = GetString (name + StringTable.Get (""));
    if (entry != null) {
      byte[] bdecoded = ParameterValueDecoder.Decode (entry, ref encoding);
      return encoding.GetString (bdecoded);
    }

    System.Text.StringBuilder transformed = new System.Text.StringBuilder ();
    System.IO.MemoryStream tstream = new System.IO.MemoryStream ();

    string? tpart = GetString (name + StringTable.Get (""));
    if (tpart == null) {
      tpart = GetString (name + StringTable.Get (""));
      if (tpart == null) {
        return null;
      }

      transformed.Append (tpart);
    } else {
      // The first encoded piece is written as bytes so later encoded pieces join it before any
      // decoding.
      byte[] decoded = ParameterValueDecoder.Decode (tpart, ref encoding);
      tstream.Write (decoded, 0, decoded.Length);
    }

    // Runs until the break; the flush above the break check ensures trailing encoded bytes are not
    // lost.
    for (int i = 1; true; i++) {
      string part = name + StringTable.Get ("") + i.ToString (System.Globalization.CultureInfo.InvariantCulture);

      tpart = GetString (part + StringTable.Get (""));

      if (tpart == null) {
        // Buffered bytes from consecutive encoded pieces are decoded in one go, so a multi-byte
        // character split across pieces stays intact, and the flush keeps their order before the
        // next plain piece.
        if (tstream.Length > 0) {
          transformed.Append (encoding.GetString (tstream.ToArray ()));
          tstream = new System.IO.MemoryStream ();
        }

        tpart = GetString (part);
        if (tpart == null) {
          break; // Done
        }

        transformed.Append (tpart);
      } else {
        // Numbered encoded pieces use PercentDecoder, not ParameterValueDecoder, so their charset
        // comes only from the first piece.
        byte[] decoded = PercentDecoder.Decode (tpart);
        tstream.Write (decoded, 0, decoded.Length);
      }
    }

    return transformed.ToString ();
  }

  public byte[]? GetBytes (string name) {
    return GetBytes (new ItemCriteria (name));
  }

  public ResponseItem GetItem (string name) {
    return GetItem (new ItemCriteria (name));
  }

  public string? GetString (ItemCriteria criteria) {
    return GetItem (criteria)?.Text;
  }

  public byte[]? GetBytes (ItemCriteria criteria) {
    return GetItem (criteria)?.Value;
  }

  /// <summary>
  /// Walks the even indexes as names and returns the following item. A trailing unpaired item is
  /// never a name, so for Items [A, 1, B] a search for B returns null.
  /// </summary>
  public ResponseItem GetItem (ItemCriteria criteria) {
    for (int i = 0; i < Items.Count - 1; i += 2) {
      ResponseItem c = Items[i];
      if (StringHelper.Matches (c.Text, criteria.Name) &&
          c.HasSection (criteria.Section)) {
        return Items[i + 1];
      }
    }

    return null;
  }

  /// <summary>
  /// An empty or null section matches only a name with no sections; otherwise any one of the name's
  /// sections has to match.
  /// </summary>
  private bool HasSection (string? section) {
    if (string.IsNullOrEmpty (section) && Sections.Count == 0) {
      return true;
    }

    foreach (ResponseItem t in Sections) {
      if (StringHelper.Matches (t.Text, section)) {
        return true;
      }
    }

    return false;
  }

  public string? GetStringAt (int index) {
    return Items[index]?.Text;
  }

  /// <summary>
  /// Requires exactly one top-level item, so input like "A B" throws with the data in the message.
  /// </summary>
  public static ResponseItem Parse (DataBuffer data) {
    System.Collections.Generic.List<ResponseItem> result = new ResponseParser (data).Parse ();

    if (result.Count != 1) {
      throw new System.Exception (StringTable.Get ("") + data);
    }

    return result[0];
  }

  /// <summary>
  /// Returns every top-level item of the line, possibly none.
  /// </summary>
  public static System.Collections.Generic.List<ResponseItem> ParseAll (DataBuffer data) {
    return new ResponseParser (data).Parse ();
  }

  public override string ToString () {
    return (Value?.ToString ()) +
           (Items.Count > 0
             ? string.Format (StringTable.Get ("Containers: ({0})"), Items.Count)
             : StringTable.Get (""));
  }
}
}
