using System.ComponentModel;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;
using Microsoft.Maui.Storage;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Core.Internals;
using Syncfusion.Maui.Core.Localization;
using Syncfusion.Maui.Themes;
using static Microsoft.Maui.ApplicationModel.Permissions;

namespace Syncfusion.Maui.ImageEditor
{
	/// <summary>
	/// Represents the SfImageEditor control, which provides editing capabilities for images, including text, annotations, effects, rotation, flipping, and cropping.
	/// </summary>
	public sealed class SfImageEditor : SfView, IImageEditor, IKeyboardListener, IParentThemeElement
	{
		#region Fields

		private readonly SfImageEditorProxy proxy;
		private IToolbarActions? toolbarActions;
		private IHeaderToolbarActions? headerToolbarActions;


		private TooltipHelper? tooltipHelper;

		private Microsoft.Maui.Graphics.Size layoutSize;

		private bool isToolbarInitialized;
		private bool isToolbarInitializationQueued;
		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="SfImageEditor"/> class.
		/// </summary>
		public SfImageEditor()
		{
			// The proxy holds the editor only through a weak reference. Settings subscriptions
			// therefore do not keep the editor alive.
			proxy = new SfImageEditorProxy(this);
			LicenseHelper.ValidateLicense(this, false, null);
			ThemeElement.InitializeThemeResources(this, "SfImageEditorTheme");
			LocalizationResourceAccessor.InitializeDefaultResource("Syncfusion.Maui.ImageEditor.Resources.SfImageEditor", typeof(SfImageEditor));
			SetDynamicResources();
			// The background is taken from the theme resource set just above.
			BackgroundColor = ImageEditorBackground;
			// The toolbar settings are parented to the editor so that they take part in the
			// element tree of the editor.
			ToolbarSettings.Parent = this;
			MinimumHeightRequest = 100d;
			MinimumWidthRequest = 100d;
			this.AddKeyboardListener(this);
			// toolbarActions is always null at this point in the constructor, so the edit layout
			// is always created here.
			if (toolbarActions == null)
			{
				InitializeImageEditor();
			}

			IgnoreSafeArea = true;
		}

		#endregion

		#region Interface members

		/// <summary>
		/// A Background brush set by the user takes precedence; otherwise the BackgroundColor,
		/// which the theme resource sets, is used.
		/// </summary>
		Brush IImageEditor.EditorBackground
		{
			get
			{
				if (Background != Brush.Default)
				{
					return Background;
				}

				return BackgroundColor;
			}
		}

		bool IImageEditor.IsRTL => ImageHelper.GetEffectiveFlowDirection(this) == FlowDirection.RightToLeft;

		bool IImageEditor.EnableLiquidGlassEffect => EnableLiquidGlassEffect;

		bool IKeyboardListener.CanBecomeFirstResponder => true;

		/// <summary>
		/// The same arguments object is returned, so the caller can read any changes the handlers
		/// made to it.
		/// </summary>
		ImageSavingEventArgs IImageEditor.RaiseImageSaving(ImageSavingEventArgs args)
		{
			ImageSaving?.Invoke(this, args);
			return args;
		}

		void IImageEditor.RaiseImageSaved(ImageSavedEventArgs args)
		{
			// The save popup is shown on the UI thread, queued before subscribers are notified.
			Dispatcher.Dispatch(() => toolbarActions?.ShowSavePopup());
			ImageSaved?.Invoke(this, args);
		}

		CancelEventArgs IImageEditor.RaiseBeginReset(CancelEventArgs args)
		{
			BeginReset?.Invoke(this, args);
			return args;
		}

		CancelEventArgs IImageEditor.RaiseImageBrowse(CancelEventArgs args)
		{
			BrowseImage?.Invoke(this, args);
			return args;
		}

		/// <summary>
		/// With no subscriber the save picker is never cancelled. A handler cancels it by setting
		/// Cancel on the arguments.
		/// </summary>
		bool IImageEditor.RaiseSavePickerOpening()
		{
			if (SavePickerOpening != null)
			{
				var args = new CancelEventArgs();
				SavePickerOpening(this, args);
				return args.Cancel;
			}

			return false;
		}

		void IImageEditor.RaiseImageLoaded()
		{
			ImageLoaded?.Invoke(this, EventArgs.Empty);
		}

		void IImageEditor.RaiseAnnotationsDeserialized()
		{
			AnnotationsDeserialized?.Invoke(this, EventArgs.Empty);
		}

		AnnotationSelectedEventArgs IImageEditor.RaiseAnnotationSelectedEvent(AnnotationSelectedEventArgs args)
		{
			AnnotationSelected?.Invoke(this, args);
			return args;
		}

		AnnotationUnselectedEventArgs IImageEditor.RaiseAnnotationUnselectedEvent(AnnotationUnselectedEventArgs args)
		{
			AnnotationUnselected?.Invoke(this, args);
			return args;
		}

		/// <summary>
		/// The returned value tells the caller whether a handler cancelled the toolbar item action.
		/// </summary>
		bool IImageEditor.RaiseToolbarItemSelectedEvent(ToolbarItemSelectedEventArgs args)
		{
			ToolbarItemSelected?.Invoke(this, args);
			return args.Cancel;
		}

		void IImageEditor.ShowTooltip(string message, Rect pointerRect, TooltipPosition position)
		{
			if (tooltipHelper == null)
			{
				return;
			}

			tooltipHelper.Position = position;
			tooltipHelper.Text = message;
			if (FlowDirection == FlowDirection.RightToLeft)
			{
				// In right-to-left layouts the pointer rectangle is mirrored across the control
				// width before the tooltip is placed. For example, with a frame 400 wide and a
				// rect at X 50, width 40, the new X is 400 - (50 + 40) = 310.
				pointerRect.X = Frame.Width - (pointerRect.X + pointerRect.Width);
			}

			tooltipHelper.Show(Frame, pointerRect, true);
		}

		void IImageEditor.HideTooltip()
		{
			tooltipHelper?.Hide(true);
		}

