/*
 * Wraps a fresh GroupHeaderView inside a list cell so it can appear as a row.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace CalraRa.Cells;

[XamlCompilation(XamlCompilationOptions.Compile)]
public class GroupHeaderViewCell : ViewCell
{
    public GroupHeaderViewCell()
    {
        View = new GroupHeaderView { };
    }
}
