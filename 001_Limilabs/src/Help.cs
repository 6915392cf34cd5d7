/*
 * Parses JSON text into a tree of JSonVal nodes and writes object graphs back out as JSON text.
 * JSonLoader.Parse starts a recursive descent at index 0: ParseValue skips whitespace and
 * dispatches on the first character, and each Parse helper returns a ParseResult carrying the
 * built node and the index just past what it consumed, where the caller carries on. Numbers are
 * read as sign, integer digits, fraction digits and exponent, and JSonVal then records them in
 * every integer and float field their value fits. MyStringBuilder.Serialize walks a value by
 * runtime type into one StringBuilder, and malformed input raises JsonParseException with the
 * failing index.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Kind of a parsed node: every JSON number is Decimal, and a JSON null becomes Undefined through
/// JSonVal.CreateNull.
/// </summary>
public enum EnumJsonType {
  Dictionary,
  Array,
  String,
  Decimal,
  Boolean,
  Undefined
};

/// <summary>
/// Narrowest integer type a parsed integer fits, as chosen by SetInteger, which tests ranges from
/// widest to narrowest and keeps the last one that holds.
/// </summary>
public enum EnumJsonNumberType
{
    ULong, 
    Long, 
    UInt, 
    Int, 
    UShort, 
    Short, 
    Byte, 
    SByte
}

/// <summary>
/// Float when the value's magnitude is within float range, otherwise Double.
/// </summary>
public enum EnumJsonDecimal {
  Double, Float
}

/// <summary>
/// One JSON node, built only through the static From methods and CreateNull. Only the fields
/// matching Type are filled; the rest keep their default values.
/// </summary>
internal class JSonVal {
  private readonly EnumJsonType type;
  
  private readonly Dictionary <string, JSonVal> dictionaryValue;
  private readonly List<JSonVal> arrayValue;
  
  private readonly string stringValue;
  
  private readonly bool boolValue;
  /// <summary>
  /// Numeric fields below are filled together for a number, one per type whose range holds the
  /// value, so several may be set at once.
  /// </summary>
  private double doubleValue;
  
  private float floatValue;
  
  private ulong ulongValue;
  
  private long longValue;
  
  private uint uintValue;
  
  private int intValue;
  
  private ushort ushortValue;
  
  private short shortValue;
  
  private byte byteValue;
  
  private sbyte sbyteValue;
  private bool isNegative;
  
  private bool isFloatingPoint;
  
  private EnumJsonNumberType numberType;
  
  private EnumJsonDecimal decimalType;
  public EnumJsonType Type { get { return type; } }
  
  public Dictionary <string, JSonVal> DictionaryValue {get { return dictionaryValue; }} public List<JSonVal> ArrayValue {get { return arrayValue; }} public string StringValue {get { return stringValue; }} public bool BoolValue {get { return boolValue; }}
  
  public double DoubleValue {get { return doubleValue; } private set { doubleValue = value; }} public float FloatValue {get { return floatValue; } private set { floatValue = value; }} public ulong ULongValue {get { return ulongValue; } private set { ulongValue = value; }} public long LongValue {get { return longValue; } private set { longValue = value; }} public uint UIntValue {get { return uintValue; } private set { uintValue = value; }} public int IntValue {get { return intValue; } private set { intValue = value; }} public ushort UShortValue {get { return ushortValue; } private set { ushortValue = value; }} public short ShortValue {get { return shortValue; } private set { shortValue = value; }} public byte ByteValue {get { return byteValue; } private set { byteValue = value; }} public sbyte SByteValue {get { return sbyteValue; } private set { sbyteValue = value; }} public bool IsNegative {get { return isNegative; } private set { isNegative = value; }} public bool IsFloatingPoint {get { return isFloatingPoint; } private set { isFloatingPoint = value; }} public EnumJsonNumberType NumberType {get { return numberType; } private set { numberType = value; }} public EnumJsonDecimal DecimalType {get { return decimalType; } private set { decimalType = value; }}
  
  /// <summary>
  /// Yields 0 for strings, numbers, booleans and nulls rather than throwing.
  /// </summary>
  public int Count { get { if (Type == EnumJsonType.Array) return ArrayValue.Count; else if (Type == EnumJsonType.Dictionary) return DictionaryValue.Count; return 0; } } 
  
  /// <summary>
  /// For a node that is not a Dictionary, DictionaryValue is null, so this throws
  /// NullReferenceException; a missing key throws KeyNotFoundException.
  /// </summary>
  public JSonVal this[string key] { 
  get { return DictionaryValue[key]; }
  }
  
  public JSonVal this[int key] { 
  get { return ArrayValue[key]; }
  }
  
  /// <summary>
  /// The conversions return the stored field without checking Type, so converting the wrong kind of
  /// node yields the field's default, for example 0 for (int) on a string node.
  /// </summary>
  public static explicit operator string(JSonVal obj) { return obj.StringValue; }
  
  public static explicit operator bool(JSonVal obj) { return obj.BoolValue; }
  
  public static explicit operator double(JSonVal obj) { return obj.DoubleValue; }
  
  public static explicit operator float(JSonVal obj) { return obj.FloatValue; }
  
  public static explicit operator ulong(JSonVal obj) { return obj.ULongValue; }
  
  public static explicit operator long(JSonVal obj) { return obj.LongValue; }
  
  public static explicit operator uint(JSonVal obj) { return obj.UIntValue; }
  
  public static explicit operator int(JSonVal obj) { return obj.IntValue; }
  
  public static explicit operator ushort(JSonVal obj) { return obj.UShortValue; }
  
  public static explicit operator short(JSonVal obj) { return obj.ShortValue; }
  
  public static explicit operator byte(JSonVal obj) { return obj.ByteValue; }
  
  public static explicit operator sbyte(JSonVal obj) { return obj.SByteValue; }
  
  public static JSonVal FromString(string value) { return new JSonVal(value); }
  public static JSonVal FromBoolean(bool value) { return new JSonVal(value); }
  public static JSonVal CreateNull() { return new JSonVal(); }
  /// <summary>
  /// The number arrives in parts as ParseNumber read them: fractionPart holds the fraction digits
  /// as an integer and fractionDigits how many there were, so 3.05 arrives as integerPart 3,
  /// fractionPart 5, fractionDigits 2.
  /// </summary>
  public static JSonVal FromNumber(bool negative, bool floatingPoint, bool negativeExponent, ulong integerPart, ulong fractionPart, int fractionDigits, ulong exponent) { return new JSonVal(negative, floatingPoint, negativeExponent, integerPart, fractionPart, fractionDigits, exponent); }
  public static JSonVal FromArray(List<JSonVal> value) { return new JSonVal(value); }
  public static JSonVal FromDictionary(Dictionary <string, JSonVal> value) { return new JSonVal(value); }
  
  private JSonVal(string value) { this.type = EnumJsonType.String; this.stringValue = value; }
  
  private JSonVal(bool value) { this.type = EnumJsonType.Boolean; this.boolValue = value; }
  
  private JSonVal() { this.type = EnumJsonType.Undefined; }
  
  private JSonVal(bool negative, bool floatingPoint, bool negativeExponent, ulong integerPart, ulong fractionPart, int fractionDigits, ulong exponent) { 
    this.type = EnumJsonType.Decimal;
    // Floating point is chosen only when the text had a '.' or an exponent, so 5 and 5.0 produce
    // different kinds of number.
    if (!floatingPoint) SetInteger(negative, integerPart);
    else SetFloatingPoint(negative, negativeExponent, integerPart, fractionPart, fractionDigits, exponent);
  }
  
  private JSonVal(List<JSonVal> value) { this.type = EnumJsonType.Array; this.arrayValue = value; }
  
  private JSonVal(Dictionary <string, JSonVal> value) { this.type = EnumJsonType.Dictionary; this.dictionaryValue = value; }
  
  /// <summary>
  /// Each range test that passes overwrites NumberType, so the last passing test names the
  /// narrowest type. For 300: Long, UInt, Int, UShort and Short pass, 300 is above 255, so
  /// NumberType ends as Short with ByteValue and SByteValue left at 0.
  /// </summary>
  private void SetInteger(bool negative, ulong value) {
    this.IsNegative = negative;
    if (!this.IsNegative) {
      this.ULongValue = value;
      this.NumberType = EnumJsonNumberType.ULong;
      if (this.ULongValue <= 9223372036854775807UL) { this.LongValue = (long) this.ULongValue; this.NumberType = EnumJsonNumberType.Long; }
      if (this.ULongValue <= 4294967295UL) { this.UIntValue = (uint) this.ULongValue; this.NumberType = EnumJsonNumberType.UInt; }
      if (this.ULongValue <= 2147483647UL) { this.IntValue = (int) this.ULongValue; this.NumberType = EnumJsonNumberType.Int; }
      if (this.ULongValue <= 65535UL) { this.UShortValue = (ushort) this.ULongValue; this.NumberType = EnumJsonNumberType.UShort; }
      if (this.ULongValue <= 32767UL) { this.ShortValue = (short) this.ULongValue; this.NumberType = EnumJsonNumberType.Short; }
      if (this.ULongValue <= 255UL) { this.ByteValue = (byte) this.ULongValue; this.NumberType = EnumJsonNumberType.Byte; }
      if (this.ULongValue <= 127UL) { this.SByteValue = (sbyte) this.ULongValue; this.NumberType = EnumJsonNumberType.SByte; }
      this.DoubleValue = (double) this.ULongValue; this.DecimalType = EnumJsonDecimal.Double;
      if (this.DoubleValue <= 3.40282346638528859812e38) { this.FloatValue = (float) this.DoubleValue; this.DecimalType = EnumJsonDecimal.Float; }
    } else {
      // Negative values set only the signed fields; the unsigned fields stay 0. For -200, Int and
      // Short pass but -200 is below -128, so NumberType ends as Short.
      this.LongValue = -(long) value; this.NumberType = EnumJsonNumberType.Long;
      if (this.LongValue >= -2147483648) { this.IntValue = (int) this.LongValue; this.NumberType = EnumJsonNumberType.Int; }
      if (this.LongValue >= -32768) { this.ShortValue = (short) this.LongValue; this.NumberType = EnumJsonNumberType.Short; }
      if (this.LongValue >= -128) { this.SByteValue = (sbyte) this.LongValue; this.NumberType = EnumJsonNumberType.SByte; }
      this.DoubleValue = (double) this.LongValue; this.DecimalType = EnumJsonDecimal.Double;
      if (this.DoubleValue >= -3.40282346638528859812e38) { this.FloatValue = (float) this.DoubleValue; this.DecimalType = EnumJsonDecimal.Float; }
    }
  }
  
  private void SetFloatingPoint(bool negative, bool negativeExponent, ulong integerPart, ulong fractionPart, int fractionDigits, ulong exponent)
  {
    // For 1.25e2: integerPart 1, fractionPart 25, fractionDigits 2, exponent 2 gives (1 + 25/100)
    // * 10^2 = 125.
    this.DoubleValue = (negative ? -1 : 1) * (integerPart + fractionPart / Math.Pow(10, fractionDigits)) * Math.Pow(10, (negativeExponent ? -1 : 1) * (long)exponent);
    this.DecimalType = EnumJsonDecimal.Double; this.IsFloatingPoint = true;
    // IsNegative follows the computed double, so text such as -0.0 evaluates to 0 and leaves
    // IsNegative false.
    if (this.DoubleValue < 0) { this.IsNegative = true;
    if (this.DoubleValue >= -3.40282346638528859812e38) { this.FloatValue = (float) this.DoubleValue; this.DecimalType = EnumJsonDecimal.Float; }
    } else if (this.DoubleValue <= 3.40282346638528859812e38) { this.FloatValue = (float) this.DoubleValue; this.DecimalType = EnumJsonDecimal.Float; }
  }
  
  /// <summary>
  /// Compares structure: arrays element by element in order, dictionaries key by key in any order,
  /// and numbers through NumbersEqual. Two Undefined nodes fall to the default case and are equal.
  /// </summary>
  public override bool Equals(object obj) {
    if (obj == this) return true; 
    if (!(obj is JSonVal)) return false; 
    JSonVal other = (JSonVal) obj;
    if (other.Type != this.Type) return false;
    switch(Type) {
    case EnumJsonType.Array: if (this.ArrayValue.Count != other.ArrayValue.Count) return false; for (int i = 0; i < this.ArrayValue.Count; i++) { if (!this.ArrayValue[i].Equals(other.ArrayValue[i])) return false; } return true;
    case EnumJsonType.Boolean: return this.BoolValue == other.BoolValue;
    case EnumJsonType.Decimal: return NumbersEqual(this, other);
    case EnumJsonType.Dictionary: if (this.DictionaryValue.Count != other.DictionaryValue.Count) return false; foreach (KeyValuePair<string, JSonVal> item in this.DictionaryValue) { if (!other.DictionaryValue.ContainsKey(item.Key) || !item.Value.Equals(other.DictionaryValue[item.Key])) return false; } return true;
    case EnumJsonType.String: return this.StringValue == other.StringValue;
    default: return true;
}}
  
  /// <summary>
  /// Decimal nodes hash the same field NumbersEqual compares, chosen by IsFloatingPoint and
  /// IsNegative; arrays and dictionaries use the hash code of their collection object.
  /// </summary>
  public override int GetHashCode() {
    switch(Type) {
case EnumJsonType.Array: return this.ArrayValue.GetHashCode();
case EnumJsonType.Boolean: return this.BoolValue.GetHashCode();
case EnumJsonType.Undefined: return 0;
case EnumJsonType.Dictionary: return this.DictionaryValue.GetHashCode();
case EnumJsonType.String: return this.StringValue.GetHashCode();
case EnumJsonType.Decimal: if (this.IsFloatingPoint) return this.DoubleValue.GetHashCode(); if (this.IsNegative) return this.LongValue.GetHashCode(); return this.ULongValue.GetHashCode();
default: return 0;
}}
  
  /// <summary>
  /// Numbers are equal only if all four classification values match, then the one field that holds
  /// the full value is compared, so 5 and 5.0 are unequal because IsFloatingPoint differs.
  /// </summary>
  public static bool NumbersEqual(JSonVal left, JSonVal right) { 
    if (left.DecimalType != right.DecimalType || left.NumberType != right.NumberType || left.IsNegative != right.IsNegative || left.IsFloatingPoint != right.IsFloatingPoint) return false;
    if (left.IsFloatingPoint) return left.DoubleValue == right.DoubleValue;
    else if (left.IsNegative) return left.LongValue == right.LongValue;
    return left.ULongValue == right.ULongValue;
  }
}

internal static class JSonLoader {
  private const char ObjectStart = '{';
  private const char ObjectEnd = '}';
  private const char ObjectSeparator = ',';
  private const char KeyValueSeparator = ':';
  private const char ArrayStart = '[';
  private const char ArrayEnd = ']';
  private const char ArraySeparator = ',';
  private const char Quote = '"';
  private const char NullStart = 'n';
  private const char TrueStart = 't';
  private const char FalseStart = 'f';
  
  /// <summary>
  /// Reading past the end of json through the indexer throws IndexOutOfRangeException, so truncated
  /// input fails that way rather than with JsonParseException.
  /// </summary>
  private static ParseResult ParseValue(string json, int position) {
  position = SkipWhitespace(json, position);
  char c = json[position];
  switch (c) {
    case '{': return ParseObject(json, position);
    case '[': return ParseArray(json, position);
    // Passes the index after the opening quote, since ReadString expects to start inside the
    // string.
    case '"': return ParseString(json, position + 1);
    case 't': return ParseTrue(json, position);
    case 'f': return ParseFalse(json, position);
    case 'n': return ParseNull(json, position);
    default: 
      // Any other first character throws JsonParseException whose message ends with that
      // character.
      if (IsNumberStart(c)) return ParseNumber(json, position);
      else
        throw new JsonParseException(StringCipher.Decrypt("VD3PecUJa3KFN3OeKK3ViA==") + c, position);
  }
}
  
  private static ParseResult ParseString(string json, int position) {
  string str; position = ReadString(json, position, out str);
  // ReadString returns the index of the closing quote, so one is added to step past it.
  return new ParseResult(JSonVal.FromString(str), position + 1);
}
  
  /// <summary>
  /// Expect checks that the literal text is at position and returns the index after it.
  /// </summary>
  private static ParseResult ParseTrue(string json, int position) { return new ParseResult(JSonVal.FromBoolean(true), Expect(json, position, StringCipher.Decrypt("+jcPOkDFMutYgTI4LYDmCA=="))); }
  
  private static ParseResult ParseFalse(string json, int position) { return new ParseResult(JSonVal.FromBoolean(false), Expect(json, position, StringCipher.Decrypt("yyTONj4x/AXCUL2qi7K5gA=="))); }
  
  private static ParseResult ParseNull(string json, int position) { return new ParseResult(JSonVal.CreateNull(), Expect(json, position, StringCipher.Decrypt("qbWJntY3F+vD9bRBty6Hvw=="))); }
  
  private static ParseResult ParseNumber(string json, int position) {
    bool negative = false, floatingPoint = false, negativeExponent = false;
    // A leading minus only sets the sign; the digits are always accumulated as an unsigned
    // magnitude.
    if (json[position] == '-') { negative = true; position++; }
    ulong integerPart = 0uL;
    // A leading '0' is consumed alone and leaves integerPart at 0, so 0.5 reads as integer 0 with
    // fraction 5; any digits right after that 0 are not taken into the number.
    if (json[position] != '0') {
      for (; json.Length > position && Char.IsNumber(json[position]); position++) {
        // Subtracting 48 turns a digit character into its value, for example '7' (55) becomes 7.
        integerPart = integerPart * 10 + (ulong) (json[position] - 48);
      }
    } else {
      position++;
    }
    ulong fractionPart = 0uL; int fractionDigits = 0;
    if (json.Length > position && json[position] == '.') {
      floatingPoint = true; position++;
      while (json.Length > position && Char.IsNumber(json[position])) {
        fractionPart = fractionPart * 10 + (ulong) (json[position] - 48); position++; fractionDigits++;
      }
    }
    ulong exponent = 0uL;
    // An exponent marks the number as floating point even without a fraction, so 1e3 gives 1000 as
    // a double.
    if (json.Length > position && (json[position] == 'e' || json[position] == 'E')) {
      floatingPoint = true; position++;
      // The character after 'e' is read without a length check, so input ending right after 'e'
      // throws IndexOutOfRangeException.
      if (json[position] == '-') { negativeExponent = true; position++; }
      else if (json[position] == '+') { position++; }
      while (json.Length > position && Char.IsNumber(json[position])) {
        exponent = exponent * 10 + (ulong) (json[position] - 48); position++;
      }
    }
    // The returned position is the first character that is not part of the number; the caller
    // checks what follows it.
    return new ParseResult(JSonVal.FromNumber(negative, floatingPoint, negativeExponent, integerPart, fractionPart, fractionDigits, exponent), position);
}
  
  /// <summary>
  /// Position starts on '[' and then on each ',', so the increment at the top of the loop steps
  /// past the bracket or separator before each element is parsed.
  /// </summary>
  private static ParseResult ParseArray(string json, int position) {
    List<JSonVal> array = new List<JSonVal>();
    int next = SkipWhitespace(json, position + 1);
    // An empty array is caught first because the loop below would try to parse ']' as a value and
    // throw.
    if (json[next] == ']') return new ParseResult(JSonVal.FromArray(array), next + 1);
    while (json[position] != ']') {
      position++;
      ParseResult result = ParseValue(json, position);
      position = SkipWhitespace(json, result.Position);
      // Each element must be followed by ',' or ']', so a trailing comma leads ParseValue to see
      // ']' and throw.
      if (json[position] != ',' && json[position] != ']') throw new JsonParseException(StringCipher.Decrypt("STjuSrBeC/ZzXfxo/VaEIA=="), position);
      array.Add(result.Value); 
    }
    // Position is on the closing ']' when the loop ends, so one is added to return the index after
    // it.
    return new ParseResult(JSonVal.FromArray(array), position + 1);
}
  
  /// <summary>
  /// Works like ParseArray: position starts on '{' and then on each ',', and every member must be a
  /// quoted key, ':', a value, then ',' or '}'.
  /// </summary>
  private static ParseResult ParseObject(string json, int position)
  {
    Dictionary <string, JSonVal> dictionary = new Dictionary<string, JSonVal>();
    int next = SkipWhitespace(json, position + 1);
    if (json[next] == '}') return new ParseResult(JSonVal.FromDictionary(dictionary), next + 1);
    while (json[position] != '}') {
      position = SkipWhitespace(json, position + 1);
      if (json[position] != '"') throw new JsonParseException(StringCipher.Decrypt("88yAdMCnVVVj+7A84KP7PQ=="), position);
      // The extra one steps past the closing quote of the key.
      string key; position = ReadString(json, position + 1, out key) + 1;
      position = SkipWhitespace(json, position);
      if (json[position] != ':') throw new JsonParseException(StringCipher.Decrypt("5387u/0Q7QxIxNO168NMdQ=="), position);
      position++;
      ParseResult result = ParseValue(json, position);
      position = SkipWhitespace(json, result.Position);
      if (json[position] != '}' && json[position] != ',') throw new JsonParseException(StringCipher.Decrypt("RxD0lA4c8lY0+hbS2cN3Pw=="), position);
      // A key that appears twice keeps the value from its last occurrence.
      dictionary[key] = result.Value; 
    } 
    return new ParseResult(JSonVal.FromDictionary(dictionary), position + 1);
}
  
  /// <summary>
  /// Has no end-of-string check, so trailing whitespace with nothing after it throws
  /// IndexOutOfRangeException.
  /// </summary>
  private static int SkipWhitespace(string json, int position) { for (; Char.IsWhiteSpace(json[position]); position++) { }
    return position; }
  
  private static int Expect(string json, int position, string expected)
  {
    // Substring throws ArgumentOutOfRangeException when fewer characters remain than the expected
    // literal needs.
    if (json.Substring(position, expected.Length) != expected)
      throw new JsonParseException(StringCipher.Decrypt("xd1OtUf7PdyAI8p8TU1rZw==") + expected + StringCipher.Decrypt("XRJ+hM4yxLwUhkBevgIeLQ==") + json.Substring(position, expected.Length) + StringCipher.Decrypt("2SG5bx7Zn6iy4dDqbf4opwX4BmqXMHz3frAHvw++GUk="), position);
      
    return position + expected.Length;
}
  
  private static bool IsNumberStart(char c) { return (c == '-' || (c >= '0' && c <= '9')); }
  
  /// <summary>
  /// Two passes: the first finds the closing quote and notes whether any backslash occurs, skipping
  /// the character after a known escape so an escaped quote does not end the string. Without
  /// escapes the text is returned by one Substring; otherwise the second pass copies the plain runs
  /// between escapes and appends each replacement. Returns the index of the closing quote.
  /// </summary>
  private static int ReadString(string json, int position, out string value)
  {
    int end = position;
    bool hasEscapes = false;
    while (json[end] != '"') {
      if (json[end] == '\\') {
        hasEscapes = true; end++;
        if (UnescapeMap.ContainsKey(json[end]) || json[end] == 'u') { end++; }
      } else {
        end++;
      }
    } 
    if (!hasEscapes) {
      value = json.Substring(position, end - position); return end;
    } 
    StringBuilder builder = new StringBuilder(end - position); int segmentStart = position;
    while (json[position] != '"') {
      if (json[position] == '\\') {
        // Flushes the plain run that ended at this backslash before the replacement is appended.
        if (position > segmentStart)
          builder.Append(json, segmentStart, position - segmentStart); 
        position++;
        if (UnescapeMap.ContainsKey(json[position])) {
          builder.Append(UnescapeMap[json[position]]); position++;
        } else if (json[position] == 'u') {
          position++;
          int code = Convert.ToInt32(json.Substring(position, 4), 16);
          builder.Append((char) code); position += 4;
        } 
        // After an escape letter not in the map and not 'u', the run restarts at that letter, so
        // the backslash is dropped and the letter kept.
        segmentStart = position; continue;
      } 
      position++;
    } 
    // Appends the run after the last escape, which has no backslash to trigger the flush above.
    if (segmentStart != position) builder.Append(json, segmentStart, position - segmentStart); 
    value = builder.ToString();
    return position;
}
  
  /// <summary>
  /// Only the first complete value is parsed; characters after it are not examined.
  /// </summary>
  public static JSonVal Parse(string json)
  {
    return ParseValue(json, 0).Value;
}
  
  /// <summary>
  /// Keyed by the character that follows a backslash, giving the text appended in its place.
  /// </summary>
  private static readonly Dictionary<char, string> UnescapeMap = new Dictionary<char, string>() { { '"', StringCipher.Decrypt("") }, { '\\', StringCipher.Decrypt("") }, { 'b', StringCipher.Decrypt("") }, { 'f', StringCipher.Decrypt("FNDoNFU24f1C9ojaVSEmFA==") }, { 'n', StringCipher.Decrypt("") }, { 'r', StringCipher.Decrypt("") }, { 't', StringCipher.Decrypt("sT2S+J+FAN8BVH4N8xamUQ==") } };
}

/// <summary>
/// Used only through Serialize, which creates a new instance for each call, so no output is shared
/// between calls.
/// </summary>
internal class MyStringBuilder {
    private StringBuilder builder;
    private MyStringBuilder() { this.builder = new StringBuilder(); }
    
    /// <summary>
    /// The order of tests matters: string implements IEnumerable and dictionaries are enumerable,
    /// so both are tested before IEnumerable to be written as a string and an object. Signed
    /// integers are widened to long and unsigned ones to ulong.
    /// </summary>
    private void WriteValue(object value) {
  if (value == null) this.WriteNull();
  else if (value is string) this.WriteString((string) value);
  else if (value is float) this.WriteFloat((float) value);
  else if (value is double) this.WriteDouble((double) value);
  else if (value is int) this.WriteLong((int) value);
  else if (value is uint) this.WriteULong((uint) value);
  else if (value is long) this.WriteLong((long) value);
  else if (value is ulong) this.WriteULong((ulong) value);
  else if (value is short) this.WriteLong((short) value);
  else if (value is ushort) this.WriteULong((ushort) value);
  else if (value is byte) this.WriteULong((byte) value);
  else if (value is bool) this.WriteBoolean((bool) value);
  else if (value is IDictionary) this.WriteDictionary((IDictionary) value);
  else if (value is IEnumerable) this.WriteArray((IEnumerable) value);
  else if (value is Enum) WriteValue(Convert.ChangeType(value, Enum.GetUnderlyingType(value.GetType())));
  else if (value is JSonVal) {
    // JSonVal nodes are written by Type, and numbers use the same field choice as NumbersEqual:
    // double if floating point, long if negative, otherwise ulong.
    JSonVal val = (JSonVal) value;
    switch (val.Type) {
        case EnumJsonType.Array: this.WriteArray(val.ArrayValue); break;
        case EnumJsonType.Boolean: this.WriteBoolean(val.BoolValue); break;
        case EnumJsonType.Undefined: this.WriteNull(); break;
        case EnumJsonType.Decimal: 
          if (val.IsFloatingPoint) this.WriteDouble(val.DoubleValue);
          else if (val.IsNegative) this.WriteLong(val.LongValue);
          else this.WriteULong(val.ULongValue);
          break;
        case EnumJsonType.Dictionary: this.WriteDictionary(val.DictionaryValue); break;
        case EnumJsonType.String: this.WriteString(val.StringValue); break;
        default: throw new ArgumentException(StringCipher.Decrypt("xfdxFaLHaA0YmHWreionkuPsjoZye58Uek8ak6Ub3ju3G3c/8uFOV1pX/UtygO360ll+mLLvoGaviIEQTRctUj2ZPlb1w7PCRjzwCY58ncVdxwXpc3bXDqC5Z2N7v97E") + value.GetType().Name, StringCipher.Decrypt("owEQ2EENermTxwJPFN6deA=="));
}} else {
  // Any runtime type not matched by the tests above throws ArgumentException with the type name
  // appended.
  throw new ArgumentException(StringCipher.Decrypt("xfdxFaLHaA0YmHWreionkuPsjoZye58Uek8ak6Ub3ju3G3c/8uFOV1pX/UtygO360ll+mLLvoGaviIEQTRctUj2ZPlb1w7PCRjzwCY58ncVdxwXpc3bXDqC5Z2N7v97E") + value.GetType().Name, StringCipher.Decrypt("owEQ2EENermTxwJPFN6deA=="));
}
}
    
    private void WriteNull() { this.builder.Append(StringCipher.Decrypt("rCakP5Pi+iI8AnBv/yfn3g==")); }
    
    /// <summary>
    /// Characters in EscapeMap are replaced first; any other character above 128 or below a space
    /// is written as the escape prefix and four uppercase hex digits, so é (233) becomes 00E9 after
    /// the prefix.
    /// </summary>
    private void WriteString(string value) {
      this.builder.Append('"'); 
      foreach (char c in value) {
        if (EscapeMap.ContainsKey(c)) this.builder.Append(EscapeMap[c]); 
        else if (c > 128 || c < ' ')
          this.builder.Append(StringCipher.Decrypt("yED77SgXWA3bns9S137JFg==") + Convert.ToString((int) c, 16).ToUpperInvariant().PadLeft(4, '0'));
        else
          this.builder.Append(c); 
      } 
      this.builder.Append('"');
    }
    
    /// <summary>
    /// The invariant culture keeps '.' as the decimal separator whatever the current culture is.
    /// </summary>
    private void WriteFloat(float value) { this.builder.Append(value.ToString(CultureInfo.InvariantCulture)); }
    
    private void WriteDouble(double value) { this.builder.Append(value.ToString(CultureInfo.InvariantCulture)); }
    
    private void WriteLong(long value) { this.builder.Append(value.ToString(CultureInfo.InvariantCulture)); }
    
    private void WriteULong(ulong value) { this.builder.Append(value.ToString(CultureInfo.InvariantCulture)); }
    
    private void WriteBoolean(bool value) { this.builder.Append(value ? StringCipher.Decrypt("CdZkI+i7rE0vThBWdwUJzg==") : StringCipher.Decrypt("kdklxxB3Kx6Wc9SfkyZwYw==")); }
    
    /// <summary>
    /// Entries are written in the dictionary's enumeration order; the first flag puts a comma
    /// before every entry except the first.
    /// </summary>
    private void WriteDictionary(IDictionary dictionary) {
      bool first = true; this.builder.Append('{');
      foreach (DictionaryEntry entry in dictionary) {
        // Keys that are not strings throw ArgumentException, since each key is written as a JSON
        // string.
        if (!(entry.Key is string)) throw new ArgumentException(StringCipher.Decrypt("E+xpwznb6WTutj7YzaDpXgqI8u+uiXU6bTFQ++U4+rs="), StringCipher.Decrypt("1F8mCfgQfwkZJdYurpewOw=="));
        if (!first) this.builder.Append(',');
        this.WriteString((string) entry.Key);
        this.builder.Append(':');
        this.WriteValue(entry.Value);
        first = false;
      } 
      this.builder.Append('}');
    }
    
    private void WriteArray(IEnumerable items) {
      bool first = true; this.builder.Append('[');
      foreach (object item in items) {
        if (!first) this.builder.Append(',');
        this.WriteValue(item);
        first = false;
      } 
      this.builder.Append(']');
    }
    
    public static string Serialize(object value) {
      MyStringBuilder writer = new MyStringBuilder(); writer.WriteValue(value); return writer.builder.ToString();
    }
    
    internal static readonly Dictionary<char, string> EscapeMap = new Dictionary<char, string>() { { '"', StringCipher.Decrypt("RP3hHxTKwem1TKG84UrfrQ==") }, { '\\', StringCipher.Decrypt("W3ZAgfbVqKeWhyYBRg1+AQ==") }, { '\b', StringCipher.Decrypt("") }, { '\f', StringCipher.Decrypt("") }, { '\n', StringCipher.Decrypt("nsjMCyF0WbejYo/J+IKMIQ==") }, { '\r', StringCipher.Decrypt("l9eIpOeZWcHGWPUlaIhrhg==") }, { '\t', StringCipher.Decrypt("") }, { '\u2028', StringCipher.Decrypt("") }, { '\u2029', StringCipher.Decrypt("") } };
}

internal class JsonParseException : Exception {
  /// <summary>
  /// Index into the parsed string at which the problem was detected.
  /// </summary>
  public readonly int Position;

  public JsonParseException(string message, int position) : base(message) {
    Position = position;
  }
}
