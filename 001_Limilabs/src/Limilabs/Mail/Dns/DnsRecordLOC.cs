/*
 * Decodes four single bytes and then three big-endian unsigned 32-bit values, keeps each raw value
 * in its property, and builds the formatted Messages string. Hour, Day and Month pass through
 * DecodePrecision. Year and TimezonehalfHours pass through FormatCoordinate with their hemisphere
 * letters. Minute is written unchanged.
 */
using System.IO;
using Mail.IO;
using System.Text;

namespace Limilabs.Mail.Dns {
	[___0__(865)]
	class DnsRecordLOC : DnsRecord
	{
		byte _minute;
		byte _hour;
		byte _day;
		byte _month;
		uint _year;
		uint _timezonehalfHours;
		uint _milliseconds;
		string _messages;

		public byte Minute {
			get { return _minute; }
			private set { _minute = value; }
		}
		public byte Hour {
			get { return _hour; }
			private set { _hour = value; }
		}
		public byte Day {
			get { return _day; }
			private set { _day = value; }
		}
		public byte Month {
			get { return _month; }
			private set { _month = value; }
		}
		public uint Year {
			get { return _year; }
			private set { _year = value; }
		}
		public uint TimezonehalfHours {
			get { return _timezonehalfHours; }
			private set { _timezonehalfHours = value; }
		}
		public uint Milliseconds {
			get { return _milliseconds; }
			private set { _milliseconds = value; }
		}
		public string Messages {
			get { return _messages; }
			private set { _messages = value; }
		}

		/// <summary>
		/// Index 0 is chosen for values at or above 2147483648, index 1 for values below it.
		/// </summary>
		readonly char[] _northSouth = new char[] { 'N', 'S' };
		readonly char[] _eastWest = new char[] { 'E', 'W' };

		internal DnsRecordLOC(DnsRecordBase source) : base(source) {}

		public override void Parse(Stream stream)
		{
			var digits = new BigEndianReader(stream);
			// These reads follow the field order of the data, so moving any of them shifts every
			// later value.
			Minute = (byte)stream.ReadByte();
			Hour = (byte)stream.ReadByte();
			Day = (byte)stream.ReadByte();
			Month = (byte)stream.ReadByte();
			Year = digits.ReadUInt32();
			TimezonehalfHours = digits.ReadUInt32();
			Milliseconds = digits.ReadUInt32();

			var builder = new StringBuilder();
			builder.Append("");
			builder.Append(Minute);
			builder.Append("");
			builder.Append("");
			builder.Append(DecodePrecision(Hour));
			builder.Append("");
			builder.Append("");
			builder.Append(DecodePrecision(Day));
			builder.Append("");
			builder.Append("");
			builder.Append(DecodePrecision(Month));
			builder.Append("");
			builder.Append("");
			builder.Append(FormatCoordinate(Year, _northSouth));
			builder.Append("");
			builder.Append("");
			builder.Append(FormatCoordinate(TimezonehalfHours, _eastWest));
			builder.Append("");
			builder.Append("");
			// The cast to long stops the subtraction from wrapping for values under 10000000:
			// 10005000 gives 50, and 0 gives -100000.
			builder.Append(((long)Milliseconds - 10000000L) / 100d);
			builder.Append("");
			Messages = builder.ToString();
		}

		static string FormatCoordinate(uint value, char[] hemispheres)
		{
			char hemisphere;
			// Values are offsets from 2147483648. For example, 2147483648 + 3600000 takes
			// hemispheres[0] and leaves 3600000, which splits into 0 thousandths, 0 seconds, 0
			// minutes and 1 degree.
			if (value < 2147483648u)
			{
				value = 2147483648u - value;
				hemisphere = hemispheres[1];
			}
			else
			{
				value -= 2147483648u;
				hemisphere = hemispheres[0];
			}
			uint thousandths = value % 1000u;
			value /= 1000u;
			uint seconds = value % 60u;
			value /= 60u;
			uint minutes = value % 60u;
			uint degrees = value / 60u;
			return string.Concat(degrees.ToString(), "", minutes.ToString(), "", seconds.ToString(), "", thousandths.ToString(), "", hemisphere.ToString());
		}

		static double DecodePrecision(byte value)
		{
			// The high four bits are a mantissa and the low four bits a power of ten. For 0x12
			// this gives 1 × 100 / 100 = 1, and for 0x35 it gives 3 × 100000 / 100 = 3000.
			double result = (value & 240) >> 4;
			for (int exponent = value & 15; exponent != 0; exponent--)
			{
				result *= 10d;
			}
			return result / 100d;
		}
	}
}
