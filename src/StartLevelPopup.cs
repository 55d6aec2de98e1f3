using DaltaZo;

public class StartLevelPopup : Window
{
}
