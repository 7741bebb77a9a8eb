namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// One entry of a bookmark's edit menu: the localized name shown and matched on tap, and its icon glyph.
    /// </summary>
    internal sealed class ContextMenuItem
    {
        internal ContextMenuItem(string name, string icon)
        {
            this.Name = name;
            this.Icon = icon;
        }

        public string Name { get; set; }

        public string Icon { get; set; }
    }
}
