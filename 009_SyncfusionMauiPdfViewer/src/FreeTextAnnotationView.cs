/*
 * Hosts a free text annotation on the page. It shows either the annotation's pre-rendered
 * appearance view or a live layout: an outer Border for stroke, rotation and margin, wrapping a
 * fill Border, wrapping a Label (or an Editor while the annotation is newly added). The
 * constructor picks the path. SetFreeTextEditView later swaps the appearance view for the live
 * layout and flags the annotation so the appearance path is not taken again. When the editor
 * completes, its Editor is replaced by a Label and the parent container leaves editing mode. Most
 * sizes are scaled by PageSizeMultiplier and by the viewport zoom clamped to at least 1.
 * GetBoundsForAutoResize and GetConstraintTextBounds turn measured text into bounds kept inside
 * the page.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using Syncfusion.Maui.Core;
using Syncfusion.Pdf;
using Syncfusion.Pdf.Graphics;

namespace Syncfusion.Maui.PdfViewer
{
    internal sealed class FreeTextAnnotationView : FreeTextView, IAnnotationView
    {
        #region Fields

        /// <summary>
        /// The same object as Annotation, kept typed as FreeTextAnnotation; it is set once in the
        /// constructor.
        /// </summary>
        private FreeTextAnnotation? freeText;

        /// <summary>
        /// Label built by CreateFreeTextAnnotation; AddRotatedFreeTextAnnotation places it inside
        /// frame.
        /// </summary>
        private Label freeTextLabel;

        /// <summary>
        /// Outer Border carrying the annotation's border color, scaled stroke width, selection
        /// margin and rotation; its content is frame.
        /// </summary>
        private Border border;
        /// <summary>
        /// Inner Border painted with the annotation's fill color; its content is the Label or the
        /// Editor.
        /// </summary>
        private Border frame;
        private ViewportManager viewportManager;
        private  AnnotationSettings annotationSettings;
        /// <summary>
        /// Appearance view taken from the annotation's RenderedView; it is removed from Children
        /// when the live layout replaces it.
        /// </summary>
        private View? existingFreeTextRenderView = null;
        /// <summary>
        /// True once the live label or editor layout has been built instead of the appearance view.
        /// </summary>
        internal bool IsEditViewAdded = false;
        
        #endregion

        #region Properties

        /// <summary>
        /// Copied from the viewport manager in the constructor and used to convert page units to
        /// view units.
        /// </summary>
        internal double PageSizeMultiplier { get; set; } = 1;

        /// <summary>
        /// Falls back to AnnotationConstants.ZoomFactor when no viewport manager is set.
        /// </summary>
        private double viewPortZoomFactor
        {
            get
            {
                if (viewportManager == null)
                    return AnnotationConstants.ZoomFactor;
                else
                    return viewportManager.ZoomFactor;
            }
        }

        public Annotation Annotation { get; set; }

        internal override Color SelectorColor
        {
            get
            {
                // Without settings, no selector is drawn.
                if (annotationSettings == null)
                    return Colors.Transparent;

                // Annotations that the settings do not allow to be edited show the locked selector
                // color.
                return annotationSettings.CanEdit(Annotation) ? annotationSettings.Selector.Color : annotationSettings.Selector.LockedColor;
            }
        }
        internal override float Opacity => Annotation.Opacity;      
        internal override int OriginalZIndex
        {
            get
            {
                return Annotation.ZOrder;
            }
        }

        /// <summary>
        /// The raw zoom factor, not clamped; callers compare it with 1 to decide whether to scale.
        /// </summary>
        internal override float OriginalScale { get { return (float)viewPortZoomFactor; } }

        #endregion

        #region Constructors

        /// <summary>
        /// AnchorX and AnchorY of 0 make this view scale and rotate about its top-left corner.
        /// Annotation must be assigned before SetAutomationId, which reads its type.
        /// </summary>
        internal FreeTextAnnotationView(FreeTextAnnotation annotation, AnnotationSettings settings, ViewportManager manager) 
        {
            AnchorX = 0;
            AnchorY = 0;
            viewportManager = manager;
            PageSizeMultiplier = viewportManager.PageSizeMultiplier;
            freeText = annotation;
            this.Annotation = annotation;
            SetAutomationId();
            annotationSettings = settings;
            // Loads the stored appearance image so AppearanceImageStream can be tested below.
            annotation.GetExistingAnnotationImage();
            // The appearance view is used only when an image exists, the annotation has not
            // already been switched to editing, and the rotation is neither 90 nor 270. Those two
            // rotations always take the live layout, which positions the rotated box itself.
            if (annotation.AppearanceImageStream != null && annotation.IsEditedFromAppearance == false && annotation.FreeTextRotation != 90 && annotation.FreeTextRotation != 270)
            {
                CreateExistingFreeTextView();
            }
            else
            {
                SetFreeTextEditView();
                IsEditViewAdded = true;
            }
        }

        private void CreateExistingFreeTextView()
        {
            // SetView is expected to fill RenderedView; if it stays null, nothing is added.
            freeText!.SetView();     
            double zoomFactor = 1;
            // Zoom is only applied above 1, so at zoom 2 the margin doubles while at zoom 0.5 it
            // stays unscaled.
            if(OriginalScale > 1)
            {
                zoomFactor = viewPortZoomFactor;
            }
            else
            {
                zoomFactor = 1;
            }
            if (freeText.RenderedView != null)
            {
                existingFreeTextRenderView = freeText.RenderedView;
            }
            if (existingFreeTextRenderView != null)
            {
                // Same margin formula as InitializeBorder, so the appearance view and the live
                // border line up at the same offset.
                Thickness margin = (Thickness)(((AnnotationConstants.SelectionBorderMargin) - AnnotationConstants.SelectionBorderThickness) * zoomFactor);
                existingFreeTextRenderView.Opacity = Annotation.Opacity;
                existingFreeTextRenderView.Margin = margin;
                this.Children.Add(existingFreeTextRenderView);
            }
        }

        internal void SetFreeTextEditView()
        {
            // Drops the appearance view first so the live layout does not draw on top of it.
            if(existingFreeTextRenderView != null && this.Children.Contains(existingFreeTextRenderView))
            {
                this.Children.Remove(existingFreeTextRenderView);
            }            
            CreateFreeTextAnnotation();
            freeText!.DisposeExistingAnnotationView();
            IsEditViewAdded = true;
            // Marks the annotation so later constructors skip the appearance path and build this
            // layout directly.
            freeText.IsEditedFromAppearance = true;
        }

        private void CreateFreeTextAnnotation()
        {
            // Also shadows the freeText field; the local is the same annotation typed from
            // Annotation.
            if (Annotation is not FreeTextAnnotation freeText)
                return;
            // The label must exist before the border and frame steps, since
            // AddRotatedFreeTextAnnotation inserts it into frame.
            freeTextLabel = GetLabel(freeText.Text!, freeText.FontSize * PageSizeMultiplier, "Helvetica", Annotation.Color);
            InitializeBorder(freeText);
            InitializeFrame();
            // A newly added annotation gets an editable Editor until completion sets
            // IsChangedToLabel; every other case shows a Label.
            if (freeText.IsNewlyAdded && !freeText.IsChangedToLabel)
            {               
                CreateEditorForEditMode();
            }
            else
            {
                AddRotatedFreeTextAnnotation(freeText);
            }
        }

        /// <summary>
        /// When Annotation is a FreeTextAnnotation, the font size comes from the annotation (times
        /// PageSizeMultiplier and zoom) and the fontSize argument is not used. The argument applies
        /// only otherwise, scaled by zoom. For example, size 12 with multiplier 1.5 at zoom 2 gives
        /// a font of 36.
        /// </summary>
        internal Label GetLabel(string text, double fontSize, string fontFamily, Color color)
        {
            double zoomFactor = 1;

            if (OriginalScale > 1)
            {
                zoomFactor = viewPortZoomFactor;
            }
            else
            {
                zoomFactor = 1;
            }
            FreeTextAnnotation? currAnnotation = null;
            if (this is FreeTextAnnotationView freeText)
            {
                if(freeText.Annotation as FreeTextAnnotation is FreeTextAnnotation currFreeText)
                {
                    currAnnotation = currFreeText;
                }
            }

            return new Label
            {
                Text = text,
                TextColor = color,
                LineBreakMode = LineBreakMode.WordWrap,
                FontSize = currAnnotation != null ? currAnnotation.FontSize * PageSizeMultiplier * zoomFactor : fontSize * zoomFactor,
                FontFamily = fontFamily,
                VerticalTextAlignment = TextAlignment.Start
            };
        }

        private void InitializeBorder(FreeTextAnnotation freeText)
        {
            double zoomFactor = 1;
            if(OriginalScale > 1)
            {
                zoomFactor = viewPortZoomFactor;
            }
            else
            {
                zoomFactor = 1;
            }
            // Margin is (SelectionBorderMargin - SelectionBorderThickness), scaled by zoom when
            // zoom exceeds 1.
            var marginToApply = (Thickness)(((AnnotationConstants.SelectionBorderMargin)-AnnotationConstants.SelectionBorderThickness) * zoomFactor);
            // Rotation is applied here on the outer border, so the frame and text inside rotate
            // with it.
            border = new Border()
            {
                Padding = 0,
                Opacity = Annotation.Opacity,
                Stroke = freeText.BorderColor,
                StrokeThickness = freeText.BorderWidth * PageSizeMultiplier * zoomFactor,
                Margin = marginToApply,
                Rotation = freeText.FreeTextRotation
            };
        }

        /// <summary>
        /// Square-cornered Border whose stroke and background both use the fill color, so no
        /// separate outline shows.
        /// </summary>
        private Border GetNewFrame()
        {
            var frame = new Border()
            {
                Stroke = Annotation.FillColor,
                BackgroundColor = Annotation.FillColor,
                HorizontalOptions = LayoutOptions.Fill,
                StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle
                {
                    CornerRadius = new CornerRadius(0)
                },
                Padding = 0

            };
            return frame;
        }

        private void InitializeFrame()
        {
            frame = GetNewFrame();
        }

        /// <summary>
        /// Nests frame in border and the label in frame, then adds border to Children. Nothing is
        /// added if either Border is missing.
        /// </summary>
        private void AddRotatedFreeTextAnnotation(FreeTextAnnotation freeText)
        {
            if (border != null && frame != null)
            {
                border.Content = frame;
                frame.Content = freeTextLabel;                
                // At 90 or 270 degrees the border rotates about its own center, so it is laid out
                // with width and height swapped and shifted by half the difference of the box
                // sides. For a 100x40 box, diffX is 30 and diffY is -30: a 40x100 rect at
                // (30,-30), turned a quarter about its center (50,20), covers 0..100 by 0..40.
                if (freeText.FreeTextRotation == 90 || freeText.FreeTextRotation == 270)
                {                                                         
                    double diffX = 0, diffY = 0, borderWidth = 0, borderHeight = 0;
                    if (freeText.BoundingBox.Width > freeText.BoundingBox.Height)
                    {
                        diffX = (freeText.BoundingBox.Width - freeText.BoundingBox.Height) / 2;
                        diffY = -(freeText.BoundingBox.Width - freeText.BoundingBox.Height) / 2;
                    }
                    else
                    {
                        diffX = -(freeText.BoundingBox.Height - freeText.BoundingBox.Width) / 2;
                        diffY = (freeText.BoundingBox.Height - freeText.BoundingBox.Width) / 2;
                    }
                    if (freeText.FreeTextRotation == 90 || freeText.FreeTextRotation == 270)
                    {
                        // margin is negative, so subtracting 2*margin enlarges each side by twice
                        // SelectionBorderMargin.
                        double margin = -AnnotationConstants.SelectionBorderMargin;
                        borderWidth = (freeText.BoundingBox.Width * PageSizeMultiplier) - (2 * margin);
                        borderHeight = (freeText.BoundingBox.Height * PageSizeMultiplier) - (2 * margin);
                        this.Children.Add(border);
                        // Width receives borderHeight and height receives borderWidth to produce
                        // the swap described above.
                        AbsoluteLayout.SetLayoutBounds(border, new Rect(diffX * PageSizeMultiplier, diffY * PageSizeMultiplier, borderHeight, borderWidth));
                    }                    
                }
                else
                {
                    // At 0 or 180 degrees no explicit layout bounds are set here.
                    this.Children.Add(border);
                }
            }
        }

        /// <summary>
        /// Raised when editing finishes. It first tells the parent container to leave editing mode,
        /// then replaces the Editor with a Label showing the typed text.
        /// </summary>
        private void FreeTextEditor_Completed(object sender, EventArgs e)
        {
            if (Parent is AnnotationContainerExt viewComponent && viewComponent.ActiveFreeText != null)
            {
                viewComponent.DisableEditingMode(this);
                viewComponent.ActiveFreeText = null;
            }            
            if(border != null && freeText != null)
            {
                if((border.Content as Border) is Border currBorder)
                {
                    if(currBorder.Content as Editor is Editor editText)
                    {
                        // IsChangedToLabel stops CreateFreeTextAnnotation from building an editor
                        // again; IsAutoResizeRequired asks for the bounds to be refit to the new
                        // text.
                        freeText.IsChangedToLabel = true;
                        freeText.IsAutoResizeRequired = true;
                        freeText.SetText(editText.Text);
                        double zoomFactor = 1;

                        if (OriginalScale > 1)
                        {
                            zoomFactor = viewPortZoomFactor;
                        }
                        else
                        {
                            zoomFactor = 1;
                        }
                        // The Editor's font size is divided by zoom to undo scaling. GetLabel
                        // ignores this argument when Annotation is a FreeTextAnnotation and
                        // recomputes the size from the annotation.
                        var freeTextLabel = GetLabel(editText.Text, editText.FontSize / zoomFactor, editText.FontFamily, editText.TextColor);                      
                        // A fresh frame without the editor's negative padding replaces the old
                        // one.
                        var newFrame = GetNewFrame();                      
                        newFrame.Content = freeTextLabel;                        
                        border.Padding = 0;
                        border.Content = newFrame;
                        // Unsubscribes so a later Completed on this editor does not rerun the
                        // swap.
                        editText.Completed -= FreeTextEditor_Completed;                       
                    }
                }                
            }
        }

       /// <summary>
       /// Writes bounds straight to the annotation, converting Rect to RectF.
       /// </summary>
       internal void SetBoundsSilently(Rect bounds)
        {
            Annotation!.SetBounds((RectF)bounds);
        }

        /// <summary>
        /// Clips the auto-resized bounds so they do not extend past the page's right or bottom
        /// edge. PagesBoundsInfo is indexed by PageNumber - 1 and divided by PageSizeMultiplier to
        /// get page units. For a page 800 high with multiplier 2 the limit is 400, so a box at Y
        /// 380 with height 40 loses 20 and ends at 400.
        /// </summary>
        internal Rect GetConstraintTextBounds(View view)
        {
            Rect newBounds = GetBoundsForAutoResize(view);
            Rect previousSize;
            // With no viewport manager or page info the page size is zero.
            previousSize = viewportManager?.PagesBoundsInfo?[freeText!.PageNumber - 1] ?? Rect.Zero;          
            double pageWidth = previousSize.Width / PageSizeMultiplier;
            double pageHeight = previousSize.Height  /PageSizeMultiplier;
            Rect bounds = newBounds;
            if (bounds.Bottom > pageHeight)
            {
                bounds.Height -= bounds.Bottom - pageHeight;
            }

            if (bounds.Right > pageWidth)
            {
                bounds.Width -= bounds.Right - pageWidth;
            }            
            return bounds;
        }

        /// <summary>
        /// Measures the label's text at the annotation's unscaled font size, limited to the
        /// annotation's width. It returns the annotation's position and width with a fitted height.
        /// It returns Rect.Zero if no border has been built.
        /// </summary>
        internal Rect GetBoundsForAutoResize(View view)
        {
            if (border != null)
            {
                double zoomFactor = 1;
                if (OriginalScale > 1)
                {
                    zoomFactor = viewPortZoomFactor;
                }
                else
                {
                    zoomFactor = 1;
                }
                Rect freeTextbox = new Rect();
                Size size = new();
                double height = 0;
                double width = 0;
                
                if (view is Label label)
                {
                    if (this is FreeTextAnnotationView freeText)
                    {
                        if(freeText.Annotation as FreeTextAnnotation is FreeTextAnnotation currFreeText)
                        {
                            label.FontSize = currFreeText.FontSize;
                            size = label.Measure(currFreeText.Bounds.Width, double.PositiveInfinity);                            
                            // The measurement used the unscaled size; the label's font is then set
                            // back to its on-screen size, multiplied by PageSizeMultiplier and
                            // zoom.
                            label.FontSize = label.FontSize * (PageSizeMultiplier * zoomFactor);
                            height = size.Height;
                            width = size.Width;                            
                        }
                    }
                }
                double labelHeight = height;
                double labelWidth = width;
                double boundary = 1;
                // If the measured text is wider than the box, the height grows by the same ratio;
                // text twice as wide doubles the height.
                if(labelWidth > freeText.Bounds.Width)
                {
                    boundary = labelWidth / freeText.Bounds.Width;
                }
                double freeTextMargin = AnnotationConstants.SelectionBorderMargin * zoomFactor;
                freeTextbox.Width = freeText.Bounds.Width;
                // Height is (label height + zoomed margin) * ratio, with a minimum of 28. A label
                // height of 20 and a scaled margin of 10 give 30, while a label height of 10 gives
                // 28.
                freeTextbox.Height = ((labelHeight + freeTextMargin) * boundary) > 28 ? (labelHeight + freeTextMargin) * boundary : 28;                                                    
                freeTextbox.X = freeText.Bounds.X;
                freeTextbox.Y = freeText.Bounds.Y;                
                return freeTextbox;
            }
            return Rect.Zero;
        }
        #endregion

        #region Events      

        /// <summary>
        /// Builds the Editor inside frame and border and focuses it. It runs only when border and
        /// frame already exist.
        /// </summary>
        private void CreateEditorForEditMode()
        {
            if (Annotation is FreeTextAnnotation freeTextAnnot && border != null && frame != null)
            {
                double zoomFactor = 1;
                if (OriginalScale > 1)
                {
                    zoomFactor = viewPortZoomFactor;
                }
                else
                {
                    zoomFactor = 1;
                }
                CustomizedEditor editorText = new ();               
                // Negative right and bottom padding lets the editor extend past the frame on those
                // sides.
                frame.Padding = new Thickness(0, -2, -2, -8);
                editorText.Text = freeTextAnnot.Text!;
                editorText.TextColor = Annotation!.Color;
                editorText.HorizontalOptions = LayoutOptions.Fill;
                editorText.VerticalOptions = LayoutOptions.Fill;
                editorText.FontSize = freeTextAnnot.FontSize * PageSizeMultiplier * zoomFactor;
                editorText.FontFamily = "Helvetica";
                // TextChanges makes the editor grow as text is typed.
                editorText.AutoSize = EditorAutoSizeOption.TextChanges;
                // Focus is requested now and again once the editor has a parent, through
                // FreeTextEditor_ParentChanged.
                editorText.ParentChanged += FreeTextEditor_ParentChanged;
                editorText.Completed += FreeTextEditor_Completed;               
                frame.Stroke = freeTextAnnot.FillColor;
                editorText.Background = freeTextAnnot.FillColor;
                frame.Content = editorText;
                border.Content = frame;
                this.Children.Add(border);
                editorText.Focus();
            }
        }

        /// <summary>
        /// Waits 30 ms, then focuses the editor only if it is still attached to a parent.
        /// </summary>
        private async void FreeTextEditor_ParentChanged(object? sender, EventArgs e)
        {
            await Task.Delay(30);

            if (sender is Editor editor && editor.Parent != null)
            {                
                editor.Focus();                
            }
        }

        /// <summary>
        /// Uses the annotation's type name with the Syncfusion.Maui.PdfViewer. prefix removed, so a
        /// FreeTextAnnotation gives "FreeTextAnnotation". An AutomationId that is already set is
        /// kept.
        /// </summary>
        public void SetAutomationId()
        {
            if (string.IsNullOrEmpty(AutomationId))
            {
                AutomationId = Annotation.GetType().ToString().Replace($"{nameof(Syncfusion)}.{nameof(Maui)}.{nameof(PdfViewer)}.", string.Empty);
            }
        }
        #endregion
    }
}
