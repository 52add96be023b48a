/*
 * Shell subclass whose constructor only loads its XAML-defined layout.
 */
namespace CalraRa
{
    public partial class ImportantNoticesShell : Microsoft.Maui.Controls.Shell
    {
        public ImportantNoticesShell()
        {
            InitializeComponent();
        }
    }
}
