/*
 * Draws a sticky note annotation as a small vector icon on a PDF page. The constructor hooks the
 * note's focus events, then builds a centered grid of paths chosen by the note's icon, filled with
 * the note's color and set to its opacity. Focus changes set IsFocused and request a redraw, and
 * the selector color depends on whether the settings allow the note to be edited. When the outline
 * path gets its size, the space left between it and this view is stored on the note as PathMargin.
 * Until AssignViewportManager is called, ZoomFactor falls back to the base value.
 */
using Syncfusion.Maui.Core.Annotations;
using Syncfusion.Maui.PdfViewer;
using System;

namespace Syncfusion.Maui.PdfViewer
{
    internal sealed class StickyNoteAnnotationView : StickyNoteView, IAnnotationView
    {
        /// <summary>
        /// Used only for the selector color. While it is null, the selector is transparent.
        /// </summary>
        private AnnotationSettings? annotationSettings;
        public Annotation Annotation { get; set; }

        private ViewportManager? viewportManager;
        /// <summary>
        /// The manager is checked on every read, so one assigned after construction takes effect at
        /// once.
        /// </summary>
        internal override double ZoomFactor { get { if (viewportManager == null) { return base.ZoomFactor; } else { return viewportManager.ZoomFactor; } } }

        internal void AssignViewportManager(ViewportManager viewportManager)
        {
            this.viewportManager = viewportManager;
        }

        /// <summary>
        /// An editable note gets the normal selector color, and a note the settings refuse to edit
        /// gets the locked color, so the two cases look different when selected.
        /// </summary>
        internal override Microsoft.Maui.Graphics.Color SelectorColor
        {
            get
            {
                if (annotationSettings != null)
                {
                    if (annotationSettings.CanEdit(this.Annotation))
                    {
                        return annotationSettings.Selector.Color;
                    }
                    return annotationSettings.Selector.LockedColor;
                }
                return Microsoft.Maui.Graphics.Colors.Transparent;
            }
        }

        /// <summary>
        /// Read from the annotation on every access rather than stored, so later changes to the
        /// note's opacity are picked up here.
        /// </summary>
        internal override float Opacity
        {
            get
            {
                return Annotation.Opacity;
            }
        }

        internal override int OriginalZIndex
        {
            get
            {
                return Annotation.ZOrder;
            }
        }

        internal StickyNoteAnnotationView(StickyNoteAnnotation note, AnnotationSettings settings)
        {
            // Annotation must be set before SetAutomationId runs, because that method reads the
            // annotation's type.
            this.Annotation = note;
            note.Focused += StickyNoteAnnotation_Focused;
            note.Unfocused += StickyNoteAnnotation_Unfocused;
            SetAutomationId();
            annotationSettings = settings;
            // The view ignores touch input, so touches reach whatever lies below it instead of
            // stopping at the icon.
            this.InputTransparent = true;
            Children.Add(GetStickyNoteView(note));
        }

        private void StickyNoteAnnotation_Unfocused(object? sender, EventArgs e)
        {
            this.IsFocused = false;
            // Setting IsFocused alone does not repaint, so a redraw is requested to show or clear
            // the focus state.
            this.InvalidateDrawable();
        }

        private void StickyNoteAnnotation_Focused(object? sender, EventArgs e)
        {
            this.IsFocused = true;
            this.InvalidateDrawable();
        }

        //Helper method to set the autoamtion Id to sticky note annotation view
        public void SetAutomationId()
        {
            //Assigns the type of the sticky note annotation as its automation id, when no other automation id is specified.
            if (string.IsNullOrEmpty(AutomationId))
            {
                // Only the namespace prefix is removed, for example
                // "Syncfusion.Maui.PdfViewer.StickyNoteAnnotation" becomes "StickyNoteAnnotation".
                AutomationId = Annotation.GetType().ToString().Replace("Syncfusion.Maui.PdfViewer.", string.Empty);
            }
        }

