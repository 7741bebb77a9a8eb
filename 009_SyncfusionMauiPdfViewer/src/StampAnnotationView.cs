using Syncfusion.Maui.Core.Annotations;
using Syncfusion.Maui.PdfViewer;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
#if IOS || MACCATALYST
using CoreGraphics;
using UIKit;
#endif

namespace Syncfusion.Maui.PdfViewer
{
    internal sealed class StampAnnotationView : StampView, IAnnotationView
    {
        private AnnotationSettings? annotationSettings;
        private Microsoft.Maui.Controls.Grid? contentGrid;
        private int rotationAngle;

        public Annotation Annotation { get; set; }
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

        private ViewportManager? viewportManager;
        internal override float OriginalScale { get { if (viewportManager == null) { return (float)AnnotationConstants.ZoomFactor; } else { return (float)viewportManager.ZoomFactor; } } }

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

        internal void AssignViewportManager(ViewportManager viewportManager)
        {
            this.viewportManager = viewportManager;
        }

        internal StampAnnotationView(StampAnnotation stamp, AnnotationSettings settings) : base(stamp.Opacity)
        {
            if (stamp.View != null)
            {
                stamp.View.Opacity = stamp.Opacity;
            }

            Annotation = stamp;
            annotationSettings = settings;
            SetAutomationId();
            Microsoft.Maui.Controls.Grid rootGrid = new();

            contentGrid = new();
            // The padding keeps the stamp content inside the selection border, so the border is
            // not drawn over the content.
            contentGrid.Padding = AnnotationConstants.SelectionBorderMargin + AnnotationConstants.SelectionBorderThickness;

            if (stamp.View != null)
            {
                // A view can have only one parent, so it is taken out of any earlier grid before
                // it is added here.
                RemoveParent(stamp);
                contentGrid.Children.Add(stamp.View);
            }

            rootGrid.Background = Microsoft.Maui.Graphics.Colors.Transparent;
            contentGrid.Background = Microsoft.Maui.Graphics.Colors.Transparent;
            rotationAngle = ComputeViewRotation(stamp.LoadedPageRotation, stamp.AnnotationRotation);
            contentGrid.Rotation = rotationAngle;
            rootGrid.Children.Add(contentGrid);
            Children.Add(rootGrid);

            if (stamp.CustomStampView != null)
                stamp.CustomStampView.PropertyChanged += CustomStampView_PropertyChanged;

        }

        private static int ComputeViewRotation(int loadedPageRotation, int annotationRotation)
        {
            // Normalize to 0..360 to handle negatives or large values like 450.
            int normalized = NormalizeTo360(loadedPageRotation - annotationRotation);
            // Only the difference between page rotation and annotation rotation matters, for
            // example page 90 and annotation 0 gives 90, and page 0 and annotation 90 gives -90,
            // which becomes 270.
            return normalized;
        }

        // Convert any integer angle into the 0–360 range.
        private static int NormalizeTo360(int angle)
        {
            // Adding 360 before the second modulo turns the negative remainder that C# gives for
            // negative input into a positive one, for example -450 % 360 = -90, then (-90 + 360) %
            // 360 = 270.
            return ((angle % 360) + 360) % 360;
        }

        private async void CustomStampView_PropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Layout, loading and reparenting notifications are ignored, because capturing does
            // not change them and a capture that resizes or reparents the view would raise them
            // again.
            if (e.PropertyName != "IsLoading" &&
                e.PropertyName != nameof(Microsoft.Maui.Controls.View.Width) && e.PropertyName != nameof(Microsoft.Maui.Controls.View.Height) &&
                e.PropertyName != nameof(Microsoft.Maui.Controls.View.X) && e.PropertyName != nameof(Microsoft.Maui.Controls.View.Y) &&
                e.PropertyName != nameof(Microsoft.Maui.Controls.View.Parent))
            {
                if (sender is Microsoft.Maui.Controls.View view && view.IsLoaded)
                {
                    // The capture is queued on the dispatcher rather than run inside the property
                    // change handler, so it happens after the current change has been processed.
                    Dispatcher.Dispatch(() => { CaptureImages(); });
                    if (Annotation is StampAnnotation edit)
                    {
                        // This flag is set even though the capture runs later, so the change is
                        // recorded regardless of when the new image arrives.
                        edit.IsCustomStampViewChanged = true;
                    }
                }
            }
        }

