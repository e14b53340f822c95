/// <summary>
/// An int held in a type of its own. Plain: the value is not masked.
/// </summary>
public struct EncInt
{
    int value;

    public static implicit operator int(EncInt v)
    {
        return v.value;
    }

    public static implicit operator EncInt(int v)
    {
        EncInt e;
        e.value = v;
        return e;
    }
}
