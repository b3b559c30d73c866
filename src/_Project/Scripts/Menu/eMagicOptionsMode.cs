// Which magic options dialog tMenuFramework shows: the standard one or the out-of-magic one.
public enum eMagicOptionsMode
{
	Standard,
	OutOfMagic
}
