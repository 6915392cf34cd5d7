using System;
using System.Security.Cryptography;

namespace Mail
{
[___0__(1715)]
internal class Md4 : HashAlgorithm {

		#region 함수 
		// This implementation of MD4 is based on RFC 1320, "The MD4 Message-Digest Algorithm".
		//
		//   Constants for MD4Transform routine (that were implicitly defined in RFC 1320).
		//
	private readonly uint[] state; // state (ABCD)
	private readonly byte[] buffer; // input buffer
	private readonly uint[] count; // number of bits, low-order word first
	private readonly uint[] block; // 16 uint, used as input of Transform
	private const int S11 = 3, S12 = 7, S13 = 11, S14 = 19;
	private const int S21 = 3, S22 = 5, S23 = 9, S24 = 13;
	private const int S31 = 3, S32 = 9, S33 = 11, S34 = 15;
	private readonly byte[] digest;
	//
	// public constructors
	//
	public Md4() {
		// Allocate input buffer.
		state = new uint[4];
		count = new uint[2];
		buffer = new byte[64];
		digest = new byte[16];
		block = new uint[16];
		// Initialize class
		Initialize();
	}

	public override void Initialize() {
		// Reset number of bits.
		count[0] = 0;
		count[1] = 0;
		// Initialization constants - as defined in RFC 1320 - should be in little-endian order.
		state[0] = 0x67452301;
		state[1] = 0xefcdab89;
		state[2] = 0x98badcfe;
		state[3] = 0x10325476;
		// Wipe buffers.
		System.Array.Clear(buffer, 0, 64);
		System.Array.Clear(block, 0, 16);
	}

	protected override void HashCore(byte[] array, int ibStart, int cbSize) {
		// Compute number of bytes mod 64.
		var index = (int)((count[0] >> 3) & 0x3f);
		// Update number of bits.
		count[0] += (uint)cbSize << 3;
		if (count[0] < cbSize << 3) {
			count[1]++;
		}
		count[1] += (uint)cbSize >> 29;
		// Transform as many times as possible.
		var partLength = 64 - index;
		int i;
		if (cbSize >= partLength) {
			// Populate the remainder of the buffer and transform.
			System.Buffer.BlockCopy(array, ibStart, buffer, index, partLength);
			Transform(state, buffer, 0);
			// Transform chunks of blocksize (64 bytes).
			// Start the transform at the first full block left.
			i = partLength;
			while (i + 64 - 1 < cbSize) {
				Transform(state, array, ibStart + i);
				i += 64;
			}
			index = 0; // the buffer is now empty.
		}
		else {
			i = 0;
		}
		// Move remaining bytes into the transform buffer.
		System.Buffer.BlockCopy(array, ibStart + i, buffer, index, cbSize - i);
	}

	protected override byte[] HashFinal() {
		// Save number of bits.
		var array = new byte[8];
		Md4.Encode(array, count);
		// Pad out to 56 mod 64.
		var index = (count[0] >> 3) & 0x3f;
		int padLength;
		if (index < 56) {
			padLength = (int)(56 - index);
		}
		else {
			padLength = (int)(120 - index);
		}
		HashCore(Md4.Padding(padLength), 0, padLength);
		// Append length (before padding).
		HashCore(array, 0, 8);

		// Store 16 bytes in little endian order therefore directly.
		Md4.Encode(digest, state);
		// Zeroize sensitive information.
		Initialize();
		return digest;
	}

	private static byte[] Padding(int length) {
		if (length > 0) {
			var array = new byte[length];
			array[0] = 0x80;
			return array;
		}
		return null;
	}

	private static uint F(uint x, uint y, uint z) {
		return (x & y) | (~x & z);
	}

	private static uint G(uint x, uint y, uint z) {
		return (x & y) | (x & z) | (y & z);
	}

	private static uint H(uint x, uint y, uint z) {
		return x ^ y ^ z;
	}

	private static uint RotateLeft(uint x, byte n) {
		return (x << n) | (x >> (32 - n));
	}

	private static void FF(ref uint a, uint b, uint c, uint d, uint x, byte s) {
		a += Md4.F(b, c, d) + x;
		a = Md4.RotateLeft(a, s);
	}

	private static void GG(ref uint a, uint b, uint c, uint d, uint x, byte s) {
		a += Md4.G(b, c, d) + x + 0x5a827999;
		a = Md4.RotateLeft(a, s);
	}

