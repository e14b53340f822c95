/// <summary>
/// A component of a pooled object: ObjectPool calls these when it hands the object out and when it
/// takes it back.
/// </summary>
public interface IPoolItem
{
    void AwakePoolItem();
    void OnReleasePoolItem();
}
