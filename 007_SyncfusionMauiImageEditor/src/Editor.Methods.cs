/*
 * Implements the toolbar command surface for the layout by forwarding commands to the image
 * layout, the crop overlay or the scroll view. currentAction tracks one pending edit at a time.
 * Starting a different kind of edit usually cancels the pending one first. SaveEdit and CancelEdit
 * commit or discard the pending edit, tell every toolbar which action ended, and then clear it.
 * The same partial class also measures and arranges its children at full size and builds the crop
 * overlay, clamping a custom rectangle into the image frame.
 */
using System;
using System.ComponentModel;
using Syncfusion.Maui.Core.Internals;
using Microsoft.Maui.Graphics.Platform;
using static System.Net.Mime.MediaTypeNames;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Storage;
using File = System.IO.File;
using System.Threading.Tasks;
using System.IO;

namespace Syncfusion.Maui.ImageEditor
{
    internal sealed partial class ImageEditLayout : ImageEditorLayoutBase
    {
        #region Methods

        void IToolbarActions.ZoomTo(double zoomFactor)
        {
            ZoomTo(zoomFactor);
        }

        /// <summary>
        /// Orientation Neither makes the zoom start and change handlers return early.
        /// </summary>
        void IToolbarActions.EnableOrDisableZoom(bool value)
        {
            if (value)
                scrollView.Orientation = ScrollOrientation.Both;
            else
                scrollView.Orientation = ScrollOrientation.Neither;
        }

        double IToolbarActions.GetCurrentZoomLevel()
        {
            return scrollView.ZoomFactor;
        }

        #endregion

        #region Interface Event

        void IToolbarActions.SetMaximumZoomLevel(double zoomMaximumZoomLevel)
        {
            scrollView.MaxZoomFactor = zoomMaximumZoomLevel;
        }	
		
		async Task IToolbarActions.Save(ImageFileType? fileType, string? filePath, string? fileName, Size? imageSize)
		{
            // With no type given, the format detected from the source (or refreshed on Reset) is
            // used.
            var imageExtension = fileType ?? imageEditorFormat;
            await imageLayout.Save(imageExtension, filePath, fileName, imageSize);
        }

		async Task<Stream> IToolbarActions.GetImageStream()
		{
			return await imageLayout.GetImageStream();
		}

		/// <summary>
		/// The pending edit is cancelled and zoom is reset before flipping. FlipView records its
		/// own undo entry.
		/// </summary>
		void IToolbarActions.FlipImage(ImageFlipDirection? direction)
		{
			if (IsAnimationRunning())
				return;

            ((IToolbarActions)this).CancelEdit();
			direction ??= ImageFlipDirection.Horizontal;
			ResetZoom();
			FlipView(direction.Value);
		}

		/// <summary>
		/// Unlike FlipImage, this cancels the pending edit before the animation check. Each call
		/// rotates 90 degrees and pushes one undo entry.
		/// </summary>
		void IToolbarActions.RotateImage()
		{
            ((IToolbarActions)this).CancelEdit();

			if (IsAnimationRunning())
				return;

            ResetZoom();
			double rotation = 90;
			RotateView(rotation);
			((IToolbarActions)this).PushUndoStack(new EditorAction { Action = ToolbarAction.Rotate, Rotation = rotation });
		}

		/// <summary>
		/// Only the field flag is checked here; UndoAction additionally checks the layout's flip
		/// animation.
		/// </summary>
		void IToolbarActions.Undo()
		{
            if (isAnimationRunning)
                return;

            UndoAction();
		}

		void IToolbarActions.StartEffect()
		{
			imageLayout.StartEffect();
		}

		void IToolbarActions.Redo()
		{
			RedoAction();
		}

		void IToolbarActions.Serialize(Stream stream)
		{
            // A pending shape edit is cancelled before the annotation data is written.
            if (currentAction == ToolbarAction.Shape)
                ((IToolbarActions)this).CancelEdit();

			imageLayout!.GetSerializeData(stream);
		}

		void IToolbarActions.Deserialize(Stream stream)
		{
			imageLayout!.DeserializeData(stream);
		}

		void IToolbarActions.Reset(bool discardChanges)
		{
			// Zoom is reset even if the reset itself is later skipped or cancelled.
			ResetZoom();

			if (!discardChanges)
			{
				// Without discardChanges, nothing happens when there is no history, and a handler
				// of BeginReset can cancel the reset.
				if (redoStack!.Count <= 0 && undoStack!.Count <= 0)
					return;

				var args = new CancelEventArgs();
				imageEditorInfo.RaiseBeginReset(args);
				if (args.Cancel)
					return;
			}

			imageEditorFormat = ImageHelper.GetImageType(imageEditorInfo.Source!);
			ResetView(discardChanges);
		}

