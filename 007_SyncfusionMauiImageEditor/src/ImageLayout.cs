using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Threading.Tasks;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;
using Syncfusion.Maui.ImageEditor;
using Syncfusion.Maui.Core.Internals;
#if IOS || MACCATALYST
using UIKit;
#else
using UIImage = SkiaSharp.SKBitmap;
#endif

namespace Syncfusion.Maui.ImageEditor
{
    internal sealed class ImageLayout:ImageEditorLayoutBase
    {
        /// <summary>
        /// Gets the picture editor information.
        /// </summary>
        private IImageEditor imageEditorInfo;

        /// <summary>
        /// Gets the toolbarActions existing in editor.
        /// </summary>
        private IToolbarActions toolbarActions;

        /// <summary>
        /// Gets the ImageViewExt.
        /// </summary>
        private ImageViewExt? imageView;

        /// <summary>
        /// Gets the annotation layout.
        /// </summary>
        private AnnotationsLayout? annotationsLayout;

        /// <summary>
        /// Gets the size of the LayoutManager layout.
        /// </summary>
        private Size availableSize;

        /// <summary>
        /// Gets the content View size.
        /// </summary>
        private Size contentSize;

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageLayout"/> class.
        /// </summary>
        /// <param name="editor">The editor.</param>
        /// <param name="toolbarActions">The toolbarActions.</param>
        internal ImageLayout(IImageEditor editor, IToolbarActions toolbarActions)
        {
            // Fills the whole area given to it, with no safe-area insets on UIKit.
            SafeAreaEdges = SafeAreaEdges.None;
            this.toolbarActions = toolbarActions;
            this.imageEditorInfo = editor;
            // Adds no image view when the editor has no source yet; ResetView or a crop can add
            // one later.
            AddImageView(imageEditorInfo.Source);
            SizeChanged += OnImageLayoutSizeChanged;
        }

        internal bool IsImageResized { get; set; }

        /// <summary>
        /// Serialize the Editor view data.
        /// </summary>
        /// <param name="stream">The stream to store serialized data.</param>
        internal void GetSerializeData(Stream stream)
        {
            // Writes nothing when there is no annotation layer, leaving the stream untouched.
            System.Collections.Generic.List<AnnotationCache?>? annotations = annotationsLayout?.GetAnnotationsDetails();
            if (annotations != null)
            {
                var data = new AnnotationsData();
                // Creates the list when the new AnnotationsData does not already provide one, so
                // the adds below have a target.
                if (data.Annotations == null)
                {
                    data.Annotations = new System.Collections.Generic.List<AnnotationDetails>();
                }

                foreach (AnnotationCache? annotation in annotations)
                {
                    // Items holding a custom view are left out of the serialized data; only shapes
                    // and text are written.
                    if (annotation!.CustomView == null)
                    {
                        data.Annotations?.Add(SerializationHelper.GetAnnotationData(annotation));                   
                    }
                }

                var serializer = new DataContractSerializer(typeof(AnnotationsData));
                if (stream != null)
                {
                    serializer.WriteObject(stream, data);
                }
            }
        }

        /// <summary>
        /// Deserializes the Editor view data.
        /// </summary>
        /// <param name="stream">The stream to get serialized data.</param>
        internal void DeserializeData(Stream stream)
        {
            object? data = null;
            var serializer = new DataContractSerializer(typeof(AnnotationsData));
            // An empty or null stream yields no data. The deserialized event is still raised
            // below, but returns at once if no layer exists.
            if (stream != null && stream.Length > 0)
            {
                // Rewinds so a stream that was just written to can be read from the start.
                stream.Position = 0;
                data = serializer.ReadObject(stream);
            }

            if (data is AnnotationsData annotationsData)
            {
                // Restores the items onto the layer right away and keeps the same caches, so one
                // Serialize undo step can remove them again.
                System.Collections.Generic.List<AnnotationCache>? annotations = GenerateAnnotations(annotationsData);
                ToolbarHelper.GetToolbarLayout(imageEditorInfo.Toolbars, "Reset")?.EnableReset(true);
                var action = new EditorAction()
                {
                    Action = ToolbarAction.Serialize,
                    Annotations = annotations
                };

                // All restored items form one undo action, with redo handled by UndoRedoSerialize.
                toolbarActions.PushUndoStack(action, false);
            }

            RaiseAnnotationsDeserialized();
        }