		void IImageEditor.InvalidateMeasure()
		{
			this.InvalidateMeasure();
			toolbarActions?.InvalidateImageLayout();
		}

		void IImageEditor.UpdateImageSource(ImageSource source)
		{
			Source = source;
		}

		void IKeyboardListener.OnKeyDown(KeyEventArgs args)
		{
			// A key already handled by another listener is ignored.
			if (args.Handled)
			{
				return;
			}

			// Command shortcuts are handled as follows: Z undoes, Y redoes, O opens the picker and
			// S saves. Tab and Enter are still checked afterwards, even when a shortcut matched.
			if (args.IsCommandKeyPressed)
			{
				if (args.Key == KeyboardKey.Z)
				{
					Undo();
					args.Handled = true;
				}
				else if (args.Key == KeyboardKey.Y)
				{
					Redo();
					args.Handled = true;
				}
				else if (args.Key == KeyboardKey.O)
				{
					toolbarActions?.ShowImagePicker();
					args.Handled = true;
				}
				else if (args.Key == KeyboardKey.S)
				{
					Save();
					args.Handled = true;
				}
			}

			if (args.Key == KeyboardKey.Tab)
			{
				HandleTabAction(args);
				return;
			}

			if (args.Key == KeyboardKey.Enter)
			{
				// Enter is offered to each toolbar in list order, and the first one that handles
				// it consumes the key.
				foreach (var item in Toolbars)
				{
					if (item.ToolbarView is IToolbarLayoutActions layout && layout.HandleEnter())
					{
						args.Handled = true;
						return;
					}
				}
			}
		}

		void IKeyboardListener.OnKeyUp(KeyEventArgs args)
		{
		}

		void IImageEditor.SetKeyboardFocus(bool value)
		{
			foreach (var item in Toolbars)
			{
				if(item.ToolbarView is IToolbarLayoutActions action)
				{
					action.SetKeyboardFocus(value);
				}
			}
		}

		async Task<bool> IImageEditor.SetFocus()
		{
			// The short delay gives the view time to become focusable before Focus is requested.
			// The result reports whether focus was taken.
			await Task.Delay(100);
			return Focus();
		}

		void IImageEditor.UpdateZoomLevel(double zoomLevel)
		{
			// ZoomLevel is assigned only when the value changes, so a zoom that the editor reports
			// back does not fire the changed callback and zoom to the same level again.
			if (zoomLevel != ZoomLevel)
			{
				ZoomLevel = zoomLevel;
			}
		}

		ResourceDictionary IParentThemeElement.GetThemeDictionary()
		{
			return new SfImageEditorStyles();
		}

		void IThemeElement.OnControlThemeChanged(string oldTheme, string newTheme)
		{
		}

		void IThemeElement.OnCommonThemeChanged(string oldTheme, string newTheme)
		{
		}

		#endregion

		#region Override Methods

		#region Layout related Override Method
		/// <summary>
		/// Measures the content and returns the desired size of the SfImageEditor.
		/// </summary>
		/// <param name="widthConstraint">The width constraint.</param>
		/// <param name="heightConstraint">The height constraint.</param>
		/// <returns>The desired size of the SfImageEditor.</returns>
		protected override sealed Size MeasureContent(double widthConstraint, double heightConstraint)
		{
			// When a constraint is below the minimum request, the constraints are returned
			// unchanged and no child is measured; layoutSize keeps its previous value.
			if (widthConstraint < MinimumWidthRequest || heightConstraint < MinimumHeightRequest)
			{
				return new Size(widthConstraint, heightConstraint);
			}

			// Infinite constraints, such as inside a scroll view, fall back to the minimum request
			// of 100 on that axis, so the reported size is always finite.
			double width = double.IsFinite(widthConstraint) ? widthConstraint : this.MinimumWidthRequest;
			double height = double.IsFinite(heightConstraint) ? heightConstraint : this.MinimumHeightRequest;
			// layoutSize is cached here and read by ArrangeContent and SetClipBounds. Measure must
			// therefore run before arrange for those to see the current size.
			layoutSize = new Size(width, height);
			foreach (IView view in Children)
			{
				if (view is ImageEditLayout)
				{
					// Only the image layout is measured here. It receives the space left after the
					// toolbars, as computed by ToolbarHelper.GetImageSize.
					Size size = ToolbarHelper.GetImageSize(Toolbars, width, height, ShowToolbar).Size;
					view.Measure(size.Width, size.Height);
				}
			}
			return new Size(width, height);
		}

		/// <summary>
		/// Arranges the content and returns the actual size used by the SfImageEditor.
		/// </summary>
		/// <param name="bounds">The bounds to arrange the content within.</param>
		/// <returns>The actual size used by the SfImageEditor.</returns>
		protected override sealed Size ArrangeContent(Rect bounds)
		{
			if (!double.IsFinite(bounds.Width))
			{
				_ = this.MinimumWidthRequest;
			}
			else
			{
				_ = bounds.Width;
			}

			if (!double.IsFinite(bounds.Height))
			{
				_ = this.MinimumHeightRequest;
			}
			else
			{
				_ = bounds.Height;
			}

			double endWidth = 0;
			double topBackVal = 0;

			// Assigning top toolbar
			topBackVal = bounds.Top;
			// The image rectangle is recomputed from the cached measure size, not from the bounds,
			// so arrange and measure agree on the toolbar space.
			Rect imageRect = ToolbarHelper.GetImageSize(Toolbars, layoutSize.Width, layoutSize.Height, ShowToolbar);
			// Each toolbar is arranged relative to the one arranged before it, so the order of the
			// children decides where each toolbar lands. endWidth and topBackVal carry the running
			// offsets between calls.
			IToolbarLayoutActions? prevToolbar = null;
			foreach (IView child in Children)
			{
				if (child is ImageEditLayout)
				{
					child.Arrange(imageRect);
				}
				else if (child is IToolbarLayoutActions action)
				{
					ToolbarHelper.ArrangeToolbar(child, layoutSize.Width, layoutSize.Height, ref endWidth, ref topBackVal, imageRect, action, prevToolbar);
					prevToolbar = action;
				}
			}

			SetClipBounds(bounds);
			return bounds.Size;
		}



