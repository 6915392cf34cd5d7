/*
 * Holds two optional long values with factories for setting either side, and the constructor
 * requires at least one of them to be set. Equality compares the first values when both sides have
 * one, otherwise the second values, and is false when the two share no set side. The == and !=
 * operators route through that override. Hashing is not supported, because GetHashCode throws.
 */
using System;

namespace System.Security.Cryptography.Pkcs
{
	internal class EitherNumber
	{
		private readonly long? _first;
		private readonly long? _second;

		public long? First
		{
			get { return _first; }
		}

		public long? Second
		{
			get { return _second; }
		}

		public EitherNumber(long? first, long? second)
		{
			Check.IsTrue(first.HasValue || second.HasValue, StringTable.Get(""));
			this._first = first;
			this._second = second;
		}

		public static EitherNumber FromFirst(long first)
		{
			return new EitherNumber(first, null);
		}

		public static EitherNumber FromSecond(long second)
		{
			return new EitherNumber(null, second);
		}

		/// <summary>
		/// For example, (5, 7) equals (5, 9) because only the firsts are compared, while
		/// FromFirst(5) does not equal FromSecond(5).
		/// </summary>
		protected bool Equals(EitherNumber other)
		{
			if (_first != null && other._first != null)
				return this._first == other._first;

			if (_second != null && other._second != null)
				return this._second == other._second;

			return false;
		}

		public override bool Equals(object? obj)
		{
			if (ReferenceEquals(null, obj)) return false;
			if (ReferenceEquals(this, obj)) return true;
			// Exact runtime type match, so an instance of a derived type never equals a base
			// instance.
			if (obj.GetType() != this.GetType()) return false;
			return this.Equals((EitherNumber) obj);
		}

		public static bool operator ==(EitherNumber? left, EitherNumber? right)
		{
			// object.Equals treats two nulls as equal and one null as unequal; otherwise it calls
			// the override.
			return Equals(left, right);
		}

		public static bool operator !=(EitherNumber? left, EitherNumber? right)
		{
			return !Equals(left, right);
		}

		/// <summary>
		/// Instances cannot serve as dictionary or hash set keys.
		/// </summary>
		public override int GetHashCode()
		{
			throw new Exception(StringTable.Get(""));
		}

		public override string ToString()
		{
			return string.Format(StringTable.Get(""), this.First, this.Second);
		}
	}
}
