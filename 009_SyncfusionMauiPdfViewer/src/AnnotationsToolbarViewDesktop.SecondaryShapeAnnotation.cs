using System.Linq;
using Microsoft.Maui.Controls;
using Syncfusion.Maui.Toolbar;

namespace Syncfusion.Maui.PdfViewer;

/// <summary>
/// Represents the secondary annotation toolbar for rectangle-based annotations in the PDF viewer's desktop view.
/// </summary>
sealed class RectangleSecondaryAnnotationToolbarViewDesktop : AnnotationsToolbarViewDesktop
{
    /// <summary>
    /// Initializes a new instance of the <see cref="RectangleSecondaryAnnotationToolbarViewDesktop"/> class.
    /// </summary>
    /// <param name="e">The <see cref="CalvaRo"/> instance that owns this toolbar.</param>
    public RectangleSecondaryAnnotationToolbarViewDesktop(CalvaRo e) : base(e, "RectangleAnnotationEditToolbar")
    {
        // The swap happens only when both buttons exist. Hiding the generic button without a
        // replacement would leave the toolbar with no shape tool button.
        if (this.ShapeButton != null && this.RectangleButton != null)
        {
            this.ShapeButton.IsVisible = false;                // hides generic shape button
            this.RectangleButton.IsVisible = true;            // shows rectangle-specific button
        }

        // The separator is found by its item name, because it has no typed property. If the
        // toolbar or its items are null, or no item has that name, the lookup gives null and the
        // separator is left alone.
        var colorPickerSeparator = this.ScrollableToolbar?.Items?
                .OfType<SfToolbarItem>()              // only look at named toolbar items
                .FirstOrDefault(i => i.Name == "ColorPickerSeparator")?.View; // grab the underlying view
        if (colorPickerSeparator != null)
            colorPickerSeparator.IsVisible = true;
        
        // Each control is null-checked on its own, so a toolbar layout that lacks one control
        // still shows the others.
        if (this.ColorPickerButton != null)
            this.ColorPickerButton.IsVisible = true;

        if (this.ThicknessButton != null)
            this.ThicknessButton.IsVisible = true;
    }
}

// Circle secondary annotation toolbar for desktop view
sealed class CircleSecondaryAnnotationToolbarViewDesktop : AnnotationsToolbarViewDesktop
{
    public CircleSecondaryAnnotationToolbarViewDesktop(CalvaRo e) : base(e, "CircleAnnotationEditToolbar")
    {
        // Both buttons must exist before swapping, so the toolbar is never left without any shape
        // tool button.
        if (this.ShapeButton != null && this.CircleButton != null)
        {
            this.ShapeButton.IsVisible = false;                // hide the generic shape button
            this.CircleButton.IsVisible = true;               // show the circle button
        }

        // The separator lookup matches on the item name and tolerates a null toolbar or item list.
        var colorPickerSeparator = this.ScrollableToolbar?.Items?
                .OfType<SfToolbarItem>()              // only look at named toolbar items
                .FirstOrDefault(i => i.Name == "ColorPickerSeparator")?.View; // grab the underlying view
        if (colorPickerSeparator != null)
            colorPickerSeparator.IsVisible = true;
        
        if (this.ColorPickerButton != null)
            this.ColorPickerButton.IsVisible = true;

        if (this.ThicknessButton != null)
            this.ThicknessButton.IsVisible = true;
    }
}

// Line secondary annotation toolbar for desktop view
sealed class LineSecondaryAnnotationToolbarViewDesktop : AnnotationsToolbarViewDesktop
{
    public LineSecondaryAnnotationToolbarViewDesktop(CalvaRo e) : base(e, "LineAnnotationEditToolbar")
    {
        // The swap is skipped unless both the generic and the line button exist.
        if (this.ShapeButton != null && this.LineButton != null)
        {
            this.ShapeButton.IsVisible = false;                // hide generic shape button
            this.LineButton.IsVisible = true;                  // show the line button
        }

        // The separator lookup matches on the item name and tolerates a null toolbar or item list.
        var colorPickerSeparator = this.ScrollableToolbar?.Items?
                .OfType<SfToolbarItem>()              // only look at named toolbar items
                .FirstOrDefault(i => i.Name == "ColorPickerSeparator")?.View; // grab the underlying view
        if (colorPickerSeparator != null)
            colorPickerSeparator.IsVisible = true;
        
        if (this.ColorPickerButton != null)
            this.ColorPickerButton.IsVisible = true;

        if (this.ThicknessButton != null)
            this.ThicknessButton.IsVisible = true;
    }
}

