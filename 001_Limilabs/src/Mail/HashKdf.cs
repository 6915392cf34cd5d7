/*
 * Derives keys by PBKDF2 over an HMAC assembled from two hash objects. The fitted password is
 * XORed with inner and outer pads, and each output block XORs together iterations chained HMAC
 * results seeded by salt and a block counter. Both hash objects are reused by every call and are
 * Initialized before each use.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using Limilabs.Mail;

namespace Mail
{
[___0__(539)]
internal class HashKdf {

	#region 함수 

	// PBKDF2 Key Derivation Function in RFC 2898

	private const byte InnerPad = 0x36;

	private const byte OuterPad = 0x5c;

	private readonly int blockLength;

	private readonly int hashLength;

	private readonly HashAlgorithm innerHash;

	private readonly HashAlgorithm outerHash;

	public HashKdf(HashAlgorithm inner, HashAlgorithm outer, int blockSize, int hashSize) {
		innerHash = inner;
		outerHash = outer;
		blockLength = blockSize;
		hashLength = hashSize;
	}

	/// <summary>
	/// Output blocks are hash-sized and are truncated at the end. For example, length 32 with
	/// 20-byte SHA-1 gives two blocks, 40 bytes, cut to 32.
	/// </summary>
	public byte[] DeriveKey(string password, byte[] salt, int iterations, int length) {
		// https://www.ietf.org/rfc/rfc2898
		uint blockCount = (uint)((length + hashLength - 1) / hashLength);

		// Salt followed by the block counter
		var buff = new byte[salt.Length + 4];
		// The four bytes after the salt stay zero until IncrementCounter sets the block number.
		Array.Copy(salt, 0, buff, 0, salt.Length);

		// Derived key
		var buffer = new byte[blockCount * hashLength];

		var offset = 0;

		var derivedK = PrepareKey(Encodings.Utf8.GetBytes(password));

		// Key derivation and stretching
		var k = new byte[blockLength];
		var k2 = new byte[blockLength];

		for (var i = 0; i < blockLength; i++) {
			k[i] = (byte)(derivedK[i] ^ InnerPad);
			k2[i] = (byte)(derivedK[i] ^ OuterPad);
		}

		for (var block = 0; block < blockCount; block++) {
			HashKdf.IncrementCounter(buff, salt.Length);
			var array = buff;
			// The first round hashes salt plus counter, and later rounds hash the previous output.
			// Each result is XORed into this block's slice of the zero-initialized buffer.
			for (var j = 0; j < iterations; j++) {
				innerHash.Initialize();
				innerHash.TransformBlock(k, 0, blockLength, k, 0);
				innerHash.TransformFinalBlock(array, 0, array.Length);
				outerHash.Initialize();
				outerHash.TransformBlock(k2, 0, blockLength, k2, 0);
				outerHash.TransformFinalBlock(innerHash.Hash, 0, innerHash.Hash.Length);
				array = outerHash.Hash;
				ByteUtils.XorInto(array, 0, hashLength, buffer, offset);
			}
			offset += hashLength;
		}

		var result = new byte[length];
		Array.Copy(buffer, 0, result, 0, length);
		return result;
	}

	/// <summary>
	/// Big-endian increment of four bytes with carry, so 00 00 00 FF becomes 00 00 01 00. Wrapping
	/// all four bytes throws OverflowException.
	/// </summary>
	private static void IncrementCounter(byte[] data, int offset) {
		ref byte reference = ref data[offset + 3];
		var b = (byte)(reference + 1);
		reference = b;
		if (b == 0) {
			reference = ref data[offset + 2];
			b = (byte)(reference + 1);
			reference = b;
			if (b == 0) {
				reference = ref data[offset + 1];
				b = (byte)(reference + 1);
				reference = b;
				if (b == 0) {
					reference = ref data[offset];
					b = (byte)(reference + 1);
					reference = b;
					if (b == 0) {
						throw new OverflowException();
					}
				}
			}
		}
	}

	/// <summary>
	/// Keys longer than blockLength are hashed first, and the result is zero-padded to blockLength.
	/// </summary>
	private byte[] PrepareKey(byte[] key) {
		if (key.Length > blockLength) {
			key = innerHash.ComputeHash(key);
		}
		var array = new byte[blockLength];
		Array.Copy(key, 0, array, 0, key.Length);
		return array;
	}

		#endregion
}
}
