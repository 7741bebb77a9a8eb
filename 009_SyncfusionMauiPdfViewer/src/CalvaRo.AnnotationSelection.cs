using Syncfusion.Maui.Core;
using Microsoft.Maui.Controls;
using Syncfusion.Maui.Core.Internals;
using Syncfusion.Maui.PdfViewer.Internal;
using Syncfusion.Maui.Toolbar;

using Path = System.IO.Path;

using IView = Microsoft.Maui.IView;
using VisualElement = Microsoft.Maui.Controls.VisualElement;
using Thickness = Microsoft.Maui.Thickness;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Graphics;
using System.Linq;
using Microsoft.Maui.Graphics.Text;
using Microsoft.Maui.Graphics.Platform;
using ContentView = Microsoft.Maui.Controls.ContentView;
using Microsoft.Maui.Controls.Shapes;
using Syncfusion.Maui.Themes;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Represents the CalvaRo control.
    /// </summary>
    public sealed partial class CalvaRo : SfView, ITouchListener, IThemeElement
    {
        /// <summary>
        /// Handles the AnnotationSelected event of the AnnotationsLoader control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="AnnotationEventArgs"/> instance containing the event data.</param>
        private void AnnotationsLoader_AnnotationSelected(object? sender, AnnotationEventArgs e)
        {
            if (SelectedAnnotation != null && SelectedAnnotation != e.Annotation)
            {
                DeselectAnnotation(SelectedAnnotation);
            }

            SelectedAnnotation = e.Annotation;

            if (IsCommentsPanelVisible && this.CommentsPanel != null && e.Annotation != null)
            {
                this.CommentsPanel.SelectAnnotation(e.Annotation);
            }

#if IOS

            DisableOrEnableSinglePagePanMode(isEnable:false);

#endif

            if (SelectedAnnotation is StickyNoteAnnotation || SelectedAnnotation is FreeTextAnnotation)
            {
                if (ScrollView != null && ScrollView.m_panZoomListener != null)
                {
                    ScrollView.m_panZoomListener.AllowDoubleTapZoom = false;
                    this.SetSinglePageDoubleTapZoom(false);
                }
            }

            InitializeAnnotationToolbarViewDesktop();
            if (SelectedAnnotation != null)
            {
                if (SelectedAnnotation is PolygonAnnotation && 
                    ((PolygonAnnotation)SelectedAnnotation).BorderStyle == BorderStyle.Solid && 
                    this.PolygonSecondaryAnnotationToolbarViewDesktop != null && 
                    this.PolygonSecondaryAnnotationToolbarViewDesktop.PolygonButton != null && this.PolygonSecondaryAnnotationToolbarViewDesktop.PolygonButton.IsEnabled && 
                    this.PolygonSecondaryAnnotationToolbarViewDesktop.CloudButton != null)
                {
                    if (this.AnnotationMode != AnnotationMode.Polygon)
                    {
                        this.PolygonSecondaryAnnotationToolbarViewDesktop.ClearButtonHighlights();
                    }
                    this.PolygonSecondaryAnnotationToolbarViewDesktop.PolygonButton.IsVisible = true;
                    this.PolygonSecondaryAnnotationToolbarViewDesktop.CloudButton.IsVisible = false;
                }

                if (SelectedAnnotation is PolygonAnnotation && 
                    ((PolygonAnnotation)SelectedAnnotation).BorderStyle == BorderStyle.Cloudy && 
                    this.PolygonSecondaryAnnotationToolbarViewDesktop != null && 
                    this.PolygonSecondaryAnnotationToolbarViewDesktop.CloudButton != null && this.PolygonSecondaryAnnotationToolbarViewDesktop.CloudButton.IsEnabled && 
                    this.PolygonSecondaryAnnotationToolbarViewDesktop.PolygonButton != null)
                {
                    if (this.AnnotationMode != AnnotationMode.Polygon)
                    {
                        this.PolygonSecondaryAnnotationToolbarViewDesktop.ClearButtonHighlights();
                    }
                    this.PolygonSecondaryAnnotationToolbarViewDesktop.PolygonButton.IsVisible = false;
                    this.PolygonSecondaryAnnotationToolbarViewDesktop.CloudButton.IsVisible = true;
                }

                if ((SelectedAnnotation is InkAnnotation && ((InkAnnotation)SelectedAnnotation).IsSignature) || (SelectedAnnotation is StampAnnotation && ((StampAnnotation)SelectedAnnotation).IsSignature))
                {
                    if (ShowToolbars)
                    {
                        EnsureSecondaryToolbarVisible();
                    }

                    if (this.AnnotationsToolbarViewDesktop != null)
                    {
                        if (this.AnnotationsToolbarViewDesktop.ScrollableToolbar?.Items?.OfType<SfToolbarItem>().FirstOrDefault(i => i.Name == "ColorPickerSeparator")?.View is View pickerSeparator)
                        {
                            pickerSeparator.IsVisible = true;
                        }
                        if (this.AnnotationsToolbarViewDesktop != null && this.AnnotationsToolbarViewDesktop.DeleteButton != null)
                        {
                            this.AnnotationsToolbarViewDesktop.DeleteButton.IsVisible = true;
                        }
                    }
                }

                if (SelectedAnnotation != null && SelectedAnnotation is FreeTextAnnotation &&
                    (this.FreeTextSecondaryAnnotationToolbarViewDesktop?.FreeTextFontSizeButton is ToolbarIconWithDropdownforZoomPercentage button))
                {
                    var selectedAnnotation = SelectedAnnotation as FreeTextAnnotation;
                    button.TextLabel.Text = selectedAnnotation.FontSize.ToString() + "px";
                }
            }

            if (SelectedAnnotation != null && this.AnnotationSettings != null && !this.AnnotationSettings.CanEdit(SelectedAnnotation))
            {
                DisableAnnotationsEditToolbarDesktop();
            }

            if (SelectedAnnotation is StickyNoteAnnotation)
            {
                if (this.StickyNoteDialog == null || !this.StickyNoteDialog.IsOpen)
                {
                    ShowStickyNoteDialog(SelectedAnnotation, false,true);
                }

                if (this.StickyNoteDialog != null)
                {
                    if (this.StickyNoteDialog.StickyNoteEditor != null)
                    {
                        this.StickyNoteDialog.StickyNoteEditor.IsEnabled = false;
                    }
                    if (this.StickyNoteDialog.CloseLabel != null)
                    {
                        this.StickyNoteDialog.CloseLabel.IsVisible = true;
                    }
                    if (this.StickyNoteDialog.SaveLabel != null)
                    {
                        this.StickyNoteDialog.SaveLabel.IsVisible = false;
                    }
                    if (this.StickyNoteDialog.EditLabel != null)
                    {
                        this.StickyNoteDialog.EditLabel.IsVisible = true;
                    }
                    if (this.StickyNoteDialog.StickyNoteEditor != null)
                    {
                        if (this.AnnotationSettings != null && this.AnnotationSettings.CanEdit(SelectedAnnotation))
                        {
                            ((InputView)this.StickyNoteDialog.StickyNoteEditor).IsReadOnly = false;
                        }
                        else
                        {
                            ((InputView)this.StickyNoteDialog.StickyNoteEditor).IsReadOnly = true;
                        }

                        this.StickyNoteDialog.StickyNoteEditor.IsEnabled = false;
                    }
                    if (this.StickyNoteDialog.EditLabel != null)
                    {
                        if (this.AnnotationSettings != null && this.AnnotationSettings.CanEdit(SelectedAnnotation))
                        {
                            this.StickyNoteDialog.EditLabel.IsEnabled = true;
                        }
                        else
                        {
                            this.StickyNoteDialog.EditLabel.IsEnabled = false;
                        }
                        this.StickyNoteDialog.EditLabel.IsVisible = true;
                    }
                }
            }

            OpenOrCloseAnnotationEditToolbar(SelectedAnnotation, true);

            if (this.changeTracker == null || !this.changeTracker.UndoRedoOperationInProgress)
            {
                AnnotationSelected?.Invoke(this, e);
            }
            if (this.ColorToolbarViewMobile?.FixedToolbarView != null)
            {
                this.ColorToolbarViewMobile.FixedToolbarView.IsVisible = false;
                this.ColorToolbarViewMobile.IsStrokeColorToolbarVisible = false;
                this.ColorToolbarViewMobile.IsFillColorToolbarVisible = false;
                this.ColorToolbarViewMobile.IsFreetextFontColorChanging = false;
            }
        }

        /// <summary>
        /// To Initialize annotation toolbar view for desktop.
        /// </summary>
        private void InitializeAnnotationToolbarViewDesktop()
        {
            if (this.SecondaryToolbarGridViewDesktop == null && this.AnnotationsToolbarViewDesktop == null)
            {
                this.SecondaryToolbarGridViewDesktop = new Grid();
                this.SecondaryToolbarGridViewDesktop.ZIndex = 1;
                this.AnnotationsToolbarViewDesktop = new AnnotationsToolbarViewDesktop(this, "AnnotationsToolbar");
                if (EnableLiquidGlassEffect)
                {
                    this.AnnotationsToolbarViewDesktop.SetLiquidGlassEffect(EnableLiquidGlassEffect);
                }
                this.Toolbars?.Add(this.AnnotationsToolbarViewDesktop);
                this.AnnotationsToolbarViewDesktop.IsAddedInView = true;
                if (this.AnnotationsToolbarViewDesktop.ScrollableToolbar != null)
                {
                    ((View)this.AnnotationsToolbarViewDesktop.ScrollableToolbar).VerticalOptions = LayoutOptions.End;
                }

                var scrollableDivider = new BoxView
                {
                    HeightRequest = 1,
                    BackgroundColor = this.ToolbarBorderColor,
                    VerticalOptions = LayoutOptions.End,
                    ZIndex = 1
                };

                this.SecondaryToolbarGridViewDesktop.Children.Add(this.AnnotationsToolbarViewDesktop.ScrollableToolbar);
                this.SecondaryToolbarGridViewDesktop.Children.Add(scrollableDivider);
                Grid.SetRow(this.SecondaryToolbarGridViewDesktop, 1);
                this.ToolbarGridView?.Children.Add(SecondaryToolbarGridViewDesktop);
                this.SecondaryToolbarGridViewDesktop.IsVisible = false;
                if (this.AnnotationsToolbarViewDesktop.ScrollableToolbar != null)
                {
                    this.AnnotationsToolbarViewDesktop.ScrollableToolbar.IsVisible = false;
                }
            }
            if (this.RedactionToolbarViewDesktop == null)
            {
                this.RedactionToolbarViewDesktop = new RedactionToolbarViewDesktop(this);
                if (EnableLiquidGlassEffect)
                {
                    this.RedactionToolbarViewDesktop.SetLiquidGlassEffect(EnableLiquidGlassEffect);
                }
                this.Toolbars?.Add(this.RedactionToolbarViewDesktop);
                this.RedactionToolbarViewDesktop.IsAddedInView = true;
                var scrollableDivider = new BoxView
                {
                    HeightRequest = 1,
                    Color = this.ToolbarBorderColor,
                    VerticalOptions = LayoutOptions.End,
                    ZIndex = 1
                };
                if (this.RedactionToolbarViewDesktop.ScrollableToolbar != null && this.SecondaryToolbarGridViewDesktop != null)
                {
                    ((View)this.RedactionToolbarViewDesktop.ScrollableToolbar).VerticalOptions = LayoutOptions.End;
                    this.SecondaryToolbarGridViewDesktop.Children.Add(this.RedactionToolbarViewDesktop.ScrollableToolbar);
                    this.SecondaryToolbarGridViewDesktop.Children.Add(scrollableDivider);
                    this.RedactionToolbarViewDesktop.ScrollableToolbar.IsVisible = false;
                }
            }
            if (this.RedactionDialog == null)
            {
                this.RedactionDialog = new RedactionDialog(this);
                this.RedactionDialog.CloseRequested += HideRedactionDialog;
                this.RedactionDialog.CreateRequested += HandleRedactionCreate;
                if (EnableLiquidGlassEffect)
                {
                    this.RedactionDialog.SetLiquidGlassEffect(EnableLiquidGlassEffect);
                }
            }

            if (this.LineSecondaryAnnotationToolbarViewDesktop == null)
            {
                this.LineSecondaryAnnotationToolbarViewDesktop = new LineSecondaryAnnotationToolbarViewDesktop(this);
                if (EnableLiquidGlassEffect)
                {
                    this.LineSecondaryAnnotationToolbarViewDesktop.SetLiquidGlassEffect(EnableLiquidGlassEffect);
                }
                this.Toolbars?.Add(this.LineSecondaryAnnotationToolbarViewDesktop);
            }
            if (this.ArrowSecondaryAnnotationToolbarViewDesktop == null)
            {
                this.ArrowSecondaryAnnotationToolbarViewDesktop = new ArrowSecondaryAnnotationToolbarViewDesktop(this);
                this.Toolbars?.Add(this.ArrowSecondaryAnnotationToolbarViewDesktop);
                if (EnableLiquidGlassEffect)
                {
                    this.ArrowSecondaryAnnotationToolbarViewDesktop.SetLiquidGlassEffect(EnableLiquidGlassEffect);
                }
            }
            if (this.RectangleSecondaryAnnotationToolbarViewDesktop == null)
            {
                this.RectangleSecondaryAnnotationToolbarViewDesktop = new RectangleSecondaryAnnotationToolbarViewDesktop(this);
                if (EnableLiquidGlassEffect)
                {
                    this.RectangleSecondaryAnnotationToolbarViewDesktop.SetLiquidGlassEffect(EnableLiquidGlassEffect);
                }
                this.Toolbars?.Add(this.RectangleSecondaryAnnotationToolbarViewDesktop);
            }
            if (this.CircleSecondaryAnnotationToolbarViewDesktop == null)
            {
                this.CircleSecondaryAnnotationToolbarViewDesktop = new CircleSecondaryAnnotationToolbarViewDesktop(this);
                if (EnableLiquidGlassEffect)
                {
                    this.CircleSecondaryAnnotationToolbarViewDesktop.SetLiquidGlassEffect(EnableLiquidGlassEffect);
                }
                this.Toolbars?.Add(this.CircleSecondaryAnnotationToolbarViewDesktop);
            }
            if (this.PolygonSecondaryAnnotationToolbarViewDesktop == null)
            {
                this.PolygonSecondaryAnnotationToolbarViewDesktop = new PolygonSecondaryAnnotationToolbarViewDesktop(this);
                if (EnableLiquidGlassEffect)
                {
                    this.PolygonSecondaryAnnotationToolbarViewDesktop.SetLiquidGlassEffect(EnableLiquidGlassEffect);
                }
                this.Toolbars?.Add(this.PolygonSecondaryAnnotationToolbarViewDesktop);
            }
            if (this.PolylineSecondaryAnnotationToolbarViewDesktop == null)
            {
                this.PolylineSecondaryAnnotationToolbarViewDesktop = new PolylineSecondaryAnnotationToolbarViewDesktop(this);
                if (EnableLiquidGlassEffect)
                {
                    this.PolylineSecondaryAnnotationToolbarViewDesktop.SetLiquidGlassEffect(EnableLiquidGlassEffect);
                }
                this.Toolbars?.Add(this.PolylineSecondaryAnnotationToolbarViewDesktop);
            }
            if (this.FreeTextSecondaryAnnotationToolbarViewDesktop == null)
            {
                this.FreeTextSecondaryAnnotationToolbarViewDesktop = new FreeTextSecondaryAnnotationToolbarViewDesktop(this);
                if (EnableLiquidGlassEffect)
                {
                    this.FreeTextSecondaryAnnotationToolbarViewDesktop.SetLiquidGlassEffect(EnableLiquidGlassEffect);
                }
                this.Toolbars?.Add(this.FreeTextSecondaryAnnotationToolbarViewDesktop);
            }
            if (this.InkSecondaryAnnotationToolbarViewDesktop == null)
            {
                this.InkSecondaryAnnotationToolbarViewDesktop = new InkSecondaryAnnotationToolbarViewDesktop(this);
                if (EnableLiquidGlassEffect)
                {
                    this.InkSecondaryAnnotationToolbarViewDesktop.SetLiquidGlassEffect(EnableLiquidGlassEffect);
                }
                this.Toolbars?.Add(this.InkSecondaryAnnotationToolbarViewDesktop);
            }
            if (this.EraserSecondaryAnnotationToolbarViewDesktop == null)
            {
                this.EraserSecondaryAnnotationToolbarViewDesktop = new EraserSecondaryAnnotationToolbarViewDesktop(this);
                if (EnableLiquidGlassEffect)
                {
                    this.EraserSecondaryAnnotationToolbarViewDesktop.SetLiquidGlassEffect(EnableLiquidGlassEffect);
                }
                this.Toolbars?.Add(this.EraserSecondaryAnnotationToolbarViewDesktop);
            }
            if (this.StickyNoteSecondaryAnnotationToolbarViewDesktop == null)
            {
                this.StickyNoteSecondaryAnnotationToolbarViewDesktop = new StickyNoteSecondaryAnnotationToolbarViewDesktop(this);
                if (EnableLiquidGlassEffect)
                {
                    this.StickyNoteSecondaryAnnotationToolbarViewDesktop.SetLiquidGlassEffect(EnableLiquidGlassEffect);
                }
                this.Toolbars?.Add(this.StickyNoteSecondaryAnnotationToolbarViewDesktop);
            }
            if (this.StampAnnotationToolbarViewDesktop == null)
            {
                this.StampAnnotationToolbarViewDesktop = new StampAnnotationToolbarViewDesktop(this);
                if (EnableLiquidGlassEffect)
                {
                    this.StampAnnotationToolbarViewDesktop.SetLiquidGlassEffect(EnableLiquidGlassEffect);
                }
                this.Toolbars?.Add(this.StampAnnotationToolbarViewDesktop);
            }
            if (this.HighlightAnnotationToolbarViewDesktop == null)
            {
                this.HighlightAnnotationToolbarViewDesktop = new HighlightAnnotationToolbarViewDesktop(this);
                if (EnableLiquidGlassEffect)
                {
                    this.HighlightAnnotationToolbarViewDesktop.SetLiquidGlassEffect(EnableLiquidGlassEffect);
                }
                this.Toolbars?.Add(this.HighlightAnnotationToolbarViewDesktop);
            }
            if (this.UnderlineAnnotationToolbarViewDesktop == null)
            {
                this.UnderlineAnnotationToolbarViewDesktop = new UnderlineAnnotationToolbarViewDesktop(this);
                if (EnableLiquidGlassEffect)
                {
                    this.UnderlineAnnotationToolbarViewDesktop.SetLiquidGlassEffect(EnableLiquidGlassEffect);
                }
                this.Toolbars?.Add(this.UnderlineAnnotationToolbarViewDesktop);
            }
            if (this.StrikeOutAnnotationToolbarViewDesktop == null)
            {
                this.StrikeOutAnnotationToolbarViewDesktop = new StrikeOutAnnotationToolbarViewDesktop(this);
                if (EnableLiquidGlassEffect)
                {
                    this.StrikeOutAnnotationToolbarViewDesktop.SetLiquidGlassEffect(EnableLiquidGlassEffect);
                }
                this.Toolbars?.Add(this.StrikeOutAnnotationToolbarViewDesktop);
            }
            if (this.SquigglyAnnotationToolbarViewDesktop == null)
            {
                this.SquigglyAnnotationToolbarViewDesktop = new SquigglyAnnotationToolbarViewDesktop(this);
                if (EnableLiquidGlassEffect)
                {
                    this.SquigglyAnnotationToolbarViewDesktop.SetLiquidGlassEffect(EnableLiquidGlassEffect);
                }
                this.Toolbars?.Add(this.SquigglyAnnotationToolbarViewDesktop);
            }
        }
    }
}
