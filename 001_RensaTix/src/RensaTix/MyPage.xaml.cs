namespace RensaTix;

/// <summary>
/// The shell's "My" content (route MyData).
/// </summary>
public partial class MyPage : ContentPage
{
    public MyPage()
    {
        InitializeComponent();
    }
}