        /// <summary>
        /// Gets the image stream.
        /// </summary>
        /// <returns>return image stream.</returns>
        internal async Task<Stream> GetImageStream()
        {
            ImageFileType fileType = toolbarActions.ImageFileType;
            // Selection is cleared first so selection handles do not appear in the merged output.
            ClearSelection();
            UIImage? uIImage = imageView?.GetUIImageView();
            Stream stream = NativeHelper.GetMergedStream(uIImage, annotationsLayout, fileType);
            // A one-millisecond delay keeps the method asynchronous; the merge above runs
            // synchronously.
            await Task.Delay(1);
            return stream;
        }

        /// <summary>
        /// Get the original image size.
        /// </summary>
        /// <returns>Image original size.</returns>
        internal Size GetOriginalImageSize()
        {
            if (imageView == null)
            {
                return new Size();
            }

            // Measures with unbounded constraints to get the image's natural size, not the fitted
            // one.
            return ((IView)imageView).ComputeDesiredSize(double.PositiveInfinity, double.PositiveInfinity);
        }

        /// <summary>
        /// Get the image rendered size.
        /// </summary>
        /// <returns> Image rendered Size.</returns>
        internal Size GetImageRenderedSize()
        {
            if (imageView == null)
            {
                return new Size();
            }

            return new Size(imageView.Width, imageView.Height);
        }

        /// <summary>
        /// Flips the image.
        /// </summary>
        /// <param name="flipDirection">The flipDirection.</param>
        internal async void FlipImage(ImageFlipDirection flipDirection)
        {
            // Starts the visual flip first. The animation's own midpoint flips the view, while the
            // awaited call below flips the image data.
            FlipAnimation(flipDirection);
            ClearSelection();
            if (imageView != null)
            {
                await imageView.FlipImage(flipDirection == ImageFlipDirection.Horizontal);
            }
        }

        /// <summary>
        /// Rotates the image.
        /// </summary>
        /// <param name="rotation">The rotation.</param>
        internal async void RotateImage(double rotation, double availableWidth, double availableHeight)
        {
            annotationsLayout?.TransformView(rotation);
            InvalidateMeasureContent();
            if (imageView != null)
            {
                double angle = rotation;
                // When the image is flipped on exactly one axis, screen rotation runs the other
                // way, so the angle is negated. Flipped on both axes, or on neither, the sign is
                // kept.
                if (imageView.RotationX == 180 || imageView.RotationY == 180)
                {
                    if (imageView.RotationX != 180 || imageView.RotationY != 180)
                    {
                        angle *= -1;
                    }
                }

                // The view's Rotation must be updated before LayoutMeasure, which reads it to
                // decide whether to swap width and height.
                imageView.Rotation += angle;
                LayoutMeasure(availableWidth, availableHeight);
                await imageView.RotateImage(rotation);
            }
        }

        /// <summary>
        /// Save the image as image file format.
        /// </summary>
        /// <param name="filePath">The file path </param>
        /// <param name="fileName">The file name </param>
        /// <param name="imageSize">The image size </param>
        internal async Task Save(ImageFileType fileType, string filePath, string fileName, Size? imageSize)
        {
            // Clears selection before merging for the same reason as in GetImageStream.
            ClearSelection();
            UIImage? uIImage = imageView?.GetUIImageView();
            Stream stream = NativeHelper.GetMergedStream(uIImage, annotationsLayout, fileType, imageSize);
#if IOS || MACCATALYST
            NativeHelper.SaveImage(uIImage, stream, imageEditorInfo, fileType, filePath, fileName, annotationsLayout, imageSize);
#else
            await NativeHelper.SaveImage(uIImage, stream, imageEditorInfo, fileType, filePath, fileName, annotationsLayout, imageSize);
#endif
            await Task.Delay(1);
        }

        /// <summary>
        /// Resets the view.
        /// </summary>
        internal void ResetView(bool isReset)
        {
            // Drawn items are always dropped on reset, before the image state is rebuilt.
            if (annotationsLayout != null)
            {
                RemoveAnnotationLayout();
            }

            InvalidateMeasure();
            if (imageView != null)
            {
                // With no source left, both children are removed, so later calls see null views.
                if (imageEditorInfo.Source == null)
                {
                    RemoveImageView();
                    RemoveAnnotationLayout();
                    return;
                }

                imageView.RotationX = 0d;
                imageView.RotationY = 0d;
                imageView.Rotation = 0d;
                // A partial reset resets the image before the source is reassigned; a full reset
                // clears the frame first and resets afterwards.
                if (!isReset)
                {
                    imageView.ResetImage(isReset);
                }

                if (imageView.Source != imageEditorInfo.Source)
                {
                    imageView.Source = imageEditorInfo.Source;
                }

                if (isReset)
                {
                    imageView.Frame = new Rect();
                    imageView.ResetImage(isReset);
                }

                if (isReset)
                {
                    WireImageLoadedEvent();
                }
            }
            else if (imageEditorInfo.Source != null)
            {
                AddImageView(imageEditorInfo.Source);
                RemoveAnnotationLayout();
            }
        }