		#endregion

		/// <inheritdoc/>
		protected override sealed void OnHandlerChanged()
		{
			base.OnHandlerChanged();

			// A null handler means the platform view has been detached. The toolbars, the settings
			// subscriptions and the child views are released at that point.
			if (Handler == null)
			{
				Dispose();
			}
		}

		/// <summary>
		/// Override the drawTooltip method to draw the tooltip.
		/// </summary>
		/// <param name="canvas"><see cref="ICanvas"/> </param>
		/// <param name="dirtyRect"><see cref="RectF"/> </param>
		protected override sealed void OnDraw(ICanvas canvas, RectF dirtyRect)
		{
			tooltipHelper?.Draw(canvas);
		}

		#endregion

		#region Methods

		private void InitializeImageEditor()
		{
			// The effective flow direction is resolved once, before the layout is created.
			FlowDirection = ImageHelper.GetEffectiveFlowDirection(this);
			var layout = new ImageEditLayout(this);
			toolbarActions = layout;
			// The edit layout is added before any toolbar, so it is always the first child.
			Add(layout);
			if (ShowToolbar)
			{
				InitializeToolbar(layout);
			}
		}

		private void InitializeToolbars(IToolbarActions toolbarActions)
		{
			if (!ShowToolbar)
			{
				return;
			}

			// With auto generation off, the Header and Footer entries are removed from the
			// Toolbars list itself, not from a copy, so the removal outlasts this call.
			if (!AutoGenerateToolbarItems)
			{
				// Remove header and footer toolbar items if not auto generated
				Toolbars.RemoveAll(t => t.Name == "Header" || t.Name == "Footer");
			}
			else
			{
				ToolbarHelper.SetToolbarEnumItems(ToolbarSettings, Toolbars);
				ToolbarHelper.CreateColorPalettes(ToolbarSettings, Toolbars);
			}

			// Toolbars positioned at Start are added to the children first: the key sorts true
			// before false. Within each group the list order is kept, because OrderByDescending is
			// a stable sort.
			foreach (var toolbar in Toolbars.OrderByDescending(t => t.Position == ToolbarPosition.Start))
			{
				ToolbarLayout toolbarLayout;
				if (toolbar.ToolbarView == null)
				{
					toolbarLayout = new ToolbarLayout(this, toolbar);
					toolbar.ToolbarView = toolbarLayout;
				}
				else
				{
					toolbarLayout = (ToolbarLayout)toolbar.ToolbarView;
				}
				Add(toolbarLayout);
				// The first toolbar, in that order, that contains the save icon becomes the header
				// target. Later matches are ignored while one is already set.
				if (headerToolbarActions == null && ToolbarHelper.ContainsSaveIcon(toolbar))
				{
					headerToolbarActions = toolbarLayout;
				}
			}

			// Handlers are removed before they are added, so calling this again never leaves a
			// duplicate subscription on the settings or their text style.
			WireToolbarPropertyChange();

			// Dependent interfaces are set only after every toolbar view exists, so each layout
			// receives the final header reference rather than a null one.
			foreach (var toolbar in Toolbars)
			{
				if (toolbar.ToolbarView is IToolbarLayoutActions layout)
				{
					layout.SetDependentInterfaces(toolbarActions, headerToolbarActions);
				}
			}

			// The tooltip helper exists only when tooltips are enabled. ShowTooltip and OnDraw
			// both treat a null helper as nothing to do.
			if (ToolbarSettings.ShowTooltip)
			{
				InitializeTooltip();
			}

			isToolbarInitialized = true;
		}

		private void InitializeToolbar(IToolbarActions toolbarActions)
		{
			var actions = toolbarActions;

			// Initialization runs at most once per shown state: an already-built or already-queued
			// toolbar returns here. The flags are cleared only when the toolbar is hidden, so
			// toggling ShowToolbar off and on rebuilds it.
			if (isToolbarInitialized || isToolbarInitializationQueued || this.toolbarActions == null || !ShowToolbar)
			{
				return;
			}

			// Without a dispatcher the toolbars are built synchronously.
			if (Dispatcher == null)
			{
				InitializeToolbars(actions);
				return;
			}

			// The queued flag is set before dispatching so that a second call arriving before the
			// dispatched work runs does not queue a duplicate build.
			isToolbarInitializationQueued = true;
			Dispatcher.Dispatch(() =>
			{
				// The flag is cleared inside the dispatched callback, so it stays set until the
				// build actually starts.
				isToolbarInitializationQueued = false;
				InitializeToolbars(actions);
			});
		}

		private void ResetToolbarInitializationState()
		{
			isToolbarInitialized = false;
			isToolbarInitializationQueued = false;
		}

		private void WireToolbarPropertyChange()
		{
			ToolbarSettings.PropertyChanged -= proxy.OnToolbarSettingsPropertyChanged;
			ToolbarSettings.PropertyChanged += proxy.OnToolbarSettingsPropertyChanged;
			ToolbarSettings.TextStyle.PropertyChanged -= proxy.OnToolbarSettingsPropertyChanged;
			ToolbarSettings.TextStyle.PropertyChanged += proxy.OnToolbarSettingsPropertyChanged;
		}

		private void UnWireToolbarPropertyChange()
		{
			if (ToolbarSettings != null)
			{
				ToolbarSettings.PropertyChanged -= proxy.OnToolbarSettingsPropertyChanged;

				if (ToolbarSettings.TextStyle != null)
				{
					ToolbarSettings.TextStyle.PropertyChanged -= proxy.OnToolbarSettingsPropertyChanged;
				}
			}
		}

		private void SetClipBounds(Rect bounds)
		{
			// A zero or negative size skips clipping and leaves any earlier Clip in place.
			if (bounds.Width <= 0 || bounds.Height <= 0)
			{
				return;
			}

			// The clip uses the measured size but keeps the arrange origin.
			bounds.Width = layoutSize.Width;
			bounds.Height = layoutSize.Height;
			var geometry = new Microsoft.Maui.Controls.Shapes.RoundRectangleGeometry
			{
				Rect = bounds,
			};

			Clip = geometry;
		}

