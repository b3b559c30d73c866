// Groups a serialized field under a heading in the inspector; inspector layout only, holds its values.
using System;

[AttributeUsage(AttributeTargets.Field)]
public class ZedLayoutAttribute : Attribute
{
	public string Group;
	public int Order;

	public ZedLayoutAttribute(string group)
	{
		Group = group;
	}
}
