/*
 * Builds a vertical drop-down list of shape tools on an SfToolbar and turns a tap on one of them
 * into a drawing mode on the owning viewer. The constructor fills a table that maps each key to an
 * icon and a text. AddItems turns each entry into a labeled icon button, named by its key, and
 * places it in both the scrollable toolbar and Items. Toolbar_Tapped switches on that key to set
 * the viewer's annotation mode, show the matching secondary toolbar and hide the list, while
 * ShapeAnnotation_Touch keeps one tracked button styled across press, hover and exit. DisposeItem
 * unhooks both handlers, releases every toolbar and nulls the viewer reference.
 */
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Toolbar;
using System.Collections.Generic;
using System.Linq;
using Color = Microsoft.Maui.Graphics.Color;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Represents a class that holds the shape annotation list view items.
    /// </summary>
    /// <seealso cref="Toolbar" />
    internal sealed class ShapeAnnotationListView : Toolbar
    {
        /// <summary>
        /// Represents the local instance of <see cref="CalvaRo"/>.
        /// </summary>
        private CalvaRo? pdfViewer;

        /// <summary>
        /// Holds the view for UI updation.
        /// </summary>
        private View? iconView;

        /// <summary>
        /// Represents a toolbar item in a PDF viewer.
        /// </summary>
        private ToolbarItem? pdfViewerToolbarItem;

        /// <summary>
        /// The string value of square.
        /// </summary>
        private string squareText = CalvaRoResources.GetLocalizedString("Square") ?? "Square";

        /// <summary>
        /// The string value of circle.
        /// </summary>
        private string circleText = CalvaRoResources.GetLocalizedString("Circle") ?? "Circle";

        /// <summary>
        /// The string value of line.
        /// </summary>
        private string lineText = CalvaRoResources.GetLocalizedString("Line") ?? "Line";

        /// <summary>
        /// The string value of arrow.
        /// </summary>
        private string arrowText = CalvaRoResources.GetLocalizedString("Arrow") ?? "Arrow";

        /// <summary>
        /// The string value of Polyline.
        /// </summary>
        private string polylineText = CalvaRoResources.GetLocalizedString("Polyline") ?? "Polyline";

        /// <summary>
        /// The string value of polygon.
        /// </summary>
        private string polygonText = CalvaRoResources.GetLocalizedString("Polygon") ?? "Polygon";

        /// <summary>
        /// The string value of cloud.
        /// </summary>
        private string cloudText = CalvaRoResources.GetLocalizedString("Cloud") ?? "Cloud";

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ShapeAnnotationListView"/> class.
        /// </summary>
        /// <param name="pdfViewer">An instance of <see cref="CalvaRo"/>.</param>
        public ShapeAnnotationListView(CalvaRo pdfViewer)
        {
            // Stored first, because AddItems reads the viewer's text color, flow direction and
            // current annotation mode while it builds the buttons.
            this.pdfViewer = pdfViewer;
            // Name must be set before AddItems, since each button's automation ID is Name plus its
            // key: "Square" becomes "ShapeAnnotationDropDownSquare". The scrollable toolbar also
            // reuses Name as its own automation ID.
            this.Name = "ShapeAnnotationDropDown";
            // Created before AddItems, which appends a ToolbarItem wrapper to it for each button
            // it builds.
            this.Items = new(this);
            this.ScrollableToolbar = new SfToolbar();
            if (this.ScrollableToolbar != null)
            {
                // Vertical orientation stacks the buttons as a list instead of a row.
                this.ScrollableToolbar.Orientation = ToolbarOrientation.Vertical;
            }

            // The keys are fixed English names that Toolbar_Tapped and GetAnnotationModeFromKey
            // switch on, and the tuple carries the icon glyph and the localized label. A new shape
            // needs a case in both switches, and Dictionary.Add throws on a duplicate key.
            var shapeAnnotations = new Dictionary<string, (string Icon, string Text)>();
            shapeAnnotations.Add("Square", (ToolbarMaterialFontName.Square, squareText));
            shapeAnnotations.Add("Circle", (ToolbarMaterialFontName.Circle, circleText));
            shapeAnnotations.Add("Line", (ToolbarMaterialFontName.Line, lineText));
            shapeAnnotations.Add("Arrow", (ToolbarMaterialFontName.Arrow, arrowText));
            shapeAnnotations.Add("Polygon", (ToolbarMaterialFontName.Polygon, polygonText));
            shapeAnnotations.Add("Polyline", (ToolbarMaterialFontName.Polyline, polylineText));
            shapeAnnotations.Add("Cloud", (ToolbarMaterialFontName.Cloud, cloudText));
            this.AddItems(shapeAnnotations);
            if (this.ScrollableToolbar != null)
            {
                this.ScrollableToolbar.AutomationId = this.Name!;
                this.ScrollableToolbar.Background = Colors.Transparent;
                // Both handlers are attached only after the items exist, and DisposeItem removes
                // exactly these two.
                this.ScrollableToolbar.Tapped += this.Toolbar_Tapped;
                this.ScrollableToolbar.ItemTouchInteraction += this.ShapeAnnotation_Touch;
            }
        }
        #endregion

        /// <summary>
        /// Each entry becomes a ToolbarButtonIcon sized with the desktop list width and the shape
        /// label width. Its icon and label take the viewer's list text color, and it gets an
        /// automation ID and semantic description. An entry gets no button at all when the viewer
        /// or either label is null.
        /// </summary>
        internal void AddItems(Dictionary<string, (string Icon, string Text)> items)
        {
            foreach (var item in items)
            {
                // The entry's text is passed here. Text that matches none of the English cases
                // comes back unchanged, so the label then shows the tuple text as given.
                string itemText = this.GetDisplayTextForKey(item.Value.Text);
                var iconView = new ToolbarButtonIcon(item.Value.Icon, itemText, true, ToolbarConstants.ListViewWidthDesktop, ToolbarConstants.ShapeAnnotationListViewLabelItemsWidthRequest);
                if (iconView != null && pdfViewer != null && iconView.IconLabel != null && iconView.IconNameLabel != null)
                {
                    iconView.IconLabel.TextColor = pdfViewer.ShapeAnnotationListViewTextColor;
                    iconView.IconNameLabel.TextColor = pdfViewer.ShapeAnnotationListViewTextColor;
                    var automationId = this.Name + item.Key;
                    iconView.AutomationId = automationId;
                    SemanticProperties.SetDescription(iconView, automationId);
                    // In right-to-left layout the icon gets 8 left and 16 right padding and the
                    // name gets 8 right padding, since Thickness takes left, top, right, bottom.
                    if (pdfViewer.FlowDirection == FlowDirection.RightToLeft)
                    {
                        iconView.IconLabel.Padding = new Thickness(8, 0, 16, 0);
                        iconView.IconNameLabel.Padding = new Thickness(0, 0, 8, 0);
                    }

                    // The button for the mode already active on the viewer starts out highlighted
                    // and is remembered in iconView, so ShapeAnnotation_Touch can clear it on the
                    // next interaction. Cloud and Polygon both map to AnnotationMode.Polygon, so
                    // both buttons match while that mode is active, and iconView keeps whichever
                    // of the two is built later.
                    if (pdfViewer != null && pdfViewer.AnnotationMode == this.GetAnnotationModeFromKey(item.Key))
                    {
                        iconView.Background = this.GetPressedColor();
                        iconView.StrokeShape = this.GetRoundRectangle();
                        this.iconView = iconView;
                    }

                    // Name = item.Key is what Toolbar_Tapped switches on, so it must stay the
                    // English key and not become the localized text.
                    this.ScrollableToolbar?.Items?.Add(new SfToolbarItem { View = iconView, Alignment = ToolbarItemAlignment.Start, Name = item.Key });
                    // The field is overwritten on each pass and ends up holding the last wrapper
                    // built.
                    this.pdfViewerToolbarItem = new(iconView, item.Key);
                    this.Items?.AddExistingItem(this.pdfViewerToolbarItem);
                }
            }
        }

        /// <summary>
        /// Maps an English shape name to the localized text field loaded at construction, and
        /// returns any other string exactly as it was passed.
        /// </summary>
        private string GetDisplayTextForKey(string key)
        {
            switch (key)
            {
                case "Square":
                    return this.squareText;
                case "Circle":
                    return this.circleText;
                case "Line":
                    return this.lineText;
                case "Arrow":
                    return this.arrowText;
                case "Polyline":
                    return this.polylineText;
                case "Polygon":
                    return this.polygonText;
                case "Cloud":
                    return this.cloudText;
                default:
                    return key;
            }
        }

        /// <summary>
        /// Cloud has no mode of its own and shares Polygon; Toolbar_Tapped tells the two apart only
        /// through the polygon border style. Unknown keys give AnnotationMode.None.
        /// </summary>
        private AnnotationMode GetAnnotationModeFromKey(string key)
        {
            switch (key)
            {
                case "Square":
                    return AnnotationMode.Square;
                case "Circle":
                    return AnnotationMode.Circle;
                case "Line":
                    return AnnotationMode.Line;
                case "Arrow":
                    return AnnotationMode.Arrow;
                case "Polyline":
                    return AnnotationMode.Polyline;
                case "Cloud":
                case "Polygon":
                    return AnnotationMode.Polygon;
                default:
                    return AnnotationMode.None;
            }
        }

        /// <summary>
        /// Sets the background of every SfToolbarItem view to transparent. Stroke shapes and the
        /// iconView field are left unchanged.
        /// </summary>
        internal void DisappearHighlight()
        {
            // Retrieve all items in SfToolbar that are of type SfToolbarItem Clear all highlight.
            if (this.ScrollableToolbar?.Items != null)
            {
                var toolbarItems = this.ScrollableToolbar.Items.OfType<SfToolbarItem>();
                foreach (var item in toolbarItems)
                {
                    if (item.View != null)
                    {
                        item.View.Background = Colors.Transparent;
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing for a null event, for a tap with no new item, or after DisposeItem has
        /// cleared the viewer.
        /// </summary>
        private void Toolbar_Tapped(object? sender, ToolbarTappedEventArgs e)
        {
            if (e?.NewToolbarItem == null || pdfViewer == null)
            {
                return;
            }

            // Each case creates that shape's desktop secondary toolbar on first use and adds it to
            // the viewer's Toolbars only then, so later taps reuse the same instance. It then sets
            // the mode, renders that toolbar and shows a hint toast, falling back to English text
            // when no localized string is found.
            switch (e.NewToolbarItem.Name)
            {
                case "Square":
                    if (pdfViewer.RectangleSecondaryAnnotationToolbarViewDesktop == null)
                    {
                        pdfViewer.RectangleSecondaryAnnotationToolbarViewDesktop = new RectangleSecondaryAnnotationToolbarViewDesktop(pdfViewer);
                        pdfViewer.Toolbars?.Add(pdfViewer.RectangleSecondaryAnnotationToolbarViewDesktop);
                    }
                    pdfViewer.AnnotationMode = AnnotationMode.Square;
                    pdfViewer.RenderToolbarView(pdfViewer.RectangleSecondaryAnnotationToolbarViewDesktop, true);
                    pdfViewer.ShowToast(CalvaRoResources.GetLocalizedString("DrawSquareToastMessage") ?? "Drag to draw a square", LayoutOptions.Center);
                    break;
                case "Circle":
                    if (pdfViewer.CircleSecondaryAnnotationToolbarViewDesktop == null)
                    {
                        pdfViewer.CircleSecondaryAnnotationToolbarViewDesktop = new CircleSecondaryAnnotationToolbarViewDesktop(pdfViewer);
                        pdfViewer.Toolbars?.Add(pdfViewer.CircleSecondaryAnnotationToolbarViewDesktop);
                    }
                    pdfViewer.AnnotationMode = AnnotationMode.Circle;
                    pdfViewer.RenderToolbarView(pdfViewer.CircleSecondaryAnnotationToolbarViewDesktop, true);
                    pdfViewer.ShowToast(CalvaRoResources.GetLocalizedString("DrawCircleToastMessage") ?? "Drag to draw a circle", LayoutOptions.Center);
                    break;
                case "Line":
                    if (pdfViewer.LineSecondaryAnnotationToolbarViewDesktop == null)
                    {
                        pdfViewer.LineSecondaryAnnotationToolbarViewDesktop = new LineSecondaryAnnotationToolbarViewDesktop(pdfViewer);
                        pdfViewer.Toolbars?.Add(pdfViewer.LineSecondaryAnnotationToolbarViewDesktop);
                    }
                    pdfViewer.AnnotationMode = AnnotationMode.Line;
                    pdfViewer.RenderToolbarView(pdfViewer.LineSecondaryAnnotationToolbarViewDesktop, true);
                    pdfViewer.ShowToast(CalvaRoResources.GetLocalizedString("DrawLineToastMessage") ?? "Drag to draw a line", LayoutOptions.Center);
                    break;
                case "Arrow":
                    if (pdfViewer.ArrowSecondaryAnnotationToolbarViewDesktop == null)
                    {
                        pdfViewer.ArrowSecondaryAnnotationToolbarViewDesktop = new ArrowSecondaryAnnotationToolbarViewDesktop(pdfViewer);
                        pdfViewer.Toolbars?.Add(pdfViewer.ArrowSecondaryAnnotationToolbarViewDesktop);
                    }
                    pdfViewer.AnnotationMode = AnnotationMode.Arrow;
                    pdfViewer.RenderToolbarView(pdfViewer.ArrowSecondaryAnnotationToolbarViewDesktop, true);
                    pdfViewer.ShowToast(CalvaRoResources.GetLocalizedString("DrawArrowToastMessage") ?? "Drag to draw an arrow", LayoutOptions.Center);
                    break;
                case "Polyline":
                    if (pdfViewer.PolylineSecondaryAnnotationToolbarViewDesktop == null)
                    {
                        pdfViewer.PolylineSecondaryAnnotationToolbarViewDesktop = new PolylineSecondaryAnnotationToolbarViewDesktop(pdfViewer);
                        pdfViewer.Toolbars?.Add(pdfViewer.PolylineSecondaryAnnotationToolbarViewDesktop);
                    }
                    pdfViewer.AnnotationMode = AnnotationMode.Polyline;
                    pdfViewer.RenderToolbarView(pdfViewer.PolylineSecondaryAnnotationToolbarViewDesktop, true);
                    pdfViewer.ShowToast(CalvaRoResources.GetLocalizedString("DrawPolylineToastMessage") ?? "Tap to begin drawing a polyline", LayoutOptions.Center);
                    break;
                case "Polygon":
                    if (pdfViewer.PolygonSecondaryAnnotationToolbarViewDesktop == null)
                    {
                        pdfViewer.PolygonSecondaryAnnotationToolbarViewDesktop = new PolygonSecondaryAnnotationToolbarViewDesktop(pdfViewer);
                        pdfViewer.Toolbars?.Add(pdfViewer.PolygonSecondaryAnnotationToolbarViewDesktop);
                    }
                    // Polygon and Cloud share one secondary toolbar and AnnotationMode.Polygon.
                    // The border style written before the mode, Solid here and Cloudy for Cloud,
                    // is what makes the drawn shape a plain polygon or a cloud.
                    pdfViewer.AnnotationSettings.Polygon.BorderStyle = BorderStyle.Solid;
                    pdfViewer.AnnotationMode = AnnotationMode.Polygon;
                    pdfViewer.RenderToolbarView(pdfViewer.PolygonSecondaryAnnotationToolbarViewDesktop, true);
                    pdfViewer.ShowToast(CalvaRoResources.GetLocalizedString("DrawPolygonToastMessage") ?? "Tap to begin drawing a polygon", LayoutOptions.Center);
                    break;
                case "Cloud":
                    // Checks and creates the same polygon toolbar as the Polygon case, so
                    // whichever of the two is tapped first builds it.
                    if (pdfViewer.PolygonSecondaryAnnotationToolbarViewDesktop == null)
                    {
                        pdfViewer.PolygonSecondaryAnnotationToolbarViewDesktop = new PolygonSecondaryAnnotationToolbarViewDesktop(pdfViewer);
                        pdfViewer.Toolbars?.Add(pdfViewer.PolygonSecondaryAnnotationToolbarViewDesktop);
                    }
                    pdfViewer.AnnotationSettings.Polygon.BorderStyle = BorderStyle.Cloudy;
                    pdfViewer.AnnotationMode = AnnotationMode.Polygon;
                    pdfViewer.RenderToolbarView(pdfViewer.PolygonSecondaryAnnotationToolbarViewDesktop, true);
                    pdfViewer.ShowToast(CalvaRoResources.GetLocalizedString("DrawCloudToastMessage") ?? "Tap to begin drawing a cloud", LayoutOptions.Center);
                    break;
            }

            // Runs after any tap that reached the switch, including a name that matches no case,
            // and closes the drop-down.
            if (pdfViewer.ShapeAnnotationListViewLayout != null)
            {
                pdfViewer.ShapeAnnotationListViewLayout.IsVisible = false;
            }
        }

        /// <summary>
        /// Keeps a single tracked button in iconView. It first settles the previously tracked view:
        /// if the event is for that same enabled view, it gets a fixed translucent background with
        /// square corners, and otherwise its background is cleared. It then tracks the event's view
        /// and styles it by pointer action.
        /// </summary>
        private void ShapeAnnotation_Touch(object? sender, ToolbarItemTouchInteractionEventArgs e)
        {
            if (pdfViewer == null)
            {
                return;
            }

            if (this.iconView != null)
            {
                if (this.iconView.Equals(e?.ToolbarItem?.View) && this.iconView.IsEnabled)
                {
                    // Toolbar button highlight color need to be changed to Border control stroke.
                    if (this.iconView is Border border)
                    {
                        border.Background = Color.FromRgba(73, 69, 79, 20);
                        border.StrokeShape = new RoundRectangle() { CornerRadius = 0 };
                    }
                }
                else
                {
                    this.iconView.Background = Colors.Transparent;
                }
            }

            // The event's view replaces the tracked one here even when it is null or disabled. For
            // pointer actions other than pressed, entered, moved or exited, the styling from the
            // first step is what remains.
            this.iconView = e?.ToolbarItem?.View;
            if (this.iconView != null && e != null && e.PointerActions == ToolbarItemPointerActions.Pressed && this.pdfViewer != null && this.iconView.IsEnabled)
            {
                // Toolbar button highlight color need to be changed to Border control stroke.
                if (this.iconView is Border border)
                {
                    // A press gives the pressed brush, and the shape comes from GetRoundRectangle,
                    // so corners are rounded only with liquid glass on.
                    border.Background = this.GetPressedColor();
                    border.StrokeShape = this.GetRoundRectangle();
                }
            }
            else if (this.iconView != null && ((e != null && e.PointerActions == ToolbarItemPointerActions.Entered) || (e != null && e.PointerActions == ToolbarItemPointerActions.PointerMoved)) && this.pdfViewer != null && this.iconView.IsEnabled)
            {
                // Toolbar button highlight color need to be changed to Border control stroke.
                if (this.iconView is Border border)
                {
                    // Both Entered and PointerMoved apply the hover color, so the highlight is
                    // reapplied while the pointer moves over the button.
                    border.Background = this.GetHoverColor();
                    border.StrokeShape = this.GetRoundRectangle();
                }
            }
            else if (this.iconView != null && e != null && e.PointerActions == ToolbarItemPointerActions.Exited)
            {
                // Toolbar button highlight color need to be changed to Border control stroke.
                if (this.iconView is Border border)
                {
                    // Exit clears the background and squares the corners without checking
                    // IsEnabled or the viewer.
                    border.Background = Colors.Transparent;
                    border.StrokeShape = new RoundRectangle() { CornerRadius = 0 };
                }
            }
        }

        /// <summary>
        /// With the viewer's liquid glass effect on, highlighted buttons get corner radius 12.
        /// Otherwise, including when the viewer is null, the corners are square.
        /// </summary>
        private RoundRectangle GetRoundRectangle()
        {
            if (this.pdfViewer != null && this.pdfViewer.EnableLiquidGlassEffect)
            {
                return new RoundRectangle() { CornerRadius = 12 };
            }

            return new RoundRectangle() { CornerRadius = 0 };
        }

        /// <summary>
        /// With liquid glass on, the shared drop-down pressed brush is used. Otherwise the viewer's
        /// configured pressed color is wrapped in a new solid brush on each call.
        /// </summary>
        private Brush GetPressedColor()
        {
            return (this.pdfViewer?.EnableLiquidGlassEffect ?? false)
                ? LiquidGlassConstants.DropDownPressedColor
                : new SolidColorBrush(this.pdfViewer?.ShapeAnnotationListViewPressedColor);
        }

        /// <summary>
        /// With liquid glass on, a fixed hex color is used. Otherwise the viewer's hover color is
        /// used, falling back to transparent when the viewer or that color is null.
        /// </summary>
        private Color GetHoverColor()
        {
            return (this.pdfViewer?.EnableLiquidGlassEffect ?? false)
                ? Color.FromArgb("#14747480")
                : this.pdfViewer?.ShapeAnnotationListViewHoverColor ?? Colors.Transparent;
        }

        /// <inheritdoc/>
        internal sealed override void ChangeVisibility(bool state)
        {
        }

        /// <summary>
        /// Tears down in order. It unhooks the two handlers so no event reaches a half-cleared
        /// toolbar, then disposes the item views in the scrollable, fixed and overlay toolbars
        /// before clearing and nulling each one. Last, it drops Items, Name and the viewer
        /// reference.
        /// </summary>
        internal void DisposeItem()
        {
            if (this.ScrollableToolbar != null)
            {
                this.ScrollableToolbar.Tapped -= this.Toolbar_Tapped;
                this.ScrollableToolbar.ItemTouchInteraction -= this.ShapeAnnotation_Touch;
            }

            if (this.ScrollableToolbar?.Items != null)
            {
                // Only SfToolbarItem entries that still have a view are disposed, and their View
                // is then set to null so the item no longer holds the button.
                for (int i = 0; i < this.ScrollableToolbar.Items.Count; i++)
                {
                    var item = this.ScrollableToolbar.Items[i] as SfToolbarItem;
                    if (item != null)
                    {
                        if (item.View != null)
                        {
                            item.DisposeToolBarItem();
                            item.View = null!;
                        }
                    }
                }
            }

            // Once the views are released, the scrollable toolbar's items and children are
            // cleared, its platform handler is disconnected and it is disposed before the
            // reference is dropped.
            this.ScrollableToolbar?.Items?.Clear();
            this.ScrollableToolbar?.Children.Clear();
            this.ScrollableToolbar?.Clear();
            this.ScrollableToolbar?.Handler?.DisconnectHandler();
            this.ScrollableToolbar?.Dispose();
            this.ScrollableToolbar = null;

            // The same release, view by view, runs for the fixed toolbar, whose items are then
            // cleared before it is nulled.
            if (this.FixedToolbar?.Items != null)
            {
                for (int i = 0; i < this.FixedToolbar.Items.Count; i++)
                {
                    var item = this.FixedToolbar.Items[i] as SfToolbarItem;
                    if (item != null)
                    {
                        if (item.View != null)
                        {
                            item.DisposeToolBarItem();
                            item.View = null!;
                        }
                    }
                }
            }

            this.FixedToolbar?.Items?.Clear();
            this.FixedToolbar?.Clear();
            this.FixedToolbar = null;
            // The same again for the overlay toolbar.
            if (this.OverlayToolbar?.Items != null)
            {
                for (int i = 0; i < this.OverlayToolbar.Items.Count; i++)
                {
                    var item = this.OverlayToolbar.Items[i] as SfToolbarItem;
                    if (item != null)
                    {
                        if (item.View != null)
                        {
                            item.DisposeToolBarItem();
                            item.View = null!;
                        }
                    }
                }
            }

            this.OverlayToolbar?.Items?.Clear();
            this.OverlayToolbar?.Clear();
            this.OverlayToolbar = null;

            this.FixedToolbarView = null;
            // Dropping iconView keeps the touch-tracking state from holding a disposed button.
            this.iconView = null;

            for (int i = 0; this.Items?.toolbarItems?.Count > i; i++)
            {
                var item = this.Items.toolbarItems[i];
                this.Items?.toolbarItems.Remove(item);
            }

            // Empties whatever is left in the wrapper list before Items itself is dropped.
            this.Items?.toolbarItems.Clear();
            this.Items = null;
            this.Name = null;
            // After this, both event handlers return at their viewer check, and AddItems would add
            // no buttons.
            this.pdfViewer = null;
        }
    }
}