		private void InitializeTooltip()
		{
			tooltipHelper = new TooltipHelper(InvalidateDrawable);
			DrawingOrder = DrawingOrder.AboveContent;
			tooltipHelper.Background = TooltipBackground;
			tooltipHelper.TextColor = TooltipTextColor;
			tooltipHelper.FontSize = TooltipTextSize;
			tooltipHelper.Padding = new Thickness(8d);
		}

		private void HandleTabAction(KeyEventArgs args)
		{
			// Navigate the keyboard handling to chieldent items in shiftkey depending the shiftkey pressed state.
			bool rightKey = false;
			var toolbarItems = Toolbars;
			if (args.IsShiftKeyPressed)
			{
				// With Shift held, a reversed copy is used so that focus moves backwards. GetRange
				// copies the list, so the Toolbars order itself is left as it is.
				toolbarItems = Toolbars.GetRange(0, Toolbars.Count);
				toolbarItems.Reverse();
			}

			rightKey = SetKeyboardSelectedItem(toolbarItems, args.IsShiftKeyPressed);

			if (rightKey)
			{
				// This flag determines whether a keyboard selected item iterates to the next item or not. 
				args.Handled = true;				
			}
			else
			{
				// When no layout took the selection, every layout's focus is reset and the key is
				// dispatched again from the start.
				foreach (var item in toolbarItems)
				{
					if (item.ToolbarView is IToolbarLayoutActions layout)
					{
						layout.ResetFocus();
					}
				}

				// The selection is then tried once more from the start.
				if (SetKeyboardSelectedItem(toolbarItems, args.IsShiftKeyPressed))
				{
					args.Handled = true;
				}
			}
		}

		private static bool SetKeyboardSelectedItem(List<ImageEditorToolbar> toolbarItems, bool isShiftKeyPressed)
		{
			bool rightKey = false;
			foreach (var item in toolbarItems)
			{
				if (item.ToolbarView is IToolbarLayoutActions layout)
				{
					// The first layout that accepts keyboard selection stops the search. Every
					// later layout then loses focus, so at most one toolbar holds keyboard focus.
					if (!rightKey)
					{
						rightKey =  layout.SetKeyboardSelectedItem(isShiftKeyPressed);
					}
					else
					{
						layout.SetKeyboardFocus(false);
					}
				}
			}

			return rightKey;
		}

		private void Dispose()
		{
			if (Toolbars != null)
			{
				Toolbars.Clear();
			}

			if (ToolbarSettings != null)
			{
				UnWireToolbarPropertyChange();
			}

			if (Children != null)
			{
				// Toolbar layouts are disposed before the children are cleared, because after
				// Clear they can no longer be reached through Children.
				foreach (IView childView in Children)
				{
					if (childView is ToolbarLayout toolbarLayout)
					{
						toolbarLayout.Dispose();
					}
				}

				Children.Clear();
			}
		}

		private void UpdateToolbarSettingsChange(string? propertyName = null)
		{
			foreach (ImageEditorToolbar item in Toolbars)
			{
				if(item.ToolbarView is IToolbarLayoutActions layout)
				{
					layout.UpdateToolbarSettingsChange(propertyName);
				}
			}
		}

		#endregion

		#region Public API

		#region Events

		/// <summary>
		/// Raises when the image is saved.
		/// </summary>
		public event EventHandler<ImageSavingEventArgs>? ImageSaving;

		/// <summary>
		/// Raises once the image is saved.
		/// </summary>
		public event EventHandler<ImageSavedEventArgs>? ImageSaved;

		/// <summary>
		/// Raises when the Reset is started.
		/// </summary>
		public event EventHandler<CancelEventArgs>? BeginReset;

		/// <summary>
		/// Raises when the image loaded in image editor.
		/// </summary>
		public event EventHandler<EventArgs>? ImageLoaded;

		/// <summary>
		/// Raises when the annotation is added or selected
		/// </summary>
		public event EventHandler<AnnotationSelectedEventArgs>? AnnotationSelected;

		/// <summary>
		/// Raises when annotations are deserialized.
		/// </summary>
		public event EventHandler<EventArgs>? AnnotationsDeserialized;

		/// <summary>
		/// Raises when the annotation is unselected.
		/// </summary>
		public event EventHandler<AnnotationUnselectedEventArgs>? AnnotationUnselected;

		/// <summary>
		/// Raises when the Image browse button is clicked.
		/// </summary>
		public event EventHandler<CancelEventArgs>? BrowseImage;

		/// <summary>
		/// Raises when the toolbar items are clicked.
		/// </summary>
		public event EventHandler<ToolbarItemSelectedEventArgs>? ToolbarItemSelected;

		/// <summary>
		/// Raises when the save picker is opening.
		/// </summary>
		public event EventHandler<CancelEventArgs>? SavePickerOpening;
		#endregion

		#region Bindable properties
		/// <summary>
		/// Gets or sets the image source.
		/// </summary>
		public ImageSource Source
		{
			get { return (ImageSource)GetValue(SourceProperty); }
			set { SetValue(SourceProperty, value); }
		}

		/// <summary>
		/// Gets or sets the value indicating that zooming of image is enabled or not.
		/// </summary>       
		public bool AllowZoom
		{
			get { return (bool)GetValue(AllowZoomProperty); }
			set { SetValue(AllowZoomProperty, value); }
		}

		/// <summary>
		/// Gets or sets the maximum zoom level.
		/// </summary>
		public double MaximumZoomLevel
		{
			get { return (double)GetValue(MaximumZoomLevelProperty); }
			set { SetValue(MaximumZoomLevelProperty, value); }
		}

		/// <summary>
		/// Gets or sets the zoom level.
		/// </summary>
		public double ZoomLevel
		{
			get { return (double)GetValue(ZoomLevelProperty); }
			set { SetValue(ZoomLevelProperty, value); }
		}

