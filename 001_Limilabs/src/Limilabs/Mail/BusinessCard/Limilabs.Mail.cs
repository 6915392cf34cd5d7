/*
 * Reads parameter flags from a PdiHeader into type lists and a status number, decodes BinHex text,
 * and converts between duration text and TimeSpan. BinHex decoding runs in a fixed order: skip
 * leading text, six-bit decode with Alphabet, expand runs, then read big-endian fields. The
 * constants and DaylightOffset hold named values for other code.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Limilabs.Mail;
using Limilabs.Mail.Appointments;
using Limilabs.Mail.BinHex;
using Limilabs.Mail.BusinessCard;
using Limilabs.Mail.PDI;

namespace Limilabs.Mail.BusinessCard
{
	[Serializable]
	public class VCardType : BasicConstant
	{
		public static VCardType Home = new VCardType("");

		public static VCardType Work = new VCardType("");

		public static VCardType Voice = new VCardType("");

		public static VCardType Fax = new VCardType("");

		public static VCardType Pref = new VCardType("");

		public static VCardType Internet = new VCardType("");

		internal VCardType(string type)
			: base(type)
		{
		}

		/// <summary>
		/// Bare WORK, HOME, VOICE, INTERNET and FAX keys are added first, in that order, then one
		/// entry per TYPE value. Every entry equal to Pref is removed last, so Pref never appears
		/// in the result.
		/// </summary>
		internal static List<VCardType> Find(PdiHeader header)
		{
			List<VCardType> list = new List<VCardType>();
			if (header.HasKeyParameter("WORK"))
			{
				list.Add(Work);
			}
			if (header.HasKeyParameter("HOME"))
			{
				list.Add(Home);
			}
			if (header.HasKeyParameter("VOICE"))
			{
				list.Add(Voice);
			}
			if (header.HasKeyParameter("INTERNET"))
			{
				list.Add(Internet);
			}
			if (header.HasKeyParameter("FAX"))
			{
				list.Add(Fax);
			}
			list.AddRange(header.GetKeyParameters("TYPE").ConvertAll((string x) => new VCardType(x)));
			list.RemoveAll((VCardType x) => x == Pref);
			return list;
		}
	}
}

namespace Limilabs.Mail.Appointments
{
	[Serializable]
	public class AlarmAction : BasicConstant
	{
		public static AlarmAction Display = new AlarmAction("");

		public static AlarmAction Audio = new AlarmAction("");

		internal AlarmAction(string type)
			: base(type)
		{
		}
	}

	[Serializable]
	public class DaylightOffset : BaseTimeZoneOffset
	{
		public DaylightOffset()
			: base("DAYLIGHT")
		{
		}

		/// <summary>
		/// Runs the parameterless constructor first so the base gets "DAYLIGHT" before Copy reads
		/// from bto.
		/// </summary>
		internal DaylightOffset(BaseTimeZoneOffset bto)
			: this()
		{
			Copy(bto);
		}
	}
}

namespace Limilabs.Mail
{
	internal class DSN
	{
		private readonly int _status;

		public int Status
		{
			get
			{
				return _status;
			}
		}

		/// <summary>
		/// Status starts at 0 and becomes 1 when a SUCCESS value equals Pref. A valued DSN
		/// parameter then overrides it through int.Parse, which throws on non-numeric text. A bare
		/// DSN key sets 1.
		/// </summary>
		public DSN(PdiHeader header)
		{
			_status = 0;
			if (header.GetKeyParameters("SUCCESS").ConvertAll((string x) => new VCardType(x)).Contains(VCardType.Pref))
			{
				_status = 1;
			}
			string keyParameter = header.GetKeyParameter("DSN");
			if (keyParameter != null)
			{
				_status = int.Parse(keyParameter);
			}
			else if (header.HasKeyParameter("DSN"))
			{
				_status = 1;
			}
		}
	}
}

internal class BinHexDecoder
{
	private static readonly char[] Alphabet;

	public BinHexData Decode(DataBuffer data)
	{
		data = SkipHeader(data);
		byte[] bytes = Unpack(SixBitDecoder.Decode(data, Alphabet));
		BinHexData result = new BinHexData();
		BigEndianReader reader = new BigEndianReader(bytes);
		byte nameLength = reader.ReadByte();
		result.Name = reader.ReadString(nameLength, Encodings.Default);
		reader.ReadByte();
		result.Type = reader.ReadInt32();
		result.Auth = reader.ReadInt32();
		result.Flag = reader.ReadInt16();
		// Read as unsigned, so a length with the top bit set becomes huge and fails the bound
		// check instead of going negative.
		uint dataLength = (uint)reader.ReadInt32();
		int resourceLength = reader.ReadInt32();
		// 22 counts the fixed bytes besides the name: 1+1 bytes, 4+4 for type and auth, 2 for
		// flag, 4+4 for the lengths and 2 skipped. For example, 100 bytes with a 5-byte name leave
		// 73, so a 70-byte data fork allows at most 3 resource bytes.
		long remaining = (long)bytes.Length - (nameLength + 22);
		if (resourceLength < 0 || dataLength > remaining || resourceLength > remaining - dataLength)
		{
			throw new InvalidDataException("Invalid BinHex header.");
		}
		reader.ReadInt16();
		result.Data = reader.ReadBytes(dataLength);
		reader.ReadInt16();
		result.Resource = reader.ReadBytes(resourceLength);
		reader.ReadInt16();
		return result;
	}

	/// <summary>
	/// Position is taken before ReadLine, so the first line passing the loop's prefix test is kept
	/// in the returned slice. If lines run out, the input comes back unchanged.
	/// </summary>
	private static DataBuffer SkipHeader(DataBuffer data)
	{
		LineReader reader = new LineReader(data);
		int position;
		DataBuffer line;
		do
		{
			position = reader.Position;
			line = reader.ReadLine();
			if (line == null)
			{
				return data;
			}
		}
		while (!Encodings.Ascii.GetString(line.ToArray()).Trim().StartsWith(""));
		return data.Slice(position);
	}

	/// <summary>
	/// Byte 144 followed by count n repeats the previous output byte n-1 more times, and count 0
	/// writes a literal 144. For example, 41, 144, 3 yields 41, 41, 41.
	/// </summary>
	internal static byte[] Unpack(byte[] data)
	{
		MemoryStream output = new MemoryStream();
		ByteReader reader = new ByteReader(data);
		byte last = 0;
		while (reader.Position < data.Length)
		{
			byte value = reader.ReadByte();
			if (value == 144)
			{
				byte count = reader.ReadByte();
				if (count == 0)
				{
					output.WriteByte(value);
					last = value;
				}
				else
				{
					for (int i = 0; i < count - 1; i++)
					{
						output.WriteByte(last);
					}
				}
			}
			else
			{
				output.WriteByte(value);
				last = value;
			}
		}
		return output.ToArray();
	}

	static BinHexDecoder()
	{
		Alphabet = "".ToCharArray();
	}
}

internal class DurationConverter
{
	/// <summary>
	/// Leading '-' characters set negative and are stripped, otherwise '+' is stripped. Each
	/// matched group's number is parsed after trimming its unit letter, with weeks giving 7 days
	/// each. Unmatched parts stay zero.
	/// </summary>
	public static TimeSpan Parse(string text)
	{
		bool negative = false;
		if (text.StartsWith(""))
		{
			negative = true;
			text = text.TrimStart('-');
		}
		else
		{
			text = text.TrimStart('+');
		}
		text = text.TrimStart('P');
		int days = 0;
		int hours = 0;
		int minutes = 0;
		int seconds = 0;
		Match match = new Regex("").Match(text);
		if (match.Groups[""].Success)
		{
			days = 7 * int.Parse(match.Groups[""].Value.TrimEnd('W'));
		}
		if (match.Groups[""].Success)
		{
			days = int.Parse(match.Groups[""].Value.TrimEnd('D'));
		}
		if (match.Groups[""].Success)
		{
			hours = int.Parse(match.Groups[""].Value.TrimEnd('H'));
		}
		if (match.Groups[""].Success)
		{
			minutes = int.Parse(match.Groups[""].Value.TrimEnd('M'));
		}
		if (match.Groups[""].Success)
		{
			seconds = int.Parse(match.Groups[""].Value.TrimEnd('S'));
		}
		TimeSpan result = new TimeSpan(days, hours, minutes, seconds);
		if (!negative)
		{
			return result;
		}
		return -result;
	}

	public static bool IsDuration(string text)
	{
		return text.StartsWith("") || text.StartsWith("") || text.StartsWith("");
	}

	/// <summary>
	/// Null gives null and a zero span gives just "P". Milliseconds are never written.
	/// </summary>
	public static string Format(TimeSpan? value)
	{
		if (!value.HasValue)
		{
			return null;
		}
		TimeSpan span = value.Value;
		StringBuilder builder = new StringBuilder();
		if (span.Ticks < 0L)
		{
			builder.Append('-');
		}
		builder.Append('P');
		span = span.Duration();
		if (span.Days != 0)
		{
			builder.Append(span.Days.ToString() + "");
		}
		if (span.Hours != 0 || span.Minutes != 0 || span.Seconds != 0)
		{
			builder.Append('T');
			if (span.Hours != 0)
			{
				builder.Append(span.Hours.ToString() + "");
				// Once hours are written, minutes are written even when zero if seconds follow.
				if (span.Minutes != 0 || span.Seconds != 0)
				{
					builder.Append(span.Minutes.ToString() + "");
				}
				if (span.Seconds != 0)
				{
					builder.Append(span.Seconds.ToString() + "");
				}
			}
			else
			{
				if (span.Minutes != 0)
				{
					builder.Append(span.Minutes.ToString() + "");
				}
				if (span.Seconds != 0)
				{
					builder.Append(span.Seconds.ToString() + "");
				}
			}
		}
		return builder.ToString();
	}
}