        /// <summary>
        /// Applies the effects.
        /// </summary>
        /// <param name="editorEffects">The editorEffects.</param>
        /// <param name="value">The value.</param>
        internal async void ApplyEffects(ImageEffect editorEffects, double value, ImageFileType fileType)
        {
            if (imageView == null)
            {
                await System.Threading.Tasks.Task.Delay(1);
            }
            else
            {
                string? effect = editorEffects.ToString() ?? string.Empty;
                imageView.ApplyEffect(effect, value);
            }
        }

        internal async void StartEffect()
        {
            if (imageView == null)
            {
                await System.Threading.Tasks.Task.Delay(1);
            }
            else
            {
                imageView.StartEffect();
            }
        }

        /// <summary>
        /// ends the effect.
        /// </summary>
        /// <param name="isSave">Is save effect.</param>
        internal async void EndEffect(bool isSave)
        {
            if (imageView == null)
            {
                await System.Threading.Tasks.Task.Delay(1);
            }
            else
            {
                UIImage? cachedImage = imageView.EndEffect(isSave, toolbarActions.ImageFileType.ToString());
                // When the undo stack reports false, the cached image is dropped so the action
                // keeps no bitmap.
                if (!toolbarActions.GetUndoStackStatus())
                {
                    cachedImage = null;
                }

                if (isSave)
                {
                    var action = new EditorAction()
                    {
                        Action = ToolbarAction.Effect,
                        CachedImage = cachedImage
                    };

                    toolbarActions.PushUndoStack(action, false);
                }
            }
        }

        /// <summary>
        /// Adds the shape to the image.
        /// </summary>
        /// <param name="shapeType">Type of the shape.</param>
        /// <param name="shape">The shape settings.</param>
        /// <param name="annotationItem">The serialized annotation item</param>
        internal void AddShape(AnnotationShape shapeType, ImageEditorShapeSettings? shape, AnnotationCache? annotationItem = null)
        {
            if (this.annotationsLayout == null)
            {
                this.AddAnnotationLayout();
            }

            this.annotationsLayout?.AddShape(shapeType, shape, annotationItem);
        }

        /// <summary>
        /// Add custom view to the image.
        /// </summary>
        /// <param name="customView">The Custom View</param>
        /// <param name="settings">The annotation settings</param>
        /// <param name="annotationCache">The cache item</param>
        internal void AddCustomView(Microsoft.Maui.Controls.View customView, ImageEditorAnnotationSettings? settings, AnnotationCache? annotationCache = null)
        {
            if (this.annotationsLayout == null)
            {
                this.AddAnnotationLayout();
            }

            this.annotationsLayout?.AddCustomView(customView, settings, toolbarActions, annotationCache);
        }

        /// <summary>
        /// Deletes the annotation.
        /// </summary>
        /// <param name="isTextbox">if set to <c>true</c> [is textbox].</param>
        /// <param name="annotationId">The annotation Id.</param>
        internal void DeleteAnnotation(bool isTextbox = false, object? annotationId = null, EditorAction? editorAction = null)
        {
            if (this.annotationsLayout == null)
            {
                return;
            }

            // Clears the unsaved-edit flags before deleting.
            this.toolbarActions.HasUnsavedEdits = false;
            this.toolbarActions.HasUnsavedDrawnAnnotations = false;
            this.annotationsLayout.DeleteAnnotation(isTextbox, annotationId, editorAction);
            // The layer is discarded once empty; the next add creates a fresh one.
            if (this.annotationsLayout.Children.Count == 0)
            {
                this.RemoveAnnotationLayout();
            }
        }

        /// <summary>
        /// Clears the annotations.
        /// </summary>
        internal void ClearAnnotations()
        {
            this.RemoveAnnotationLayout();
        }

        /// <summary>
        /// Clears the selection.
        /// </summary>
        internal void ClearSelection(bool isResetting = false)
        {
            this.annotationsLayout?.ClearSelection(isResetting);
        }

