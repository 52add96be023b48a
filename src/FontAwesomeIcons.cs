namespace FontAwesome
{
    /// <summary>Font Awesome glyphs the pages name (fonts FA-R, FA-S, FA-B).</summary>
    public static class FontAwesomeIcons
    {
        public const string Star = "\uf005";
        public const string ChevronRight = "\uf054";
    }
}