		/// <summary>
		/// Gets or sets the value indicating that toolbar is visible or not.
		/// </summary>       
		public bool ShowToolbar
		{
			get { return (bool)GetValue(ShowToolbarProperty); }
			set { SetValue(ShowToolbarProperty, value); }
		}

		/// <summary>
		/// Gets or sets the value that determines the stroke used to highlight the selected annotation when it has no stroke applied.
		/// </summary>
		public Brush SelectionStroke
		{
			get { return (Brush)GetValue(SelectionStrokeProperty); }
			set { SetValue(SelectionStrokeProperty, value); }
		}

		/// <summary>
		/// Gets the size of the image is rendered in the image editor.
		/// </summary> 
		public Size ImageRenderedSize
		{
			get
			{
				// Before the edit layout exists, an empty size is returned.
				if (this.toolbarActions != null)
				{
					return this.toolbarActions.GetImageRenderedSize();
				}

				return new Size();
			}
		}

		/// <summary>
		/// Gets the size of the loaded image.
		/// </summary>            
		public Size OriginalImageSize
		{
			get
			{
				if (this.toolbarActions != null)
				{
					return this.toolbarActions.GetOriginalImageSize();
				}

				return new Size();
			}
		}

		/// <summary>
		/// Gets a value indicating whether the image is edited or not.
		/// </summary>
		public bool IsImageEdited
		{
			// The image counts as edited when the undo stack reports pending actions. It is always
			// false before the edit layout exists.
			get { return this.toolbarActions != null ? this.toolbarActions.GetUndoStackStatus() : false; }
		}

		/// <summary>
		/// Gets a value indicating whether drawn annotations have unsaved changes in the Draw tool.
		/// </summary>
		public bool HasUnsavedDrawnAnnotations => toolbarActions != null ? toolbarActions.HasUnsavedDrawnAnnotations : false;

		/// <summary>
		/// Gets a value indicating whether the Edit tool has unsaved changes.
		/// </summary>
		public bool HasUnsavedEdits => toolbarActions != null ? toolbarActions.HasUnsavedEdits : false;

		/// <summary>
		/// Gets or sets the toolbars of the image editor.
		/// </summary>
		public List<ImageEditorToolbar> Toolbars
		{
			get => (List<ImageEditorToolbar>)GetValue(ToolbarsProperty);
			set => SetValue(ToolbarsProperty, value);
		}

		/// <summary>
		/// Gets or sets the toolbar settings.
		/// </summary>
		public ImageEditorToolbarSettings ToolbarSettings
		{
			get => (ImageEditorToolbarSettings)GetValue(ToolbarSettingsProperty);
			set => SetValue(ToolbarSettingsProperty, value);
		}

		/// <summary>
		/// Gets or sets the value indicating that toolbar items are auto generated or not.
		/// </summary>
		public bool AutoGenerateToolbarItems
		{
			get => (bool)GetValue(AutoGenerateToolbarItemsProperty);
			set => SetValue(AutoGenerateToolbarItemsProperty, value);
		}

		/// <summary>
		/// Gets or sets the value indicating whether the Liquid Glass effect is enabled for the image editor.
		/// </summary>
		public bool EnableLiquidGlassEffect
		{
			get => (bool)GetValue(EnableLiquidGlassEffectProperty);
			set => SetValue(EnableLiquidGlassEffectProperty, value);
		}

		internal Color ImageEditorBackground => (Color)GetValue(ImageEditorBackgroundProperty);
		internal Color TooltipBackground => (Color)GetValue(TooltipBackgroundProperty);
		internal Color TooltipTextColor => (Color)GetValue(TooltipTextColorProperty);
		internal double TooltipTextSize => (double)GetValue(TooltipTextSizeProperty);

		/// <summary>
		/// Identifies the Source bindable property.
		/// </summary>
		public static readonly BindableProperty SourceProperty =
			BindableProperty.Create(nameof(Source), typeof(ImageSource), typeof(SfImageEditor), defaultValueCreator: null, propertyChanged: OnSourceChanged, defaultBindingMode: BindingMode.OneWay);

		/// <summary>
		/// Identifies the AllowZoom bindable property.
		/// </summary>
		public static readonly BindableProperty AllowZoomProperty =
		BindableProperty.Create(nameof(AllowZoom), typeof(bool), typeof(SfImageEditor), defaultValue: true, propertyChanged: OnAllowZoomPropertyChanged, defaultBindingMode: BindingMode.OneWay);

		/// <summary>
		/// Identifies the MaximumZoomLevel bindable property.
		/// </summary>
		public static readonly BindableProperty MaximumZoomLevelProperty =
	BindableProperty.Create(nameof(MaximumZoomLevel), typeof(double), typeof(SfImageEditor), defaultValue: 4.0, propertyChanged: OnMaximumZoomLevelPropertyChanged, defaultBindingMode: BindingMode.OneWay);

		/// <summary>
		/// Identifies the ZoomLevel bindable property.
		/// </summary>
		public static readonly BindableProperty ZoomLevelProperty =
	BindableProperty.Create(nameof(ZoomLevel), typeof(double), typeof(SfImageEditor), defaultValue: 1.0, propertyChanged: OnZoomLevelPropertyChanged, defaultBindingMode: BindingMode.OneWay);

		/// <summary>
		/// Identifies the ShowToolbar bindable property.
		/// </summary>
		public static readonly BindableProperty ShowToolbarProperty =
	BindableProperty.Create(nameof(ShowToolbar), typeof(bool), typeof(SfImageEditor), defaultValue: true, propertyChanged: OnShowToolbarPropertyChanged, defaultBindingMode: BindingMode.OneWay);

		/// <summary>
		/// Identifies the SelectionStroke bindable property.
		/// </summary>
		public static readonly BindableProperty SelectionStrokeProperty =
	BindableProperty.Create(nameof(SelectionStroke), typeof(Brush), typeof(SfImageEditor), Brush.White, defaultBindingMode: BindingMode.OneWay);