        /// <summary>
        /// An icon value that matches no case returns an empty grid. In the two-path cases the
        /// filled shape is added first, so the black outline added after it is drawn on top.
        /// </summary>
        internal Microsoft.Maui.Controls.Grid GetStickyNoteView(StickyNoteAnnotation note)
        {
            Microsoft.Maui.Controls.Grid rootGrid = new();
            rootGrid.HorizontalOptions = Microsoft.Maui.Controls.LayoutOptions.Center;
            rootGrid.VerticalOptions = Microsoft.Maui.Controls.LayoutOptions.Center;
            rootGrid.Opacity = note.Opacity;
            switch (note.Icon)
            {
                case StickyNoteIcon.Comment:
                    Microsoft.Maui.Controls.Shapes.Path pathComment = GetPath("M1 3C1 1.89543 1.89543 1 3 1H23C24.1046 1 25 1.89543 25 3V24L20.7868 19.7499C20.4113 19.371 19.8999 19.1579 19.3665 19.1579H3C1.89543 19.1579 1 18.2625 1 17.1579V3Z", note.Icon);
                    Microsoft.Maui.Controls.Shapes.Path pathComment1 = GetPath("M5 7H21M5 12H21M25 24V3C25 1.89543 24.1046 1 23 1H3C1.89543 1 1 1.89543 1 3V17.1579C1 18.2625 1.89543 19.1579 3 19.1579H19.3665C19.8999 19.1579 20.4113 19.371 20.7868 19.7499L25 24Z", note.Icon);
                    pathComment.Fill = new Microsoft.Maui.Controls.SolidColorBrush(note.Color);
                    pathComment1.Stroke = new Microsoft.Maui.Controls.SolidColorBrush(Microsoft.Maui.Graphics.Colors.Black);
                    rootGrid.Children.Add(pathComment);
                    rootGrid.Children.Add(pathComment1);
                    // Only the outline path is subscribed, so its size alone decides PathMargin.
                    pathComment1.SizeChanged += Path_SizeChanged;
                    break;
                case StickyNoteIcon.Note:
                    Microsoft.Maui.Controls.Shapes.Path path = GetPath("M1 23V1H23V13L13 23H1Z", note.Icon);
                    Microsoft.Maui.Controls.Shapes.Path path1 = GetPath("M13 23H1V1H23V13M13 23L23 13M13 23V13H23", note.Icon);
                    path.Fill = new Microsoft.Maui.Controls.SolidColorBrush(note.Color);
                    path1.Stroke = new Microsoft.Maui.Controls.SolidColorBrush(Microsoft.Maui.Graphics.Colors.Black);
                    rootGrid.Children.Add(path);
                    rootGrid.Children.Add(path1);
                    path1.SizeChanged += Path_SizeChanged;
                    break;
                case StickyNoteIcon.Help:
                    Microsoft.Maui.Controls.Shapes.Path pathHelp = GetPath("M23 12C23 18.0751 18.0751 23 12 23C5.92487 23 1 18.0751 1 12C1 5.92487 5.92487 1 12 1C18.0751 1 23 5.92487 23 12Z", note.Icon);
                    Microsoft.Maui.Controls.Shapes.Path pathHelp1 = GetPath("M8.5 10C8.5 8.93913 8.86875 7.92172 9.52513 7.17157C10.1815 6.42143 11.0717 6 12 6C12.9283 6 13.8185 6.42143 14.4749 7.17157C15.1313 7.92172 15.5 8.5 15.5 9.5C15.5 12.5 12 11.7106 12 14V15M12 19V17M23 12C23 18.0751 18.0751 23 12 23C5.92487 23 1 18.0751 1 12C1 5.92487 5.92487 1 12 1C18.0751 1 23 5.92487 23 12Z", note.Icon);
                    pathHelp.Fill = new Microsoft.Maui.Controls.SolidColorBrush(note.Color);
                    pathHelp1.Stroke = new Microsoft.Maui.Controls.SolidColorBrush(Microsoft.Maui.Graphics.Colors.Black);
                    rootGrid.Children.Add(pathHelp);
                    rootGrid.Children.Add(pathHelp1);
                    pathHelp1.SizeChanged += Path_SizeChanged;
                    break;
                case StickyNoteIcon.Insert:
                    // Insert uses a single path that carries both the fill and the black stroke,
                    // so only this path is added and subscribed.
                    Microsoft.Maui.Controls.Shapes.Path pathInsert = GetPath("M22 23H2L12 2L22 23Z", note.Icon);
                    pathInsert.Fill = new Microsoft.Maui.Controls.SolidColorBrush(note.Color);
                    pathInsert.Stroke = new Microsoft.Maui.Controls.SolidColorBrush(Microsoft.Maui.Graphics.Colors.Black);
                    rootGrid.Children.Add(pathInsert);
                    pathInsert.SizeChanged += Path_SizeChanged;
                    break;
                case StickyNoteIcon.Key:
                    // Key also uses one path for both fill and outline, like Insert.
                    Microsoft.Maui.Controls.Shapes.Path pathKey = GetPath("M7 1C3.68629 1 1 3.68629 1 7C1 9.22085 2.2066 11.1599 4 12.1973V21L7 22.5L9 21L8.5 19.5L9.5 18.5L8.5 16.5L10 15V12.1973C11.7934 11.1599 13 9.22085 13 7C13 3.68629 10.3137 1 7 1Z", note.Icon);
                    pathKey.Fill = new Microsoft.Maui.Controls.SolidColorBrush(note.Color);
                    pathKey.Stroke = new Microsoft.Maui.Controls.SolidColorBrush(Microsoft.Maui.Graphics.Colors.Black);
                    rootGrid.Children.Add(pathKey);
                    pathKey.SizeChanged += Path_SizeChanged;
                    break;
                case StickyNoteIcon.NewParagraph:
                    Microsoft.Maui.Controls.Shapes.Path path2 = GetPath("M22 14H2L12 2L22 14Z", note.Icon);
                    Microsoft.Maui.Controls.Shapes.Path path3 = GetPath("M15 24V21M15 21V18H17.5C18.3284 18 19 18.6716 19 19.5C19 20.3284 18.3284 21 17.5 21H15ZM5 24V18M5 18V17M5 18L10 23M10 23V17M10 23V24M2 14H22L12 2L2 14Z", note.Icon);
                    path2.Fill = new Microsoft.Maui.Controls.SolidColorBrush(note.Color);
                    path3.Stroke = new Microsoft.Maui.Controls.SolidColorBrush(Microsoft.Maui.Graphics.Colors.Black);
                    // The filled shape is pinned to the top instead of being centered, so it stays
                    // aligned with the outline when the two paths have different heights.
                    path2.VerticalOptions = Microsoft.Maui.Controls.LayoutOptions.Start;
                    rootGrid.Children.Add(path2);
                    rootGrid.Children.Add(path3);
                    path3.SizeChanged += Path_SizeChanged;
                    break;
                case StickyNoteIcon.Paragraph:
                    Microsoft.Maui.Controls.Shapes.Path path4 = GetPath("M11 14H7.5C3.91015 14 1 11.0899 1 7.5C1 3.91015 3.91015 1 7.5 1H11V14Z", note.Icon);
                    Microsoft.Maui.Controls.Shapes.Path path5 = GetPath("M11 14H7.5C3.91015 14 1 11.0899 1 7.5C1 3.91015 3.91015 1 7.5 1H11M11 14V24M11 14V1M24 1H17M17 1V24M17 1H11", note.Icon);
                    path4.Fill = new Microsoft.Maui.Controls.SolidColorBrush(note.Color);
                    path5.Stroke = new Microsoft.Maui.Controls.SolidColorBrush(Microsoft.Maui.Graphics.Colors.Black);
                    // The filled shape is pinned to the top left for the same reason, so it lines
                    // up with the outline's corner.
                    path4.VerticalOptions = Microsoft.Maui.Controls.LayoutOptions.Start;
                    path4.HorizontalOptions = Microsoft.Maui.Controls.LayoutOptions.Start;
                    rootGrid.Children.Add(path4);
                    rootGrid.Children.Add(path5);
                    path5.SizeChanged += Path_SizeChanged;
                    break;
            }

            return rootGrid;
        }
        private void Path_SizeChanged(object? sender, EventArgs e)
        {
            if (sender is Microsoft.Maui.Controls.Shapes.Path path)
            {
                if (this.Annotation is StickyNoteAnnotation note)
                {
                    // The margin is half of the space left on each axis. For example, a 30 by 30
                    // view with a 24 by 20 path gives (3, 5). It becomes negative if the path is
                    // larger than the view.
                    note.PathMargin = new Microsoft.Maui.Graphics.Point((this.Width - path.Width) / 2, (this.Height - path.Height) / 2);
                }
            }
        }

        private Microsoft.Maui.Controls.Shapes.Path GetPath(string pathData, StickyNoteIcon icons)
        {
            // Each call builds a new path with no fill or stroke, so the caller sets the brushes.
            Microsoft.Maui.Controls.Shapes.Path path = new Microsoft.Maui.Controls.Shapes.Path();
            var geometryConverter = new Microsoft.Maui.Controls.Shapes.PathGeometryConverter();
            var pathGeometry = geometryConverter.ConvertFromString(pathData);
            // The converter turns the path markup string into geometry. If the result is not a
            // Geometry, the as cast leaves Data null and the path draws nothing.
            path.Data = pathGeometry as Microsoft.Maui.Controls.Shapes.Geometry;
            return path;
        }
    }
}
