namespace CalraRa.Controls
{
    /// <summary>A thin horizontal line between sections of a page.</summary>
    public class SectionDivider : BoxView
    {
        public SectionDivider()
        {
            HeightRequest = 1;
            Color = Colors.LightGray;
            HorizontalOptions = LayoutOptions.Fill;
        }
    }
}
