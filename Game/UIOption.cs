public class UIOption : UIBase
{
    public bool IsPauseWindow;
    // Run when the window is closed.
    public System.Action OnClose;

    public override void Close()
    {
        base.Close();
        if (OnClose != null)
            OnClose();
    }
}
