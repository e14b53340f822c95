public class UICloudSaveLoad : UIBase
{
}
