/*
 * Builds a list cell whose content is a new GroupHeaderView2 instance.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace CalraRa.Cells;

[XamlCompilation(XamlCompilationOptions.Compile)]
public class MenuItemCell : ViewCell
{
    public MenuItemCell()
    {
        View = new GroupHeaderView2 { };
    }
}
