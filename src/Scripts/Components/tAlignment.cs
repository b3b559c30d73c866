/// <summary>
/// Layout direction: horizontal or vertical.
/// </summary>
public enum tAlignment
{
	Horizontal,
	Vertical
}
