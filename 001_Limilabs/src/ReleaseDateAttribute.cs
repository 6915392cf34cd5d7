/*
 * Assembly attribute, one per assembly, that parses its argument as yyyy.MM.dd with the invariant
 * culture at construction; any other format throws FormatException.
 */
using System;
using System.Globalization;

[AttributeUsage(AttributeTargets.Assembly, Inherited = true, AllowMultiple = false), ___0__(7)]
internal class ReleaseDateAttribute : Attribute
{
  	private readonly DateTime _date;

  	public DateTime Date
	{
        get
		{
			return this._date;
		}
	}

  	public ReleaseDateAttribute(string date)
	{
		this._date = DateTime.ParseExact(date, "yyyy.MM.dd", CultureInfo.InvariantCulture);
	}
}
