/// <summary>
/// An empty window; showing and closing come from UI and UIBase.
/// </summary>
public class UICloudSaveLoad : UIBase
{
}