// Arrow secondary annotation toolbar for desktop view
sealed class ArrowSecondaryAnnotationToolbarViewDesktop : AnnotationsToolbarViewDesktop
{
    public ArrowSecondaryAnnotationToolbarViewDesktop(CalvaRo e) : base(e, "ArrowAnnotationEditToolbar")
    {
        // The swap is skipped unless both the generic and the arrow button exist.
        if (this.ShapeButton != null && this.ArrowButton != null)
        {
            this.ShapeButton.IsVisible = false;              // hides the generic shape button
            this.ArrowButton.IsVisible = true;               // shows the arrow button
        }

        // The separator lookup matches on the item name and tolerates a null toolbar or item list.
        var colorPickerSeparator = this.ScrollableToolbar?.Items?
                .OfType<SfToolbarItem>()              // only look at named toolbar items
                .FirstOrDefault(i => i.Name == "ColorPickerSeparator")?.View; // grab the underlying view
        if (colorPickerSeparator != null)
            colorPickerSeparator.IsVisible = true;
        
        if (this.ColorPickerButton != null)
            this.ColorPickerButton.IsVisible = true;

        if (this.ThicknessButton != null)
            this.ThicknessButton.IsVisible = true;
    }
}

// Polygon secondary annotation toolbar for desktop view
sealed class PolygonSecondaryAnnotationToolbarViewDesktop : AnnotationsToolbarViewDesktop
{
    public PolygonSecondaryAnnotationToolbarViewDesktop(CalvaRo e) : base(e, "PolygonAnnotationEditToolbar")
    {
        // The shape button is hidden only when the shape, polygon and cloud buttons all exist. If
        // any of them is missing, the generic shape button keeps whatever visibility the base
        // toolbar gave it.
        if (this.ShapeButton != null && this.PolygonButton != null && this.CloudButton != null)
        {
            this.ShapeButton.IsVisible = false;               // hides the generic shape button
            this.PolygonButton.IsVisible = true;              // shows the polygon button
        }

        // The separator lookup matches on the item name and tolerates a null toolbar or item list.
        var colorPickerSeparator = this.ScrollableToolbar?.Items?
            .OfType<SfToolbarItem>()              // only look at named toolbar items
            .FirstOrDefault(i => i.Name == "ColorPickerSeparator")?.View; // grab the underlying view
        if (colorPickerSeparator != null)
            colorPickerSeparator.IsVisible = true;
        
        if (this.ColorPickerButton != null)
            this.ColorPickerButton.IsVisible = true;

        if (this.ThicknessButton != null)
            this.ThicknessButton.IsVisible = true;
    }
}

// Polyline secondary annotation toolbar for desktop view
sealed class PolylineSecondaryAnnotationToolbarViewDesktop : AnnotationsToolbarViewDesktop
{
    public PolylineSecondaryAnnotationToolbarViewDesktop(CalvaRo e) : base(e, "PolylineAnnotationEditToolbar")
    {
        // The swap is skipped unless both the generic and the polyline button exist.
        if (this.ShapeButton != null && this.PolylineButton != null)
        {
            this.ShapeButton.IsVisible = false;               // hides the generic shape button
            this.PolylineButton.IsVisible = true;             // show the polyline button
        }

        // The separator lookup matches on the item name and tolerates a null toolbar or item list.
        var colorPickerSeparator = this.ScrollableToolbar?.Items?
            .OfType<SfToolbarItem>()              // only look at named toolbar items
            .FirstOrDefault(i => i.Name == "ColorPickerSeparator")?.View; // grab the underlying view
        if (colorPickerSeparator != null)
            colorPickerSeparator.IsVisible = true;
        
        if (this.ColorPickerButton != null)
            this.ColorPickerButton.IsVisible = true;

        if (this.ThicknessButton != null)
            this.ThicknessButton.IsVisible = true;
    }
}