		/// <summary>
		/// Identifies the Toolbars bindable property.
		/// </summary>
		public static readonly BindableProperty ToolbarsProperty =
			BindableProperty.Create(nameof(Toolbars), typeof(List<ImageEditorToolbar>), typeof(SfImageEditor), defaultBindingMode: BindingMode.OneWay, defaultValueCreator: bindable => { return ToolbarHelper.InitializeToolbarItems(); });

		/// <summary>
		/// Identifies the ToolbarSettings bindable property.
		/// </summary>
		public static readonly BindableProperty ToolbarSettingsProperty =
			BindableProperty.Create(nameof(ToolbarSettings), typeof(ImageEditorToolbarSettings), typeof(SfImageEditor), defaultBindingMode: BindingMode.OneWay, defaultValueCreator: bindable => { return new ImageEditorToolbarSettings(); }, propertyChanged: OnToolbarSettingsPropertyChanged);

		/// <summary>
		/// Identifies the AutoGenerateToolbarItems bindable property.
		/// </summary>
		public static readonly BindableProperty AutoGenerateToolbarItemsProperty =
			BindableProperty.Create(nameof(AutoGenerateToolbarItems), typeof(bool), typeof(SfImageEditor), defaultBindingMode: BindingMode.OneWay, defaultValueCreator: bindable => { return true; });

		/// <summary>
		/// Identifies the EnableLiquidGlassEffect bindable property.
		/// </summary>
		public static readonly BindableProperty EnableLiquidGlassEffectProperty =
			BindableProperty.Create(nameof(EnableLiquidGlassEffect), typeof(bool), typeof(SfImageEditor), defaultBindingMode: BindingMode.OneWay, propertyChanged: OnEnableLiquidGlassEffectChanged, defaultValueCreator: bindable => { return false; });

		internal static readonly BindableProperty ImageEditorBackgroundProperty =
			BindableProperty.Create(nameof(ImageEditorBackground), typeof(Color), typeof(SfImageEditor), defaultValueCreator: bindable => { return Color.FromArgb("#E7E0EC"); }, defaultBindingMode: BindingMode.OneWay, propertyChanged: OnImageEditorBackgroundChanged);

		internal static readonly BindableProperty TooltipBackgroundProperty =
			BindableProperty.Create(nameof(TooltipBackground), typeof(Color), typeof(SfImageEditor), defaultValueCreator: bindable => { return Colors.Black; }, defaultBindingMode: BindingMode.OneWay, propertyChanged: OnTooltipPropertyChanged);

		internal static readonly BindableProperty TooltipTextColorProperty =
			BindableProperty.Create(nameof(TooltipTextColor), typeof(Color), typeof(SfImageEditor), defaultValueCreator: bindable => { return Colors.White; }, defaultBindingMode: BindingMode.OneWay, propertyChanged: OnTooltipPropertyChanged);

		internal static readonly BindableProperty TooltipTextSizeProperty =
			BindableProperty.Create(nameof(TooltipTextSize), typeof(double), typeof(SfImageEditor), defaultValueCreator: bindable => { return 12d; }, defaultBindingMode: BindingMode.OneWay, propertyChanged: OnTooltipPropertyChanged);
		#endregion

		#region Methods
		/// <summary>
		/// Saves the image in specific file format in specific path.
		/// </summary>
		public async void Save(ImageFileType? fileType = null, string? filePath = null, string? fileName = null, Size? imageSize = null)
		{
			if (toolbarActions == null)
				return;

			// Saving goes ahead only after storage write permission is granted; otherwise it
			// silently does nothing. The method is async void, so callers cannot await it or
			// observe its exceptions.
			if (await Permissions.RequestAsync<Permissions.StorageWrite>() == PermissionStatus.Granted)
			{
				await toolbarActions.Save(fileType, filePath, fileName, imageSize);
			}
		}

		/// <summary>
		/// Perform flip to image based on the direction specified.
		/// </summary>
		/// <param name="flipDirection">Image flip direction.</param>
		public void Flip(ImageFlipDirection flipDirection)
		{
			toolbarActions?.FlipImage(flipDirection);
		}

		/// <summary>
		/// Rotates the image by 90 degree clockwise direction.
		/// </summary>
		public void Rotate()
		{
			toolbarActions?.RotateImage();
		}

		/// <summary>
		/// Resets the image to its original.
		/// </summary>
		public void Reset()
		{
			toolbarActions?.Reset(false);
		}

		/// <summary>
		/// Undoes the last image action.
		/// </summary>
		public void Undo()
		{
			toolbarActions?.Undo();
		}

		/// <summary>
		/// Restore the undid the last action.
		/// </summary>
		public void Redo()
		{
			toolbarActions?.Redo();
		}

		/// <summary>
		/// Adds the any shapes upon image based on type.
		/// </summary>
		/// <param name="shapeType">Annotation shape type.</param>
		/// <param name="shapeSettings">Defines the image editor shape settings.</param>
		public void AddShape(AnnotationShape shapeType, ImageEditorShapeSettings? shapeSettings = null)
		{
			this.toolbarActions?.AddShape(shapeType, shapeSettings);
		}

		/// <summary>
		/// Adds the custom annotation views.
		/// </summary>
		/// <param name="view">Annotation view to be added.</param>
		/// <param name="annotationSettings">Defines the image editor annotation settings.</param>
		public void AddCustomAnnotationView(View view, ImageEditorAnnotationSettings? annotationSettings = null)
		{
			this.toolbarActions?.AddCustomView(view, annotationSettings);
		}

		/// <summary>
		/// Clears the all the annotation views that are added on image.
		/// </summary>
		public void ClearAnnotations()
		{
			this.toolbarActions?.ClearAnnotations();
		}

		/// <summary>
		/// Deletes the selected annotation view.
		/// </summary>
		public void DeleteAnnotation()
		{
			this.toolbarActions?.DeleteAnnotaion();
		}

