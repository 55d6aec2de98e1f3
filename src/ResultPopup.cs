using DaltaZo;

public class ResultPopup : Window
{
}