// Ink secondary annotation toolbar for desktop view
sealed class InkSecondaryAnnotationToolbarViewDesktop : AnnotationsToolbarViewDesktop
{
    /// <summary>
    /// Ink marks have no generic group button to swap. Only the colour and thickness controls are
    /// turned on.
    /// </summary>
    public InkSecondaryAnnotationToolbarViewDesktop(CalvaRo e)
        : base(e, "InkAnnotationEditToolbar")
    {
        // No shape swapping needed here
        var colorPickerSeparator = this.ScrollableToolbar?.Items?
            .OfType<SfToolbarItem>()              // only look at named toolbar items
            .FirstOrDefault(i => i.Name == "ColorPickerSeparator")?.View; // grab the underlying view
        if (colorPickerSeparator != null)
            colorPickerSeparator.IsVisible = true;
        
        if (this.ColorPickerButton != null)
            this.ColorPickerButton.IsVisible = true;

        if (this.ThicknessButton != null)
            this.ThicknessButton.IsVisible = true;
    }
}

// Eraser secondary annotation toolbar for desktop view
sealed class EraserSecondaryAnnotationToolbarViewDesktop : AnnotationsToolbarViewDesktop
{
    public EraserSecondaryAnnotationToolbarViewDesktop(CalvaRo e)
        : base(e, "EraserEditToolbar")
    {
        // The eraser toolbar shows the separator and thickness but never touches the colour
        // picker. The picker stays as the base toolbar left it.
        var colorPickerSeparator = this.ScrollableToolbar?.Items?
            .OfType<SfToolbarItem>()              // only look at named toolbar items
            .FirstOrDefault(i => i.Name == "ColorPickerSeparator")?.View; // grab the underlying view
        if (colorPickerSeparator != null)
            colorPickerSeparator.IsVisible = true;
        
        if (this.ThicknessButton != null)
            this.ThicknessButton.IsVisible = true;
    }
}

// FreeText secondary annotation toolbar for desktop view
sealed class FreeTextSecondaryAnnotationToolbarViewDesktop : AnnotationsToolbarViewDesktop
{
    public FreeTextSecondaryAnnotationToolbarViewDesktop(CalvaRo e)
        : base(e, "FreeTextAnnotationEditToolbar")
    {
        // The separator lookup matches on the item name and tolerates a null toolbar or item list.
        var colorPickerSeparator = this.ScrollableToolbar?.Items?
            .OfType<SfToolbarItem>()              // only look at named toolbar items
            .FirstOrDefault(i => i.Name == "ColorPickerSeparator")?.View; // grab the underlying view
        if (colorPickerSeparator != null)
            colorPickerSeparator.IsVisible = true;
        
        if (this.ColorPickerButton != null)
            this.ColorPickerButton.IsVisible = true;

        // A free-text box shows font size as well as colour and thickness. Font size is turned on
        // before thickness, but each call only sets a flag, so the order has no effect.
        if (this.FreeTextFontSizeButton != null)
            this.FreeTextFontSizeButton.IsVisible = true;
        
        if (this.ThicknessButton != null)
            this.ThicknessButton.IsVisible = true;
    }
}

// Sticky note secondary annotation toolbar for desktop view
sealed class StickyNoteSecondaryAnnotationToolbarViewDesktop : AnnotationsToolbarViewDesktop
{
    public StickyNoteSecondaryAnnotationToolbarViewDesktop(CalvaRo e)
        : base(e, "StickyNoteAnnotationEditToolbar")
    {
        // The separator lookup matches on the item name and tolerates a null toolbar or item list.
        var colorPickerSeparator = this.ScrollableToolbar?.Items?
            .OfType<SfToolbarItem>()              // only look at named toolbar items
            .FirstOrDefault(i => i.Name == "ColorPickerSeparator")?.View; // grab the underlying view
        if (colorPickerSeparator != null)
            colorPickerSeparator.IsVisible = true;
        
        if (this.ColorPickerButton != null)
            this.ColorPickerButton.IsVisible = true;

        // A sticky note is drawn as an icon, not a stroke, so this toolbar turns thickness off
        // explicitly instead of leaving it at the base state. The icon picker below takes its
        // place.
        if (this.ThicknessButton != null)
            this.ThicknessButton.IsVisible = false;
        
        if (this.StickyNoteIconsButton != null)
            this.StickyNoteIconsButton.IsVisible = true;
    }
}

