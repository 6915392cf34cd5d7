/*
 * Builds an RSA public key from this assembly's strong-name public key. The key bytes are checked
 * for the RsaMagic bytes, stripped of their first 12 bytes and imported as a CSP blob into an
 * RSACryptoServiceProvider, which is returned in a KeyHolder.
 */
using System;
using System.Reflection;
using System.Security.Cryptography;

[___0__(198)]
internal class AssemblyPublicKeyProvider : IPublicKeyProvider
{
  	private static byte[] ExtractKeyBlob(byte[] publicKey)
	{
		if (publicKey == null || publicKey.Length == 0)
		{
			throw new Exception("Public key is missing.");
		}
		// Offset 20 is 8 bytes into the blob that begins at offset 12; a missing or misplaced
		// marker throws before any import.
		if (!AssemblyPublicKeyProvider.ContainsAt(publicKey, AssemblyPublicKeyProvider.RsaMagic, 20))
		{
			throw new Exception("Public key has an invalid format.");
		}
        byte[] array = new byte[publicKey.Length - 12];
		Array.Copy(publicKey, 12, array, 0, array.Length);
		return array;
	}

  	private static bool ContainsAt(byte[] data, byte[] pattern, int offset)
	{
		// A pattern that would run past the end yields false instead of an index error, so keys
		// that are too short fail the format check.
		if (offset + pattern.Length > data.Length)
		{
			return false;
		}
        for (int i = 0; i < pattern.Length; i++)
		{
			if (data[offset + i] != pattern[i])
			{
				return false;
			}
		}
		return true;
	}

  	private static byte[] GetAssemblyPublicKey(Assembly assembly)
	{
		Guard.NotNull(assembly, "assembly");
		return assembly.GetName().GetPublicKey();
	}

  	public KeyHolder GetPublicKey()
	{
        byte[] array = AssemblyPublicKeyProvider.ExtractKeyBlob(AssemblyPublicKeyProvider.GetAssemblyPublicKey(typeof(AssemblyPublicKeyProvider).Assembly));
        RSACryptoServiceProvider rsacryptoServiceProvider = new RSACryptoServiceProvider();
		rsacryptoServiceProvider.ImportCspBlob(array);
		rsacryptoServiceProvider.PersistKeyInCsp = false;
		return new KeyHolder
		{
			Key = rsacryptoServiceProvider
		};
	}

  	private static readonly byte[] RsaMagic = new byte[]
	{
		82,
		83,
		65,
		49
	};
}