		/// <summary>
		/// Initiates the crop on image with specific crop ratio.
		/// </summary>
		/// <param name="cropType">Crop type ratio.</param>
		public void Crop(ImageCropType cropType = ImageCropType.Free)
		{
			// After starting a crop, the header shows its tick view so that the crop can be
			// confirmed.
			this.toolbarActions?.Crop(cropType, null, null, false);
			this.headerToolbarActions?.ShowTickView(true);
		}

		/// <summary>
		/// Initiate the crop on image with custom ratio.
		/// </summary>
		/// <param name="xRatio">Crop ratio with respect to x.</param>
		/// <param name="yRatio">Crop ratio with respect to y.</param>
		public void Crop(double xRatio, double yRatio)
		{
			this.toolbarActions?.Crop(null, null, new Point(xRatio, yRatio), false);
			this.headerToolbarActions?.ShowTickView(true);
		}

		/// <summary>
		/// Crops the image according to given rect or ellipse bounds.
		/// </summary>
		/// <param name="cropBounds">Sets the crop bound for image.</param>
		/// <param name="isEllipse">Determines the bound shape is ellipse or not.</param>
		public void Crop(Rect cropBounds, bool isEllipse = false)
		{
			this.toolbarActions?.Crop(null, cropBounds, null, isEllipse);
			this.headerToolbarActions?.ShowTickView(true);
		}

		/// <summary>
		/// Saves the current edits on image editor and returns the original image.
		/// </summary>
		public void SaveEdits()
		{
			this.toolbarActions?.SaveEdit();
		}

		/// <summary>
		/// Cancels the current edits on image editor and returns the original image.
		/// </summary>
		public void CancelEdits()
		{
			this.toolbarActions?.CancelEdit();
		}

		/// <summary>
		/// Applies the effects to the image based on the specified image effect and optional effect value.
		/// </summary>
		public void ImageEffect(ImageEffect imageEffect, double? effectValue = null)
		{
			// Applying an effect also shows the header tick view so that the effect can be
			// confirmed.
			this.toolbarActions?.ApplyEffect(imageEffect, effectValue);
			this.headerToolbarActions?.ShowTickView(true);
		}

		/// <summary>
		/// Adds the any text upon image with text settings.
		/// </summary>
		/// <param name="text">Text to be added.</param>
		/// <param name="textSettings">Defines the image editor text settings.</param>
		public void AddText(string text = "", ImageEditorTextSettings? textSettings = null)
		{
			this.toolbarActions?.AddText(text, textSettings);
		}

		/// <summary>
		/// Used to get image edited stream.
		/// </summary>
		/// <returns>A task with image stream.</returns>
		public async Task<Stream> GetImageStream()
		{
			if(toolbarActions == null)
			{  
				// Before the edit layout exists, an empty stream is returned instead of null.
				return Stream.Null;
			}

			return await toolbarActions.GetImageStream();
		}

		/// <summary>
		/// Used to set visibility of toolbar item by name.
		/// </summary>
		/// <param name="name">Toolbar item name to be shown or hide.</param>
		/// <param name="isVisible">Toolbar item visibility.</param>
		public void SetToolbarItemVisibility(string name, bool isVisible = true)
		{
			// An empty name or a missing list of toolbars is ignored. Only toolbars that have
			// items are searched.
			if (string.IsNullOrEmpty(name) || Toolbars == null)
			{
				return;
			}

			foreach (var toolbar in Toolbars)
			{
				if (toolbar.ToolbarItems != null)
				{
					ToolbarHelper.SetToolbarItemVisibility(name, isVisible, toolbar);
				}
			}
		}

		/// <summary>
		/// Moves the selected annotation to the front of the z-order.
		/// </summary>
		public void BringToFront()
		{
			// The first argument selects front or back. The second selects a single step, as for
			// BringForward, or all the way, as for BringToFront.
			this.toolbarActions?.UpdateZIndex(true, false);
		}

		/// <summary>
		/// Moves the selected annotation to the back of the z-order.
		/// </summary>
		public void SendToBack()
		{
			this.toolbarActions?.UpdateZIndex(false, false);
		}

		/// <summary>
		/// Moves the selected annotation forward in depth order.
		/// </summary>
		public void BringForward()
		{
			this.toolbarActions?.UpdateZIndex(true, true);
		}

		/// <summary>
		/// Moves the selected annotation backward in depth order.
		/// </summary>
		public void SendBackward()
		{
			this.toolbarActions?.UpdateZIndex(false, true);
		}

		/// <summary>
		/// Serializes the annotations now present in image editor.
		/// </summary>
		/// <param name="stream">Annotations data serialized using this stream.</param>
		public void Serialize(Stream stream)
		{
			this.toolbarActions?.Serialize(stream);
		}

		/// <summary>
		/// Deserializes the stored annotation data and sets it to image editor.
		/// </summary>
		/// <param name="stream"> Annotations are set to image editor from the stored data.</param>
		public void Deserialize(Stream stream)
		{
			this.toolbarActions?.Deserialize(stream);
		}

		/// <summary>
		/// Selects the annotation which is it based on annotation id or last annotation.
		/// </summary>
		public void SelectAnnotation(object? annotationId = null)
		{ 
			this.toolbarActions?.SelectAnnotation(annotationId);
		}

		/// <summary>
		/// Called when the binding context is changed.
		/// </summary>
		protected sealed override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();

			if (ToolbarSettings != null)
			{
				// The binding context is passed to the settings and to each toolbar, because they
				// are not visual children of the editor and would not inherit it otherwise.
				ToolbarSettings.BindingContext = BindingContext;
			}

			if (Toolbars != null && Toolbars.Count > 0)
			{
				foreach (var toolbar in Toolbars)
				{
					toolbar.BindingContext = BindingContext;
				}
			}
		}
		#endregion

