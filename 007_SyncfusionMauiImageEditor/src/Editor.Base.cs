/*
 * Hosts the editable image inside a zoomable scroll view, alongside a save popup, and keeps the
 * image layout's anchor, translation and scale in step with the scroll view's pinch-zoom events. A
 * zoom start records the unscaled content size, the pivot and the starting scale. Zoom changes
 * apply the new scale and may move the pivot. A zoom end sets the scrollable extent and scrolls so
 * the touched point stays put. Undo and redo move EditorAction records between two stacks and
 * replay them on the image layout, then refresh the toolbar's Undo, Redo and Reset buttons. Rotate
 * and flip raise isAnimationRunning while they work, and undo and redo refuse to run while it is
 * set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Maui.Graphics.Platform;
using Syncfusion.Maui.Core.Internals;
using Size = Microsoft.Maui.Graphics.Size;
using Syncfusion.Maui.Toolbar;
using Path = System.IO.Path;

namespace Syncfusion.Maui.ImageEditor
{
    internal sealed partial class ImageEditLayout : ImageEditorLayoutBase, IToolbarActions
    {
        #region Fields
        private IImageEditor imageEditorInfo;
        private ImageLayout imageLayout;
        /// <summary>
        /// Holds applied edits, newest on top. Undo pops from here and pushes onto redoStack; redo
        /// moves the item back through PushUndoStack.
        /// </summary>
        private Stack<EditorAction> undoStack;
        private Stack<EditorAction> redoStack;
        /// <summary>
        /// True only for the duration of RotateView, FlipView or UndoRedoFlip; IsAnimationRunning
        /// also checks the layout's flip animation.
        /// </summary>
        private bool isAnimationRunning;
		/// <summary>
		/// Non-null only while a crop overlay is shown. Crop, SaveCrop and RemoveCropView set and
		/// clear it.
		/// </summary>
		private CropLayer? cropingPanel;
		private ImageFileType imageEditorFormat;
		/// <summary>
		/// Centre anchor (0.5) for the image layout. Pivot logic treats an anchor still equal to
		/// this value as "not yet moved".
		/// </summary>
		private double contentHorizontalAlignmentProportion = 0.5;
		private double contentVerticalAlignmentProportion = 0.5;
		/// <summary>
		/// Unscaled content size captured at zoom start. While it is zero, the origin helpers fall
		/// back to the centre anchor.
		/// </summary>
		private Size originalContentSize = Size.Zero;
		/// <summary>
		/// Scale and origin recorded by GetDesiredAnchorX/Y, which OnScrollViewZoomEnded reads to
		/// work out how far to scroll.
		/// </summary>
		private double startZoomFactorX = 1.0;
		private double startZoomFactorY = 1.0;
		private Point startZoomOrigin = Point.Zero;
		private SfInteractiveScrollView? scrollView;
		/// <summary>
		/// The single pending edit (crop, effect, shape, text or custom view) that SaveEdit or
		/// CancelEdit will commit or discard; null when nothing is pending.
		/// </summary>
		private ToolbarAction? currentAction;
		private SavePopup saveToolbarItem;
		#endregion

        #region Constructor
        internal ImageEditLayout(IImageEditor imageEditor)
        {
            SafeAreaEdges = Microsoft.Maui.SafeAreaEdges.None;
            imageEditorInfo = imageEditor;
			// Both children are created before the Initialize calls, which dereference scrollView
			// and imageLayout.
			saveToolbarItem = new SavePopup();
			scrollView = new SfInteractiveScrollView();
			imageLayout = new ImageLayout(imageEditor, this);

			InitializeScrollView();
			InitializeImageLayout();

			scrollView.Content = imageLayout;
			// The save popup is added after the scroll view, so it comes later in Children.
			Add(scrollView);
			Add(saveToolbarItem);

            // The save format defaults to the source's detected type. Reset re-reads it, and Save
            // uses it when no type is given.
            imageEditorFormat = ImageHelper.GetImageType(imageEditorInfo.Source);
            undoStack = new();
			redoStack = new();
		}

		#endregion

		#region Properties

		public bool HasUnsavedDrawnAnnotations { get; set; }

        public bool HasUnsavedEdits { get; set; }

		ImageFileType IToolbarActions.ImageFileType
		{
			get { return imageEditorFormat; }
		}
		#endregion

		#region Methods

		/// <summary>
		/// Updates the image zoom.
		/// </summary>
		/// <param name="zoomFactor">The zoom factor.</param>
		private void UpdateImageZoom(double zoomFactor)
		{
			// The zoom request is skipped when it is already current, so the editor is notified of
			// the zoom level only on a real change.
			if (scrollView!.ZoomFactor != zoomFactor)
			{
				scrollView?.ZoomTo(zoomFactor, null);
				imageEditorInfo.UpdateZoomLevel(zoomFactor);
			}
		}

		private void WireScrollViewEvents()
		{
			scrollView!.ZoomChanged += OnScrollViewZoomChanged;
			scrollView!.ZoomStarted += OnScrollViewZoomStarted;
			scrollView!.ZoomEnded += OnScrollViewZoomEnded;
			scrollView!.SizeChanged += OnScrollViewSizeChanged;
		}

		/// <summary>
		/// A resize invalidates the image measure, refits any crop overlay to the new frame, and
		/// drops back to unzoomed state.
		/// </summary>
		private void OnScrollViewSizeChanged(object? sender, EventArgs e)
		{
			imageLayout!.InvalidateMeasureContent();
            ((IToolbarActions)this)?.UpdateImageSizeChange();
            ResetZoom();
		}

		/// <summary>
		/// ZoomTo runs only when both the editor and the scroll view allow zoom, so AllowZoom is
		/// refreshed first. The anchor, translation and recorded start values are then cleared, and
		/// the extent is rebuilt from a zero content size.
		/// </summary>
		private void ResetZoom()
		{
			scrollView!.AllowZoom = imageEditorInfo.AllowZoom;
			if (scrollView!.ZoomFactor != 1)
				ZoomTo(1.0);

			imageLayout!.AnchorX = 0.5;
			imageLayout!.AnchorY = 0.5;
			imageLayout!.TranslationX = 0;
			imageLayout!.TranslationY = 0;
			originalContentSize = Size.Zero;
			startZoomFactorX = 1.0;
			startZoomFactorY = 1.0;
			startZoomOrigin = Point.Zero;
			scrollView.ExtentSize = null;
			UpdateContentSize(new Size());
		}

		/// <summary>
		/// Handles the ZoomStarted event.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The event args.</param>
		private void OnScrollViewZoomStarted(object? sender, ZoomEventArgs e)
		{
			// When orientation is Neither (zoom disabled through EnableOrDisableZoom), the start
			// and change handlers do nothing.
			if (imageLayout == null || scrollView!.Orientation == Microsoft.Maui.ScrollOrientation.Neither)
				return;

			// Each anchor helper records the origin and the current scale as the start values. The
			// translation then offsets the moved anchor so the content does not jump.
			UpdateContentSize(imageLayout!.GetContentSize());
			imageLayout.AnchorX = GetDesiredAnchorX(e.ZoomFactor, e.ZoomOrigin.X);
			imageLayout.TranslationX = GetDesiredTranslationX(imageLayout.AnchorX, imageLayout.Scale);
			imageLayout.AnchorY = GetDesiredAnchorY(e.ZoomFactor, e.ZoomOrigin.Y);
			imageLayout.TranslationY = GetDesiredTranslationY(imageLayout.AnchorY, imageLayout.Scale);

		}

		/// <summary>
		/// Handles the ZoomChanged event.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The event args.</param>
		private void OnScrollViewZoomChanged(object? sender, ZoomEventArgs e)
		{
			if (imageLayout == null || scrollView!.Orientation == Microsoft.Maui.ScrollOrientation.Neither)
				return;


			// The pivot is moved only while it still sits at the centre and the zoomed width
			// overflows the viewport. The origin is shifted by half the overflow.
			// Example: content 400 at scale 2 in a 500-wide view gives (800-500)*0.5 = 150 added
			// to the touch X.
			if (imageLayout!.AnchorX == contentHorizontalAlignmentProportion
				&& originalContentSize.Width > 0
				&& (originalContentSize.Width * e.ZoomFactor) > scrollView!.Width!)
			{
				var origin = e.ZoomOrigin.X + (((originalContentSize.Width * imageLayout.Scale) - scrollView.Width!) * contentHorizontalAlignmentProportion);
				imageLayout.AnchorX = GetDesiredAnchorX(e.ZoomFactor, origin);
				imageLayout.TranslationX = GetDesiredTranslationX(imageLayout.AnchorX, imageLayout.Scale);
			}

			// Mirrors the horizontal case for height. imageLayout.Scale still holds the previous
			// factor here because the new scale is assigned only afterwards.
			if (imageLayout!.AnchorY == contentVerticalAlignmentProportion
				&& originalContentSize.Height > 0
				&& (originalContentSize.Height * e.ZoomFactor) > scrollView!.Height!)
			{
				var origin = e.ZoomOrigin.Y + (((originalContentSize.Height * imageLayout.Scale) - scrollView.Height!) * contentVerticalAlignmentProportion);
				imageLayout.AnchorY = GetDesiredAnchorY(e.ZoomFactor, origin);
				imageLayout.TranslationY = GetDesiredTranslationY(imageLayout.AnchorY, imageLayout.Scale);
			}

			// The scale is applied last, so the pivot arithmetic above used the scale from before
			// this step.
			imageLayout!.Scale = e.ZoomFactor;
		}

		/// <summary>
		/// Handles the ZoomEnded event.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The event args.</param>
		private async void OnScrollViewZoomEnded(object? sender, ZoomEventArgs e)
		{
			// With zoom disabled, a scroll view zoom that differs from the layout scale is only
			// synced back while either one exceeds 1.
			if (imageLayout == null || scrollView!.Orientation == Microsoft.Maui.ScrollOrientation.Neither)
			{
				if (imageLayout != null && (scrollView!.ZoomFactor > 1 || imageLayout.Scale > 1))
				{
					if (scrollView.ZoomFactor != imageLayout.Scale)
						UpdateImageZoom(imageLayout.Scale);
				}
				return;
			}

			// Example: start scale 1, end zoom 2, origin X 200, ScrollX 0 gives xChange 2 and
			// center X = 200*(2-1)+0 = 200. Negative results clamp to 0.
			var xChange = e.ZoomFactor / this.startZoomFactorX;
			var yChange = e.ZoomFactor / this.startZoomFactorY;

			var center = new Point(
					Math.Max(0, (this.startZoomOrigin.X * (xChange - 1)) + scrollView!.ScrollX),
					Math.Max(0, (this.startZoomOrigin.Y * (yChange - 1)) + scrollView!.ScrollY));

			// The extent is the content size plus 10 per dimension, times the zoom. Example: 400
			// wide at zoom 2 gives 820.
			scrollView!.ExtentSize = new Size((originalContentSize.Width + 10) * e.ZoomFactor, (originalContentSize.Height + 10) * e.ZoomFactor);
            imageLayout.TranslationX = GetDesiredTranslationX(imageLayout.AnchorX, imageLayout.Scale);
            imageLayout.TranslationY = GetDesiredTranslationY(imageLayout.AnchorY, imageLayout.Scale);
			ToolbarHelper.GetToolbarLayout(imageEditorInfo.Toolbars, "ZoomIn")?
				.EnableDisableHeaderZoomIcons();
			// NoChange keeps the scroll view from repositioning the content itself before the
			// manual scroll below.
			this.scrollView.ZoomLocation = ZoomLocation.NoChange;

			imageEditorInfo.UpdateZoomLevel(scrollView.ZoomFactor);
			if (center.X != scrollView.ScrollX || center.Y != scrollView.ScrollY)
				await scrollView.ScrollToAsync(center.X, center.Y, false);
		}

		/// <summary>
		/// Records the origin and the current scale as zoom start values as a side effect.
		/// OnScrollViewZoomEnded depends on this.
		/// </summary>
		private double GetDesiredAnchorX(double zoom, double origin)
		{
			if (imageLayout == null) return contentHorizontalAlignmentProportion;

			startZoomOrigin.X = origin;
			var anchorX = this.GetDesiredOriginX(zoom, origin);
			startZoomFactorX = imageLayout.Scale;
			return anchorX;
		}

		private double GetDesiredAnchorY(double zoom, double origin)
		{
			if (imageLayout == null) return contentVerticalAlignmentProportion;
			startZoomOrigin.Y = origin;
			var anchorY = this.GetDesiredOriginY(zoom, origin);
			startZoomFactorY = imageLayout.Scale;
			return anchorY;
		}

		/// <summary>
		/// Converts a touch X into a fraction of the scaled content width, but only when the zoomed
		/// content overflows the viewport; otherwise it returns the centre. Example: width 400,
		/// scale 2, origin 600 gives 600/800 = 0.75.
		/// </summary>
		private double GetDesiredOriginX(double zoom, double center)
		{
			if (imageLayout != null && originalContentSize.Width > 0 && originalContentSize.Width * zoom > scrollView!.ViewportWidth)
			{
				center /= imageLayout.Scale * originalContentSize.Width;
			}
			else
			{
				center = contentHorizontalAlignmentProportion;
			}

			return center;
		}

		private double GetDesiredOriginY(double zoom, double center)
		{
			if (imageLayout != null && originalContentSize.Height > 0 && originalContentSize.Height * zoom > scrollView!.ViewportHeight)
			{
				center /= imageLayout.Scale * originalContentSize.Height;
			}
			else
			{
				center = contentVerticalAlignmentProportion;
			}

			return center;
		}

		/// <summary>
		/// Shift needed for an anchor away from centre. Example: anchor 0.75, width 400, zoom 2
		/// gives 0.25*400 = 100; at zoom 1 it is always 0.
		/// </summary>
		private double GetDesiredTranslationX(double anchor, double zoom)
		{
			return (anchor - contentHorizontalAlignmentProportion) * (originalContentSize.Width * (zoom - 1));
		}

		private double GetDesiredTranslationY(double anchor, double zoom)
		{
			return (anchor - contentVerticalAlignmentProportion) * (originalContentSize.Height * (zoom - 1));
		}

		/// <summary>
		/// The extent is seeded from the content size only when unset or zero, so a scaled extent
		/// set at zoom end survives later zoom starts.
		/// </summary>
		private void UpdateContentSize(Size originalContentSize)
		{
			this.originalContentSize.Width = originalContentSize.Width;
			this.originalContentSize.Height = originalContentSize.Height;

			if (scrollView!.ExtentSize == Size.Zero || scrollView!.ExtentSize == null)
				scrollView!.ExtentSize = this.originalContentSize;
		}

		/// <summary>
		/// Determines whether this instance is animation running.
		/// </summary>
		private bool IsAnimationRunning()
		{
			return isAnimationRunning || imageLayout!.AnimationIsRunning("FlipAnimation");
		}

		/// <summary>
		/// Does the undo action
		/// </summary>
		private void UndoAction()
		{
			if (IsAnimationRunning())
				return;

			// TryPop leaves undoItem null on an empty stack, which ends the call.
			undoStack!.TryPop(out var undoItem);

			if (undoItem == null)
				return;

			// A rotation is undone by rotating by the negated angle. A flip is undone by applying
			// the same flip again. An item matching none of these branches is still moved to the
			// redo stack.
			if (undoItem.Action == ToolbarAction.Rotate)
				RotateView(-undoItem.Rotation);
			else if (undoItem.Action == ToolbarAction.Flip)
				UndoRedoFlip(undoItem);
			else if (undoItem.Action == ToolbarAction.Shape || undoItem.Action == ToolbarAction.Text || undoItem.Action == ToolbarAction.CustomView)
				imageLayout.UndoRedoShape(undoItem, true);
			else if (undoItem.Action == ToolbarAction.Effect)
				imageLayout!.UndoRedoEffect(undoItem, true);
			else if (undoItem.Action == ToolbarAction.Crop)
				imageLayout!.UndoRedoCrop(undoItem, true);
			else if (undoItem.Action == ToolbarAction.Serialize)
				imageLayout!.UndoRedoSerialize(undoItem, true);

			redoStack!.Push(undoItem);
			EnableUndoRedo();
		}

		/// <summary>
		/// Redoes the action.
		/// </summary>
		private void RedoAction()
		{
			if (IsAnimationRunning())
				return;

			redoStack!.TryPop(out var redoItem);

			if (redoItem == null)
				return;

			if (redoItem.Action == ToolbarAction.Rotate)
				RotateView(redoItem.Rotation);
			else if (redoItem.Action == ToolbarAction.Flip)
				UndoRedoFlip(redoItem);
			else if (redoItem.Action == ToolbarAction.Shape || redoItem.Action == ToolbarAction.Text || redoItem.Action == ToolbarAction.CustomView)
				imageLayout.UndoRedoShape(redoItem, false);
			else if (redoItem.Action == ToolbarAction.Effect)
				imageLayout!.UndoRedoEffect(redoItem, false);
			else if (redoItem.Action == ToolbarAction.Crop)
				imageLayout!.UndoRedoCrop(redoItem, false);
			else if (redoItem.Action == ToolbarAction.Serialize)
				imageLayout!.UndoRedoSerialize(redoItem, false);

			((IToolbarActions)this).PushUndoStack(redoItem, true);
			EnableUndoRedo();
		}

		/// <summary>
		/// To enable or disable undo and redo buttons
		/// </summary>
		private void EnableUndoRedo()
		{
			// Reset stays enabled while either stack has items or the view is zoomed past 1.
			bool isRedoVisible = undoStack!.Count > 0;
			bool isForwardVisible = redoStack!.Count > 0;

			ToolbarHelper.GetToolbarLayout(imageEditorInfo.Toolbars, "Undo")?.
				EnableUndoRedo(isRedoVisible, "Undo");
			ToolbarHelper.GetToolbarLayout(imageEditorInfo.Toolbars, "Redo")?.
				EnableUndoRedo(isForwardVisible, "Redo");
			ToolbarHelper.GetToolbarLayout(imageEditorInfo.Toolbars, "Reset")?.
				EnableReset(isRedoVisible || isForwardVisible || scrollView!.ZoomFactor > 1);
		}

		/// <summary>
		/// Resets the image editor to its initial state if reset action is triggered.
		/// </summary>
		private void ResetView(bool discardChanges)
        {
            // Order: the crop overlay and pending action are dropped, the layout is reset, both
            // stacks are emptied, the buttons are refreshed, and then every toolbar resets its own
            // state.
            RemoveCropView();
            currentAction = null;
            imageLayout?.ResetView(discardChanges);
            undoStack!.Clear();
            redoStack!.Clear();
            EnableUndoRedo();

            foreach (var toolbar in imageEditorInfo.Toolbars)
            {
                var headerToolbarActions = toolbar.ToolbarView as IToolbarLayoutActions;
                if (headerToolbarActions != null)
                    headerToolbarActions.Reset();
            }
        }

		/// <summary>
		/// To Rotate the Image its actual.
		/// </summary>
		private void RotateView(double angle)
		{
			// The rotation uses this layout's own size. Measure and arrange then run at once so
			// children fit the rotated image before the flag is cleared.
			isAnimationRunning = true;
			imageLayout!.ClearSelection(false);
			imageLayout.RotateImage(angle, base.Width, base.Height);
			LayoutMeasure(base.Width, base.Height);
			LayoutArrangeChildren(new Rect(0, 0, base.Width, base.Height));
			isAnimationRunning = false;
		}

		/// <summary>
		/// To flip the Image its actual.
		/// </summary>
		private void FlipView(ImageFlipDirection direction)
		{
			isAnimationRunning = true;
			
                // The direction is encoded in the undo record: vertical sets RotationX 180,
                // horizontal sets RotationY 180. UndoRedoFlip reads RotationX back to choose the
                // axis.
                if (direction == ImageFlipDirection.Vertical)
                {
                    imageLayout!.FlipImage(ImageFlipDirection.Vertical);
                    ((IToolbarActions)this).PushUndoStack(new EditorAction { Action = ToolbarAction.Flip, RotationX = 180 });
                }
                else
                {
                    imageLayout!.FlipImage(ImageFlipDirection.Horizontal);
                    ((IToolbarActions)this).PushUndoStack(new EditorAction { Action = ToolbarAction.Flip, RotationY = 180 });
                }
            
			isAnimationRunning = false;
		}

		/// <summary>
		/// To flip the image via undo and redo.
		/// </summary>
		private void UndoRedoFlip(EditorAction action)
		{
			isAnimationRunning = true;
			if (action.RotationX != 0)
				imageLayout!.FlipImage(ImageFlipDirection.Vertical);
			else
				imageLayout!.FlipImage(ImageFlipDirection.Horizontal);

			isAnimationRunning = false;
		}

		/// <summary>
		/// To initialize scrollview.
		/// </summary>
		private void InitializeScrollView()
		{
			// Zoom can never go below 1. The maximum comes from the editor, and
			// SetMaximumZoomLevel can change it later.
			scrollView!.AllowZoom = imageEditorInfo.AllowZoom;
			scrollView!.MinZoomFactor = 1.0;
			scrollView!.MaxZoomFactor = imageEditorInfo.MaximumZoomLevel;
			scrollView!.Orientation = ScrollOrientation.Both;
			scrollView!.HorizontalOptions = LayoutOptions.Center;
			scrollView!.VerticalOptions = LayoutOptions.Center;
			scrollView!.HorizontalScrollBarVisibility = ScrollBarVisibility.Never;
			scrollView!.VerticalScrollBarVisibility = ScrollBarVisibility.Never;
			WireScrollViewEvents();
		}

		/// <summary>
		/// To initialize image layout.
		/// </summary>
		private void InitializeImageLayout()
		{
			// The 10-unit margin is subtracted from the available size in LayoutMeasure.
			imageLayout!.Margin = new Microsoft.Maui.Thickness(10);
			imageLayout!.HorizontalOptions = LayoutOptions.Center;
			imageLayout!.VerticalOptions = LayoutOptions.Center;
		}

		/// <summary>
		/// Pushes the selected annotation and its settings only to toolbars that contain a Text,
		/// Shape or Pen item. Passing nulls clears their selection display.
		/// </summary>
		private void UpdateSelectedAnnotation(IAnnotationView? annotationView, ImageEditorAnnotationSettings? settings)
		{
			foreach (var toolbar in imageEditorInfo.Toolbars)
			{
				if (toolbar.ToolbarView != null)
				{
					var headerToolbarActions = toolbar.ToolbarView as IToolbarLayoutActions;
					if (headerToolbarActions != null)
					{
						if (headerToolbarActions.ContainsToolbarItem("Text") ||
							headerToolbarActions.ContainsToolbarItem("Shape") ||
							headerToolbarActions.ContainsToolbarItem("Pen"))
							headerToolbarActions.UpdateSelectedAnnotation(annotationView, settings);
					}
				}
			}
		}
		#endregion
	}
}
