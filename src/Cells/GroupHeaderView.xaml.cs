/*
 * Code-behind for a reusable content view whose layout is built from the paired XAML.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace CalraRa.Cells
{
    public partial class GroupHeaderView : ContentView
    {
        public GroupHeaderView()
        {
            InitializeComponent();
        }
    }
}
