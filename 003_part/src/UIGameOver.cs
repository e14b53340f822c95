public class UIGameOver : UIBase
{
}
