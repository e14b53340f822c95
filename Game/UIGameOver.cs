/// <summary>
/// An empty window that UI can show, find and close.
/// </summary>
public class UIGameOver : UIBase
{
}
