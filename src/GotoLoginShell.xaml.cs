/*
 * A Shell whose layout lives in XAML; construction only loads that markup.
 */
namespace CalraRa;

public partial class GotoLoginShell : Shell
{
    public GotoLoginShell()
    {
        InitializeComponent();
    }
}