        internal void UpdateCustomView(Microsoft.Maui.Controls.View view)
        {
            if (Annotation is StampAnnotation stamp)
            {
                // The current view is detached from its old parent before the grid is cleared, so
                // the parent is not left holding a child it no longer lays out.
                RemoveParent(stamp);
                if (contentGrid != null)
                {
                    contentGrid.Children.Clear();
                    contentGrid.Children.Add(view);
                }
                view.Opacity = stamp.Opacity;
                stamp.CustomStampView = view;
                // The replacement content may have a different size, so the layout is measured
                // again before the image is captured.
                InvalidateMeasure();
                Dispatcher.Dispatch(CaptureImages);
            }
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // For 90 and 270 rotation the bounds of view will be swapped in rendered view (rotated 90, 270 applied)
            // applied to platforms 
            // In this cases headReq and wedthRequest is set to view grid for maintain the same bounds
            // in existind view and rendered view.
            if (rotationAngle == 90 || rotationAngle == 270)
            {
                // Zero sizes are skipped because they would collapse the grid before the first
                // real layout pass.
                if (contentGrid != null && width > 0 && height > 0)
                {
                    // Width and height are swapped here because the 90 or 270 degree rotation
                    // turns the grid sideways, so its rotated bounds still match the allocated
                    // size.
                    contentGrid.HeightRequest = width;
                    contentGrid.WidthRequest = height;
                }
            }
            // Both captures run on every size change, since the rendered image must follow the new
            // size. A text stamp is handled by CaptureImage, and custom content is handled by
            // CaptureImages.
            CaptureImage();
            if (Annotation is StampAnnotation stamp && stamp.CustomStampView != null)
            {
                Dispatcher.Dispatch(() => { CaptureImages(); });
            }
        }

        //Helper method to set the autoamtion Id to stamp annotation view
        public void SetAutomationId()
        {
            //Assigns the type of the stamp annotation as its automation id, when no other automation id is specified.
            if (string.IsNullOrEmpty(AutomationId))
            {
                // The namespace prefix is removed, so the id is only the short type name.
                AutomationId = Annotation.GetType().ToString().Replace("Syncfusion.Maui.PdfViewer.", string.Empty);
            }
        }

        private void RemoveParent(StampAnnotation stamp)
        {
            if (stamp.View != null && stamp.View.Parent != null)
                (stamp.View.Parent as Microsoft.Maui.Controls.Grid)?.Children.Remove(stamp.View);
        }

        internal void RemoveChildren()
        {
            if (Annotation is StampAnnotation customStamp && customStamp.CustomStampView != null)
                customStamp.CustomStampView.PropertyChanged -= CustomStampView_PropertyChanged;
            // The loops run backwards, so removing an item does not shift the indexes of items
            // that have not been visited yet.
            for (int i = Children.Count - 1; i >= 0; i--)
            {
                if (Children[i] is Microsoft.Maui.Controls.Grid parentView)
                {
                    for (int viewGridIndex = parentView.Children.Count - 1; viewGridIndex >= 0; viewGridIndex--)
                    {
                        if (parentView.Children[viewGridIndex] is Microsoft.Maui.Controls.Grid contentView)
                        {
                            // The content grid is emptied first, so the stamp view loses its
                            // parent and can be added to another grid later.
                            contentView.Children.Clear();
                            parentView.Children.Remove(contentView);
                        }
                    }

                    Children.Remove(parentView);
                }
            }
        }

