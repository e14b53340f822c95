public class UIMain : UIBase
{
}