        /// <summary>
        /// Resets the annotation.
        /// </summary>
        internal void ResetAnnotation()
        {
            if (this.annotationsLayout == null)
            {
                return;
            }

            if (this.annotationsLayout.ResetAnnotation())
            {
                if (this.annotationsLayout.Children.Count == 0)
                {
                    this.RemoveAnnotationLayout();
                }
            }
        }

        /// <summary>
        /// Undo redo the Shapes.
        /// </summary>
        /// <param name="arg">The arg.</param>
        /// <param name="isUndo">if set to <c>true</c> [is undo].</param>
        internal void UndoRedoShape(EditorAction arg, bool isUndo)
        {
            if (arg.AnnotationCache == null)
            {
                return;
            }

            AnnotationCacheAction cacheAction = arg.AnnotationCache.CacheAction;
            if (cacheAction == AnnotationCacheAction.Add || cacheAction == AnnotationCacheAction.Remove)
            {
                // Undoing an add or redoing a remove deletes the item. The reverse cases re-create
                // it from its cache.
                if ((isUndo && cacheAction == AnnotationCacheAction.Add) || (!isUndo && cacheAction == AnnotationCacheAction.Remove))
                {
                    this.DeleteAnnotation(false, arg.AnnotationCache.AnnotationId, arg);
                }
                else
                {
                    AnnotationCache cache = arg.AnnotationCache;
                    if (arg.Action == ToolbarAction.Text)
                    {
                        // Text is re-laid out for the current content size, which may have changed
                        // since it was cached.
                        cache.NewViewSize = this.contentSize;
                        this.AddText(null, null, cache);
                    }
                    else if (arg.Action == ToolbarAction.Shape)
                    {
                        this.AddShape(cache.ShapeType, null, cache);
                    }
                    else if (cache.CustomView != null)
                    {
                        this.AddCustomView(cache.CustomView, null, cache);
                    }
                }
            }
            else
            {
                // Edits other than add or remove, such as moves or style changes, are handled
                // inside the layer.
                this.annotationsLayout?.UndoRedoShape(arg, isUndo);
            }
        }

        /// <summary>
        /// Crop the image.
        /// </summary>
        /// <param name="rect">The crop rectangle</param>
        /// <param name="cropType">Type of the crop.</param>
        /// <param name="width">The available width.</param>
        /// <param name="height">The available height.</param>
        internal async Task CropImageView(Rect rect, ImageCropType cropType, double width, double height)
        {
            // With neither an image nor drawn items there is nothing to crop, so no undo action is
            // pushed.
            if (imageView == null && annotationsLayout == null)
            {
                await System.Threading.Tasks.Task.Delay(1);
            }
            else
            {
                var action = new EditorAction()
                {
                    Action = ToolbarAction.Crop
                };

                ImageSource? source = null;
                if (imageView != null)
                {
                    // The pre-crop bitmap is cached on the action so undo can restore it.
                    action.CachedImage = imageView.GetUIImageView();
                    source = imageView.GetCroppedImageSource(annotationsLayout, rect, cropType.ToString(), toolbarActions.ImageFileType.ToString());
                }
                else
                {
                    byte[]? bytes = null;
                    if (annotationsLayout != null)
                    {
                        // With only drawn items, the size comes from this layout: swapped when the
                        // layout is at a quarter turn, otherwise the layer's own size.
                        Size size = Math.Abs((Rotation / 90) % 2) == 1 ? new Size(this.DesiredSize.Height, DesiredSize.Width) : annotationsLayout.DesiredSize;
                        using var stream = NativeHelper.GetCroppedImageStream(annotationsLayout, rect, size, cropType.ToString(), toolbarActions.ImageFileType.ToString());
                        bytes = Syncfusion.Maui.Core.Internals.ImageEditorHelper.GetImageStreamAsBytes(stream)!;
                        if (stream != null && stream != Stream.Null)
                        {
                            // The bytes are captured once; each source read gets a new
                            // MemoryStream so the image can be decoded more than once.
                            source = ImageSource.FromStream(() => new MemoryStream(bytes));
                        }
                    }
                    else
                    {
                        await System.Threading.Tasks.Task.Delay(1);
                        return;
                    }
                }

                // Drawn items are stored on the action and then removed, since the crop bakes them
                // into the new image.
                if (this.annotationsLayout != null)
                {
                    action.Annotations = this.annotationsLayout.GetAnnotationsDetails();
                    this.RemoveAnnotationLayout();
                }

                this.toolbarActions.PushUndoStack(action, false);
                // UpdateImageSoure also zeroes the rotation and flip, because the cropped bitmap
                // already holds them.
                this.UpdateImageSoure(source!);
                this.LayoutMeasure(width, height);
            }
        }

