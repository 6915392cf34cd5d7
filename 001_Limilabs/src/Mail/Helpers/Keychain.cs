/*
 * Defines an exception type, a set of fixed integer limits, a cached string decryptor and a
 * reader/parser pair for backslash-escaped text. StringDecryptor builds an AES key and IV once,
 * from SHA-1 hashes of the assembly's public key and of the total IL size of MethodSizeAnchor's
 * declared methods. It then turns Base64 ciphertext into UTF-8 text and caches each result.
 * EscapedCharReader wraps CharacterReader, consuming each backslash and flagging the character
 * after it. EscapedStringParser drives that reader to the end, either translating escapes or
 * keeping escaped characters literally.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace Mail.Helpers;

[Guid("ebc25cf6-9120-4283-b972-0e5520d0000E")]
[ObfuscationTag(0)]
internal class KeychainException : Exception
{
    public KeychainException()
    {
    }

    public KeychainException(string message) : base(message)
    {
    }
}

[ObfuscationTag(0)]
internal static class KeychainLimits
{
    internal static readonly int Limit1 = 15;

    internal static readonly int Limit2 = 19;

    internal static readonly int Limit3 = 30;

    internal static readonly int BlockSize = 256;

    internal static readonly int Padding = 29;

    /// <summary>
    /// Derived from the fields above: 256 + 1 + 29 = 286.
    /// </summary>
    internal static readonly int BufferSize = BlockSize + 1 + Padding;

    internal static readonly int Offset1 = 7;

    internal static readonly int Offset2 = 16;

    internal static readonly int Offset3 = 17;

    internal static readonly int Offset4 = 18;
}

[ObfuscationTag(270)]
internal static class StringDecryptor
{
    private static readonly byte[] Key;
    
    private static readonly byte[] InitializationVector;
    
    private static readonly Cache<int, string> DecryptedCache;

    /// <summary>
    /// SHA-1 yields 20 bytes and only the first 16 are kept, so Key and IV are both 16 bytes. A
    /// different public key or a change to MethodSizeAnchor's IL gives a different key or IV.
    /// </summary>
    static StringDecryptor()
    {
		DecryptedCache = new Cache<int, string>();
		SHA1 obj = SHA1.Create();
        byte[] hash = obj.ComputeHash(AssemblyLocator.GetAssembly().GetName().GetPublicKey());
        byte[] hash2 = obj.ComputeHash(GetMethodSizeBytes(AssemblyLocator.GetAssembly()));
        Key = TakeFirst16(hash);
        InitializationVector = TakeFirst16(hash2);
    }

	public static string Decrypt(string text)
    {
        int hashCode = text.GetHashCode();
        // The cache is keyed by the string's hash code, not by the string itself, and a null
        // result counts as a miss.
        string text2 = DecryptedCache[hashCode];
        if (text2 == null)
        {
            text2 = DecryptCore(text);
            DecryptedCache[hashCode] = text2;
        }

        return text2;
    }

    private static byte[] TakeFirst16(byte[] input)
    {
        byte[] array = new byte[16];
        // Array.Copy throws if input is shorter than 16 bytes; the 20-byte SHA-1 hashes passed in
        // always fit.
        Array.Copy(input, array, 16);
        return array;
    }

    private static byte[] GetMethodSizeBytes(Assembly assembly)
    {
        IEnumerable<MethodInfo> declaredMethods = typeof(MethodSizeAnchor).GetTypeInfo().DeclaredMethods;
        int num = 0;
        foreach (MethodInfo item in declaredMethods)
        {
            // GetMethodBody gives null for methods without IL, such as abstract or extern ones, so
            // those add nothing to the total.
            MethodBody methodBody = item.GetMethodBody();

            if (methodBody != null)
            {
                num += methodBody.GetILAsByteArray().Length;
            }
        }

        // Little-endian encoding of the total. For example, 300 (0x12C) becomes {44, 1, 0, 0}, and
        // this 4-byte array is what gets hashed for the IV.
        return new byte[] { (byte)num, (byte)(num >> 8), (byte)(num >> 16), (byte)(num >> 24) };
    }

    private static string DecryptCore(string input)
    {
        var bytes = Convert.FromBase64String(input);
        // Aes.Create defaults to CBC mode with PKCS7 padding, so the ciphertext must have been
        // produced with those settings and the same key and IV.
        using (var aes = Aes.Create())
        using (var decryptor = aes.CreateDecryptor(Key, InitializationVector))
        using (var memoryStream = new MemoryStream(bytes))
        using (var cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read))
        using (var streamReader = new StreamReader(cryptoStream, Encoding.UTF8))
        {
            return streamReader.ReadToEnd();
        }
    }
}

[ObfuscationTag(146)]
internal class EscapedCharReader
{
    private readonly CharacterReader reader;

    public bool IsEscaped
    {
        get;
        private set;
    }

    public char Current => this.reader.Current;

    public int Position => this.reader.Position;

    public EscapedCharReader(string text)
    {
		reader = new CharacterReader(text);
    }

    private bool IsBackslash()
    {
        return this.reader.Current == '\\';
    }

    public bool MoveNext()
    {
        // The flag is cleared before every step so that it only ever describes the current
        // character.
        this.IsEscaped = false;
        if (!this.reader.MoveNext())
        {
            return false;
        }

        if (this.IsBackslash())
        {
            this.IsEscaped = true;
            // The backslash itself is skipped and the following character becomes Current with
            // IsEscaped set. A trailing backslash makes this return false and is dropped.
            return this.reader.MoveNext();
        }

        return true;
    }

    public void Reset()
    {
        this.reader.Reset();
        this.IsEscaped = false;
    }

    public bool IsUnescaped(char character)
    {
        // Lets callers find delimiters while ignoring any that are preceded by a backslash.
        return this.Current == character && !this.IsEscaped;
    }
}

[ObfuscationTag(134)]
internal class EscapedStringParser
{
    private readonly EscapedCharReader reader;

    public EscapedStringParser(string text)
    {
		reader = new EscapedCharReader(text);
    }

    public string Unescape()
    {
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        while (this.reader.MoveNext())
        {
            stringBuilder.Append(this.TranslateCurrent());
        }

        return stringBuilder.ToString();
    }

    public string ReadRaw()
    {
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        while (this.reader.MoveNext())
        {
            // Escaped characters are kept as they stand, but their backslashes are still dropped:
            // a\tb gives "atb" here, while Unescape gives a tab.
            stringBuilder.Append(this.reader.Current);
        }

        return stringBuilder.ToString();
    }

    private char TranslateCurrent()
    {
        char current = this.reader.Current;
        if (!this.reader.IsEscaped)
        {
            return current;
        }

        // Only n and t are translated. Any other escaped character, such as a backslash or a
        // quote, comes back as itself.
        switch (current)
        {
            case 'n':
                return '\n';
            case 't':
                return '\t';
            default:
                return current;
        }
    }
}
