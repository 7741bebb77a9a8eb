/*
 * Reads theme colours stored as bindable property values on the viewer and returns them as Color
 * through internal read-only accessors, so only code inside the assembly can read them. One change
 * callback copies a new scroll indicator colour straight onto the start and end indicator views,
 * which keeps them in step without waiting for the colour to be read again.
 */
namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// The viewer's private theme colours that CalvaRo.cs declares without readers; the toolbars and panels read them here.
    /// </summary>
    public partial class CalvaRo
    {
        internal Color PrimaryToolbarViewDesktopEntryViewUnFocusedColor
        {
            // Each getter casts the stored object to Color. A null value comes back as null, and a
            // value of any other type throws an InvalidCastException.
            get => (Color)GetValue(PrimaryToolbarViewDesktopEntryViewUnFocusedColorProperty);
        }

        internal Color PrimaryToolbarViewEntryViewStrokeColor
        {
            get => (Color)GetValue(PrimaryToolbarViewEntryViewStrokeColorProperty);
        }

        internal Color MobileToolbarIconIsPressedColor
        {
            get => (Color)GetValue(MobileToolbarIconIsPressedColorProperty);
        }

        internal Color MobileToolbarIconIsHoveredColor
        {
            get => (Color)GetValue(MobileToolbarIconIsHoveredColorProperty);
        }

        internal Color MobileToolbarBackgroundColor
        {
            get => (Color)GetValue(MobileToolbarBackgroundColorProperty);
        }

        internal Color MobileSearchBusyIndicatorColor
        {
            get => (Color)GetValue(MobileSearchBusyIndicatorColorProperty);
        }

        internal Color MobileSeparatorColor
        {
            get => (Color)GetValue(MobileSeparatorColorProperty);
        }

        internal Color MobileToolbarTextColor
        {
            get => (Color)GetValue(MobileToolbarTextColorProperty);
        }

        internal Color MobileToolbarSliderActiveFillColor
        {
            get => (Color)GetValue(MobileToolbarSliderActiveFillColorProperty);
        }

        internal Color MobileToolbarSliderInActiveFillColor
        {
            get => (Color)GetValue(MobileToolbarSliderInActiveFillColorProperty);
        }

        internal Color MobileToolbarSliderThumbStyleColor
        {
            get => (Color)GetValue(MobileToolbarSliderThumbStyleColorProperty);
        }

        internal Color PageLayoutModeSelectionColor
        {
            get => (Color)GetValue(PageLayoutModeSelectionColorProperty);
        }

        internal Color ScrollableIndicatorColor
        {
            // Returns the current value. Whenever that value changes, the callback below also
            // applies it to the indicator views.
            get => (Color)GetValue(ScrollableIndicatorColorProperty);
        }

        /// <summary>
        /// Pushes a changed indicator colour to the toolbar's scroll indicators at once.
        /// </summary>
        private static void ScrollableIndicatorColor_PropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // A new value that is null or not a Color, or a bindable that isn't a CalvaRo, does
            // nothing, so the indicators keep their previous colour.
            if (bindable is CalvaRo pdfViewer && newValue is Color color)
            {
                // Each indicator is checked on its own, so a missing indicator does not stop the
                // other one from being coloured.
                if (pdfViewer.ScrollableIndicatorStart != null)
                {
                    pdfViewer.ScrollableIndicatorStart.BackgroundColor = color;
                }

                if (pdfViewer.ScrollableIndicatorEnd != null)
                {
                    pdfViewer.ScrollableIndicatorEnd.BackgroundColor = color;
                }
            }
        }
    }
}
