/*
 * Code-behind for a second reusable content view, also built from its paired XAML.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace CalraRa.Cells
{
    public partial class GroupHeaderView2 : ContentView
    {
        public GroupHeaderView2()
        {
            InitializeComponent();
        }
    }
}
