namespace CalraRa.Controls
{
    /// <summary>
    /// A scroll view that moves its header (ParallaxView) at a slower pace than the content.
    /// </summary>
    public class ParallaxScrollView : ScrollView
    {
        public View ParallaxView { get; set; }

        public ParallaxScrollView()
        {
            Scrolled += (sender, e) => Parallax();
        }

        public void Parallax()
        {
            if (ParallaxView == null)
                return;
            // Scrolling down moves the header up at half the speed; pulling past the top leaves it in place.
            ParallaxView.TranslationY = ScrollY > 0 ? ScrollY / 2 : 0;
        }
    }
}