// Highlight annotation toolbar for desktop view
sealed class HighlightAnnotationToolbarViewDesktop : AnnotationsToolbarViewDesktop
{
    public HighlightAnnotationToolbarViewDesktop(CalvaRo e) : base(e, "HighlightAnnotationEditToolbar")
    {
        // Text-markup toolbars hide the generic markup button only when the specific button exists
        // too. If it were hidden alone, the toolbar would have no markup tool button at all.
        if (this.TextMarkupButton != null && this.HighlightButton != null)
        {
            this.TextMarkupButton.IsVisible = false;          // hide text-markup button
            this.HighlightButton.IsVisible = true;            // show the highlight button
        }

        // Highlight, strike-out and underline show colour but never set thickness. The thickness
        // button stays as the base toolbar left it.
        var colorPickerSeparator = this.ScrollableToolbar?.Items?
            .OfType<SfToolbarItem>()              // only look at named toolbar items
            .FirstOrDefault(i => i.Name == "ColorPickerSeparator")?.View; // grab the underlying view
        if (colorPickerSeparator != null)
            colorPickerSeparator.IsVisible = true;
        
        if (this.ColorPickerButton != null)
            this.ColorPickerButton.IsVisible = true;
    }
}

// Strikeout annotation toolbar for desktop view
sealed class StrikeOutAnnotationToolbarViewDesktop : AnnotationsToolbarViewDesktop
{
    public StrikeOutAnnotationToolbarViewDesktop(CalvaRo e) : base(e, "StrikeOutAnnotationEditToolbar")
    {
        // The swap is skipped unless both the markup and the strike-out button exist.
        if (this.TextMarkupButton != null && this.StrikeoutButton != null)
        {
            this.TextMarkupButton.IsVisible = false;          // hide text-markup button
            this.StrikeoutButton.IsVisible = true;            // show the strike-out button
        }

        // The separator lookup matches on the item name and tolerates a null toolbar or item list.
        var colorPickerSeparator = this.ScrollableToolbar?.Items?
            .OfType<SfToolbarItem>()              // only look at named toolbar items
            .FirstOrDefault(i => i.Name == "ColorPickerSeparator")?.View; // grab the underlying view
        if (colorPickerSeparator != null)
            colorPickerSeparator.IsVisible = true;
        
        if (this.ColorPickerButton != null)
            this.ColorPickerButton.IsVisible = true;
    }
}

// Underline annotation toolbar for desktop view
sealed class UnderlineAnnotationToolbarViewDesktop : AnnotationsToolbarViewDesktop
{
    public UnderlineAnnotationToolbarViewDesktop(CalvaRo e) : base(e, "UnderlineAnnotationEditToolbar")
    {
        // The swap is skipped unless both the markup and the underline button exist.
        if (this.TextMarkupButton != null && this.UnderlineButton != null)
        {
            this.TextMarkupButton.IsVisible = false;          // hide text-markup button
            this.UnderlineButton.IsVisible = true;            // show the underline button
        }

        // The separator lookup matches on the item name and tolerates a null toolbar or item list.
        var colorPickerSeparator = this.ScrollableToolbar?.Items?
            .OfType<SfToolbarItem>()              // only look at named toolbar items
            .FirstOrDefault(i => i.Name == "ColorPickerSeparator")?.View; // grab the underlying view
        if (colorPickerSeparator != null)
            colorPickerSeparator.IsVisible = true;
        
        if (this.ColorPickerButton != null)
            this.ColorPickerButton.IsVisible = true;
    }
}