		async void IToolbarActions.ShowImagePicker()
		{
			var args = new CancelEventArgs();
			// A handler can cancel browsing before the picker opens. A null or empty path, such as
			// after dismissing the picker, leaves the source unchanged.
			imageEditorInfo.RaiseImageBrowse(args);
			if (args.Cancel)
				return;

			var options = new PickOptions
			{
				PickerTitle = SfImageEditorResources.GetLocalizedString("Please select an image"),
				FileTypes = FilePickerFileType.Images
			};

			var path = await NativeHelper.ImagePickAsync();
			if (string.IsNullOrEmpty(path))
				return;
			
			var source = Microsoft.Maui.Controls.ImageSource.FromFile(path);
			imageEditorInfo.UpdateImageSource(source);
		}

		void IToolbarActions.AddShape(AnnotationShape shape, ImageEditorShapeSettings settings)
		{
			// Any pending edit, including another shape, is cancelled before the new shape becomes
			// the pending action.
			if (currentAction.HasValue)
				((IToolbarActions)this).CancelEdit();

            currentAction = ToolbarAction.Shape;
			imageLayout!.AddShape(shape, settings);
		}

		void IToolbarActions.AddCustomView(View? view, ImageEditorAnnotationSettings settings)
		{
			if (currentAction.HasValue)
				((IToolbarActions)this).CancelEdit();

            currentAction = ToolbarAction.CustomView;
            imageLayout!.AddCustomView(view, settings);
		}

        void IToolbarActions.ClearAnnotations()
        {
            imageLayout!.ClearAnnotations();
        }

        void IToolbarActions.DeleteAnnotaion()
        {
            imageLayout!.DeleteAnnotation();
        }

        /// <summary>
        /// An open crop overlay is removed first. currentAction is cleared only if the crop owned
        /// it, and InitializeCrop cancels any other pending edit.
        /// </summary>
        void IToolbarActions.Crop(ImageCropType? cropType, Rect? customCroprect, Point? ratio, bool isCircle)
		{
			// If cropping is in progress, exit from it
			if (cropingPanel is not null)
			{
                if (currentAction == ToolbarAction.Crop)
                    currentAction = null;
                RemoveCropView();
			}

            HasUnsavedEdits = true;
			InitializeCrop(ref cropType, ref customCroprect, ratio, isCircle);
		}

		void IToolbarActions.SaveEdit()
		{
			// With no pending edit this does nothing, so the unsaved flags are left untouched.
			if (!currentAction.HasValue)
				return;

            HasUnsavedDrawnAnnotations = false;
            HasUnsavedEdits = false;

			if (currentAction == ToolbarAction.Crop)
                SaveCrop();
            else if (currentAction == ToolbarAction.Effect)
				imageLayout!.EndEffect(true);
			else if (currentAction == ToolbarAction.Shape || currentAction == ToolbarAction.Text || currentAction == ToolbarAction.CustomView)
			{
				imageLayout!.ClearSelection(true);
				UpdateSelectedAnnotation(null, null);
			}

			// Toolbars receive the committed action before currentAction is cleared below.
			foreach (var toolbar in imageEditorInfo.Toolbars)
			{
				var headerToolbarActions = toolbar.ToolbarView as IToolbarLayoutActions;
				if (headerToolbarActions != null)
					headerToolbarActions.SaveEditActions(currentAction);
			}

			currentAction = null;
		}

		void IToolbarActions.CancelEdit()
		{
			if (!currentAction.HasValue)
				return;

			HasUnsavedEdits = false;
            HasUnsavedDrawnAnnotations = false;
			// Crop, effect, shape and text have specific rollbacks. For any other kind, only the
			// toolbars are notified.
			if (currentAction == ToolbarAction.Crop)
				RemoveCropView();
			else if (currentAction == ToolbarAction.Effect)
				imageLayout!.EndEffect(false);
			else if (currentAction == ToolbarAction.Shape || currentAction == ToolbarAction.Text)
            {
                imageLayout!.ResetAnnotation();
                UpdateSelectedAnnotation(null, null);
            }

            foreach (var toolbar in imageEditorInfo.Toolbars)
			{
				var headerToolbarActions = toolbar.ToolbarView as IToolbarLayoutActions;
				if (headerToolbarActions != null)
					headerToolbarActions.CancelEditActions(currentAction);
			}

			currentAction = null;
		}

		void IToolbarActions.PushUndoStack(EditorAction action, bool fromRedo = false)
		{
			// A new edit invalidates redo history. A push coming from Redo keeps the remaining
			// redo items.
			undoStack!.Push(action);
			if (!fromRedo && redoStack is not null && redoStack.Count > 0)
				redoStack.Clear();
			EnableUndoRedo();
		}

