/*
 * Assembly-level attribute, at most one per assembly, holding one string fixed at construction and
 * read through Value.
 */
using System;

[___0__(7)]
[AttributeUsage(AttributeTargets.Assembly, Inherited = true, AllowMultiple = false)]
internal class AssemblyTagAttribute : Attribute
{
  	private readonly string _value;

  	public string Value
	{
        get
		{
			return this._value;
		}
	}

  	public AssemblyTagAttribute(string value)
	{
		this._value = value;
	}
}
