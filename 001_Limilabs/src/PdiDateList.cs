/*
 * Holds dates taken from a PdiHeader value, an exception-mode flag and an optional hash parameter.
 * Parse splits the value on commas, passes each item to a __0_00000_ method chosen by the mode and
 * keeps the non-null results. ToHeader writes the hash and mode parameters and joins the dates
 * back with commas through another pair of those methods.
 */
using System;
using System.Collections.Generic;
using Limilabs.Mail.PDI;

[___0__(486)]
internal class PdiDateList
{
  	private bool _isException;

  	private string _hash;

  	private readonly List<DateTime> _dates;

  	public bool IsException
	{
        get
		{
			return this._isException;
		}
        set
		{
			this._isException = value;
		}
	}

  	public string Hash
	{
        get
		{
			return this._hash;
		}
        set
		{
			this._hash = value;
		}
	}

  	public List<DateTime> Dates
	{
        get
		{
			return this._dates;
		}
	}

  	public PdiDateList()
	{
		this._dates = new List<DateTime>();
	}

  	public static PdiDateList Parse(PdiHeader header)
	{
        PdiDateList list = new PdiDateList();
		// Any mode other than "exception", including none, selects the second branch, so a header
		// that ToHeader writes without a mode parses back as non-exception.
		if (header.GetKeyParameter("mode") == "exception")
		{
            // StringSplitOptions.None keeps empty items, so "a,,b" yields three, and the empty one
            // is kept only if conversion returns a date.
            string[] array = header.Value.Split(',', StringSplitOptions.None);
            for (int i = 0; i < array.Length; i++)
			{
                DateTime? date = __0_00000_.__00(array[i]);
				if (date != null)
				{
					list.Dates.Add(date.Value);
				}
			}
            list.IsException = true;
		}
		else
		{
            string[] array2 = header.Value.Split(',', StringSplitOptions.None);
            for (int j = 0; j < array2.Length; j++)
			{
                DateTime? date2 = __0_00000_.___(array2[j]);
				if (date2 != null)
				{
					list.Dates.Add(date2.Value);
				}
			}
			list.IsException = false;
		}
		list.Hash = header.GetKeyParameter("hash");
		return list;
	}

  	public PdiHeader ToHeader(string name)
	{
        // A null or empty hash writes no hash parameter.
        bool hasHash = !string.IsNullOrEmpty(this.Hash);
        PdiHeader pdiHeader = new PdiHeader(name);
		if (hasHash)
		{
			pdiHeader.KeyParameters.Add(new KeyValues("hash", this.Hash));
		}
		if (this.IsException)
		{
			pdiHeader.KeyParameters.Add(new KeyValues("mode", "exception"));
			pdiHeader.RawValue = string.Join(",", this.Dates.ConvertAll<string>((DateTime x) => __0_00000_.___0(x)).ToArray());
		}
		else
		{
			pdiHeader.RawValue = string.Join(",", this.Dates.ConvertAll<string>((DateTime x) => __0_00000_.__0_(x)).ToArray());
		}
		return pdiHeader;
	}
}