        /// <summary>
        /// Undo redo the crop images
        /// </summary>
        /// <param name="arg">The arg.</param>
        /// <param name="isUndo">if set to <c>true</c> [is undo].</param>
        internal async void UndoRedoCrop(EditorAction arg, bool isUndo)
        {
            await this.SetImageSourceFromCache(arg, isUndo);
            this.InvalidateMeasureContent();
            // Drawn items are re-created only on undo, which restores the pre-crop image. On redo
            // the layer is removed again.
            if (arg.Annotations != null && isUndo)
            {
                // Short wait so the restored image can lay out before items are placed over it.
                await System.Threading.Tasks.Task.Delay(50);
                if (this.annotationsLayout != null)
                {
                    this.annotationsLayout.Children.Clear();
                }

                foreach (var item in arg.Annotations)
                {
                    if (item.AnnotationSettings is ImageEditorTextSettings)
                    {
                        item.NewViewSize = this.contentSize;
                        this.AddText(null, null, item);
                    }
                    else if (item.AnnotationSettings is ImageEditorShapeSettings)
                    {
                        this.AddShape(item.ShapeType, null, item);
                    }
                    else if (item.CustomView != null)
                    {
                        var view = item.CustomView;
                        if (view != null)
                        {
                            // The custom view's old handler is disconnected before it is added
                            // again, so it can attach to the new layer.
                            if (view != null && view.Handler != null && view.Handler.PlatformView != null)
                            {
                                view.Handler.DisconnectHandler();
                            }
                        }

                        this.AddCustomView(item.CustomView, null, item);
                    }
                }
            }
            else if (this.annotationsLayout != null)
            {
                this.RemoveAnnotationLayout();
            }
        }