		void IToolbarActions.ApplyEffect(ImageEffect effect, double? value)
		{
            HasUnsavedEdits = true;

			if (currentAction.HasValue && currentAction != ToolbarAction.Effect)
				((IToolbarActions)this).CancelEdit();

			imageLayout!.ClearSelection(false);

			// None ends the effect without applying it. A non-None effect with no value changes
			// only the selection.
			if (effect == ImageEffect.None)
			{
				imageLayout.EndEffect(false);
				currentAction = null;
			}
			else if (value.HasValue)
			{
				currentAction = ToolbarAction.Effect;
				imageLayout.ApplyEffects(effect, value.Value, imageEditorFormat);
			}
		}    

		void IToolbarActions.AddText(string text, ImageEditorTextSettings settings)
		{
			// currentAction is not set here. UpdateShapeSettings sets it to Text when a text
			// annotation's settings arrive.
			if (currentAction.HasValue && currentAction != ToolbarAction.Text)
				((IToolbarActions)this).CancelEdit();

			imageLayout!.AddText(text, settings);
		}

		void IToolbarActions.UpdateImageSizeChange()
		{
			// If the layout has not been resized yet, a refit is also queued on the dispatcher to
			// run after layout. The overlay is refit immediately in both cases.
			if (cropingPanel != null)
			{
				if (imageLayout.IsImageResized)
					cropingPanel.UpdateSize(imageLayout.Frame);
				else
				{
					Dispatcher.Dispatch(() =>
					{
						cropingPanel?.UpdateSize(imageLayout.Frame);
					});
				}

				cropingPanel.UpdateSize(imageLayout.Frame);
			}
			imageLayout!.IsImageResized = false;
		}

		Size IToolbarActions.GetOriginalImageSize()
		{
			return imageLayout!.GetOriginalImageSize();
		}

		Size IToolbarActions.GetImageRenderedSize()
		{
			return imageLayout!.GetImageRenderedSize();
		}

		void IToolbarActions.ClearSelection()
		{
			imageLayout!.ClearSelection();
		}

        void IToolbarActions.UpdateShapeSettings(IAnnotationView? annotationView, ImageEditorAnnotationSettings settings)
        {
            UpdateSelectedAnnotation(annotationView, settings);

            // Null for both arguments means the selection was dropped: toolbars commit the current
            // action and it is cleared. Otherwise the settings type decides the pending action.
            if (annotationView == null && settings == null)
            {
                foreach (var toolbar in imageEditorInfo.Toolbars)
                {
                    var headerToolbarActions = toolbar.ToolbarView as IToolbarLayoutActions;
                    if (headerToolbarActions != null)
                        headerToolbarActions.SaveEditActions(currentAction);
                }
                currentAction = null;
            }
            else if (settings is ImageEditorTextSettings)
                currentAction = ToolbarAction.Text;
            else if (settings is ImageEditorShapeSettings)
                currentAction = ToolbarAction.Shape;
            else
                currentAction = ToolbarAction.CustomView;

        }

        bool IToolbarActions.GetUndoStackStatus()
		{
			return undoStack!.Count > 0;
		}

		void IToolbarActions.ShowSavePopup()
		{
			saveToolbarItem.ShowPopup();
		}

		void IToolbarActions.InvalidateImageLayout()
		{
			imageLayout?.InvalidateMeasureContent();
		}

		void IToolbarActions.UpdateZIndex(bool toFront, bool toBack)
		{
			imageLayout?.UpdateZIndex(toFront, toBack);
		}

		void IToolbarActions.SelectAnnotation(object annotation)
		{
			imageLayout?.SelectAnnotation(annotation);
		}

		#endregion

		#region Internal Methods

		/// <summary>
		/// Zoom is centred, and factors below 1 are raised to 1. Example: 0.5 becomes 1.0.
		/// </summary>
		internal void ZoomTo(double zoomFactor)
        {
            if (imageEditorInfo.AllowZoom && scrollView.AllowZoom)
            {
                scrollView!.ZoomLocation = ZoomLocation.Center;
                zoomFactor = zoomFactor < 1.0 ? 1.0 : zoomFactor;
                UpdateImageZoom(zoomFactor);
            }
        }

        #endregion

        #region Override Methods

        /// <summary>
        /// Every child, including the crop overlay and save popup, is given the full bounds at the
        /// origin.
        /// </summary>
        internal sealed override Size LayoutArrangeChildren(Rect bounds)
        {
            // The outermost containing layout's child elements must be arranged
            // within its supplied boundaries

            foreach (var child in Children)
                child.Arrange(new Rect(0, 0, bounds.Width, bounds.Height));

            // With this done, set the arranged boundaries inclusively

            scrollView!.HeightRequest = bounds.Height;
            scrollView!.WidthRequest = bounds.Width;

            return bounds.Size;
        }

