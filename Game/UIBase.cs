/// <summary>
/// A window that UI shows.
/// </summary>
public class UIBase
{
    public virtual void Close()
    {
        UI.remove(this);
    }
}
