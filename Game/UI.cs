using System.Collections.Generic;

/// <summary>
/// The shown windows, in the order shown: the last is in front. Windows hold state; nothing is drawn.
/// </summary>
public class UI
{
    static List<UIBase> windows = new List<UIBase>();

    // Called when Escape is pressed (GameCamera reads the key).
    public static System.Action OnEscapeKeyDown;

    public static UIBase Front
    {
        get { return windows.Count > 0 ? windows[windows.Count - 1] : null; }
    }

    /// <summary>
    /// Brings the window of type T to the front, made when it is not shown.
    /// </summary>
    public static T Show<T>() where T : UIBase, new()
    {
        T window = Find<T>();
        if (window == null)
            window = new T();
        windows.Remove(window);
        windows.Add(window);
        return window;
    }

    public static T Find<T>() where T : UIBase
    {
        return windows.Find(x => x is T) as T;
    }

    public static bool IsShow<T>() where T : UIBase
    {
        return Find<T>() != null;
    }

    public static void Close<T>() where T : UIBase
    {
        T window = Find<T>();
        if (window != null)
            window.Close();
    }

    public static void Toast(string text)
    {
        Show<UIMessage>().show(text);
    }

    internal static void remove(UIBase window)
    {
        windows.Remove(window);
    }
}
