// Holds a value (an inventory item's count).
public class tWatched<T>
{
    public tWatched(T value)
    {
        Value = value;
    }

    public T Value { get; set; }

    public override string ToString()
    {
        return Value.ToString();
    }
}