	private static void HH(ref uint a, uint b, uint c, uint d, uint x, byte s) {
		a += Md4.H(b, c, d) + x + 0x6ed9eba1;
		a = Md4.RotateLeft(a, s);
	}

	private static void Encode(byte[] output, uint[] input) {
		var i = 0;
		for (var j = 0; j < output.Length; j += 4) {
			output[j] = (byte)input[i];
			output[j + 1] = (byte)(input[i] >> 8);
			output[j + 2] = (byte)(input[i] >> 16);
			output[j + 3] = (byte)(input[i] >> 24);
			i++;
		}
	}
	// Convert input byte array (block from 64 bytes) to little-endian UInt32
	private static void Decode(uint[] output, byte[] input, int offset) {
		var i = 0;
		var j = offset;
		while (i < output.Length) {
			output[i] = input[j] | ((uint)input[j + 1]) << 8 | ((uint)input[j + 2]) << 16 | ((uint)input[j + 3]) << 24;
			i++;
			j += 4;
		}
	}

	private void Transform(uint[] hashState, byte[] input, int offset) {
		RuntimeCheck.Verify(hashState, StringTable.Get(""));
		var a = hashState[0];
		var b = hashState[1];
		var c = hashState[2];
		var d = hashState[3];
		Md4.Decode(block, input, offset);
		Md4.FF(ref a, b, c, d, block[0], S11);
		Md4.FF(ref d, a, b, c, block[1], S12);
		Md4.FF(ref c, d, a, b, block[2], S13);
		Md4.FF(ref b, c, d, a, block[3], S14);
		Md4.FF(ref a, b, c, d, block[4], S11);
		Md4.FF(ref d, a, b, c, block[5], S12);
		Md4.FF(ref c, d, a, b, block[6], S13);
		Md4.FF(ref b, c, d, a, block[7], S14);
		Md4.FF(ref a, b, c, d, block[8], S11);
		Md4.FF(ref d, a, b, c, block[9], S12);
		Md4.FF(ref c, d, a, b, block[10], S13);
		Md4.FF(ref b, c, d, a, block[11], S14);
		Md4.FF(ref a, b, c, d, block[12], S11);
		Md4.FF(ref d, a, b, c, block[13], S12);
		Md4.FF(ref c, d, a, b, block[14], S13);
		Md4.FF(ref b, c, d, a, block[15], S14);
		Md4.GG(ref a, b, c, d, block[0], S21);
		Md4.GG(ref d, a, b, c, block[4], S22);
		Md4.GG(ref c, d, a, b, block[8], S23);
		Md4.GG(ref b, c, d, a, block[12], S24);
		Md4.GG(ref a, b, c, d, block[1], S21);
		Md4.GG(ref d, a, b, c, block[5], S22);
		Md4.GG(ref c, d, a, b, block[9], S23);
		Md4.GG(ref b, c, d, a, block[13], S24);
		Md4.GG(ref a, b, c, d, block[2], S21);
		Md4.GG(ref d, a, b, c, block[6], S22);
		Md4.GG(ref c, d, a, b, block[10], S23);
		Md4.GG(ref b, c, d, a, block[14], S24);
		Md4.GG(ref a, b, c, d, block[3], S21);
		Md4.GG(ref d, a, b, c, block[7], S22);
		Md4.GG(ref c, d, a, b, block[11], S23);
		Md4.GG(ref b, c, d, a, block[15], S24);
		Md4.HH(ref a, b, c, d, block[0], S31);
		Md4.HH(ref d, a, b, c, block[8], S32);
		Md4.HH(ref c, d, a, b, block[4], S33);
		Md4.HH(ref b, c, d, a, block[12], S34);
		Md4.HH(ref a, b, c, d, block[2], S31);
		Md4.HH(ref d, a, b, c, block[10], S32);
		Md4.HH(ref c, d, a, b, block[6], S33);
		Md4.HH(ref b, c, d, a, block[14], S34);
		Md4.HH(ref a, b, c, d, block[1], S31);
		Md4.HH(ref d, a, b, c, block[9], S32);
		Md4.HH(ref c, d, a, b, block[5], S33);
		Md4.HH(ref b, c, d, a, block[13], S34);
		Md4.HH(ref a, b, c, d, block[3], S31);
		Md4.HH(ref d, a, b, c, block[11], S32);
		Md4.HH(ref c, d, a, b, block[7], S33);
		Md4.HH(ref b, c, d, a, block[15], S34);
		hashState[0] += a;
		hashState[1] += b;
		hashState[2] += c;
		hashState[3] += d;
	}

		#endregion
}
}
