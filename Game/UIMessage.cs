using DG.Tweening;

/// <summary>
/// A toast: shows its text for 2 s, then closes itself.
/// </summary>
public class UIMessage : UIBase
{
    public string Text;

    public void show(string text)
    {
        Text = text;
        DOTween.Kill(this);
        DOVirtual.DelayedCall(2f, Close).SetId(this);
    }
}
