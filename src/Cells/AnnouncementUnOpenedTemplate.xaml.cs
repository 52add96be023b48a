/*
 * Code-behind for a list cell whose layout is loaded from its paired XAML markup.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace CalraRa.Cells
{
    public partial class AnnouncementUnOpenedTemplate : ViewCell
    {
        public AnnouncementUnOpenedTemplate()
        {
            InitializeComponent();
        }
    }
}
