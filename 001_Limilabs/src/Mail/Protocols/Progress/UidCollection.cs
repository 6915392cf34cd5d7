using System;
using System.Collections.Generic;
using System.Globalization;
using UidEntry = Limilabs.Client.POP3.Pop3MessageUid;

namespace Mail.Protocols.Progress
{
	/// <summary>
	/// Describes a collection of message numbers and their UIDs.
	/// </summary>
	internal class UidCollection
	{
		readonly Dictionary<string, UidEntry> _byUid;
		readonly Dictionary<long, UidEntry> _byNumber;
		readonly List<UidEntry> _entries;

		bool _canAdd;

		/// <summary>
		/// Indicates whether you can add more items to this
		/// collection.
		/// </summary>
		public bool CanAdd
		{
			get
			{
				return _canAdd;
			}
			private set
			{
				_canAdd=value;
			}
		}

		/// <summary>
		/// Creates a new instance of this class.
		/// </summary>
		public UidCollection()
		{
			_byUid=new Dictionary<string,UidEntry>();
			_byNumber=new Dictionary<long,UidEntry>();
			_entries=new List<UidEntry>();
			this.CanAdd=true;
		}

		/// <summary>
		/// Add the specified UIDs to the collection together with
		/// their message numbers.
		/// Lines that cannot be parsed and UIDs or message numbers
		/// that are already present are skipped.
		/// The entries are then sorted by message number.
		/// </summary>
		/// <param name="results">
		/// <para>Strings that begin with a number and that contain an uid</para>
		/// <para>String format is "num uid", where num is a 1-based
		/// message number as specified in the IMAP protocol and uid
		/// is the message uid.</para>
		/// <para>For example "14 1200", where 14 is the message number,
		/// 1200 is its uid.</para>
		/// </param>
		public void AssignUids(System.Collections.Generic.IEnumerable<string> results)
		{
			CanAdd=false;

			foreach(string line in results)
			{
				string[] parts=line.Split(new char[]{' '}, 2, StringSplitOptions.RemoveEmptyEntries);
				long number;

				if(parts.Length==2 && long.TryParse(parts[0],
					NumberStyles.AllowLeadingWhite|NumberStyles.AllowTrailingWhite,
					CultureInfo.InvariantCulture.NumberFormat, out number))
				{
					string uid=parts[1].Trim();

					if(!this.Contains(number, uid))
						this.AddEntry(number, uid);
				}
			}

			_entries.Sort(delegate(UidEntry x, UidEntry y)
				{
					return x.Number.CompareTo(y.Number);
				}
			);
		}

		bool Contains(long number, string uid)
		{
			return this._byUid.ContainsKey(uid)||this._byNumber.ContainsKey(number);
		}

		void AddEntry(long number, string uid)
		{
			UidEntry entry=new UidEntry(number,uid);


			this._byUid.Add(uid, entry);
			this._byNumber.Add(number, entry);
			this._entries.Add(entry);
		}

		/// <summary>
		/// Returns the message number corresponding to the UID.
		/// </summary>
		/// <param name="uid">UID for which to find the message number.</param>
		/// <returns></returns>
		public long GetMessageNumber(string uid)
		{
			if(!this._byUid.ContainsKey(uid))
				throw new Exception(string.Format(Strings.Get(""), uid));

			return this._byUid[uid].Number;
		}

		/// <summary>
		/// Returns the UID corresponding to the message number
		/// in the UID collection.
		/// </summary>
		/// <param name="number">Message number for which to return the UID.</param>
		/// <returns></returns>
		public string GetUid(long number)
		{
			if(!this._byNumber.ContainsKey(number))
				throw new Exception(string.Format(Strings.Get(""), number));

			return this._byNumber[number].Uid;
		}

		/// <summary>
		/// Returns the list of UIDs in this collection.
		/// Together with the call to GetUidMessageNumberMapping
		/// this function lets the caller know which UIDs are
		/// contained in the batch.
		/// </summary>
		/// <returns></returns>
		public System.Collections.Generic.List<string> GetUids()
		{
			return _entries.ConvertAll(delegate(UidEntry x)
				{
					return x.Uid;
				}
			);
		}

		/// <summary>
		/// Return the current UID/message number mapping table
		/// to the caller.
		/// </summary>
		/// <returns></returns>
		public System.Collections.Generic.Dictionary<long, string> GetUidMessageNumberMapping()
		{
			System.Collections.Generic.Dictionary<long,string> mapping=new System.Collections.Generic.Dictionary<long,string>();

			foreach(UidEntry entry in this._entries)
				mapping.Add(entry.Number, entry.Uid);

			return mapping;
		}

		/// <summary>
		/// Indicates whether the collection holds any UIDs.
		/// </summary>
		public bool HasUIDs()
		{
			return _entries.Count > 0;
		}

		/// <summary>
		/// Empties the collection, so that it can be filled again.
		/// </summary>
		public void Clear()
		{
			_byUid.Clear();
			_byNumber.Clear();
			_entries.Clear();
			CanAdd=true;
		}

		/// <summary>
		/// Removes the UID from this collection.
		/// </summary>
		/// <param name="number"></param>
		public void Remove(long number)
		{
			if(this._byNumber.ContainsKey(number))
			{
				UidEntry entry=this._byNumber[number];

				this._byUid.Remove(entry.Uid);
				this._entries.Remove(entry);
			}
			// Remove the message number from the mapping of message IDs vs
			// message numbers.
			this._byNumber.Remove(number);
		}
	}
}
