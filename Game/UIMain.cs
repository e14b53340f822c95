/// <summary>
/// An empty window kept in UI's list like the others.
/// </summary>
public class UIMain : UIBase
{
}
