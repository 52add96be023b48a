namespace CalraRa.Cells
{
    /// <summary>
    /// An announcement already opened: the same rows as the unopened cell, not in bold.
    /// </summary>
    public partial class AnnouncementOpenedTemplate : ViewCell
    {
        public AnnouncementOpenedTemplate()
        {
            InitializeComponent();
        }
    }
}