        internal async void CaptureImages()
        {
            await Task.CompletedTask;

            // Some times when the CustomStampView property updates, the changes not applied properly.
            // To fix this, we are introducing a small delay before capturing the image.
            await Task.Delay(100);

#if IOS || MACCATALYST
            if (Annotation is StampAnnotation stamp)
            {
                UIView? view = stamp.View?.Handler?.PlatformView as UIView;
                // A view with no window has not been rendered, so capturing it would give an empty
                // image, and the capture is skipped.
                if (view != null && view.Window != null)
                {
                    if (view.Bounds.Size != CGSize.Empty)
                    {
                        UIImage? image = null;
                        if (UIDevice.CurrentDevice.CheckSystemVersion(10, 0))
                        {
                            UIGraphicsImageRendererFormat rendererFormat = UIGraphicsImageRendererFormat.DefaultFormat;
                            // The image is rendered at twice the screen scale, so it stays sharp
                            // when zoomed.
                            rendererFormat.Scale = UIScreen.MainScreen.Scale * 2;
                            image = new UIGraphicsImageRenderer(view.Bounds.Size, rendererFormat).CreateImage(delegate (UIGraphicsImageRendererContext rendererContext)
                            {
                                view.Layer.RenderInContext(rendererContext.CGContext);
                            });
                        }
                        else
                        {
                            UIGraphics.BeginImageContextWithOptions(view.Bounds.Size, false, UIScreen.MainScreen.Scale * 2);
                            view.Opaque = false;
                            view.DrawViewHierarchy(view.Bounds, true);
                            view.Layer.RenderInContext(UIGraphics.GetCurrentContext());
                            image = UIGraphics.GetImageFromCurrentImageContext();
                            UIGraphics.EndImageContext();
                        }

                        // The image is encoded as a JPEG at 0.8 quality. The existing stream is
                        // replaced only when encoding produced one.
                        var stream = image?.AsJPEG(0.8f)?.AsStream();
                        if (stream != null)
                        {
                            stamp.Stream = stream;
                        }
                    }
                }
            }
#endif
        }

        internal async void CaptureImage()
        {
            await Task.Delay(100);
#if IOS || MACCATALYST
            // This path only applies to stamps whose view is a Border with a Label inside. Only
            // the label is rendered, and it must already have a native view.
            if (Annotation is StampAnnotation stamp && stamp.View is Microsoft.Maui.Controls.Border border &&
                border.Content is Microsoft.Maui.Controls.Label label && label.Handler != null &&
                label.Handler.PlatformView != null &&
                label.Handler.PlatformView is UIView view)
            {
                UIImage? image = null;
                if (UIDevice.CurrentDevice != null && UIDevice.CurrentDevice.CheckSystemVersion(10, 0))
                {
                    UIGraphicsImageRendererFormat rendererFormat = new UIGraphicsImageRendererFormat();
                    rendererFormat.Scale = UIScreen.MainScreen.Scale * 2;
                    // The renderer takes its size from the MAUI label bounds, while the fallback
                    // uses the native view bounds, so the two branches can produce different
                    // sizes.
                    image = new UIGraphicsImageRenderer(new CGSize(label.Bounds.Width, label.Bounds.Height), rendererFormat).CreateImage(delegate (UIGraphicsImageRendererContext rendererContext)
                    {
                        view.Layer.RenderInContext(rendererContext.CGContext);
                    });
                }
                else
                {
                    UIGraphics.BeginImageContextWithOptions(view.Bounds.Size, false, UIScreen.MainScreen.Scale * 2);
                    view.Opaque = false;
                    view.DrawViewHierarchy(view.Bounds, true);
                    view.Layer.RenderInContext(UIGraphics.GetCurrentContext());
                    image = UIGraphics.GetImageFromCurrentImageContext();
                    UIGraphics.EndImageContext();
                }

                var stream = image?.AsJPEG(0.8f)?.AsStream();
                if (stream != null)
                {
                    stamp.Stream = stream;
                }
            }
#endif
        }
    }
}