		#region Property changed callbacks
		private static void OnSourceChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var imageEditor = bindable as SfImageEditor;
			if (imageEditor != null && imageEditor.toolbarActions != null)
			{
				// A new source resets the edit state. Before the edit layout exists, the source is
				// only stored.
				imageEditor.toolbarActions?.Reset(true);
			}

		}

		private static void OnZoomLevelPropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var imageEditor = bindable as SfImageEditor;
			// A zoom level change is ignored while zooming is disabled or before the edit layout
			// exists; the stored value still changes.
			if (imageEditor == null || imageEditor.toolbarActions == null || !imageEditor.AllowZoom)
			{
				return;
			}

			double newValueData = (double)newValue;
			imageEditor.toolbarActions.ZoomTo(newValueData);
		}

		private static void OnAllowZoomPropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var imageEditor = bindable as SfImageEditor;
			if (imageEditor == null || imageEditor.toolbarActions == null)
			{
				return;
			}

			imageEditor.toolbarActions.EnableOrDisableZoom((bool)newValue);
		}

		private static void OnMaximumZoomLevelPropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var imageEditor = bindable as SfImageEditor;
			if (imageEditor == null || imageEditor.toolbarActions == null)
			{
				return;
			}

			imageEditor.toolbarActions.SetMaximumZoomLevel((double)newValue);
		}

		private static void OnShowToolbarPropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var imageEditor = bindable as SfImageEditor;
			if (imageEditor == null || imageEditor.toolbarActions == null)
			{
				return;
			}

			// Hiding the toolbar removes the toolbar layouts from the children without disposing
			// them. Each toolbar keeps its ToolbarView, so showing the toolbar again re-adds the
			// same layouts.
			if (!(bool)newValue)
			{
				var toolbrLayouts = imageEditor.Children.OfType<ToolbarLayout>().ToList();

				if (toolbrLayouts != null)
				{
					foreach (var layout in toolbrLayouts)
					{
						imageEditor.Children.Remove(layout);
					}
				}

				if (imageEditor.tooltipHelper != null)
				{
					// Dropping the helper stops tooltips from showing until the toolbar is built
					// again with tooltips enabled.
					imageEditor.tooltipHelper = null;
				}

				// The initialization flags are cleared so that a later true value can rebuild the
				// toolbar.
				imageEditor.ResetToolbarInitializationState();
				return;
			}

			imageEditor.InitializeToolbar(imageEditor.toolbarActions);
		}

		private static void OnImageEditorBackgroundChanged(BindableObject bindable, object oldValue, object newValue)
		{
			SfImageEditor? imageEditor = bindable as SfImageEditor;
			if (imageEditor != null)
			{
				imageEditor.BackgroundColor = imageEditor.ImageEditorBackground;
			}
		}

		private static void OnTooltipPropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			SfImageEditor? imageEditor = bindable as SfImageEditor;
			if (imageEditor != null)
			{
				// Any change to a tooltip resource creates a new helper, so the new colour or size
				// takes effect.
				imageEditor.InitializeTooltip();
			}
		}

		private static void OnEnableLiquidGlassEffectChanged(BindableObject bindable, object oldValue, object newValue)
		{
			SfImageEditor? imageEditor = bindable as SfImageEditor;
			if (imageEditor != null)
			{
				imageEditor.IsLiquidGlassEffectEnabled = (bool)newValue;
			}
		}

		private static void OnToolbarSettingsPropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			SfImageEditor? imageEditor = bindable as SfImageEditor;

			if (imageEditor == null || imageEditor.toolbarActions == null)
			{
				return;
			}

			// The previous settings are detached, and their handlers removed, before the new
			// settings are attached.
			if (oldValue is ImageEditorToolbarSettings oldSettings)
			{
				oldSettings.PropertyChanged -= imageEditor.proxy.OnToolbarSettingsPropertyChanged;
				oldSettings.TextStyle.PropertyChanged -= imageEditor.proxy.OnToolbarSettingsPropertyChanged;
				oldSettings.Parent = null;
			}

			if (newValue is ImageEditorToolbarSettings newSettings)
			{
				newSettings.Parent = imageEditor;
				newSettings.PropertyChanged += imageEditor.proxy.OnToolbarSettingsPropertyChanged;
				newSettings.TextStyle.PropertyChanged += imageEditor.proxy.OnToolbarSettingsPropertyChanged;
				// The new settings inherit the editor's binding context, so their bindings resolve
				// against the same source.
				BindableObject.SetInheritedBindingContext(newSettings, imageEditor.BindingContext);
				// The existing toolbars are refreshed from the new settings, with no property name
				// given.
				imageEditor.UpdateToolbarSettingsChange();
				imageEditor.WireToolbarPropertyChange();
			}
		}
		#endregion

		#region Default Styles

		private void SetDynamicResources()
		{
			// These dynamic resources let theme dictionaries restyle the tooltip and the
			// background at run time.
			this.SetDynamicResource(TooltipBackgroundProperty, nameof(ImageEditorResources.SfImageEditorTooltipBackground));
			this.SetDynamicResource(TooltipTextColorProperty, nameof(ImageEditorResources.SfImageEditorTooltipTextColor));
			this.SetDynamicResource(TooltipTextSizeProperty, nameof(ImageEditorResources.SfImageEditorNormalToolbarTextFontSize));
			this.SetDynamicResource(ImageEditorBackgroundProperty, nameof(ImageEditorResources.SfImageEditorNormalBackground));
		}

		#endregion

		#endregion

		#region Proxy

		/// <summary>
		/// Forwards toolbar settings changes to the image editor through a weak reference.
		/// </summary>
		private sealed class SfImageEditorProxy
		{
			private readonly WeakReference<SfImageEditor> imageEditorView;

			internal SfImageEditorProxy(SfImageEditor imageEditor)
			{
				imageEditorView = new WeakReference<SfImageEditor>(imageEditor);
			}

			internal void OnToolbarSettingsPropertyChanged(object? sender, PropertyChangedEventArgs e)
			{
				// After the editor has been collected, the target lookup fails and the change is
				// dropped. A change with an empty property name is ignored.
				if (imageEditorView.TryGetTarget(out var imageEditor) && imageEditor != null && !string.IsNullOrEmpty(e.PropertyName))
				{
					imageEditor.UpdateToolbarSettingsChange(e.PropertyName);
				}
			}
		}

		#endregion
	}
}