        /// <summary>
        /// Example: constraints 500x400 with the 10-unit margin give the image layout 480x380
        /// available. An infinite constraint becomes 0.
        /// </summary>
        internal sealed override Size LayoutMeasure(double widthConstraint, double heightConstraint)
        {
            // Infinite constraints are measured as 0, and that measured size is returned as the
            // desired size.
            double width = double.IsFinite(widthConstraint) ? widthConstraint : 0;
            double height = double.IsFinite(heightConstraint) ? heightConstraint : 0;

            imageLayout!.UpdateAvailableSize(new Size(width - imageLayout.Margin.HorizontalThickness, height - imageLayout.Margin.VerticalThickness));

            // The outermost containing layout's child elements are measured first
            foreach (var child in Children)
                child.Measure(width, height);

            return new Size(width, height);
        }

        protected sealed override void OnHandlerChanged()
        {
            base.OnHandlerChanged();

            // On detach, the scroll view's handler is disconnected and all children are dropped.
            if (Handler == null)
            {
                foreach (var child in Children)
                {
                    if (child is SfInteractiveScrollView view && view != null)
                    {
                        view.Handler?.DisconnectHandler();
                    }
                }

                Children.Clear();
            }
        }

        protected sealed override Microsoft.Maui.Layouts.ILayoutManager CreateLayoutManager()
        {
            return new ImageEditorLayoutManager(this);
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Cancels the current edit and adds a new crop layer over the image.
        /// </summary>
        private void InitializeCrop(ref ImageCropType? cropType, ref Rect? customCroprect, Point? ratio, bool isCircle)
        {
            // Zoom is reset first so the frame captured here is the unzoomed image frame the
            // overlay is laid over.
            ResetZoom();

            var frame = imageLayout!.Frame;
			if (currentAction != null)
				((IToolbarActions)this).CancelEdit();

            currentAction = ToolbarAction.Crop;

			// With no explicit type, a ratio selects Ratio, and a custom rectangle selects Circle
			// or Free and is clamped. Example: frame (20,20,400,300) and rect (100,50,500,100)
			// give X 100, Y 50, width 420-100 = 320 and height 100.
			if (cropType == null)
			{
				if (ratio.HasValue)
                    cropType = ImageCropType.Ratio;
				else if (customCroprect.HasValue)
				{
                    cropType = isCircle ? ImageCropType.Circle : ImageCropType.Free;
					var x = customCroprect.Value.X >= 0 && customCroprect.Value.X < frame.Width ? Math.Max(0, customCroprect.Value.X) : frame.X;
					var y = customCroprect.Value.Y >= 0 && customCroprect.Value.Y < frame.Height ? Math.Max(0, customCroprect.Value.Y) : frame.Y;
					customCroprect = new Rect() 
					{ 
					X = x,
					Y = y, 
					Width = x + customCroprect.Value.Width < frame.X + frame.Width ? customCroprect.Value.Width : Math.Max(0, frame.Right - x), 
					Height = y + customCroprect.Value.Height < frame.Y + frame.Height ? customCroprect.Value.Height : Math.Max(0, frame.Bottom - y)
					};
				}
			}

			// Free is the fallback when neither a type, a ratio nor a rectangle was given.
			cropType ??= ImageCropType.Free;
			cropingPanel = new CropLayer(imageEditorInfo, cropType.Value, frame, ratio, customCroprect);
            imageLayout.ClearSelection(false);
            Add(cropingPanel);

        }

        /// <summary>
        /// Saves the croped image.
        /// </summary>
        private async void SaveCrop()
        {
            // The image is cropped only when the selection differs from the frame or the shape is
            // circular or elliptical. The rectangle is made frame-relative: crop X 50 in a frame
            // at X 20 becomes 30.
            if (cropingPanel == null)
                return;

            var croppedrect = cropingPanel.GetCroprectangle();

            if (imageLayout!.Frame != croppedrect || cropingPanel.CropType is ImageCropType.Circle or ImageCropType.Ellipse)
            {
                croppedrect.X = croppedrect.X - imageLayout!.Frame.X;
                croppedrect.Y = croppedrect.Y - imageLayout!.Frame.Y;
                await imageLayout!.CropImageView(croppedrect, cropingPanel.CropType, Width, Height);
            }

            RemoveCropView();
        }

        /// <summary>
        /// To remove cropping from the ImageEditor.
        /// </summary>
        private void RemoveCropView()
        {
            // The overlay is removed only if it is still a child, and the field is cleared either
            // way.
            if (cropingPanel != null && Children.Contains(cropingPanel))
                Remove(cropingPanel);

            cropingPanel = null;
        }

        #endregion
    }
}
