/*
 * Hosts the overlay for one PDF page. It turns annotation, redaction-mark and form-field models
 * into child views, placing each in page coordinates scaled by PageSizeMultiplier, and keeps those
 * views in step with later property changes on the models. Most views are placed the same way:
 * page bounds times the multiplier, widened by a selection margin and offset by half the stroke,
 * and above 100% zoom laid out zoom times larger with Scale set to 1/zoom. Annotation modes switch
 * one drawing canvas in and out of Children, and a finished drawing is added back through
 * AddAnnotation or AddRedactionMark. Taps, double taps, long presses and pointer moves are routed
 * here to choose between free-text editing, selection, signature placement and form-field input,
 * and to drive hover feedback; the parent, when it is a PdfPageView, is told about taps, hovers
 * and finished edits.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;

using Syncfusion.Maui.Core.Annotations;
using Syncfusion.Maui.Core.Internals;
using Syncfusion.Maui.Graphics.Internals;
using Syncfusion.Pdf.Parsing;
using PointerEventArgs = Syncfusion.Maui.Core.Internals.PointerEventArgs;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Represents a container that group the signature and frame the content with toolbar.
    /// </summary>
    internal sealed class AnnotationContainerExt : AnnotationContainer, ILongPressGestureListener, IDoubleTapGestureListener
    {
        #region Fields

        /// <summary>
        /// Indicates if the annotation mode.
        /// </summary>
        private AnnotationMode annotationMode;

        /// <summary>
        /// Holds the point of pressed location.
        /// </summary>
        private Point longPressedPoint = Point.Zero;

        /// <summary>
        /// Stores facing page layout mode value in this container.
        /// </summary>
        private PageLayoutMode pageLayoutMode;

        /// <summary>
        /// Indicates whether the pointer is over a sticky note.
        /// </summary>
        private bool stickyNoteHovered;

        /// <summary>
        /// Indicates if the annotation is interacting.
        /// </summary>
        private bool isPressed;

        /// <summary>
        /// The redaction mark view currently drawn with hover highlighting. OnTouch clears the flag
        /// on the old view before pointing this field at a new one, so at most one mark shows hover
        /// at a time.
        /// </summary>
        private RedactionMarkView? currentHoveredRedaction;
        /// <summary>
        /// The overlay canvas for the active drawing mode: ink, shape or redaction area.
        /// StartDrawingAnnotation and EndDrawingAnnotation remove the tracked canvas from Children.
        /// While it is a child, new annotation and redaction views are inserted at its index, which
        /// keeps the canvas above them.
        /// </summary>
        private AnnotationCanvas annotationCanvas;

        /// <summary>
        /// Holds the free text view that is being edited.
        /// </summary>
        internal InteractiveGraphicsView ActiveFreeText;
        /// <summary>
        /// Supplies zoom and page-size scaling. It is set by AssignViewportManager and cleared by
        /// Unload. While it is null, ZoomFactor and PageSizeMultiplier fall back to defaults, and
        /// AddAnnotation creates no ink, text-markup or free-text views.
        /// </summary>
        private ViewportManager viewportManager;
        /// <summary>
        /// Restarted each time a stamp or sticky note view is placed. OnTapToSelect reads it and
        /// drops a tap that arrives within 600 ms of that restart.
        /// </summary>
        private Stopwatch stopwatch = new Stopwatch();

        #endregion

        #region Constructor

        /// <summary>
        /// Initialize a new instance of the <see cref="AnnotationContainerExt"/> class.
        /// </summary>
        /// <param name="pageNumber">The page number.</param>
        /// <param name="settings">The annotation settings.</param>
        internal AnnotationContainerExt(int pageNumber, AnnotationSettings settings)
        {
            PageNumber = pageNumber;
            Settings = settings;
            // Registers the container as its own gesture listener; this is how OnLongPress and
            // OnDoubleTap receive their gestures.
            GestureListenerExtension.AddGestureListener(this, this);
        }

        #endregion

        #region Events

        internal event EventHandler<TapEventArgs> TextFormFieldTapped;

        /// <summary>
        /// Event fired when the tap gesture performed.
        /// </summary>
        internal event EventHandler<TapEventArgs> Tapped;

        /// <summary>
        /// Event to trigger when the using wants to add signature on tap gesture.
        /// </summary>
        internal event EventHandler<TapEventArgs> OnTapToAddSignature;

        /// <summary>
        ///  Event to trigger when the touch interactions performed in the page.
        /// </summary>
        internal event EventHandler<PointerEventArgs> Touched;

        /// <summary>
        /// Event to trigger when a redaction mark is added.
        /// </summary>
        internal event EventHandler<RedactionEventArgs> RedactionMarkAdded;

        /// <summary>
        /// Event to trigger when a redaction mark is removed.
        /// </summary>
        internal event EventHandler<RedactionEventArgs> RedactionMarkRemoved;

        #endregion

        #region Propertiesr

        /// <summary>
        /// Gets or sets the value of the page number property.
        /// </summary>
        internal int PageNumber { get; set; }

        /// <summary>
        /// Gets the value indicating whether drawing is in progress or not.
        /// </summary>
        internal bool IsDrawingInProgress { get; set; }

        /// <summary>
        /// Gets or sets the value indicating whether touch interaction is enabled or not.
        /// </summary>
        internal bool AllowEditFormFields { get; private set; } = true;

        /// <summary>
        /// Set by the constructor and cleared by Unload. Most members check it for null before
        /// reading per-type options or calling CanEdit.
        /// </summary>
        internal AnnotationSettings Settings { get; private set; }

        /// <summary>
        /// AddRedactionMark and StartDrawingRedaction do nothing while this is null.
        /// </summary>
        internal RedactionSettings RedactionSettings { get; set; }

        internal override bool IsZooming
        {
            get
            {
                // PdfPageView is a parent for the AnnotationContainerExt
                return (Parent as PdfPageView)?.IsZoomStarted is true;
            }
        }

        /// <summary>
        /// Falls back to the shared constant when no viewport manager is assigned, so views can
        /// still be placed before AssignViewportManager runs or after Unload.
        /// </summary>
        internal override double PageSizeMultiplier => viewportManager?.PageSizeMultiplier ?? AnnotationConstants.PageSizeMultiplier;

        /// <summary>
        /// Indicates whether moving the selected annotation is allowed
        /// </summary>
        internal override bool CanMoveSelectedAnnotation
        {
            get
            {
                // Move rules, checked in order: redaction marks and text-markup annotations never
                // move; an editable signature in a signature form field moves only when that field
                // isn't read-only; other editable annotations move; non-editable ones don't. With
                // no selected view, or a view without an annotation, the answer is true.
                var annotationView = SelectedAnnotationView;
                if (annotationView is RedactionMarkView)
                {
                    return false;
                }

                if (annotationView is IAnnotationView view &&
                    view.Annotation != null &&
                    Settings != null && annotationView != null)
                {
                    var annotation = view.Annotation;
                    if (annotation is HighlightAnnotation ||
                            annotation is StrikeOutAnnotation ||
                            annotation is UnderlineAnnotation ||
                            annotation is SquigglyAnnotation)
                    {
                        return false;
                    }

                    if (Settings.CanEdit(annotation))
                    {
                        // A signature placed in a signature form field stays fixed when the field
                        // is read-only, even though CanEdit allowed the annotation itself.
                        if (annotation is InkAnnotation inkAnnotation && inkAnnotation.IsSignature && inkAnnotation.IsFormFieldSignature)
                        {
                            return !inkAnnotation.IsOnReadOnlySignatureField;
                        }
                        else if (annotation is StampAnnotation stampAnnotation && stampAnnotation.IsSignature
                            && stampAnnotation.IsFormFieldSignature)
                        {
                            return !stampAnnotation.IsOnReadOnlySignatureField;
                        }
                        else
                        {
                            return Settings.CanEdit(annotation);
                        }
                    }
                    // An annotation that CanEdit rejects cannot be moved.
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Indicates whether resizing the selected annotation is allowed
        /// </summary>
        internal override bool CanResizeSelectedAnnotation
        {
            get
            {
                // Only redaction marks and sticky notes refuse resizing. Every other case,
                // including no selection, returns true.
                var annotationView = SelectedAnnotationView;
                if (annotationView is RedactionMarkView)
                {
                    return false;
                }

                if (annotationView is IAnnotationView view &&
                    view.Annotation != null)
                {
                    var annotation = view.Annotation;
                    if (annotation is StickyNoteAnnotation)
                    {
                        return false;
                    }
                    return true;
                }

                return true;
            }
        }

        /// <summary>
        /// Gets the zoom factor
        /// </summary>
        internal override float ZoomFactor
        {
            get
            {
                // Without a viewport manager the base class zoom is used.
                if (viewportManager == null)
                {
                    return (float)base.ZoomFactor;
                }

                return (float)viewportManager.ZoomFactor;
            }
        }

        /// <summary>
        /// Gets the maximum size of the annotation
        /// </summary>
        internal override Size AnnotationMaxSize => AnnotationConstants.DefaultMaximumSize;

        /// <summary>
        /// Gets the minimum size of the annotation
        /// </summary>
        internal override Size AnnotationMinimumSize
        {
            get
            {
                // A line with no ending style uses the Line minimum; a line with any ending style
                // uses the Arrow minimum, matching the shape AddAnnotation chooses. Types without
                // their own setting, and the no-selection case, get the default minimum.
                var view = SelectedAnnotationView;
                if (view is IAnnotationView annotationView
                    && annotationView.Annotation != null &&
                    Settings != null)
                {
                    var annotation = (annotationView.Annotation);
                    if (annotation is SquareAnnotation)
                    {
                        return Settings.Square.MinimumSize;
                    }
                    else if (annotation is LineAnnotation line)
                    {
                        if (line.LineEndingStyle == LineEndingStyle.None)
                        {
                            return Settings.Line.MinimumSize;
                        }

                        return Settings.Arrow.MinimumSize;
                    }
                    else if (annotation is CircleAnnotation)
                    {
                        return Settings.Circle.MinimumSize;
                    }
                    else if (annotation is InkAnnotation)
                    {
                        return Settings.Ink.MinimumSize;
                    }
                    else if (annotation is StampAnnotation)
                    {
                        return Settings.Stamp.MinimumSize;
                    }
                }

                return AnnotationConstants.DefaultMinimumSize;
            }
        }

        /// <summary>
        /// Indicates whether the stylus mode is set or not
        /// </summary>
        internal override bool IsStylusMode => this.Settings?.Ink.TouchScreenInputMode == TouchScreenInputMode.Stylus;

        /// <summary>
        /// Gets the aspect ratio of the resizing stamp annotation or signature or maintains the four sides when it equals to 1
        /// </summary>
        internal override float SelectedAnnotationAspectRatio
        {
            get
            {
                // Only stamps and ink signatures report a stored ratio, which AddAnnotation sets
                // to bounds width over height. Everything else returns 1.
                var view = SelectedAnnotationView;
                if (view is IAnnotationView annotationView
                    && annotationView.Annotation != null &&
                    Settings != null)
                {
                    var annotation = (annotationView.Annotation);
                    if (annotation is StampAnnotation stampAnnotation)
                    {
                        return stampAnnotation.AspectRatio;
                    }
                    else if (annotation is InkAnnotation inkAnnotation && inkAnnotation.IsSignature)
                    {
                        return inkAnnotation.AspectRatio;
                    }
                }

                return 1;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating that annotation container holding two pages.
        /// </summary>
        internal PageLayoutMode PageLayoutMode
        {
            get
            {
                return pageLayoutMode;
            }

            set
            {
                if (pageLayoutMode != value)
                {
                    this.pageLayoutMode = value;
                }
            }
        }

        /// <summary>
        /// True only while the page view's OnTapped runs inside OnTapToSelect. Code reached from
        /// that call can read it to see that the tap came through this container.
        /// </summary>
        internal bool IsHyperlinkClickHandled { get; private set; }

        #endregion

        #region Methods

        internal void SetAllowEditFormFields(bool isEdit)
        {
            this.AllowEditFormFields = isEdit;
            // Text boxes are updated here at once. Other widget types are checked at tap time,
            // when OnTapToSelect reads this flag before passing a tap to a field.
            foreach (var child in this.Children)
            {
                if (child is TextBoxWidgetView textBoxWidgetView)
                {
                    textBoxWidgetView.UpdateInteractionEnabled(isEdit);
                }
            }
        }

        internal void AssignViewportManager(ViewportManager viewportManager)
        {
            // Only views created after this call receive the manager; views already placed keep
            // whatever they were given when they were built.
            this.viewportManager = viewportManager;
        }

        /// <summary>
        /// This method handles the creation of a custom view based on the widget's type.
        /// If the widget corresponds to a specific form field, it returns the respective view.
        /// Returns null if the widget type doesn't match any known form field.
        /// </summary>
        private FormWidgetView GetFormWidgetView(Widget widget)
        {
            // Picks the view from the field type. A radio field whose widget isn't a
            // RadioButtonWidget, or a field type with no match, yields null, which AddFormWidget
            // treats as nothing to add.
            FormWidgetView? view = null;

            if (widget.Field is TextFormField)
            {
                view = new TextBoxWidgetView(widget);
            }
            else if (widget.Field is ComboBoxFormField)
            {
                view = new ComboBoxWidgetView(widget);
            }
            else if (widget.Field is RadioButtonFormField)
            {
                if (widget is RadioButtonWidget radioButtonWidget)
                {
                    view = new RadioButtonWidgetView(radioButtonWidget);
                }
            }
            else if (widget.Field is CheckboxFormField)
            {
                view = new CheckboxWidgetView(widget);
            }
            else if (widget.Field is ListBoxFormField)
            {
                view = new ListBoxWidgetView(widget);
            }
            else if (widget.Field is SignatureFormField)
            {
                view = new SignatureWidgetView(widget);
            }
            else if (widget.Field is ButtonFormField)
            {
                view = new ButtonItemView(widget);
            }

            // The viewport manager is passed on only when one has been assigned.
            if (view != null && viewportManager != null)
            {
                view.AssignViewportManager(viewportManager);
            }

            return view;
        }

        private ComboBoxListView AddComboBoxListView(ComboBoxWidgetView formItemView, Rect bounds)
        {
            // The drop-down list is its own child view. Its bounds come from
            // GetComboBoxListViewBounds, which ResetComboBoxFormFieldState and
            // SetComboBoxListViewZIndex call again later to find the list.
            var control = new ComboBoxListView(formItemView);
            var listViewBounds = GetComboBoxListViewBounds(formItemView.Widget.Field, bounds);
            AbsoluteLayout.SetLayoutBounds(control, listViewBounds);
            return control;
        }

        private float GetComboBoxListViewHeight(ComboBoxFormField comboBoxFormField)
        {
            // Each item adds 25 units of height, up to the maximum. Three items give 75; a list
            // whose count times 25 exceeds FormConstants.MaxComboBoxListViewHeight is cut to that
            // maximum.
            float height = comboBoxFormField.Items.Count() * 25;
            if (height > FormConstants.MaxComboBoxListViewHeight)
            {
                height = FormConstants.MaxComboBoxListViewHeight;
            }

            return height;
        }

        private Rect GetComboBoxListViewBounds(FormField formField, Rect widgetBounds)
        {
            // Any field that isn't a combo box gets Rect.Zero.
            Rect bounds = Rect.Zero;

            if (formField is ComboBoxFormField comboBoxFormField)
            {
                float height = GetComboBoxListViewHeight(comboBoxFormField);
                // The list opens directly under the widget, with the widget's X and width. It
                // flips above the widget when the parent page view has less than the minimum list
                // height left below it and the list is at least that tall. Example, taking a
                // minimum between 20 and 75: a widget at Y 700 with height 30 on a 750-high page
                // leaves 20 below, so a 75-high list goes to Y 625.
                bounds = new Rect(widgetBounds.X, widgetBounds.Y + widgetBounds.Height, widgetBounds.Width, height);
                if (this.Parent is PdfPageView pageView && (pageView.Height - (widgetBounds.Y + widgetBounds.Height)) < FormConstants.MiniComboBoxListViewHeight && height >= FormConstants.MiniComboBoxListViewHeight)
                {
                    bounds = new Rect(widgetBounds.X, widgetBounds.Y - height, widgetBounds.Width, height);
                }
            }

            return bounds;
        }

        internal void AddFormWidget(Widget widget)
        {
            // A null view means the field type isn't supported, and nothing is added.
            var formItemView = GetFormWidgetView(widget);

            if (formItemView != null)
            {
                // Widgets are matched by reference, so adding the same widget twice still leaves
                // one view.
                var exists = this.Children
                    .OfType<FormWidgetView>()
                    .Any(child => child.Widget == formItemView.Widget);

                if (exists)
                {
                    return;
                }

                // Widget bounds are in page units; multiplying them by PageSizeMultiplier gives
                // container coordinates. At multiplier 1.5, X 100 becomes 150. Zoom is not applied
                // to form widgets here.
                double multiplier = this.PageSizeMultiplier;
                double uiX = widget.Bounds.X * multiplier;
                double uiY = (widget.Bounds.Y) * multiplier;
                double uiWidth = widget.Bounds.Width * multiplier;
                double uiHeight = (widget.Bounds.Height) * multiplier;
                Rect uiBounds = new Rect(uiX, uiY, uiWidth, uiHeight);

                if (formItemView != null)
                {
                    // Children are changed through the dispatcher. The combo list view is added
                    // after its widget so it lies above it, and a text box takes the current
                    // AllowEditFormFields value when it is added.
                    DispatcherUtils.Dispatch(this, () =>
                    {
                        this.Children.Add(formItemView);
                        AbsoluteLayout.SetLayoutBounds(formItemView, uiBounds);
                        if (formItemView is TextBoxWidgetView textBox)
                        {
                            textBox.UpdateInteractionEnabled(this.AllowEditFormFields);
                        }

                        if (formItemView is ComboBoxWidgetView comboBoxWidgetView)
                        {
                            var control = AddComboBoxListView(comboBoxWidgetView, uiBounds);
                            this.Children.Add(control);
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Triggers the <see cref="RedactionMarkAdded"/> event.
        /// </summary>
        /// <param name="redactionMark">The added redaction mark.</param>
        private void OnRedactionMarkAdded(RedactionMark redactionMark)
        {
            RedactionMarkAdded?.Invoke(this, new RedactionEventArgs(redactionMark));
        }

        /// <summary>
        /// Triggers the <see cref="RedactionMarkRemoved"/> event.
        /// </summary>
        /// <param name="redactionMark">The removed redaction mark.</param>
        private void OnRedactionMarkRemoved(RedactionMark redactionMark)
        {
            RedactionMarkRemoved?.Invoke(this, new RedactionEventArgs(redactionMark));
        }

        /// <summary>
        /// Adds a redaction mark view to the container.
        /// </summary>
        /// <param name="redactionMark">The redaction mark to add.</param>
        internal void AddRedactionMark(RedactionMark redactionMark)
        {
            // Without redaction settings nothing is added, even though the view itself is built
            // from the annotation Settings.
            if (redactionMark == null || this.RedactionSettings == null)
            {
                return;
            }

            RedactionMarkView redactionMarkView = new RedactionMarkView(redactionMark, this.Settings);
            // The view gets the viewport manager only when one is assigned.
            if (this.viewportManager != null)
            {
                redactionMarkView.AssignViewportManager(this.viewportManager);
            }

            var bounds = redactionMark.Bounds;

            // offset is half the stroke in container units minus the selection margin. The view
            // therefore grows by the margin on each side and shrinks by half the stroke. Example
            // with factor 2, stroke 2 and margin 5: offset = 1·2 − 5 = −3, so bounds X 10 and
            // width 40 give x = 17 and width 80 + 6 = 86.
            double factor = this.PageSizeMultiplier;
            // zoom never drops below 1 here, so at 50% zoom the view keeps its plain size.
            double zoom = (this.ZoomFactor > 1) ? this.ZoomFactor : 1;
            double selectionMargin = AnnotationConstants.SelectionBorderMargin;
            double offset = ((redactionMark.StrokeThickness) / 2f) * factor - selectionMargin;
            double x = (bounds.X) * factor + offset;
            double y = (bounds.Y) * factor + offset;
            double width = (bounds.Width) * factor - 2 * offset;
            double height = (bounds.Height) * factor - 2 * offset;

            // Above 100% the width and height are multiplied by the zoom and Scale is set to
            // 1/zoom. The mark keeps its apparent size while its content is drawn with more
            // pixels; at zoom 2, width 86 becomes 172 with Scale 0.5.
            if (zoom >= 1)
            {
                redactionMarkView.Scale = 1 / zoom;
                width = width * zoom;
                height = height * zoom;
            }
            else
            {
                redactionMarkView.Scale = 1;
            }

            Rect uiBounds = new Rect(x, y, width, height);
            DispatcherUtils.Dispatch(this, () =>
            {
                // While a drawing canvas is a child, the mark takes the canvas's index. It is then
                // inserted just beneath the canvas, and the canvas stays on top.
                if (this.annotationCanvas is not null && this.Children.Contains(this.annotationCanvas))
                {
                    int canvasOrder = this.Children.IndexOf(this.annotationCanvas);
                    redactionMark.ZOrder = canvasOrder;
                }
                else if (redactionMark.ZOrder == -1)
                {
                    // A ZOrder of -1 means the mark has no assigned order, so it is appended at
                    // the end. Any other stored ZOrder is converted into a valid child index, as
                    // a page drawn again may hold fewer children than the one the order was taken on.
                    redactionMark.ZOrder = this.Children.Count;
                }

                this.Children.Insert(base.GetChildIndex(redactionMark.ZOrder), redactionMarkView);
                AbsoluteLayout.SetLayoutBounds(redactionMarkView, uiBounds);
                // Quality preservation uses the raw zoom, not the clamped value.
                ViewUtils.PreserveQualityOnZoom(redactionMarkView, this.ZoomFactor);
            });
        }

        /// <summary>
        /// Adds an annotation view to the container.
        /// </summary>
        /// <param name="annotation">The annotation to add.</param>
        internal void AddAnnotation(Annotation annotation)
        {
            // An annotation that already has a view is ignored, so repeated calls don't stack
            // views.
            if (this.GetAnnotationView(annotation) != null)
            {
                return;
            }

            // Creates the view from the annotation type. Ink, text-markup and free-text views are
            // built only when a viewport manager is present; without one, view stays null and
            // nothing is placed.
            InteractiveGraphicsView? view = null;
            if (annotation is SquareAnnotation square)
            {
                var squareView = new SquareAnnotationView(square, this.Settings);
                if (this.viewportManager != null)
                {
                    squareView.AssignViewportManager(this.viewportManager);
                }

                view = squareView;
            }

            // Create circle view from annotation
            else if (annotation is CircleAnnotation circle)
            {
                var circleView = new CircleAnnotationView(circle, this.Settings);
                if (this.viewportManager != null)
                {
                    circleView.AssignViewportManager(this.viewportManager);
                }

                view = circleView;
            }

            // Create Line view from annotation
            else if (annotation is LineAnnotation line)
            {
                // Any ending style other than None makes the line an arrow, the same rule
                // AnnotationMinimumSize uses.
                var shape = line.LineEndingStyle == LineEndingStyle.None ? ShapeType.Line : ShapeType.Arrow;
                var lineView = new LineAnnotationView(line, shape, this.Settings);
                if (this.viewportManager != null)
                {
                    lineView.AssignViewportManager(this.viewportManager);
                }

                view = lineView;
            }
            else if (annotation is PolylineAnnotation polyline)
            {
                var lineView = new PolylineAnnotationView(polyline, this.Settings);
                if (this.viewportManager != null)
                {
                    lineView.AssignViewportManager(this.viewportManager);
                }

                view = lineView;
            }

            else if (annotation is PolygonAnnotation polygon)
            {
                var lineView = new PolygonAnnotationView(polygon, this.Settings);
                if (this.viewportManager != null)
                {
                    lineView.AssignViewportManager(this.viewportManager);
                }
                view = lineView;
            }

            // Create ink view from annotation
            else if (annotation is InkAnnotation inkAnnotation)
            {
                if (this.viewportManager != null)
                {
                    // Ink views take the manager in their constructor, so none is built without
                    // it.
                    view = new InkAnnotationView(inkAnnotation, this.Settings, this.viewportManager);
                }
            }

            // Create stamp view from annotation
            else if (annotation is StampAnnotation stampAnnotation)
            {
                var stampView = new StampAnnotationView(stampAnnotation, this.Settings);
                if (this.viewportManager != null)
                {
                    stampView.AssignViewportManager(this.viewportManager);
                }

                view = stampView;
            }

            // Create Text markup annotation view from annotation
            else if (annotation is HighlightAnnotation || annotation is StrikeOutAnnotation || annotation is UnderlineAnnotation || annotation is SquigglyAnnotation)
            {
                if (this.viewportManager != null)
                {
                    view = new TextMarkupAnnotationView(annotation, this.Settings, this.viewportManager);
                }
            }

            // Create sticky note annotation view from annotation
            else if (annotation is StickyNoteAnnotation stickyNote)
            {
                var stickyNoteView = new StickyNoteAnnotationView(stickyNote, this.Settings);
                if (this.viewportManager != null)
                {
                    stickyNoteView.AssignViewportManager(this.viewportManager);
                    // The sticky note model receives the manager as well, and the view is scaled
                    // by 1/zoom at once; zoom 2 gives Scale 0.5.
                    stickyNote.AssignViewportManager(this.viewportManager);
                }

                view = stickyNoteView;
                view.Scale = 1 / this.ZoomFactor;
            }


            // Create free text annotation view from annotation
            else if (annotation is FreeTextAnnotation freeTextAnnotation)
            {
                // Only one free text is edited at a time. The active one is switched back to a
                // label first, and the new view becomes ActiveFreeText even when it could not be
                // created and is null.
                var oldFreeTextView = this.ActiveFreeText as FreeTextView;
                if (oldFreeTextView != null)
                {
                    this.DisableEditingMode(oldFreeTextView);
                }

                if (this.viewportManager != null && this.Settings != null)
                {
                    // A free-text view needs both the manager and settings.
                    view = new FreeTextAnnotationView(freeTextAnnotation, this.Settings, this.viewportManager);
                }

                this.ActiveFreeText = view;
            }

            if (view != null)
            {
                // Placement: page bounds times the multiplier, widened by the selection margin and
                // adjusted for stroke. An annotation with empty bounds is placed only if it is a
                // signature stamp, which is sized by measuring instead.
                var factor = this.PageSizeMultiplier;
                int selectionMargin = AnnotationConstants.SelectionBorderMargin;
                if (annotation != null)
                {
                    var annotationBounds = annotation.BoundingBox;
                    if (!annotationBounds.IsEmpty)
                    {
                        double offset;
                        double yOffset;
                        double width;
                        double height;
                        if (annotation is HighlightAnnotation ||
                            annotation is StrikeOutAnnotation ||
                            annotation is UnderlineAnnotation ||
                            annotation is SquigglyAnnotation)
                        {
                            // Text markup: scale is the zoom when it is above 1, otherwise 1. The
                            // margin is divided by it and truncated to an int, so margin 5 at zoom
                            // 2 becomes 2. Example with factor 1.5, bounds X 40, width 100 and
                            // zoom 2: offset = 60 − 2 = 58, width = (150 + 4)·2 = 308, Scale 0.5.
                            double scale = 1;
                            if (this.ZoomFactor > 1f)
                            {
                                scale = this.ZoomFactor;
                            }

                            selectionMargin = (int)(selectionMargin / scale);
                            offset = annotationBounds.X * factor - selectionMargin;
                            yOffset = annotationBounds.Y * factor - selectionMargin;

                            if (scale >= 1)
                            {
                                if (annotation is SquigglyAnnotation || annotation is HighlightAnnotation || annotation is UnderlineAnnotation ||
                                    annotation is StrikeOutAnnotation)
                                {
                                    view.Scale = 1 / scale;
                                    width = (annotationBounds.Width * factor + 2 * selectionMargin) * scale;
                                    height = (annotationBounds.Height * factor + 2 * selectionMargin) * scale;
                                }
                                else
                                {
                                    width = annotationBounds.Width * factor + 2 * selectionMargin;
                                    height = annotationBounds.Height * factor + 2 * selectionMargin;
                                }
                            }
                            else
                            {
                                width = annotationBounds.Width * factor + 2 * selectionMargin;
                                height = annotationBounds.Height * factor + 2 * selectionMargin;
                            }
                        }
                        else
                        {
                            // Other types: imageOffset starts at minus the margin. Ink, shape and
                            // free text also add half their border width in container units.
                            // Example with border 4, factor 1.5 and margin 5: imageOffset = 2·1.5
                            // − 5 = −2, so X 40 gives 58 and width 100 gives 154.
                            double scale = 1;
                            if (this.ZoomFactor > 1f)
                            {
                                scale = this.ZoomFactor;
                            }

                            double imageOffset = -selectionMargin;
                            if (annotation is InkAnnotation || annotation is ShapeAnnotation || annotation is FreeTextAnnotation)
                            {
                                // The ?? chain picks whichever cast succeeded; each term is null
                                // unless the annotation is of that type.
                                imageOffset = ((annotation as InkAnnotation)?.BorderWidth
                                    / 2f
                                    * factor - selectionMargin) ?? ((annotation as ShapeAnnotation)?.BorderWidth / 2f
                                    * factor - selectionMargin)
                                    ?? ((annotation as FreeTextAnnotation)?.BorderWidth
                                    / 2f
                                    * factor - selectionMargin)
                                    ?? 0;
                            }

                            offset = annotationBounds.X * factor + imageOffset;
                            yOffset = annotationBounds.Y * factor + imageOffset;

                            if (scale >= 1)
                            {
                                // Above 100% only ink, shape and free-text views are laid out zoom
                                // times larger with Scale 1/zoom; other types keep their plain
                                // size. Ink signatures and stamps record width over height, which
                                // SelectedAnnotationAspectRatio reports later during resizing.
                                if (annotation is InkAnnotation || annotation is ShapeAnnotation || annotation is FreeTextAnnotation)
                                {
                                    view.Scale = 1 / scale;
                                    width = (annotationBounds.Width * factor - 2 * imageOffset) * scale;
                                    height = (annotationBounds.Height * factor - 2 * imageOffset) * scale;
                                    if (annotation is InkAnnotation inkAnnotation && inkAnnotation.IsSignature)
                                    {
                                        inkAnnotation.SetAspectRatio((float)(annotationBounds.Width / annotationBounds.Height));
                                    }
                                }
                                else
                                {
                                    width = annotationBounds.Width * factor - 2 * imageOffset;
                                    height = annotationBounds.Height * factor - 2 * imageOffset;
                                    if (annotation is StampAnnotation stampAnnotation2)
                                    {
                                        stampAnnotation2.SetAspectRatio((float)(annotationBounds.Width / annotationBounds.Height));
                                    }
                                }
                            }
                            else
                            {
                                width = annotationBounds.Width * factor - 2 * imageOffset;
                                height = annotationBounds.Height * factor - 2 * imageOffset;
                            }
                        }

                        Rect uiBounds = new Rect(offset, yOffset, width, height);
                        DispatcherUtils.Dispatch(this, () =>
                        {
                            // As with redaction marks, a drawing canvas that is a child sets the
                            // index. That index becomes the annotation's ZOrder, keeping the
                            // canvas above the view; without a canvas the stored ZOrder is used.
                            if (this.annotationCanvas is not null && this.Children.Contains(this.annotationCanvas))
                            {
                                int canvasOrder = this.Children.IndexOf(this.annotationCanvas);
                                annotation.ZOrder = canvasOrder;
                                this.AddAnnotationView((View)view, (RectF)uiBounds, canvasOrder);
                                ViewUtils.PreserveQualityOnZoom(view, this.ZoomFactor);
                            }
                            else
                            {
                                this.AddAnnotationView((View)view, (RectF)uiBounds, annotation.ZOrder);
                            }

                            // A model already flagged as selected is selected as soon as its view
                            // is in place.
                            if (annotation.IsSelected)
                            {
                                this.Select(view, true);
                            }

                            // Starts the window in which OnTapToSelect drops a tap: a tap arriving
                            // within 600 ms does not reach selection or form fields.
                            if (view is StampAnnotationView || view is StickyNoteAnnotationView)
                            {
                                this.stopwatch.Restart();
                            }
                        });
                    }
                    else if (annotation is StampAnnotation stamp && stamp.IsSignature)
                    {
                        // A signature stamp with empty bounds is sized from its content. The view
                        // is inserted, measured without constraints, and centred on Position
                        // scaled by the factor.
                        DispatcherUtils.Dispatch(this, () =>
                        {
                            // GetChildIndex converts the stored ZOrder into a valid child index.
                            int currentIndex = base.GetChildIndex(annotation.ZOrder);
                            this.Children.Insert(currentIndex, view);
                            var size = view.Measure(double.PositiveInfinity, double.PositiveInfinity);
                            double offset = stamp.Position.X * factor;
                            double yOffset = stamp.Position.Y * factor;
                            double width = size.Width;
                            double height = size.Height;

                            AbsoluteLayout.SetLayoutBounds(view, new Rect(offset - (width / 2), yOffset - (height / 2), width, height));
                            // The measured size, minus the margin on each side, is divided back
                            // into page units and stored as the stamp's bounds. Example: measured
                            // 110×60, margin 5, factor 2 gives 50×25, so Position (200, 300)
                            // yields bounds at (175, 287.5) and aspect ratio 2. Form-field
                            // signatures keep origin 0, 0 instead.
                            width = (size.Width - 2 * selectionMargin) / factor;
                            height = (size.Height - 2 * selectionMargin) / factor;
                            if (!stamp.IsFormFieldSignature)
                            {
                                offset = stamp.Position.X - (width / 2);
                                yOffset = stamp.Position.Y - (height / 2);
                            }
                            else
                            {
                                offset = yOffset = 0;
                            }

                            stamp.SetBounds(new RectF((float)offset, (float)yOffset, (float)width, (float)height));
                            stamp.SetAspectRatio((float)(width / height));
                            if (annotation.IsSelected)
                            {
                                this.Select(view, true);
                            }
                        });
                    }

                    if (annotation.Hidden)
                    {
                        // Hidden annotations still get a view, only made invisible, so a later
                        // Hidden change can show it again through UpdateAnnotationView.
                        view.IsVisible = false;
                    }
                }
            }
        }

        /// <summary>
        /// Perform the select operation for the specified annotation.
        /// </summary>
        /// <param name="annotation">The specified annotation.</param>
        internal void SelectAnnotation(Annotation annotation)
        {
            // Does nothing when the annotation has no view in this container.
            if (this.GetAnnotationView(annotation) is InteractiveGraphicsView annotationView)
            {
                this.Select(annotationView, false);
            }
        }

        /// <summary>
        /// Perform the desect operation for the specified annotation.
        /// </summary>
        /// <param name="annotation">The specified annotation.</param>
        internal void DeselectAnnotation(Annotation annotation)
        {
            if (this.GetAnnotationView(annotation) is InteractiveGraphicsView annotationView)
            {
                this.Deselect(annotationView);
            }
        }

        /// <summary>
        /// Deselects the specified redaction mark.
        /// </summary>
        /// <param name="redactionMark">The redaction mark to deselect.</param>
        internal void DeselectRedactionMark(RedactionMark redactionMark)
        {
            if (this.GetRedactionMarkView(redactionMark) is InteractiveGraphicsView redactionView)
            {
                this.Deselect(redactionView);
            }
        }

        /// <summary>
        /// Removes a redaction mark and its associated view from the container.
        /// </summary>
        /// <param name="redactionMark">The redaction mark to remove.</param>
        internal void RemoveRedactionMark(RedactionMark redactionMark)
        {
            // A selected mark is deselected before it is removed. The removed event follows, and
            // then a new measure is requested.
            if (this.GetRedactionMarkView(redactionMark) is RedactionMarkView view)
            {
                if (this.SelectedAnnotationView == view)
                {
                    this.Deselect(this.SelectedAnnotationView);
                }

                this.Children.Remove(view);
                OnRedactionMarkRemoved(redactionMark);
                this.InvalidateMeasure();
            }
        }

        internal void RemoveFormWidget(Widget widget)
        {
            // Only the widget view is removed; it is matched by widget reference.
            var formItemView = this.GetFormFieldWidgetView(widget);

            if (formItemView != null)
            {
                this.Children.Remove(formItemView);
            }
        }

        /// <summary>
        /// Perform the remove operation for the specified annotation.
        /// </summary>
        /// <param name="annotation">The specified annotation.</param>
        public void RemoveAnnotation(Annotation annotation)
        {
            if (this.GetAnnotationView(annotation) is View annotationView)
            {
                // A stamp view lets go of its custom view's changes before it is dropped.
                (annotationView as StampAnnotationView)?.RemoveChildren();
                this.Children.Remove(annotationView);
            }
        }

        /// <summary>
        /// Gets the instance of <see cref="FormWidgetView"/> for specified widget.
        /// </summary>
        /// <returns>The FormWidgetView instance for specified widget.</returns>
        internal FormWidgetView GetFormFieldWidgetView(Widget widget)
        {
            Widget formWidget = widget;

            // Scans Children for the view whose widget is the same reference. The first match
            // wins, and null means no view.
            var formitemView = this.Children.Where(
                x => x is FormWidgetView view
                && view.Widget == formWidget).FirstOrDefault();
            if (formitemView != null && formitemView is FormWidgetView item)
            {
                return item;
            }

            return null;
        }

        /// <summary>
        /// Gets the instance of <see cref="RedactionMarkView"/> for the specified redaction mark.
        /// </summary>
        /// <param name="redactionMark">The redaction mark to get the view for.</param>
        /// <returns>The RedactionMarkView instance for the specified redaction mark, or null if not found.</returns>
        internal RedactionMarkView GetRedactionMarkView(RedactionMark redactionMark)
        {
            RedactionMark selectedRedactionMark = redactionMark;

            // Same scan, matching redaction marks by reference.
            var redactionMarkView = this.Children.Where(x => x is RedactionMarkView view
                && view.RedactionMark == selectedRedactionMark).FirstOrDefault();
            if (redactionMarkView != null && redactionMarkView is RedactionMarkView view)
            {
                return view;
            }

            return null;
        }

        /// <summary>
        /// Gets the instance of <see cref="IAnnotationView"/> for specified annotation.
        /// </summary>
        /// <returns>The <see cref="IAnnotationView"/> instance for specified annotation.</returns>
        internal IAnnotationView GetAnnotationView(Annotation annotation)
        {
            Annotation selectedAnnotation = annotation;

            // Every lookup by annotation goes through this linear scan of Children, including add,
            // update, select, deselect and remove, so its cost grows with the number of children.
            var annotationView = this.Children.Where(x => x is IAnnotationView view
                && view.Annotation == selectedAnnotation).FirstOrDefault();
            if (annotationView != null && annotationView is IAnnotationView view)
            {
                return view;
            }

            return null;
        }

        internal void InkEraserThicknessChanged()
        {
            if (this.InkEraserView != null && this.Settings != null)
            {
                // Keeps the eraser's current position, resizes it to a square of the new
                // thickness, and redraws it.
                float x = (float)this.InkEraserView.Bounds.X;
                float y = (float)this.InkEraserView.Bounds.Y;
                float width = this.Settings.InkEraser.Thickness;
                float height = this.Settings.InkEraser.Thickness;
                AbsoluteLayout.SetLayoutBounds(this.InkEraserView, new RectF(x, y, width, height));
                ViewUtils.PreserveQualityOnZoom(this.InkEraserView, this.ZoomFactor);
                this.InkEraserView.Thickness = this.Settings.InkEraser.Thickness;
                this.InkEraserView.InvalidateDrawable();
            }
        }

        /// <summary>
        /// To set the annotation mode for the annotation container.
        /// </summary>
        /// <param name="mode">The annotation mode</param>
        /// <param name="inkAnnotation">The ink annotation</param>
        internal void SetAnnotationMode(AnnotationMode mode, InkAnnotation inkAnnotation = null)
        {
            // Nothing happens when the mode is unchanged. Calling again in Ink mode with a
            // different ink annotation therefore keeps the existing canvas.
            if (this.annotationMode != mode)
            {
                // Any combo box left open is closed first.
                var comboBoxListView = this.Children.FirstOrDefault(child => child is ComboBoxWidgetView textBoxWidgetView && textBoxWidgetView.IsInEditMode) as ComboBoxWidgetView;
                if (comboBoxListView != null)
                {
                    comboBoxListView.IsInEditMode = false;
                }

                // The eraser view exists only while the mode is InkEraser: entering the mode adds
                // it at the current eraser thickness, and leaving it removes the view.
                if (mode == AnnotationMode.InkEraser && this.Settings != null)
                {
                    this.AddInkEraserView(this.Settings.InkEraser.Thickness);
                }
                else if (mode != AnnotationMode.InkEraser && this.annotationMode == AnnotationMode.InkEraser)
                {
                    this.RemoveInkEraserView();
                }

                this.annotationMode = mode;
                // The listed modes turn drawing off and remove any canvas. Every other mode, such
                // as Ink or Square, turns drawing on and gets a fresh canvas, with the ink
                // annotation argument forwarded.
                switch (mode)
                {
                    case AnnotationMode.None:
                    case AnnotationMode.Highlight:
                    case AnnotationMode.Underline:
                    case AnnotationMode.StrikeOut:
                    case AnnotationMode.Squiggly:
                    case AnnotationMode.InkEraser:
                    case AnnotationMode.FreeText:
                    case AnnotationMode.Stamp:
                    case AnnotationMode.StickyNote:
                    case AnnotationMode.Signature:
                        this.IsDrawingModeOn = false;
                        this.EndDrawingAnnotation();
                        break;
                    default:
                        this.IsDrawingModeOn = true;
                        this.StartDrawingAnnotation(mode, inkAnnotation);
                        break;
                }
            }
        }

        /// <summary>
        /// Starts the drawing of a redaction area.
        /// </summary>
        internal void StartDrawingRedaction()
        {
            // A redaction canvas is added only when the tracked canvas isn't already one, so
            // repeated calls don't stack canvases. It is appended last and so lies above the
            // page's other children.
            if (this.RedactionSettings != null && this.annotationCanvas is not RedactionAreaSelectionCanvas)
            {
                var canvas = new RedactionAreaSelectionCanvas(this.RedactionSettings, this.PageNumber);
                canvas.RedactionDrawingCompleted += OnRedactionDrawingCompleted;
                this.annotationCanvas = canvas;
                this.Children.Add(this.annotationCanvas);
            }
        }

        /// <summary>
        /// Sets the drawing mode to start drawing the extended input annotation.
        /// </summary>
        /// <param name="mode">The annotation mode</param>
        internal void StartDrawingAnnotation(AnnotationMode mode, InkAnnotation inkAnnotation = null)
        {
            // Any previous canvas is removed first, so only one drawing canvas is a child at a
            // time.
            if (this.annotationCanvas is not null && this.Children.Contains(this.annotationCanvas))
            {
                this.Children.Remove(this.annotationCanvas);
            }

            if (mode == AnnotationMode.Ink && this.Settings != null)
            {
                var canvas = new InkCanvasExt(this.Settings, inkAnnotation);
                canvas.AnnotationDrawingCompleted += InkCanvas_AnnotationDrawingCompleted;
                this.annotationCanvas = canvas;
                this.Children.Add(this.annotationCanvas);
            }
            else
            {
                // Modes with no matching case keep the Square default.
                ShapeType shapeType = ShapeType.Square;
                switch (mode)
                {
                    case AnnotationMode.Square:
                        shapeType = ShapeType.Square;
                        break;
                    case AnnotationMode.Circle:
                        shapeType = ShapeType.Circle;
                        break;
                    case AnnotationMode.Line:
                        shapeType = ShapeType.Line;
                        break;
                    case AnnotationMode.Arrow:
                        shapeType = ShapeType.Arrow;
                        break;
                    case AnnotationMode.Polyline:
                        shapeType = ShapeType.PolyLine;
                        break;
                    case AnnotationMode.Polygon:
                        shapeType = ShapeType.Polygon;
                        break;
                }

                if (this.Settings != null)
                {
                    var canvas = new ShapeCanvasExt(this.Settings, shapeType);
                    canvas.AnnotationDrawingCompleted += this.ShapeCanvas_AnnotationDrawingCompleted;
                    // The shape canvas reports through ShapeCanvas_AnnotationDrawingCompleted,
                    // which places the finished annotation the same way the ink handler does.
                    annotationCanvas = canvas;
                    this.Children.Add(annotationCanvas);
                }
            }
        }

        private void InkCanvas_AnnotationDrawingCompleted(object sender, AnnotationEventArgs e)
        {
            if (e.Annotation != null)
            {
                // The finished annotation gets this page's number before it is placed. It is then
                // reported through OnAnnotationViewAdded with the view found for it.
                e.Annotation.PageNumber = this.PageNumber;
            }

            this.AddAnnotation(e.Annotation);
            this.OnAnnotationViewAdded(this.GetAnnotationView(e.Annotation) as InteractiveGraphicsView);
        }

        internal void ResetInkCanvas()
        {
            if (this.annotationCanvas != null)
            {
                // Acts only while Ink mode is on and an ink canvas is tracked.
                if (this.annotationCanvas is InkCanvasExt inkCanvasExt && this.annotationMode == AnnotationMode.Ink)
                {
                    inkCanvasExt.Reset();
                }
            }
        }

        internal void ClearUnConfirmedInk()
        {
            if (this.annotationCanvas != null)
            {
                // Unconfirmed strokes are cleared only in Ink mode with an ink canvas.
                if (this.annotationCanvas is InkCanvasExt ink && this.annotationMode == AnnotationMode.Ink)
                {
                    ink.ClearUnConfirmedInk();
                }
            }
        }

        internal void UpdateAnnotationView(Annotation annotation, string propertyChanged)
        {
            // Branches on the changed property name; most branches reposition through
            // UpdateAnnotationBounds. The dirty flag is cleared at the very end, so branches that
            // test MarkAnnotationViewDirty still see it set.
            var annotationView = this.GetAnnotationView(annotation) as InteractiveGraphicsView;
            float factor = (float)this.PageSizeMultiplier;
            if (annotationView != null)
            {
                if (propertyChanged == nameof(Annotation.Hidden))
                {
                    if (annotationView != null && annotation != null)
                    {
                        // A selected annotation is deselected before it is hidden.
                        if (annotation.IsSelected)
                        {
                            this.DeselectAnnotation(annotation);
                        }

                        annotationView.IsVisible = !annotation.Hidden;
                    }
                }
                else if (annotation is StampAnnotation stampAnnotation && stampAnnotation.IsSignature && propertyChanged == nameof(StampAnnotation.SignatureBounds))
                {
                    // For a signature stamp, a SignatureBounds change only repositions the view.
                    this.UpdateAnnotationBounds(annotation);
                }
                else if (propertyChanged == nameof(Annotation.BoundingBox))
                {
                    if (annotation != null)
                    {
                        this.UpdateAnnotationBounds(annotation);
                    }

                    if (annotationView is ShapeDrawableView shapeView)
                    {
                        if (annotation is LineAnnotation line)
                        {
                            // ChangingBounds and ChangingPoints are a snapshot of the line taken
                            // at its last Points update, and the move is the difference from that
                            // snapshot. Example: ChangingBounds X 10 and new box X 25 give factorX
                            // 15, so a snapshot point at 40 moves to 55. A second move is measured
                            // from 40 again, not from 55.
                            if (line.ChangingBounds.HasValue)
                            {
                                var factorX = (float)(line.BoundingBox.X - line.ChangingBounds.Value.X);
                                var factorY = (float)(line.BoundingBox.Y - line.ChangingBounds.Value.Y);
                                // The snapshot values are copied before Points is written, and
                                // ChangingPoints is then set to that copy, so the baseline
                                // survives the writes.
                                float[] prevChanging = { line.ChangingPoints[0], line.ChangingPoints[1], line.ChangingPoints[2], line.ChangingPoints[3] };
                                line.Points[0] = (float)(line.ChangingPoints[0] + factorX);
                                line.Points[1] = (float)(line.ChangingPoints[1] + factorY);
                                line.Points[2] = (float)(line.ChangingPoints[2] + factorX);
                                line.Points[3] = (float)(line.ChangingPoints[3] + factorY);
                                line.ChangingPoints = prevChanging;
                                // The view receives container coordinates: each page coordinate
                                // times the multiplier.
                                shapeView.LinePoints = new float[] { (float)(line.Points[0] * factor), (float)(line.Points[1] * factor), (float)(line.Points[2] * factor), (float)(line.Points[3] * factor) };
                            }
                        }
                        else if (annotation is PolylineAnnotation polyline)
                        {
                            // Same translation as for lines, over any number of points. The copied
                            // list keeps the snapshot separate from the points being written.
                            if (polyline.ChangingBounds.HasValue)
                            {
                                var factorX = (float)(polyline.BoundingBox.X - polyline.ChangingBounds.Value.X);
                                var factorY = (float)(polyline.BoundingBox.Y - polyline.ChangingBounds.Value.Y);

                                List<PointF> points = new List<PointF>();

                                for (int i = 0; i < polyline.ChangingPoints.Count; i++)
                                {
                                    points.Add(polyline.ChangingPoints[i]);
                                }

                                for (int i = 0; i < points.Count; i++)
                                {
                                    polyline.Points[i] = new PointF((float)(points[i].X + factorX), (float)(points[i].Y + factorY));
                                }

                                polyline.ChangingPoints = points;
                                List<PointF> shapePoints = new List<PointF>();
                                for (int i = 0; i < points.Count; i++)
                                {
                                    shapePoints.Add(new PointF(polyline.Points[i].X * factor, polyline.Points[i].Y * factor));
                                }

                                shapeView.PolylinePoints = shapePoints;
                            }
                        }
                        else if (annotation is PolygonAnnotation polygon)
                        {
                            // Polygons follow the polyline translation step for step.
                            if (polygon.ChangingBounds.HasValue)
                            {
                                var factorX = (float)(polygon.BoundingBox.X - polygon.ChangingBounds.Value.X);
                                var factorY = (float)(polygon.BoundingBox.Y - polygon.ChangingBounds.Value.Y);

                                List<PointF> points = new List<PointF>();

                                for (int i = 0; i < polygon.ChangingPoints.Count; i++)
                                {
                                    points.Add(polygon.ChangingPoints[i]);
                                }

                                for (int i = 0; i < points.Count; i++)
                                {
                                    polygon.Points[i] = new PointF((float)(points[i].X + factorX), (float)(points[i].Y + factorY));
                                }

                                polygon.ChangingPoints = points;
                                List<PointF> shapePoints = new List<PointF>();
                                for (int i = 0; i < points.Count; i++)
                                {
                                    shapePoints.Add(new PointF(polygon.Points[i].X * factor, polygon.Points[i].Y * factor));
                                }

                                shapeView.PolylinePoints = shapePoints;
                            }
                        }
                    }
                }
                else
                {
                    // Ink point changes: every coordinate is scaled into container units and
                    // handed to the drawable, which is redrawn before InitialBounds is recomputed.
                    if (annotationView is InkAnnotationView && propertyChanged == nameof(InkAnnotation.PointsCollection))
                    {
                        List<List<float>> points = new List<List<float>>();

                        if (annotation is InkAnnotation ink)
                        {
                            foreach (var basepoints in ink.PointsCollection)
                            {
                                var innerPoints = new List<float>();
                                for (int i = 0; i < basepoints.Count; i++)
                                {
                                    innerPoints.Add((float)(basepoints[i] * factor));
                                }

                                points.Add(innerPoints);
                            }
                        }

                        (annotationView as InkDrawableView)?.SetPointsCollection(points);
                        annotationView.InvalidateDrawable();

                        // At zoom 1 or above, width and height are divided by the view's current
                        // Scale. With Scale at 1/zoom this multiplies them by the zoom, as
                        // UpdateAnnotationBounds does.
                        int selectionMargin = AnnotationConstants.SelectionBorderMargin;
                        var bounds = (RectF)annotation.BoundingBox;
                        var strokeThickness = ((annotation as InkAnnotation)?.BorderWidth / 2f * factor - selectionMargin) ?? 0;
                        var uiX = bounds.X * factor + strokeThickness;
                        var uiY = (bounds.Y) * factor + strokeThickness;
                        double uiWidth;
                        double uiHeight;
                        if (this.ZoomFactor >= 1)
                        {
                            uiWidth = (bounds.Width * factor - 2 * (strokeThickness)) / annotationView.Scale;
                            uiHeight = (bounds.Height * factor - 2 * strokeThickness) / annotationView.Scale;
                        }
                        else
                        {
                            uiWidth = bounds.Width * factor - 2 * strokeThickness;
                            uiHeight = (bounds.Height) * factor - 2 * strokeThickness;
                        }

                        var uiBounds = new Rect(uiX, uiY, uiWidth, uiHeight);
                        if (annotationView is InkAnnotationView view)
                        {
                            view.InitialBounds = uiBounds;
                        }
                    }
                    else if (annotation is LineAnnotation line && propertyChanged == nameof(LineAnnotation.Points))
                    {
                        // A Points change recomputes the bounds from the points, repositions the
                        // view, and retakes the ChangingPoints and ChangingBounds snapshot that
                        // later BoundingBox moves are measured from.
                        line.UpdateBounds();
                        this.UpdateAnnotationBounds(annotation);
                        line.ChangingPoints = line.Points;
                        line.ChangingBounds = line.BoundingBox;
                        if (annotationView is ShapeDrawableView shapeView)
                        {
                            shapeView.LinePoints = new float[] { (float)(line.Points[0] * factor), (float)(line.Points[1] * factor), (float)(line.Points[2] * factor), (float)(line.Points[3] * factor) };
                        }
                    }
                    else if (annotation is PolylineAnnotation polyline && propertyChanged == nameof(LineAnnotation.Points))
                    {
                        polyline.UpdateBounds();
                        this.UpdateAnnotationBounds(annotation);
                        polyline.ChangingBounds = polyline.BoundingBox;
                        polyline.ChangingPoints = polyline.Points;
                        List<PointF> points = new List<PointF>();
                        // The loop count follows the view's current point list, and the list is
                        // rebuilt only when the view already holds one.
                        if (annotationView is ShapeDrawableView shapeView && shapeView.PolylinePoints is not null)
                        {
                            for (var i = 0; i < shapeView.PolylinePoints.Count; i++)
                            {
                                points.Add(new PointF(polyline.Points[i].X * factor, polyline.Points[i].Y * factor));
                            }

                            shapeView.PolylinePoints = points;
                        }

                        annotationView.InvalidateDrawable();
                    }
                    else if (annotation is PolygonAnnotation polygon && propertyChanged != nameof(Annotation.MarkAnnotationViewDirty))
                    {
                        if (propertyChanged == nameof(LineAnnotation.Points))
                        {
                            polygon.UpdateBounds();
                            this.UpdateAnnotationBounds(annotation);
                            polygon.ChangingBounds = polygon.BoundingBox;
                            polygon.ChangingPoints = polygon.Points;
                            List<PointF> points = new List<PointF>();
                            if (annotationView is ShapeDrawableView shapeView && shapeView.PolylinePoints is not null)
                            {
                                for (var i = 0; i < shapeView.PolylinePoints.Count; i++)
                                {
                                    points.Add(new PointF(polygon.Points[i].X * factor, polygon.Points[i].Y * factor));
                                }

                                shapeView.PolylinePoints = points;
                            }

                            annotationView.InvalidateDrawable();
                        }
                        else if (propertyChanged == nameof(PolygonAnnotation.BorderStyle))
                        {
                            if (annotationView is ShapeDrawableView shapeView)
                            {
                                // The model's border style is cast to the core enum the drawable
                                // uses.
                                shapeView.BorderStyle = (Core.Annotations.BorderStyle)polygon.BorderStyle;
                            }

                            annotationView.InvalidateDrawable();
                        }
                        else if (propertyChanged == nameof(ShapeAnnotation.BorderWidth))
                        {
                            // A border-width change alters the bounds, as it does for lines and
                            // polylines below.
                            polygon.UpdateBounds();
                            this.UpdateAnnotationBounds(annotation);
                        }
                        else
                        {
                            annotationView.InvalidateDrawable();
                        }
                    }
                    else if (annotation is LineAnnotation line1 && propertyChanged == nameof(ShapeAnnotation.BorderWidth))
                    {
                        line1.UpdateBounds();
                        this.UpdateAnnotationBounds(annotation);
                    }
                    else if (annotation is PolylineAnnotation polyline1 && propertyChanged == nameof(ShapeAnnotation.BorderWidth))
                    {
                        polyline1.UpdateBounds();
                        this.UpdateAnnotationBounds(annotation);
                    }
                    else if (annotation is SquareAnnotation square && propertyChanged == nameof(SquareAnnotation.BorderStyle))
                    {
                        if (annotationView is ShapeDrawableView shapeView)
                        {
                            shapeView.BorderStyle = (Core.Annotations.BorderStyle)square.BorderStyle;
                        }

                        annotationView.InvalidateDrawable();
                    }
                    else if (annotation is HighlightAnnotation)
                    {
                        var highlight = annotationView as TextMarkupAnnotationView;
                        // Highlight fill stays translucent: the colour's alpha is multiplied by
                        // Opacity × 0.3, so opacity 1 keeps 30% of the alpha and opacity 0.5 keeps
                        // 15%.
                        if (propertyChanged == nameof(Annotation.Opacity) || propertyChanged == nameof(Annotation.Color))
                        {
                            for (var i = 0; i < highlight?.Children.Count; i++)
                            {
                                if (highlight.Children[i] is Microsoft.Maui.Controls.Shapes.Path path)
                                {
                                    path.BackgroundColor = annotation.Color.MultiplyAlpha(annotation.Opacity * 0.3f);
                                }
                            }
                        }
                        else if (propertyChanged == nameof(Annotation.IsLocked))
                        {
                            annotationView.InvalidateDrawable();
                        }
                        else if (propertyChanged == nameof(Annotation.MarkAnnotationViewDirty))
                        {
                            if (annotation.MarkAnnotationViewDirty)
                            {
                                if (highlight is not null)
                                {
                                    // Markup pieces are removed in reverse order so the remaining
                                    // indices stay valid, and DrawMarkupAnnotations then rebuilds
                                    // them from the annotation.
                                    for (var i = highlight.Children.Count - 1; i >= 0; i--)
                                    {
                                        if (highlight.Children[i] is Microsoft.Maui.Controls.Shapes.Path)
                                        {
                                            highlight.Children.RemoveAt(i);
                                        }
                                    }

                                    highlight.DrawMarkupAnnotations(annotation);
                                }

                                // When the flag is set, the markup is rebuilt, repositioned,
                                // redrawn and the flag cleared, so a later notification won't
                                // rebuild it again.
                                if (this.ZoomFactor >= 1)
                                {
                                    this.UpdateAnnotationBounds(annotation);
                                }
                                else
                                {
                                    annotationView.Scale = 1;
                                    this.UpdateAnnotationBounds(annotation);
                                }

                                annotationView.InvalidateDrawable();
                                ViewUtils.PreserveQualityOnZoom(annotationView, this.ZoomFactor);
                                annotation.SetMarkAnnotationViewDirty(false);
                            }
                        }
                    }
                    else if (annotation is UnderlineAnnotation || annotation is StrikeOutAnnotation)
                    {
                        var highlight = annotationView as TextMarkupAnnotationView;
                        if (propertyChanged == nameof(Annotation.Opacity) || propertyChanged == nameof(Annotation.Color))
                        {
                            for (var i = 0; i < highlight?.Children.Count; i++)
                            {
                                if (highlight.Children[i] is Microsoft.Maui.Controls.Shapes.Line markupLine)
                                {
                                    // Underline and strike-out lines use the full opacity on both
                                    // background and stroke, without the 0.3 factor that highlight
                                    // fill uses.
                                    markupLine.BackgroundColor = annotation.Color.MultiplyAlpha(annotation.Opacity);
                                    markupLine.Stroke = annotation.Color.MultiplyAlpha(annotation.Opacity);
                                }
                            }
                        }
                        else if (propertyChanged == nameof(Annotation.IsLocked))
                        {
                            annotationView.InvalidateDrawable();
                        }
                        else if (propertyChanged == nameof(Annotation.MarkAnnotationViewDirty))
                        {
                            if (annotation.MarkAnnotationViewDirty)
                            {
                                if (highlight is not null)
                                {
                                    for (var i = highlight.Children.Count - 1; i >= 0; i--)
                                    {
                                        if (highlight.Children[i] is Microsoft.Maui.Controls.Shapes.Line)
                                        {
                                            highlight.Children.RemoveAt(i);
                                        }
                                    }

                                    highlight.DrawMarkupAnnotations(annotation);
                                }

                                if (this.ZoomFactor >= 1)
                                {
                                    this.UpdateAnnotationBounds(annotation);
                                }
                                else
                                {
                                    annotationView.Scale = 1;
                                    this.UpdateAnnotationBounds(annotation);
                                }

                                annotationView.InvalidateDrawable();
                                ViewUtils.PreserveQualityOnZoom(annotationView, this.ZoomFactor);
                                annotation.SetMarkAnnotationViewDirty(false);
                            }
                        }
                    }
                    else if (annotation is SquigglyAnnotation)
                    {
                        var highlight = annotationView as TextMarkupAnnotationView;
                        if (propertyChanged == nameof(Annotation.Opacity) || propertyChanged == nameof(Annotation.Color))
                        {
                            for (var i = 0; i < highlight?.Children.Count; i++)
                            {
                                if (highlight.Children[i] is Microsoft.Maui.Controls.Shapes.Path path)
                                {
                                    // Squiggly paths are stroked, not filled, so only Stroke takes
                                    // the colour.
                                    path.Stroke = annotation.Color.MultiplyAlpha(annotation.Opacity);
                                }
                            }
                        }
                        else if (propertyChanged == nameof(Annotation.IsLocked))
                        {
                            annotationView.InvalidateDrawable();
                        }
                        else if (propertyChanged == nameof(Annotation.MarkAnnotationViewDirty))
                        {
                            if (annotation.MarkAnnotationViewDirty)
                            {
                                if (highlight is not null)
                                {
                                    for (var i = highlight.Children.Count - 1; i >= 0; i--)
                                    {
                                        if (highlight.Children[i] is Microsoft.Maui.Controls.Shapes.Path)
                                        {
                                            highlight.Children.RemoveAt(i);
                                        }
                                    }

                                    highlight.DrawMarkupAnnotations(annotation);
                                }

                                if (this.ZoomFactor >= 1)
                                {
                                    this.UpdateAnnotationBounds(annotation);
                                }
                                else
                                {
                                    annotationView.Scale = 1;
                                    this.UpdateAnnotationBounds(annotation);
                                }

                                annotationView.InvalidateDrawable();
                                ViewUtils.PreserveQualityOnZoom(annotationView, this.ZoomFactor);
                                annotation.SetMarkAnnotationViewDirty(false);
                            }
                        }
                    }
                    else if (annotation is StickyNoteAnnotation stickyNote)
                    {
                        var stickyView = annotationView as StickyNoteAnnotationView;
                        if (propertyChanged == nameof(Annotation.Opacity))
                        {
                            // Sticky note content is expected as a Grid first child, and for
                            // colour a Path first inside that Grid. Any other layout is left
                            // unchanged.
                            if (stickyView?.Children.Count > 0)
                            {
                                if (stickyView.Children[0] is Grid stickyNoteView)
                                {
                                    stickyNoteView.Opacity = (double)stickyNote.Opacity;
                                }
                            }
                        }
                        else if (propertyChanged == nameof(Annotation.Color))
                        {
                            if (stickyView?.Children.Count > 0)
                            {
                                if (stickyView.Children[0] is Grid grid)
                                {
                                    if (grid.Children[0] is Microsoft.Maui.Controls.Shapes.Path path)
                                    {
                                        path.Fill = stickyNote.Color;
                                    }
                                }
                            }
                        }
                        else if (propertyChanged == nameof(StickyNoteAnnotation.Icon))
                        {
                            if (stickyView?.Children.Count > 0)
                            {
                                if (stickyView.Children[0] is Grid stickyNoteView)
                                {
                                    // An icon change rebuilds the grid, after resetting Bounds to
                                    // the default sticky note size.
                                    stickyView.Children.Remove(stickyNoteView);
                                    stickyNote.Bounds = stickyNote.GetDefualtStickyNoteSize();
                                    stickyView.Children.Add(stickyView.GetStickyNoteView(stickyNote));
                                }
                            }
                        }
                        else if (propertyChanged == nameof(StickyNoteAnnotation.Position))
                        {
                            if (stickyView?.Children.Count > 0)
                            {
                                // A position change only repositions the view, and only when the
                                // view has content.
                                this.UpdateAnnotationBounds(stickyNote);
                            }
                        }
                        else if (propertyChanged == nameof(Annotation.IsLocked))
                        {
                            annotationView.InvalidateDrawable();
                        }
                    }
                    else if (annotation is FreeTextAnnotation freeText)
                    {
                        var freeTextView = annotationView as FreeTextAnnotationView;
                        // If the editable content isn't built yet it is built now, except for
                        // dirty-flag and lock changes.
                        if (freeTextView is not null && !freeTextView.IsEditViewAdded)
                        {
                            if (propertyChanged != nameof(Annotation.MarkAnnotationViewDirty) && propertyChanged != nameof(Annotation.IsLocked))
                            {
                                freeTextView.SetFreeTextEditView();
                            }
                        }

                        if (freeTextView?.Children.Count > 0)
                        {
                            // Free-text content is nested: an outer Border carries stroke and
                            // opacity, an inner Border carries the fill, and inside that sits a
                            // Label when shown or a CustomizedEditor while editing.
                            if (freeTextView.Children[0] is Border borderParent)
                            {
                                if (borderParent.Content is Border borderParent1)
                                {
                                    if (propertyChanged == nameof(FreeTextAnnotation.Color))
                                    {
                                        if (borderParent1.Content is Label label1)
                                        {
                                            label1.TextColor = freeText.Color;
                                        }
                                        else if (borderParent1.Content is CustomizedEditor editor1)
                                        {
                                            editor1.TextColor = freeText.Color;
                                        }
                                    }
                                    else if (propertyChanged == nameof(FreeTextAnnotation.Text))
                                    {
                                        if (borderParent1.Content is Label label)
                                        {
                                            label.Text = freeText.Text;
                                            // After a text change the view is resized to the
                                            // text's constrained bounds without raising change
                                            // notifications, and then repositioned.
                                            freeTextView.SetBoundsSilently(freeTextView.GetConstraintTextBounds(label));
                                            this.UpdateAnnotationBounds(annotation);
                                        }
                                        else if (borderParent1.Content is CustomizedEditor editor)
                                        {
                                            editor.Text = freeText.Text;
                                            freeTextView.SetBoundsSilently(freeTextView.GetConstraintTextBounds(editor));
                                            this.UpdateAnnotationBounds(annotation);
                                        }
                                    }
                                    else if (propertyChanged == nameof(FreeTextAnnotation.FontSize))
                                    {
                                        // Font size is the page size times the multiplier, and
                                        // also times the zoom above 100%. Size 12 with multiplier
                                        // 1.5 and zoom 2 gives 36.
                                        var factor1 = this.ZoomFactor > 1f ? this.PageSizeMultiplier * this.ZoomFactor : this.PageSizeMultiplier;
                                        if (borderParent1.Content is Label label2)
                                        {
                                            label2.FontSize = freeText.FontSize * factor1;
                                        }
                                        else if (borderParent1.Content is CustomizedEditor editor2)
                                        {
                                            editor2.FontSize = freeText.FontSize * factor1;
                                        }

                                        this.UpdateAnnotationBounds(annotation);
                                    }
                                    else if (propertyChanged == nameof(FreeTextAnnotation.BorderWidth))
                                    {
                                        // The outer border is taken out and added back with the
                                        // new thickness. This path does not multiply the thickness
                                        // by the zoom, unlike the dirty-flag path below.
                                        freeTextView.Children.Remove(borderParent);
                                        var width = freeText.BorderWidth * this.PageSizeMultiplier;
                                        borderParent.StrokeThickness = width;
                                        freeTextView.Children.Add(borderParent);
                                        annotationView.InvalidateDrawable();
                                        ViewUtils.PreserveQualityOnZoom(annotationView, this.ZoomFactor);
                                    }
                                    else if (propertyChanged == nameof(FreeTextAnnotation.BorderColor))
                                    {
                                        borderParent.Stroke = freeText.BorderColor;
                                    }
                                    else if (propertyChanged == nameof(FreeTextAnnotation.FillColor))
                                    {
                                        // The inner border's stroke is given the same colour as
                                        // its fill.
                                        borderParent1.BackgroundColor = freeText.FillColor;
                                        borderParent1.Stroke = freeText.FillColor;
                                    }
                                    else if (propertyChanged == nameof(FreeTextAnnotation.Opacity))
                                    {
                                        // Opacity is set on the outer border, so it covers stroke,
                                        // fill and text together.
                                        borderParent.Opacity = (double)freeText.Opacity;
                                    }
                                    else if (propertyChanged == nameof(Annotation.IsLocked))
                                    {
                                        annotationView.InvalidateDrawable();
                                    }
                                    else if (propertyChanged == nameof(Annotation.MarkAnnotationViewDirty))
                                    {
                                        if (annotation.MarkAnnotationViewDirty)
                                        {
                                            freeTextView.Children.Remove(borderParent);
                                            // Dirty rebuild: stroke and font scale with the zoom,
                                            // and the gap between border and selection frame is
                                            // (margin − thickness) × zoom. Below 100% the gap is
                                            // the plain margin, fonts aren't zoomed, and Scale
                                            // returns to 1 before a second placement.
                                            var width = freeText.BorderWidth * this.PageSizeMultiplier * this.ZoomFactor;
                                            borderParent.StrokeThickness = width;
                                            freeTextView.Children.Add(borderParent);
                                            if (this.ZoomFactor >= 1.0)
                                            {
                                                borderParent.Margin = new Thickness((AnnotationConstants.SelectionBorderMargin - AnnotationConstants.SelectionBorderThickness) * this.ZoomFactor);
                                                if (borderParent1.Content is Label label)
                                                {
                                                    label.Text = freeText.Text;
                                                    label.FontSize = freeText.FontSize * this.PageSizeMultiplier * this.ZoomFactor;
                                                    this.UpdateAnnotationBounds(annotation);
                                                }
                                                else if (borderParent1.Content is CustomizedEditor editor)
                                                {
                                                    editor.Text = freeText.Text;
                                                    editor.FontSize = freeText.FontSize * this.PageSizeMultiplier * this.ZoomFactor;
                                                    this.UpdateAnnotationBounds(annotation);
                                                }
                                            }
                                            else
                                            {
                                                borderParent.Margin = new Thickness(AnnotationConstants.SelectionBorderMargin);
                                                if (borderParent1.Content is Label label)
                                                {
                                                    label.Text = freeText.Text;
                                                    label.FontSize = freeText.FontSize * this.PageSizeMultiplier;
                                                    this.UpdateAnnotationBounds(annotation);
                                                }
                                                else if (borderParent1.Content is CustomizedEditor editor)
                                                {
                                                    editor.Text = freeText.Text;
                                                    editor.FontSize = freeText.FontSize * this.PageSizeMultiplier;
                                                    this.UpdateAnnotationBounds(annotation);
                                                }

                                                freeTextView.Scale = 1;
                                                this.UpdateAnnotationBounds(annotation);
                                            }

                                            annotationView.InvalidateDrawable();
                                            ViewUtils.PreserveQualityOnZoom(annotationView, this.ZoomFactor);
                                            annotation.SetMarkAnnotationViewDirty(false);
                                        }
                                    }
                                }
                            }
                            else if (propertyChanged == nameof(Annotation.MarkAnnotationViewDirty) && annotation.MarkAnnotationViewDirty)
                            {
                                this.UpdateAnnotationBounds(freeText);
                                annotationView.InvalidateDrawable();
                                ViewUtils.PreserveQualityOnZoom(annotationView, this.ZoomFactor);
                                annotation.SetMarkAnnotationViewDirty(false);
                            }
                        }
                    }
                    else if (annotation is StampAnnotation stamp && stamp.View is not null)
                    {
                        // Any other stamp that has a view just copies its opacity onto that view.
                        stamp.View.Opacity = (double)stamp.Opacity;
                    }

                    // A custom stamp rebuilds its view whenever a view property changes: the new
                    // view is installed, the bounds refreshed, images captured again after
                    // resizing, and the view redrawn.
                    if (annotation is StampAnnotation stampAnnotation1 && stampAnnotation1.IsCustomStamp)
                    {
                        if (propertyChanged == nameof(StampAnnotation.CustomStampView) || propertyChanged == nameof(StampAnnotation.View))
                        {
                            if (annotationView is StampAnnotationView stampAnnotationView)
                            {
                                if (stampAnnotation1.View != null)
                                {
                                    stampAnnotationView.UpdateCustomView(stampAnnotation1.View);
                                }

                                if (this.ZoomFactor >= 1)
                                {
                                    this.UpdateAnnotationBounds(annotation);
                                }
                                else
                                {
                                    annotationView.Scale = 1;
                                    this.UpdateAnnotationBounds(annotation);
                                }

                                stampAnnotationView.CaptureImages();
                                annotationView.InvalidateDrawable();
                                ViewUtils.PreserveQualityOnZoom(annotationView, this.ZoomFactor);
                            }
                        }
                    }

                    // Shape and ink views get one more reposition and quality pass for every
                    // property that reaches this point.
                    if (((annotation is ShapeAnnotation && annotationView is ShapeAnnotationView) || (annotation is InkAnnotation && annotationView is InkAnnotationView)))
                    {
                        if (this.ZoomFactor >= 1)
                        {
                            this.UpdateAnnotationBounds(annotation);
                        }
                        else
                        {
                            annotationView.Scale = 1;
                            this.UpdateAnnotationBounds(annotation);
                        }

                        ViewUtils.PreserveQualityOnZoom(annotationView, this.ZoomFactor);
                    }

                    annotationView.InvalidateDrawable();

                    if (propertyChanged == nameof(Annotation.MarkAnnotationViewDirty))
                    {
                        if (annotation != null && annotation.MarkAnnotationViewDirty)
                        {
                            annotation.SetMarkAnnotationViewDirty(false);
                        }
                    }
                }
            }
            else
            {
                // With no view the dirty flag is still cleared, so it doesn't stay set on an
                // annotation that isn't shown.
                if (propertyChanged == nameof(Annotation.MarkAnnotationViewDirty))
                {
                    if (annotation != null && annotation.MarkAnnotationViewDirty)
                    {
                        annotation.SetMarkAnnotationViewDirty(false);
                    }
                }
            }
        }

        internal IAnnotationView ResetScaling(FreeTextAnnotationView currentFreeTextView)
        {
            var freeTextView = currentFreeTextView;
            // Only a newly added free text with an inner Border is adjusted: the outer stroke
            // becomes border width × multiplier × zoom, and above 100% the margin is scaled by the
            // zoom. The same view is returned.
            if (freeTextView != null && freeTextView.Annotation != null)
            {
                if (freeTextView.Annotation is FreeTextAnnotation freeText && freeText.IsNewlyAdded)
                {
                    if (freeTextView.Children.Count > 0)
                    {
                        if (freeTextView.Children[0] is Border borderParent)
                        {
                            if (borderParent.Content is Border)
                            {
                                freeTextView.Children.Remove(borderParent);
                                var width = freeText.BorderWidth * this.PageSizeMultiplier * this.ZoomFactor;
                                borderParent.StrokeThickness = width;
                                freeTextView.Children.Add(borderParent);
                                if (this.ZoomFactor >= 1.0)
                                {
                                    borderParent.Margin = new Thickness((AnnotationConstants.SelectionBorderMargin - AnnotationConstants.SelectionBorderThickness) * this.ZoomFactor);
                                }
                            }
                        }
                    }
                }
            }

            return freeTextView;
        }

        /// <summary>
        /// To update the annotation view bounds.
        /// </summary>
        /// <param name="annotation">The annotation instance</param>
        internal void UpdateAnnotationBounds(Annotation annotation)
        {
            var annotationView = GetAnnotationView(annotation);
            if (annotationView != null)
            {
                if (annotationView is View annotationUIView)
                {
                    // Recomputes layout bounds from the model: x = X·factor + s and width =
                    // Width·factor − 2s, where s is half the stroke in container units minus the
                    // margin, or just minus the margin when no stroke applies. For ink, shape,
                    // free text and text markup the size is then multiplied by the zoom when the
                    // zoom is at least 1.
                    var factor = this.PageSizeMultiplier;
                    int selectionMargin = AnnotationConstants.SelectionBorderMargin;
                    var annotationBounds = (RectF)annotation.BoundingBox;
                    double zoomFactor = this.ZoomFactor;
                    double strokeThickness = -selectionMargin;
                    double width;
                    double height;

                    if (annotation is InkAnnotation inkAnnotation)
                    {
                        InkAnnotationView view = annotationView as InkAnnotationView;
                        // Ink Scale is changed only when the dirty flag is set; otherwise just the
                        // stroke offset is computed and the existing Scale is kept.
                        if (view is not null && annotation.MarkAnnotationViewDirty)
                        {
                            if (this.ZoomFactor >= 1f)
                            {
                                strokeThickness = (inkAnnotation.BorderWidth / 2 * factor - selectionMargin);
                                view.Scale = 1 / zoomFactor;
                            }
                            else
                            {
                                strokeThickness = inkAnnotation.BorderWidth / 2 * factor - selectionMargin;
                                view.Scale = 1;
                            }
                        }
                        else
                        {
                            strokeThickness = inkAnnotation.BorderWidth / 2 * factor - selectionMargin;
                        }
                    }
                    else if (annotation is FreeTextAnnotation freeText)
                    {
                        // Free text uses the stroke offset only when it is dirty or newly added;
                        // otherwise s stays at minus the margin. A newly added one first goes
                        // through ResetScaling.
                        if (annotation.MarkAnnotationViewDirty || freeText.IsNewlyAdded)
                        {
                            if (freeText.IsNewlyAdded)
                            {
                                if (annotationView is FreeTextAnnotationView currentFreeTextView)
                                {
                                    annotationView = this.ResetScaling(currentFreeTextView);
                                }
                            }

                            if (annotationView is FreeTextAnnotationView freeTextView)
                            {
                                strokeThickness = freeText.BorderWidth / 2 * factor - selectionMargin;
                                if (this.ZoomFactor >= 1f)
                                {
                                    freeTextView.Scale = 1 / zoomFactor;
                                }
                                else
                                {
                                    freeTextView.Scale = 1;
                                }
                            }
                        }
                    }
                    else if (annotation is SquigglyAnnotation || annotation is HighlightAnnotation ||
                     annotation is UnderlineAnnotation || annotation is StrikeOutAnnotation)
                    {
                        TextMarkupAnnotationView highlightAnnotationView = annotationView as TextMarkupAnnotationView;
                        if (highlightAnnotationView is not null)
                        {
                            // Text markup has no stroke, so above 100% s is minus the margin
                            // divided by the zoom: margin 5 at zoom 2 gives −2.5.
                            if (this.ZoomFactor >= 1)
                            {
                                strokeThickness = strokeThickness / zoomFactor;
                                highlightAnnotationView.Scale = 1 / zoomFactor;
                            }
                            else
                            {
                                strokeThickness = -selectionMargin;
                                highlightAnnotationView.Scale = 1;
                            }
                        }
                    }
                    else if (annotation is ShapeAnnotation shapeAnnotation)
                    {
                        strokeThickness = shapeAnnotation.BorderWidth / 2 * factor - selectionMargin;
                        if (annotationView is ShapeAnnotationView annotationShape)
                        {
                            if (this.ZoomFactor >= 1)
                            {
                                annotationShape.Scale = 1 / zoomFactor;
                            }
                            else
                            {
                                annotationShape.Scale = 1;
                            }
                        }
                    }

                    // Example for a shape with border 2, factor 2, margin 5 and zoom 2: s = −3, so
                    // X 10 and Width 40 give x 17 and width (80 + 6) × 2 = 172, with Scale 0.5.
                    var x = annotationBounds.X * factor + strokeThickness;
                    var y = annotationBounds.Y * factor + strokeThickness;

                    if (annotation is ShapeAnnotation || annotation is InkAnnotation ||
                       annotation is FreeTextAnnotation || annotation is SquigglyAnnotation || annotation is HighlightAnnotation ||
                        annotation is UnderlineAnnotation || annotation is StrikeOutAnnotation)
                    {
                        if (zoomFactor >= 1)
                        {
                            width = (annotationBounds.Width * factor - 2 * strokeThickness) * zoomFactor;
                            height = (annotationBounds.Height * factor - 2 * strokeThickness) * zoomFactor;
                        }
                        else
                        {
                            width = annotationBounds.Width * factor - 2 * strokeThickness;
                            height = annotationBounds.Height * factor - 2 * strokeThickness;
                        }
                    }
                    else
                    {
                        // Types outside that list keep their unzoomed size and whatever Scale they
                        // already have.
                        width = annotationBounds.Width * factor - 2 * strokeThickness;
                        height = annotationBounds.Height * factor - 2 * strokeThickness;
                    }

                    var uiBounds = new Rect(x, y, width, height);
                    AbsoluteLayout.SetLayoutBounds(annotationUIView, uiBounds);

                    if (annotationUIView is InkAnnotationView inkView)
                    {
                        // Ink views are told their measure changed once they have been moved.
                        inkView.OnInvalidateMeasure();
                    }
                }
            }
        }

        /// <summary>
        /// To update the redaction mark view bounds.
        /// </summary>
        /// <param name="redactionMark">The redaction mark instance</param>
        internal void UpdateRedactionBounds(RedactionMark redactionMark)
        {
            var redactionView = GetRedactionMarkView(redactionMark);
            if (redactionView != null)
            {
                var factor = this.PageSizeMultiplier;
                int selectionMargin = AnnotationConstants.SelectionBorderMargin;
                var redactionBounds = redactionMark.Bounds;
                double zoomFactor = this.ZoomFactor;
                double strokeThickness = -selectionMargin;
                double width;
                double height;

                // Redaction marks always use the stroke offset and the zoom rule used for shapes,
                // and are then redrawn and refreshed for quality.
                strokeThickness = (redactionMark.StrokeThickness / 2) * factor - selectionMargin;
                if (this.ZoomFactor >= 1f)
                {
                    redactionView.Scale = 1 / zoomFactor;
                }
                else
                {
                    redactionView.Scale = 1;
                }

                var x = redactionBounds.X * factor + strokeThickness;
                var y = redactionBounds.Y * factor + strokeThickness;

                if (zoomFactor >= 1)
                {
                    width = (redactionBounds.Width * factor - 2 * strokeThickness) * zoomFactor;
                    height = (redactionBounds.Height * factor - 2 * strokeThickness) * zoomFactor;
                }
                else
                {
                    width = redactionBounds.Width * factor - 2 * strokeThickness;
                    height = redactionBounds.Height * factor - 2 * strokeThickness;
                }

                var uiBounds = new Rect(x, y, width, height);
                AbsoluteLayout.SetLayoutBounds(redactionView, uiBounds);
                redactionView.InvalidateDrawable();
                ViewUtils.PreserveQualityOnZoom(redactionView, this.ZoomFactor);
            }
        }

        /// <summary>
        /// Hooking the drawing completed event of the redaction area selection canvas.
        /// </summary>
        private void OnRedactionDrawingCompleted(object sender, RedactionEventArgs e)
        {
            if (e.RedactionMark == null)
            {
                return;
            }

            // Order: the mark's view is added, the page view is told the area drawing has
            // finished, and then RedactionMarkAdded is raised.
            this.AddRedactionMark(e.RedactionMark);
            if (this.Parent is PdfPageView pageView)
            {
                pageView.AreaRedactionCompleted();
            }

            OnRedactionMarkAdded(e.RedactionMark);
        }

        /// <summary>
        /// Hooking the drawing completed event of the shape canvas.
        /// </summary>
        private void ShapeCanvas_AnnotationDrawingCompleted(object sender, AnnotationEventArgs e)
        {
            if (e.Annotation != null)
            {
                e.Annotation.PageNumber = this.PageNumber;
            }

            this.AddAnnotation(e.Annotation);
            this.OnAnnotationViewAdded(this.GetAnnotationView(e.Annotation) as InteractiveGraphicsView);
        }

        /// <summary>
        /// Perform the end drawing operation for the already started sketching operation.
        /// </summary>
        internal void EndDrawingAnnotation()
        {
            // Removes whichever canvas is tracked, a redaction canvas included, and forgets it.
            if (this.annotationCanvas is not null && this.Children.Contains(this.annotationCanvas))
            {
                this.Children.Remove(this.annotationCanvas);
            }

            this.annotationCanvas = null;
        }

        /// <summary>
        /// Taps are ignored while any dialog is open and while in FreeText mode.
        /// </summary>
        internal static bool TakesTaps(AnnotationMode mode) => !DialogBase.IsAnyDialogOpen && mode != AnnotationMode.FreeText;

        /// <inheritdoc/>
        internal override bool OnTapToSelect(TapEventArgs e)
        {
            if (viewportManager != null)
            {
                // Publishes this page's zoom to the shared static constant before anything else
                // runs.
                AnnotationConstants.ZoomFactor = viewportManager.ZoomFactor;
            }
            if (!TakesTaps(this.annotationMode))
            {
                return false;
            }

            // Tapped is raised before every early return below; only the TakesTaps check comes
            // earlier.
            this.Tapped?.Invoke(this, e);
            var effectiveTapPoint = e.TapPoint;
            // While a free-text editor is open, its inner area is the view's bounds shrunk by
            // (margin − thickness) on each side. Bounds 100, 100, 200 × 50 with margin 5 and
            // thickness 1 give 104, 104, 192 × 42. A tap inside is left to the editor; a tap
            // outside closes editing and continues.
            if (ActiveFreeText is FreeTextView view)
            {
                var editorBounds = view.Bounds;
                float borderThickness = AnnotationConstants.SelectionBorderThickness;
                float margin = AnnotationConstants.SelectionBorderMargin;
                var x = (float)editorBounds.X + (margin - borderThickness);
                var y = (float)editorBounds.Y + (margin - borderThickness);
                var width = (float)editorBounds.Width - 2 * (margin - borderThickness);
                var height = (float)editorBounds.Height - 2 * (margin - borderThickness);
                RectF bounds = new RectF(x, y, width, height);
                if (ActiveFreeText.Children[0] is Border activeParent)
                {
                    if (activeParent.Content is Border parent && parent.Content is CustomizedEditor)
                    {
                        if (!bounds.Contains(effectiveTapPoint))
                        {
                            this.DisableEditingMode(view);
                            // The editor is closed and forgotten before the tap goes on to
                            // selection.
                            ActiveFreeText = null;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
            }

            if (this.Parent is PdfPageView pageView)
            {
                // The page view handles the tap first and reports whether it hit a signature. The
                // selection and form logic below runs only when it didn't.
                this.IsHyperlinkClickHandled = true;
                var signatureBound = pageView.OnTapped(e);
                this.IsHyperlinkClickHandled = false;
                // A tap at exactly the point of the last long press is consumed, and the stored
                // point is reset so the next tap there goes through.
                if (this.longPressedPoint == effectiveTapPoint)
                {
                    this.longPressedPoint = Point.Zero;
                    return false;
                }

                // The stopwatch is stopped here. A reading from 1 to 599 ms, set by placing a
                // stamp or sticky note just before, drops the tap and resets the stopwatch; a
                // reading of 0, or of 600 and above, lets the tap through.
                this.stopwatch.Stop();
                if (this.stopwatch.ElapsedMilliseconds > 0 && this.stopwatch.ElapsedMilliseconds < 600)
                {
                    this.stopwatch.Reset();
                    return false;
                }

                if (!signatureBound)
                {
                    // An open combo list under the tap receives the tap in its own coordinates,
                    // and nothing else handles it.
                    var comboBoxListview = this.Children.Where(child => child is ComboBoxListView comboBoxListView && comboBoxListView.Bounds.Contains(effectiveTapPoint) && comboBoxListView.IsInEditMode);
                    if (comboBoxListview == null || comboBoxListview.Any())
                    {
                        if (comboBoxListview != null && comboBoxListview.First() is ComboBoxListView control)
                        {
                            var scaledPoint = new Point(effectiveTapPoint.X - control.Bounds.X, effectiveTapPoint.Y - control.Bounds.Y);
                            control.OnTap(scaledPoint);
                        }

                        return false;
                    }

                    // Base selection runs next. If it selected nothing and SignatureHelper has a
                    // pending signature, the tap is offered for placing that signature.
                    bool isTapped = base.OnTapToSelect(e);

                    if (!isTapped && SignatureHelper.CurrentSignatureItem != null)
                    {
                        this.OnTapToAddSignature?.Invoke(this, e);
                    }


                    // When the selected annotation is deleted, checks the other annotations to which the point belongs. 
                    // If the annotation is hidden, the annotation deselection performed.

                    if (isTapped)
                    {
                        if (this.SelectedAnnotationView is IAnnotationView annotationView)
                        {
                            if (annotationView.Annotation.Hidden)
                            {
                                Deselect(SelectedAnnotationView);
                                isTapped = false;
                            }
                        }
                    }

                    // Selecting an editable free text builds its edit view and repositions it.
                    if (this.SelectedAnnotationView is FreeTextAnnotationView freetext)
                    {
                        if (!freetext.IsEditViewAdded && Settings != null)
                        {
                            if (Settings.CanEdit(freetext.Annotation))
                            {
                                freetext.SetFreeTextEditView();
                                UpdateAnnotationBounds(freetext.Annotation);
                            }
                        }
                    }

                    // Form fields get the tap only in None mode and only when no annotation was
                    // selected. When widgets overlap, the last matching child wins, which is the
                    // one drawn on top.
                    if (!isTapped && this.annotationMode == AnnotationMode.None)
                    {
                        IView? formItemView = null;
                        IEnumerable<IView> formItemViews = this.Children.Where(child => child is FormWidgetView formItemView && formItemView.Bounds.Contains(effectiveTapPoint));
                        if (formItemViews != null && formItemViews.Count() > 0)
                        {
                            if (formItemViews.Count() == 1)
                            {
                                formItemView = formItemViews.FirstOrDefault();
                            }
                            else
                            {
                                formItemView = formItemViews.LastOrDefault();
                            }

                            if (formItemView != null)
                            {
                                if (formItemView is FormWidgetView formWidgetView)
                                {
                                    // Read-only, hidden or editing-disabled fields swallow the tap
                                    // without resetting other list and combo boxes.
                                    if (formWidgetView.Widget.Field.ReadOnly || !this.AllowEditFormFields || formWidgetView.Widget.Field.IsHidden)
                                    {
                                        return false;
                                    }
                                    else
                                    {
                                        if (this.Parent is PdfPageView pageView1)
                                        {
                                            // The page view is told first, and then the widget
                                            // handles the tap.
                                            pageView1.OnFormFieldTapped(formWidgetView.Widget);
                                        }
                                    }

                                    // The widget receives the tap relative to its own origin. Its
                                    // list view is then raised to the top, and other list and
                                    // combo boxes away from the tap leave edit mode.
                                    var scaledPoint = new Point(effectiveTapPoint.X - formWidgetView.Bounds.X, effectiveTapPoint.Y - formWidgetView.Bounds.Y);
                                    formWidgetView.OnTap(scaledPoint);
                                    this.SetComboBoxListViewZIndex(formWidgetView);
                                    this.ResetListBoxFormFieldState(effectiveTapPoint);
                                    this.ResetComboBoxFormFieldState(effectiveTapPoint);
                                    return false;
                                }
                            }
                        }
                    }
                }

                // Taps that reached no form field, or that hit a signature, still close list and
                // combo boxes away from the tap.
                this.ResetListBoxFormFieldState(effectiveTapPoint);
                this.ResetComboBoxFormFieldState(effectiveTapPoint);
            }

            // Every path through this method returns false.
            return false;
        }

        private void ResetListBoxFormFieldState(Point e)
        {
            // Every list box not under the tap leaves edit mode.
            var scaledPoint = e;
            var listBoxWidgetViews = this.Children
                                        .Where(child => child is FormWidgetView view && view is ListBoxWidgetView listBoxWidgetView && !listBoxWidgetView.Bounds.Contains(scaledPoint));

            if (listBoxWidgetViews != null && listBoxWidgetViews.Count() > 0)
            {
                foreach (var child in listBoxWidgetViews)
                {
                    (child as ListBoxWidgetView).IsInEditMode = false;
                }
            }
        }

        private void ResetComboBoxFormFieldState(Point e)
        {
            // A combo box leaves edit mode only when the tap is outside both the widget and its
            // drop-down area, so a tap inside the open list does not close it here.
            var scaledPoint = e;
            var comboBoxWidgetViews = this.Children
                                        .Where(child => child is FormWidgetView view && view is ComboBoxWidgetView comboBoxWidgetView && !comboBoxWidgetView.Bounds.Contains(scaledPoint));

            if (comboBoxWidgetViews != null && comboBoxWidgetViews.Count() > 0)
            {
                foreach (ComboBoxWidgetView control in comboBoxWidgetViews)
                {
                    if (control.Widget.Field is ComboBoxFormField comboBoxFormField)
                    {
                        var listViewBounds = GetComboBoxListViewBounds(comboBoxFormField, control.Bounds);
                        if (control.IsInEditMode && !listViewBounds.Contains(scaledPoint))
                        {
                            (control as ComboBoxWidgetView).IsInEditMode = false;
                        }
                    }
                }
            }
        }

        private void SetComboBoxListViewZIndex(FormWidgetView formWidgetView)
        {
            // The list is found by recomputing its bounds. Removing it and inserting at Count − 1,
            // taken before the removal, puts it at the end, drawn above every other child.
            int lastIndex = this.Children.Count - 1;
            if (formWidgetView.Widget.Field is ComboBoxFormField comboBoxFormField)
            {
                var listViewBounds = GetComboBoxListViewBounds(comboBoxFormField, formWidgetView.Bounds);
                var listViews = this.Children.Where(child => child is ComboBoxListView listView && listView.Bounds == listViewBounds);
                var control = listViews.LastOrDefault() as ComboBoxListView;
                if (control != null)
                {
                    this.Children.Remove(control);
                    this.Children.Insert(lastIndex, control);
                }
            }
        }

        internal void CloseAllComboBoxListView()
        {
            // Closes every open combo box through the dispatcher.
            DispatcherUtils.Dispatch(this, () =>
            {
                var comboBoxWidgetViews = Children
                                                .Where(child => child is FormWidgetView view && view is ComboBoxWidgetView);

                if (comboBoxWidgetViews != null && comboBoxWidgetViews.Count() > 0)
                {
                    foreach (ComboBoxWidgetView control in comboBoxWidgetViews)
                    {
                        if (control.IsInEditMode)
                        {
                            (control as ComboBoxWidgetView).IsInEditMode = false;
                        }
                    }
                }
            });
        }

        internal void Unload()
        {
            // Drops the viewport manager and settings, detaches the Tapped, OnTapToAddSignature
            // and Touched handlers, and clears every child and the base state. Afterwards
            // PageSizeMultiplier and ZoomFactor fall back to their defaults.
            if (this.viewportManager != null)
            {
                this.viewportManager = null;
            }

            if (this.Settings != null)
            {
                this.Settings = null;
            }

            this.Tapped = null;
            this.OnTapToAddSignature = null;
            this.Touched = null;
            this.Children.Clear();
            base.Clear();
        }

        /// <summary>
        /// Handles the tap to remove focus on textbox since its enabled for annotation selection
        /// </summary>
        internal void UnfocusFormFields()
        {
            // Text boxes lose focus; list and combo boxes leave edit mode.
            foreach (View child in this.Children.Where(child => child is FormWidgetView))
            {
                if (child is TextBoxWidgetView textbox)
                {
                    textbox.RemoveFocus();
                }
                else if (child is ListBoxWidgetView listBox)
                {
                    listBox.IsInEditMode = false;
                }
                else if (child is ComboBoxWidgetView view)
                {
                    view.IsInEditMode = false;
                }
            }
        }

        /// <summary>
        /// Perform the navigation operation when double tapped on navigation annotation
        /// </summary>
        /// <param name="e">The pointer event argument</param>
        public void OnDoubleTap(TapEventArgs e)
        {
            // Children are checked in order, and the first sticky note, or selected free text,
            // under the tap wins.
            double zoomFactor = this.ZoomFactor;
            Point location = e.TapPoint;
            for (int i = 0; i < this.Children.Count; i++)
            {
                if (this.Children[i] is StickyNoteAnnotationView stickyView)
                {
                    // Sticky note views are scaled, so the base helper supplies unscaled bounds.
                    // The margin and border thickness are divided by the zoom before the bounds
                    // are shrunk by (margin − thickness) on each side.
                    var unscaleBounds = base.GetUnscalableStickyAnnotationBounds(stickyView.Bounds);
                    float borderThickness = (float)(AnnotationConstants.SelectionBorderThickness / zoomFactor);
                    float margin = (float)(AnnotationConstants.SelectionBorderMargin / zoomFactor);
                    var x = (float)unscaleBounds.X + (margin - borderThickness);
                    var y = (float)unscaleBounds.Y + (margin - borderThickness);
                    var width = (float)unscaleBounds.Width - 2 * (margin - borderThickness);
                    var height = (float)unscaleBounds.Height - 2 * (margin - borderThickness);
                    RectF bounds = new RectF(x, y, width, height);
                    if (bounds.Contains(location))
                    {
                        // Selection moves to this sticky note only when a different annotation is
                        // currently selected. Either way, the page view is told about the double
                        // tap.
                        if (this.SelectedAnnotationView is IAnnotationView view && view.Annotation != null)
                        {
                            if (view.Annotation != stickyView.Annotation)
                            {
                                this.SelectAnnotation(stickyView.Annotation);
                                this.SelectedAnnotationView = stickyView;
                            }
                        }

                        (this.Parent as PdfPageView)?.OnStickyNoteDoubleTapped(stickyView.Annotation);
                        return;
                    }
                }

                if (this.Children[i] is FreeTextAnnotationView freeTextView)
                {
                    var borderThickness = AnnotationConstants.SelectionBorderThickness;
                    var margin = AnnotationConstants.SelectionBorderMargin;
                    var x = (float)freeTextView.Bounds.X + (margin - borderThickness);
                    var y = (float)freeTextView.Bounds.Y + (margin - borderThickness);
                    var width = (float)freeTextView.Bounds.Width - 2 * (margin - borderThickness);
                    var height = (float)freeTextView.Bounds.Height - 2 * (margin - borderThickness);
                    RectF bounds = new RectF(x, y, width, height);
                    // The free text must already be selected and editable. It then becomes
                    // ActiveFreeText and its label is swapped for an editor.
                    if (bounds.Contains(location) && freeTextView.Annotation.IsSelected)
                    {
                        if (freeTextView.Annotation is FreeTextAnnotation freeText)
                        {
                            if (Settings != null)
                            {
                                if (Settings.CanEdit(freeText))
                                {
                                    this.ActiveFreeText = freeTextView;
                                    this.EnableEditingMode(freeTextView);
                                    return;
                                }
                            }
                        }
                    }
                }
            }
        }

        private void EnableEditingMode(FreeTextAnnotationView freeTextView)
        {
            // Only a Label inside the nested borders is swapped, so a view already in editing mode
            // is left alone.
            if (freeTextView.Children[0] is Border parent)
            {
                if (parent.Content is Border childParent)
                {
                    if (childParent.Content is Label label)
                    {
                        CustomizedEditor editor = CreateCustomizedEditor(label);
                        // Handlers are attached before the editor is placed: ParentChanged focuses
                        // it once attached and Unfocused pulls focus back. CreateLabelFrame
                        // detaches all three.
                        editor.Unfocused += Editor_Unfocused;
                        editor.ParentChanged += Editor_ParentChanged;
                        editor.Completed += this.OnTextEntered;
                        editor.SelectAllOnFocus = false;
                        var borderEditor = CreateEditorFrame(childParent, editor);
                        parent.Padding = 0;
                        parent.Content = borderEditor;
                    }
                }
            }
        }

        private async void Editor_ParentChanged(object sender, EventArgs e)
        {
            if (sender is Editor editor)
            {
                if (editor.Parent != null)
                {
                    // Waits 10 ms after the editor is attached, then selects the whole text by
                    // length and focuses it; SelectAllOnFocus was turned off, so selection is set
                    // here instead.
                    await System.Threading.Tasks.Task.Delay(10);
                    editor.SelectionLength = editor.Text.Length;
                    editor.Focus();
                }
            }
        }

        private CustomizedEditor CreateCustomizedEditor(Label label)
        {
            // Copies the label's text, font, alignment and colour so the editor looks the same,
            // and the editor grows as the text changes.
            return new CustomizedEditor()
            {
                Background = Colors.Transparent,
                Text = label.Text,
                FontFamily = label.FontFamily,
                FontSize = label.FontSize,
                AutoSize = EditorAutoSizeOption.TextChanges,
                VerticalTextAlignment = label.VerticalTextAlignment,
                TextColor = label.TextColor,
            };
        }

        private Border CreateEditorFrame(Border exisitingBorder, CustomizedEditor editor)
        {
            // The editor frame uses the inner border's background for both fill and stroke, and
            // its negative padding pulls the editor outward.
            var borderEditor = new Border
            {
                Padding = new Thickness(-2, -2, -2, -4),
                BackgroundColor = exisitingBorder.BackgroundColor,
                Stroke = exisitingBorder.BackgroundColor,
                StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(0) },
                Content = editor,
            };

            return borderEditor;
        }

        private void OnTextEntered(object? sender, EventArgs e)
        {
        }

        internal void DisableEditingMode(FreeTextView freeTextView)
        {
            // Swaps an open editor back to a read-only label and pushes the typed text to the
            // model.
            if (freeTextView.Children[0] is Border parent)
            {
                if (parent.Content is Border childParent)
                {
                    if (childParent.Content is Editor editor)
                    {
                        parent.Padding = 0;

                        if (freeTextView is FreeTextAnnotationView freeTextAnnotationView)
                        {
                            var readonlyEditor = this.CreateLabelFrame(freeTextAnnotationView, editor, childParent);
                            parent.Content = readonlyEditor;
                            if (freeTextAnnotationView.Annotation is FreeTextAnnotation freeTextAnnotation)
                            {
                                // A newly added free text tells the page view its editor closed.
                                // IsNewlyAdded is cleared before UpdateAnnotationView runs, so
                                // UpdateAnnotationBounds no longer treats it as new.
                                if (freeTextAnnotation.IsNewlyAdded)
                                {
                                    (this.Parent as PdfPageView)?.OnFreeTextEditorClosed();
                                }
                                freeTextAnnotation.IsNewlyAdded = false;
                                // Unconfirmed text also refreshes the view through the Text path,
                                // which resizes it to fit the text. Confirmed text only updates
                                // the model when it differs.
                                if (!freeTextAnnotation.IsConfirmed)
                                {
                                    if (freeTextAnnotation.Text != editor.Text)
                                    {
                                        freeTextAnnotation.SetText(editor.Text);
                                    }

                                    UpdateAnnotationView(freeTextAnnotation, nameof(FreeTextAnnotation.Text));
                                }
                                else
                                {
                                    if (freeTextAnnotation.Text != editor.Text)
                                    {
                                        freeTextAnnotation.SetText(editor.Text);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        private Border CreateLabelFrame(FreeTextAnnotationView FreeTextAnnotationView, Editor editor, Border childParent)
        {
            // Handlers come off before Unfocus, so Editor_Unfocused doesn't pull focus back.
            editor.Unfocused -= Editor_Unfocused;
            editor.ParentChanged -= Editor_ParentChanged;
            editor.Completed -= this.OnTextEntered;
            editor.Unfocus();
            // GetLabel rebuilds the label from the editor's current text, size, font family and
            // colour.
            Label label = FreeTextAnnotationView.GetLabel(editor.Text, editor.FontSize, editor.FontFamily, editor.TextColor);
            Border readOnlyView = new Border { Content = label };
            readOnlyView.StrokeShape = new RoundRectangle
            {
                CornerRadius = new CornerRadius(0)
            };
            readOnlyView.Padding = 0;
            readOnlyView.HorizontalOptions = LayoutOptions.Fill;
            // The label frame uses the inner border's background for fill and stroke, as the
            // editor frame does.
            readOnlyView.BackgroundColor = childParent.BackgroundColor;
            readOnlyView.Stroke = childParent.BackgroundColor;
            return readOnlyView;
        }

        private async void Editor_Unfocused(object? sender, FocusEventArgs e)
        {
            if (sender is CustomizedEditor editor)
            {
                // While editing, a loss of focus is answered after 10 ms by collapsing the
                // selection, moving the cursor to the end and refocusing.
                await System.Threading.Tasks.Task.Delay(10);
                editor.SelectionLength = 0;
                editor.CursorPosition = editor.Text.Length;
                editor.Focus();
            }
        }

        /// <summary>
        /// To get the long pressed point.
        /// </summary>
        /// <param name="e">It holds the touch point.</param>
        public void OnLongPress(LongPressEventArgs e)
        {
            // Stored so that OnTapToSelect can drop a tap at this same point.
            this.longPressedPoint = e.TouchPoint;
        }

        /// <summary>
        /// check if annotation can be selected on tap.
        /// </summary>
        /// <param name="child">it holds the current annotation view</param>
        /// <param name="point">it holds the tap point</param>
        internal override bool CanSelectAnnotationOnTap(IView child, Point point)
        {
            // In ink eraser mode nothing can be selected by tap.
            if (this.Parent is PdfPageView pageView && pageView.GetAnnotationMode() == AnnotationMode.InkEraser)
            {
                return false;
            }

            if (child is RedactionMarkView redactionView)
            {
                // A redaction mark is hit only on its child pieces, and the tap is first converted
                // into the view's unscaled local space.
                foreach (Rect bounds in redactionView.ChildPlacedPageBounds)
                {
                    var effectivePoint = this.GetLocalPoint(redactionView, point);
                    if (bounds.Contains(effectivePoint))
                    {
                        return true;
                    }
                }

                return false;
            }

            if (child is TextMarkupAnnotationView textMarkupAnnotationView)
            {
                if (textMarkupAnnotationView.Children != null && textMarkupAnnotationView.Children.Count > 0)
                {
                    // Text markup is hit on its placed pieces, tested with the tap point as given.
                    for (int i = 0; i < textMarkupAnnotationView.ChildPlacedPageBounds.Count; i++)
                    {
                        Rect childAnnotationViewBounds = textMarkupAnnotationView.ChildPlacedPageBounds[i];
                        if (childAnnotationViewBounds.Contains(point))
                        {
                            return true;
                        }
                    }
                }

                return false;
            }

            // Free-text and sticky note views are hit anywhere in their layout bounds; other
            // children use the base rule.
            if (child is FreeTextAnnotationView aNNotationView)
            {
                var bounds = aNNotationView.Bounds;
                if (bounds.Contains(point))
                {
                    return true;
                }

                return false;
            }

            if (child is StickyNoteView annotationView)
            {
                var bounds = annotationView.Bounds;
                if (bounds.Contains(point))
                {
                    return true;
                }

                return false;
            }

            return base.CanSelectAnnotationOnTap(child, point);
        }

        private Point GetLocalPoint(View child, Point point)
        {
            // Subtracts the view's origin and divides by its Scale unless that is 0. Point X 150
            // on a view at X 100 with Scale 0.5 gives 100.
            double localX = point.X - child.Bounds.X;
            double localY = point.Y - child.Bounds.Y;

            if (child.Scale != 0)
            {
                localX /= child.Scale;
                localY /= child.Scale;
            }

            return new Point(localX, localY);
        }

        /// <summary>
        /// Performs the touch interactions and drawing for shapes and ink signature.
        /// </summary>
        /// <param name="e">touch position string.</param>
        public sealed override void OnTouch(PointerEventArgs e)
        {
            // In eraser mode the stylus flag is refreshed before the base handles the touch, so
            // the base sees the current device.
            if (this.annotationMode == AnnotationMode.InkEraser)
            {
                this.UpdateStylusTouchStatus(e);
            }

            base.OnTouch(e);

            // Touched fires after the base handling.
            this.Touched?.Invoke(this, e);
            if (e.Action == PointerActions.Entered || e.Action == PointerActions.Pressed)
            {
                if (this.Parent != null)
                {
                    // On enter or press during a search, the page view's text info manager is
                    // reset with the search restriction lifted around the call.
                    if (this.Parent is PdfPageView pageView && pageView.IsSearchInProgress())
                    {
                        pageView.RestrictSearchProcess(false);
                        pageView.SetTextInfoManager();
                        pageView.RestrictSearchProcess(true);
                    }
                }
            }

            // Redaction mark hover support
            if (e.Action == PointerActions.Pressed)
            {
                // Pressing on a hovered mark keeps or restores its highlight; leaving or
                // cancelling clears the highlight and the tracked mark.
                if (currentHoveredRedaction != null)
                {
                    this.currentHoveredRedaction.IsMouseHover = true;
                    this.currentHoveredRedaction.InvalidateDrawable();
                }
            }

            if (e.Action == PointerActions.Exited || e.Action == PointerActions.Cancelled)
            {
                if (currentHoveredRedaction != null)
                {
                    this.currentHoveredRedaction.IsMouseHover = false;
                    this.currentHoveredRedaction.InvalidateDrawable();
                }

                currentHoveredRedaction = null;
            }

            if (!this.IsDrawingInProgress)
            {
                if (e.Action == PointerActions.Moved)
                {
                    RedactionMarkView? foundRedaction = null;

                    // When not drawing, a move finds the topmost redaction mark under the pointer
                    // by walking the children from the end and testing each piece in local space.
                    for (int i = this.Children.Count - 1; i >= 0; i--)
                    {
                        if (this.Children[i] is RedactionMarkView view)
                        {
                            var location = e.TouchPoint;
                            var effectivePoint = this.GetLocalPoint(view, location);
                            if (view.ChildPlacedPageBounds != null && view.ChildPlacedPageBounds.Count > 0)
                            {
                                foreach (var bounds in view.ChildPlacedPageBounds)
                                {
                                    RectF childPlacedPageBounds = bounds;
                                    // Empty piece bounds are skipped.
                                    if (!childPlacedPageBounds.IsEmpty && childPlacedPageBounds.Contains(effectivePoint))
                                    {
                                        foundRedaction = view;
                                        break;
                                    }
                                }
                            }
                        }

                        if (foundRedaction != null)
                        {
                            break;
                        }
                    }

                    // Flags change only when the hovered mark changes, and only the two views
                    // involved are redrawn.
                    if (foundRedaction != currentHoveredRedaction)
                    {
                        if (currentHoveredRedaction != null)
                        {
                            currentHoveredRedaction.IsMouseHover = false;
                            currentHoveredRedaction.InvalidateDrawable();
                        }

                        currentHoveredRedaction = foundRedaction;
                        if (currentHoveredRedaction != null)
                        {
                            currentHoveredRedaction.IsMouseHover = true;
                            currentHoveredRedaction.InvalidateDrawable();
                        }
                    }
                }
            }

            if (e.Action == PointerActions.Pressed)
            {
                // isPressed blocks sticky note hover during a press until release or cancel, and
                // the page view is told of every press.
                this.isPressed = true;
                if (this.Parent is PdfPageView pageView)
                {
                    pageView.OnAnnotationContainerTapped();
                }
            }

            if (e.Action == PointerActions.Moved)
            {
                // For each sticky note child, the first sticky note under the pointer is looked
                // up. Entering is reported once while no press is in progress; leaving is reported
                // when none is under the pointer.
                for (var i = 0; i < this.Children.Count; i++)
                {
                    if (this.Children[i] is StickyNoteAnnotationView)
                    {
                        var child = this.Children.Where(v => v is StickyNoteAnnotationView stickyNoteView && this.GetAnnotationBounds(stickyNoteView).Contains(e.TouchPoint));

                        if (child is not null)
                        {
                            if (child.FirstOrDefault() is StickyNoteAnnotationView stickyNote)
                            {
                                if (!this.stickyNoteHovered && !this.isPressed)
                                {
                                    this.stickyNoteHovered = true;
                                    (this.Parent as PdfPageView)?.OnStickyNotePointerEntered(stickyNote.Annotation);
                                }
                            }
                            else if (this.stickyNoteHovered)
                            {
                                this.stickyNoteHovered = false;
                                (this.Parent as PdfPageView)?.OnStickyNotePointerExited();
                            }
                        }
                        else if (this.stickyNoteHovered)
                        {
                            this.stickyNoteHovered = false;
                            (this.Parent as PdfPageView)?.OnStickyNotePointerExited();
                        }
                    }
                }
            }

            if (e.Action == PointerActions.Released || e.Action == PointerActions.Cancelled)
            {
                this.isPressed = false;
            }
        }

        private void UpdateStylusTouchStatus(PointerEventArgs e)
        {
            if (this.Settings != null)
            {
                // True only for a stylus pointer in stylus input mode; any other device clears it.
                if (e.PointerDeviceType == PointerDeviceType.Stylus && this.Settings.Ink.TouchScreenInputMode == TouchScreenInputMode.Stylus)
                {
                    this.Settings.Ink.IsStylusModeWithStylusTouch = true;
                }
                else
                {
                    this.Settings.Ink.IsStylusModeWithStylusTouch = false;
                }
            }
        }

        /// <summary>
        /// Checks whether ink view has the corresponding object to be erased.
        /// </summary>
        /// <param name="child">The instance of ink view collection that holds the details of point collections.</param>
        internal sealed override bool CanEraseInkView(InteractiveGraphicsView child)
        {
            // A view with no annotation, or a container with no settings, counts as erasable;
            // otherwise CanEdit decides.
            if (child is IAnnotationView annotationView)
            {
                if (annotationView.Annotation != null && this.Settings != null)
                {
                    var annotation = (annotationView.Annotation);
                    return this.Settings.CanEdit(annotation);
                }

                return true;
            }

            return true;
        }

        /// <summary>
        /// Erases the ink points and adds the remaining ink points into the undo-redo collection and raise the event.
        /// </summary>
        internal void EraseInk(Annotation annotation, PointF eraseLocation, float thickness)
        {
            // Looks for ink views whose annotation has the same bounding box and a
            // PointsCollection equal by == to the target's. The eraser location is scaled into
            // container units, thickness is passed as given, and the result replaces the target's
            // PointsCollection.
            foreach (IView view in this.Children)
            {
                if (view is InkDrawableView inkDrawableView)
                {
                    if (inkDrawableView is IAnnotationView childView)
                    {
                        if (this.CanEraseInkView(inkDrawableView) && childView.Annotation.BoundingBox == annotation.BoundingBox)
                        {
                            var eraserX = (float)(eraseLocation.X * this.PageSizeMultiplier);
                            var eraserY = (float)(eraseLocation.Y * this.PageSizeMultiplier);
                            PointF scaledEraserLocation = new PointF(eraserX, eraserY);
                            if (annotation is InkAnnotation currentAnnotation)
                            {
                                if (childView.Annotation is InkAnnotation childAnnotation && currentAnnotation.PointsCollection == childAnnotation.PointsCollection)
                                {
                                    var newInkPointsCollection = this.EraseInkPoints(scaledEraserLocation, inkDrawableView, thickness);
                                    currentAnnotation.PointsCollection = newInkPointsCollection;
                                }
                            }
                        }
                    }
                }
            }
        }
    }
    #endregion
}
