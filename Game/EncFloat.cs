/// <summary>
/// A float held in a type of its own. Plain: the value is not masked.
/// </summary>
public struct EncFloat
{
    float value;

    public static implicit operator float(EncFloat v)
    {
        return v.value;
    }

    public static implicit operator EncFloat(float v)
    {
        EncFloat e;
        e.value = v;
        return e;
    }
}