        /// <summary>
        /// Undo redo the serialize data
        /// </summary>
        /// <param name="editorAction">The editor action.</param>
        /// <param name="isUndo">if set to <c>true</c> [is undo].</param>
        internal async void UndoRedoSerialize(EditorAction editorAction, bool isUndo)
        {
            if (editorAction.Annotations != null)
            {
                if (isUndo)
                {
                    // Waits briefly before removing the restored items, as crop undo does.
                    await System.Threading.Tasks.Task.Delay(50);
                    if (this.annotationsLayout != null)
                    {
                        foreach (var item in editorAction.Annotations)
                        {
                            this.DeleteAnnotation(false, item.AnnotationId, editorAction);
                        }
                    }
                }
                else
                {
                    foreach (var item in editorAction.Annotations)
                    {
                        if (item.AnnotationSettings is ImageEditorTextSettings)
                        {
                            if (item.NewViewSize != this.contentSize)
                            {
                                item.NewViewSize = this.contentSize;
                            }

                            this.AddText(null, null, item);
                        }
                        else
                        {
                            this.AddShape(item.ShapeType, null, item);
                            // As in GenerateAnnotations, the re-added pen path is deselected.
                            if (item.ShapeType == AnnotationShape.Pen)
                            {
                                this.annotationsLayout?.ResetPathSelection();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// To update available size before start mesure layout
        /// </summary>
        /// <param name="size">The available size of layout</param>
        internal void UpdateAvailableSize(Size size)
        {
            this.availableSize = size;
        }

        /// <summary>
        /// To get contentView size
        /// </summary>
        /// <returns>contentView size</returns>
        internal Size GetContentSize()
        {
            return this.contentSize;
        }

        /// <summary>
        /// Undo redo the effect.
        /// </summary>
        internal async void UndoRedoEffect(EditorAction arg, bool isUndo)
        {
            await this.SetImageSourceFromCache(arg, isUndo);
            this.InvalidateMeasureContent();
        }

        /// <summary>
        /// Notifies the arrange and measure of the child.
        /// </summary>
        internal void InvalidateMeasureContent()
        {
            this.InvalidateMeasure();
            if (imageView != null)
            {
                IView view = imageView;
                if (view != null)
                {
                    view.InvalidateMeasure();
                    view.InvalidateArrange();
                }
            }
        }

        /// <summary>
        /// Adds the text.
        /// </summary>
        /// <param name="textLabel">The text label.</param>
        /// <param name="textSettings">The text settings.</param>
        /// <param name="annotationItem">The serialized annotation item</param>
        internal void AddText(string? textLabel, ImageEditorTextSettings? textSettings, AnnotationCache? annotationItem = null)
        {
            if (this.annotationsLayout == null)
            {
                this.AddAnnotationLayout();
            }

            this.annotationsLayout?.AddText(textLabel, textSettings, toolbarActions, annotationItem);
        }

        /// <summary>
        /// Updates the z index.
        /// </summary>
        /// <param name="isUp">if set to <c>true</c> [is up].</param>
        internal void UpdateZIndex(bool isResetting, bool isUp)
        {
            this.annotationsLayout?.UpdateZIndex(isResetting, isUp);
        }

        /// <summary>
        /// Selects the annotation.
        /// </summary>
        /// <param name="annotationId">Id of the annotation</param>
        internal void SelectAnnotation(object annotationId)
        {
            this.annotationsLayout?.SelectAnnotation(annotationId);
        }

        #region Override

        /// <summary>
        /// The size the image renders at.
        /// </summary>
        /// <param name="widthConstraint">The available width constraint</param>
        /// <param name="heightConstraint">The available height constraint.</param>
        /// <returns>The size after measuring.</returns>
        internal override Size LayoutMeasure(double widthConstraint, double heightConstraint)
        {
            // An infinite constraint falls back to the size stored by UpdateAvailableSize;
            // negative values are clamped to zero below.
            var width = double.IsFinite(widthConstraint) ? widthConstraint : availableSize.Width;
            var height = double.IsFinite(heightConstraint) ? heightConstraint : availableSize.Height;
            width = width > 0 ? width : 0;
            height = height > 0 ? height : 0;
            // On a quarter turn (90, 270, -90...) the view is measured against swapped
            // constraints, because its unrotated width lies along the screen's height. For example
            // 800x600 available at Rotation 90 measures the image as 600x800.
            if (imageView != null && imageView.Rotation != 0 && Math.Abs((imageView.Rotation / 90) % 2) == 1)
            {
                (width, height) = (height, width);
            }

            var size = new Size(width, height);
            // The image child must be handled before the others in Children order, or they are
            // measured against the raw constraints instead of the image size.
            foreach (IView item in this.Children)
            {
                if (item is ImageViewExt)
                {
                    this.contentSize = size = imageView == null ? size : imageView.Measure(width, height);
                    // Swaps the measured size back to screen orientation, so contentSize and the
                    // annotation layer see the rotated footprint.
                    if (imageView != null && imageView.Rotation != 0 && Math.Abs((imageView.Rotation / 90) % 2) == 1)
                    {
                        (size.Width, size.Height) = (size.Height, size.Width);
                        contentSize = size;
                    }
                }
                else
                {
                    // Other children, such as the annotation layer, are measured to the image's
                    // size, so shapes are positioned over the picture rather than the whole
                    // control.
                    item.Measure(size.Width, size.Height);
                }
            }

            return size;
        }

        /// <summary>
        /// Arranges the children.
        /// </summary>
        /// <param name="bounds">The rectangle.</param>
        /// <returns>The size after arranging.</returns>
        internal override Size LayoutArrangeChildren(Rect bounds)
        {
            foreach (Microsoft.Maui.IView item in this.Children)
            {
                item.Arrange(new Rect(0, 0, bounds.Width, bounds.Height));
            }

            return bounds.Size;
        }

        /// <summary>
        /// Creates the layout manager.
        /// </summary>
        /// <returns>Layout manager.</returns>
        protected sealed override ILayoutManager CreateLayoutManager()
        {
            return new ImageEditorLayoutManager(this);
        }

        #endregion Override

        #region Private Method

        /// <summary>
        /// Wire ImageLoaded event safely
        /// </summary>
        private void WireImageLoadedEvent()
        {
            if (imageView == null)
            {
                return;
            }

            // Removing before adding keeps one subscription no matter how often this is called.
            imageView.ImageLoaded -= OnImageLoaded;
            imageView.ImageLoaded += OnImageLoaded;
        }

        /// <summary>
        /// Adds the image view.
        /// </summary>
        /// <param name="source">The source.</param>
        private void AddImageView(ImageSource? source)
        {
            if (source != null)
            {
                imageView = new ImageViewExt()
                {
                    Source = source,
                    Aspect = Aspect.AspectFit,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                };

                WireImageLoadedEvent();
                this.Add(imageView);
            }
        }

        /// <summary>
        /// Called when [image loaded].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void OnImageLoaded(object sender, EventArgs e)
        {
            if (imageView != null)
            {
                // One-shot handler: the editor hears about the first load only until it is wired
                // again.
                imageView.ImageLoaded -= OnImageLoaded;
                imageEditorInfo.RaiseImageLoaded();
            }
        }

        /// <summary>
        /// Implementation of Flip Animation
        /// </summary>
        /// <param name="flipDirection">The flipDirection.</param>
        private void FlipAnimation(ImageFlipDirection flipDirection)
        {
            var imageFlip = flipDirection;
            bool isImageUpdated = false;
            var originalScaleX = this.ScaleX;
            var originalScaleY = this.ScaleY;
            // Scale runs 1 to 0 over the first half (value 0..1), then 0 to 1 over the second, for
            // 250 ms at 16 ms steps. The flip is applied once, at the midpoint while the layout is
            // collapsed, so the swap is hidden.
            this.Animate("FlipAnimation", value =>
            {
                double val;
                if (value < 1)
                {
                    val = 1 - value;
                }
                else
                {
                    if (!isImageUpdated)
                    {
                        if (imageView != null)
                        {
                            if (imageFlip == ImageFlipDirection.Vertical)
                            {
                                // Toggles between 0 and 180. RotateImage reads these values to
                                // choose the rotation sign.
                                imageView.RotationX = imageView.RotationX == 0 ? 180 : 0;
                            }
                            else
                            {
                                imageView.RotationY = imageView.RotationY == 0 ? 180 : 0;
                            }
                        }

                        // The annotation layer is mirrored in the same tick as the image so both
                        // stay aligned.
                        this.annotationsLayout?.TransformView(0, flipDirection);
                        isImageUpdated = true;
                    }

                    val = value - 1;
                }

                if (flipDirection == ImageFlipDirection.Vertical)
                {
                    this.ScaleY = val;
                }
                else
                {
                    this.ScaleX = val;
                }
            }, 0, 2, 16, 250, finished: (value, finished) =>
            {
                this.ScaleX = originalScaleX;
                this.ScaleY = originalScaleY;
            });
        }

        /// <summary>
        /// Updates the image soure.
        /// </summary>
        private void UpdateImageSoure(ImageSource? source)
        {
            if (source == null)
            {
                return;
            }

            if (imageView == null)
            {
                AddImageView(source);
            }
            else
            {
                imageView.Source = source;
            }

            if (imageView != null)
            {
                imageView.Rotation = 0;
                imageView.RotationX = 0;
                imageView.RotationY = 0;
            }
        }

        /// <summary>
        /// Sets the image source from cached image source.
        /// </summary>
        /// <param name="editorAction">The editor action.</param>
        /// <param name="isUndo">if set to <c>true</c> [is undo].</param>
        private async Task SetImageSourceFromCache(EditorAction editorAction, bool isUndo)
        {
            if (imageView == null)
            {
                await System.Threading.Tasks.Task.Delay(1);
            }
            else
            {
                // The bitmap shown now is captured before it is replaced, so the action can swap
                // back on the opposite undo or redo.
                UIImage uIImage = imageView.GetUIImageView();
                if (editorAction.CachedImage != null)
                {
                    // The native image is set for immediate display, and Source is then set from
                    // the same pixels so the MAUI view agrees. The cached pixels already hold every
                    // turn and flip, so UpdateImageSoure zeroes the view's, as after a crop.
                    imageView.SetNativeImage(editorAction.CachedImage);
                    using Stream stream = Syncfusion.Maui.Core.Internals.ImageEditorHelper.GetUIImageStream(editorAction.CachedImage!, toolbarActions.ImageFileType.ToString());
                    byte[] imageBytes = Syncfusion.Maui.Core.Internals.ImageEditorHelper.GetImageStreamAsBytes(stream)!;
                    if (imageBytes != null)
                    {
                        this.UpdateImageSoure(ImageSource.FromStream(() => new MemoryStream(imageBytes)));
                    }
                }
                else
                {
                    // With nothing cached, the view goes back to the editor's source, or is
                    // removed when there is no source.
                    this.UpdateImageView();
                }

                // After a redo, when the undo stack reports false, no bitmap is kept. Otherwise
                // the replaced bitmap is stored for the reverse step.
                if (!isUndo && !toolbarActions.GetUndoStackStatus())
                {
                    editorAction.CachedImage = null;
                }
                else
                {
                    editorAction.CachedImage = uIImage;
                }
            }
        }

        /// <summary>
        /// Called when [image layout size changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void OnImageLayoutSizeChanged(object? sender, EventArgs e)
        {
            // Size changes before the control is loaded are ignored; only later resizes mark the
            // image as resized.
            if (this.IsLoaded)
            {
                this.IsImageResized = true;
                toolbarActions.UpdateImageSizeChange();
            }
        }

        /// <summary>
        /// Removes annotation annotationsLayout from the main grid.
        /// </summary>
        private void RemoveAnnotationLayout()
        {
            // Safe to call when no layer exists: the Contains check and null-conditional calls
            // skip the work.
            if (this.Children.Contains(annotationsLayout))
            {
                this.Remove(annotationsLayout);
            }

            // Selection is cleared on the detached layer before the reference is dropped.
            this.annotationsLayout?.ClearSelection(false);
            this.annotationsLayout = null;
        }

        /// <summary>
        /// Removes the image view.
        /// </summary>
        private void RemoveImageView()
        {
            if (this.Children.Contains(imageView))
            {
                this.Remove(imageView);
            }

            this.imageView = null;
        }

        /// <summary>
        /// Updates the image view.
        /// </summary>
        private void UpdateImageView()
        {
            if (this.imageView == null)
            {
                return;
            }

            if (this.imageEditorInfo.Source != null)
            {
                this.imageView.Source = this.imageEditorInfo.Source;
            }
            else
            {
                this.RemoveImageView();
            }
        }

        /// <summary>
        /// Adds the annotation layout.
        /// </summary>
        private void AddAnnotationLayout()
        {
            annotationsLayout = new AnnotationsLayout(imageEditorInfo, toolbarActions);
            this.Add(annotationsLayout);
        }

        /// <summary>
        /// Generate annotations from the serialized data.
        /// </summary>
        /// <param name="data">The data to be retrieved</param>
        /// <returns> The list of annotations</returns>
        private System.Collections.Generic.List<AnnotationCache>? GenerateAnnotations(AnnotationsData? data)
        {
            if (data == null || data.Annotations == null)
            {
                return null;
            }

            var actions = new System.Collections.Generic.List<AnnotationCache>();
            foreach (var item in data.Annotations)
            {
                // Each item gets the current content size so its stored geometry can be scaled to
                // the image as shown now.
                item.NewViewSize = this.contentSize;
                var annotation = SerializationHelper.GetAnnotationCache(item);
                // The shape enum has no text member; the details mark texts themselves.
                if (!item.IsText)
                {
                    this.AddShape(annotation.ShapeType, null, annotation);
                    // After a pen path is added, its selection is reset so the restored stroke
                    // does not stay selected.
                    if (item.AnnotationType == AnnotationShape.Pen)
                    {
                        this.annotationsLayout?.ResetPathSelection();
                    }
                }
                else
                {
                    this.AddText(null, null, annotation);
                }

                actions.Add(annotation);
            }

            return actions;
        }

        /// <summary>
        /// Checks and notifies whether annotations layout is first draw then it will check for size changed.
        /// </summary>
        private void RaiseAnnotationsDeserialized()
        {
            if (annotationsLayout == null)
            {
                return;
            }

            AnnotationsLayout layout = annotationsLayout;
            bool hasEventFired = false;
            EventHandler? sizeChangedHandler = null;
            // Runs at most once, whether the annotation layer's first size change or the queued
            // dispatch arrives first; it unhooks the size handler so the event is raised a single
            // time.
            void NotifyEvent()
            {
                if (hasEventFired)
                {
                    return;
                }

                hasEventFired = true;
                layout.SizeChanged -= sizeChangedHandler;
                // Dispatched so listeners run after the current layout pass rather than inside the
                // size-changed callback.
                this.Dispatcher?.Dispatch(() => this.imageEditorInfo.RaiseAnnotationsDeserialized());
            }

            // Stored in a variable so NotifyEvent can remove this same delegate instance from
            // SizeChanged.
            sizeChangedHandler = (s, e) => NotifyEvent();
            annotationsLayout.SizeChanged += sizeChangedHandler;
            // Queued as a fallback so the event still fires when the layer's size never changes
            // after deserialization.
            this.Dispatcher?.Dispatch(NotifyEvent);
        }

        #endregion Private Method
    }
}
