namespace Syncfusion.Maui.RichTextEditor
{
    /// <summary>
    /// Where a clicked link lies in the page: its left, bottom, width and height.
    /// </summary>
    internal class LinkPosition
    {
        internal LinkPosition(double x, double y, double w, double h)
        {
            X = x;
            Y = y;
            W = w;
            H = h;
        }

        internal double X { get; }

        internal double Y { get; }

        internal double W { get; }

        internal double H { get; }
    }
}
