// Groups a serialized field under a heading in the inspector; inspector layout only, holds its values.
using System;

[AttributeUsage(AttributeTargets.Field)]
public class WelteviaLayoutAttribute : Attribute
{
	public string Group;
	public int Order;

	public WelteviaLayoutAttribute(string group)
	{
		Group = group;
	}
}
