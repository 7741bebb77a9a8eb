/*
 * Holds asynchronous helpers for the PDF viewer control that build the desktop toolbar layout,
 * route a document source to synchronous or asynchronous loading, turn a captured stamp view into
 * a custom stamp, open and close the comments panel, show a timed toast, and dismiss dialogs when
 * the overlay is tapped. They share layout state: ScrollViewGridDesktop holds the scroll view, the
 * comments panel and the dialogs, and the toast is added to Children on first use. Most methods
 * are async void, so callers cannot await them, and code after the first await runs on a later
 * continuation.
 */
using Microsoft.Maui.Controls.Shapes;
using Syncfusion.Maui.Buttons;
using Syncfusion.Maui.ListView;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Core.Carousel;
using Syncfusion.Maui.Core.Internals;
using Syncfusion.Maui.GridCommon;
using Syncfusion.Maui.Primitives;
using Syncfusion.Maui.SignaturePad;
using Syncfusion.Maui.Sliders;
using Syncfusion.Maui.Toolbar;
using Syncfusion.Maui.Core.SubViews;
using Syncfusion.Maui.TabView;
using Syncfusion.Compression;
using Syncfusion.Pdf;
using Syncfusion.Pdf.Parsing;
using Syncfusion.Pdf.Redaction;
using Syncfusion.Maui.PdfToImageConverter;
using Syncfusion.Maui.Themes;
using Syncfusion.Pdf.Graphics;
using Syncfusion.Pdf.Interactive;
using PdfStandardFont = Syncfusion.Pdf.Graphics.PdfStandardFont;
using PdfFontStyle = Syncfusion.Pdf.Graphics.PdfFontStyle;
using PdfTextAlignment = Syncfusion.Pdf.Graphics.PdfTextAlignment;

namespace Syncfusion.Maui.PdfViewer
{
	/// <summary>
	///CalvaRo is a specialized control aims to help PDF documents viewer and interacting with it in .NET MAUI application.
	/// </summary>
	public sealed partial class CalvaRo : SfView, ITouchListener, IThemeElement
	{
		/// <summary>
		/// This method initializes the .net maui toolbar view for desktop.
		/// </summary>
		async void InitializeTopToolbarViewDesktop()
		{
			// The primary toolbar grid goes into row 0 of ToolbarGridView and the scroll container
			// into row 2.
			PrimaryToolbarGridViewDesktop = new Grid();
			InitializeTooltip();
			this.TopToolbarDesktop = new PrimaryToolbarViewDesktop(this);
			
			if (EnableLiquidGlassEffect)
			{
				TopToolbarDesktop.SetLiquidGlassEffect(EnableLiquidGlassEffect);
			}
			
			this.Toolbars?.Add(TopToolbarDesktop);
			Grid.SetRow(PrimaryToolbarGridViewDesktop, 0);
			TopToolbarDesktop.IsAddedInView = true;

			// A one-unit line at the bottom of the toolbar cell; ZIndex 1 draws it above the
			// toolbar content sharing that cell.
			var borderLineView = new BoxView
			{
				HeightRequest = 1,
				BackgroundColor = this.ToolbarBorderColor,
				VerticalOptions = LayoutOptions.End,
				ZIndex = 1
			};

			// When ToolbarGridView is null, neither grid is attached and nothing is added to
			// Children.
			ToolbarGridView?.Children.Add(PrimaryToolbarGridViewDesktop);

			ScrollViewGridDesktop = new ScrollableViewContainer();
			Grid.SetRow(ScrollViewGridDesktop, 2);

			if (ScrollView != null)
			{
				ScrollViewGridDesktop.Children.Add(ScrollView);
			}

			ToolbarGridView?.Children.Add(ScrollViewGridDesktop);
			if (ToolbarGridView != null)
			{
				Children.Add(ToolbarGridView);
			}

			// Awaiting here returns control to the caller, so the toolbar content and border line
			// are added on a later continuation, after the grids are already in the tree.
			await Task.Delay(10);

			PrimaryToolbarGridViewDesktop.Children.Add(TopToolbarDesktop.ScrollableToolbar);
			PrimaryToolbarGridViewDesktop.Children.Add(borderLineView);
		}

		/// <summary>
		/// Loads the document from the given source.
		/// </summary>
		/// <param name="documentSource">The document source, a stream or a byte array.</param>
		/// <param name="password">The password of the document.</param>
		/// <param name="flattenOptions">The flatten options of the document.</param>
		async void LoadDocumentSource(object? documentSource, string? password, FlattenOptions? flattenOptions)
		{
			// A null source unloads the current document instead of loading.
			if (documentSource == null)
			{
				Unload();
			}
			else if (m_isAsynchronousLoadRequest.HasValue && !m_isAsynchronousLoadRequest.Value)
			{
				// Reached only when m_isAsynchronousLoadRequest is set and false; an unset flag
				// falls through to the asynchronous branch.
				if (documentSource is Stream stream)
				{
					LoadDocument(stream, password, flattenOptions);
				}
				else if (documentSource is byte[] bytes)
				{
					LoadDocument(bytes, password, flattenOptions);
				}
			}
			else
			{
				// A source that is neither a Stream nor a byte array loads nothing on either
				// branch.
				if (documentSource is Stream stream)
				{
					await LoadDocumentAsync(stream, password, flattenOptions, null);
				}
				else if (documentSource is byte[] bytes)
				{
					await LoadDocumentAsync(bytes, password, flattenOptions, null);
				}
			}
		}
		
		/// <summary>
		/// This method creates the stamp for desktop view.
		/// </summary>
		internal async void CreateStampForDesktop(object? sender, CustomStampEventArgs e)
		{
			// A missing event or label falls back to an empty Label, so the Text and TextColor
			// reads below do not need null checks.
			var stampLabel = e?.CustomStampLabel ?? new Label();
			MemoryStream memoryStream = new MemoryStream();
			StampImage stampImage = new StampImage();
			
			var roundRectangle = new RoundRectangle
			{
				CornerRadius = 0
			};

			// Square corners are applied before the capture, so the screenshot has them too.
			if (e?.StampView != null)
			{
				e.StampView.StrokeShape = roundRectangle;
			}

			if (e?.StampView != null)
			{
				// A null capture skips building the stamp, but the container is still hidden and
				// the stamp mode is still entered.
				var screenshotResult = await e.StampView.CaptureAsync();

				if (screenshotResult != null)
				{
					Stream? streamFromScreenshot;
					// The copy is rewound to position 0 so readers of ImageStream start at the
					// beginning; the image Source and the stamp use a separate stream from
					// OpenReadAsync.
					await screenshotResult.CopyToAsync(memoryStream);
					memoryStream.Position = 0;
					stampImage.ImageStream = memoryStream;

					streamFromScreenshot = await screenshotResult.OpenReadAsync();
					stampImage.Source = ImageSource.FromStream(() => streamFromScreenshot);
					stampImage.HeightRequest = 50;
					stampImage.Aspect = Aspect.AspectFit;
					stampImage.HorizontalOptions = LayoutOptions.Start;
					stampImage.Margin = new Thickness(5);

					// The same stamp instance goes to the mobile dialog data and to the desktop
					// list, and its width is the rendered width of the stamp view.
					CreatedCustomStamp = new StandardStamps()
					{
						BorderBackground = e?.StampView?.BackgroundColor,
						LabelText = stampLabel.Text,
						LabelTextColor = stampLabel.TextColor,
						BorderHeight = 30,
						BorderColor = stampLabel.TextColor,
						BorderWidth = e?.StampView?.Width,
						StampImageStream = streamFromScreenshot,
					};
					StampViewDialogMobile?.StampsData?.CustomStampItems?.Add(CreatedCustomStamp);
					if (StampViewDialogMobile != null)
					{
						StampViewDialogMobile.CustomStamp = true;
					}

					CustomStampListView?.StampsData?.CustomStampItems?.Add(CreatedCustomStamp);
					if (CustomStampListView != null)
					{
						CustomStampListView.CustomStamp = true;
					}
				}

				// Only a sender that is a View is hidden, after the disappearing event is raised.
				var stampContainerView = sender as View;
				if (stampContainerView != null)
				{
					OnCustomStampModalViewDisappearing(EventArgs.Empty);
					stampContainerView.IsVisible = false;
				}

				// Switching to Stamp mode lets the next tap place the stamp, and the centered
				// toast prompts for it.
				this.AnnotationMode = AnnotationMode.Stamp;
				this.ShowToast(CalvaRoResources.GetLocalizedString("AddStampToastMessage") ?? "Tap to add the stamp", LayoutOptions.Center);
			}
		}
		
		/// <summary>
		/// Sets the comments panel visibility.
		/// </summary>
		/// <param name="isVisible">Determines whether the comments panel is visible or not.</param>
		private async void SetCommentsPanelVisibility(bool isVisible)
		{
			if (isVisible)
			{
				// Opening the panel always closes the outline view first.
				CloseOutlineView();
				// The first open builds the panel and loads annotations into it; later opens reuse
				// the same instance.
				if (this.CommentsPanel == null)
				{
					this.CommentsPanel = new CommentsPanel();

					if (EnableLiquidGlassEffect)
					{
						this.CommentsPanel.SetLiquidGlassEffect(EnableLiquidGlassEffect);
					}

					if (!string.IsNullOrEmpty(this.AnnotationSettings.Author))
					{
						this.CommentsPanel.Author = this.AnnotationSettings.Author;
					}
					this.annotationsLoader?.SetCommentPanel(CommentsPanel);

					// Adding the panel is dispatched, so it may happen after the annotation update
					// below has started.
					DispatcherUtils.Dispatch(this, () =>
					 {
						 ScrollViewGridDesktop?.Add(this.CommentsPanel);
					 });
					
					// Existing annotations from the loader are pushed into the panel on a
					// background thread, and only when there is at least one.
					if (this.annotationsLoader is not null && this.annotationsLoader?.CommentsPanelAnnotations?.Count > 0)
					{
						await Task.Run(async () =>
						{
							await this.CommentsPanel.UpdateAnnotations(this.annotationsLoader.CommentsPanelAnnotations);
						});
					}
				}
				else
				{
					if (EnableLiquidGlassEffect)
					{
						this.CommentsPanel.SetLiquidGlassEffect(EnableLiquidGlassEffect);
					}

					// The reused panel is added directly and then selects the annotation that is
					// currently selected, if any.
					ScrollViewGridDesktop?.Add(this.CommentsPanel);
					
					if(this.SelectedAnnotation is not null)
					{
						this.CommentsPanel.SelectAnnotation(this.SelectedAnnotation);
					}
				}
			}
			else if(this.CommentsPanel != null)
			{
				// Hiding only closes the panel; the instance is kept for the next open.
				DispatcherUtils.Dispatch(this,()=>
				{
					this.CommentsPanel.Close();
				});
			}
		}

		/// <summary>
		/// Shows the toast with the given message, fading it out after a time based on the message length.
		/// </summary>
		/// <param name="message">The message to show.</param>
		/// <param name="layoutOptions">The vertical position of the toast.</param>
		internal async void ShowToast(string? message, LayoutOptions layoutOptions = default)
		{
			// Without both the toast and its text element, nothing is shown.
			if (toast != null && toastText != null)
			{
				// The toast is added once, so its position and margin come from the first call,
				// and the layoutOptions of later calls are ignored.
				if (toast.Parent == null)
				{
					toast.HorizontalOptions = LayoutOptions.Center;
					toast.VerticalOptions = layoutOptions;
					if (toast.VerticalOptions.Equals(LayoutOptions.End) && BottomToolbarGridViewMobile != null)
					{
						// When the toast is at the bottom, the margin lifts it above the mobile
						// bottom toolbar plus 12 units.
						toast.Margin = new Thickness(0, BottomToolbarGridViewMobile.Height + 12);
					}

					Children.Add(toast);
				}

				toast.Opacity = 1;
				toastText.Text = message;
				toast.InputTransparent = true;

				// Duration grows with message length; for example, 35 characters falls in the 21
				// to 50 band and gives 3000 ms, while a null or empty message keeps 0 and fades at
				// once.
				double? duration = 0;
				if (message?.Length >= 1 && message?.Length <= 20)
				{
					duration = 2000;
				}
				else if (message?.Length > 20 && message?.Length <= 50)
				{
					duration = 3000;
				}
				else if (message?.Length > 50 && message?.Length <= 100)
				{
					duration = 4000;
				}
				else if (message?.Length > 100)
				{
					duration = 5000;
				}

				if (duration.HasValue)
				{
					// The toast fades from opacity 1 to 0 and then stays in Children, invisible
					// and input-transparent, for reuse.
					await toast.FadeToAsync(0, (uint)duration.Value, Easing.SinInOut);
				}
			}
		}

		/// <summary>
		/// Handles the tapped event on overlay view.
		/// </summary>
		/// <param name="sender">Indicates which control raised this event.</param>
		/// <param name="isOverlayVisible">Determines whether the overlay is only visible.</param>
		private void HandleOverlayViewTapped(object? sender, bool isOverlayVisible)
		{
			// A false flag leaves every dialog as it is.
			if (isOverlayVisible)
			{
				// Each dismissed dialog triggers its own visibility notification, so several open
				// dialogs give several calls; the combobox and list box widgets are removed
				// whenever they exist, whether or not they are open.
				if (this.MessageDialog != null && this.MessageDialog.IsOpen)
				{
					ScrollViewGridDesktop?.Children.Remove(this.MessageDialog);
					OnDialogVisibilityChange(false);
				}
				if (this.AccountDialog != null && this.AccountDialog.IsOpen)
				{
					ScrollViewGridDesktop?.Children.Remove(this.AccountDialog);
					OnDialogVisibilityChange(false);
				}
				if (this.ComboboxWidget != null)
				{
					ScrollViewGridDesktop?.Children.Remove(this.ComboboxWidget);
					OnDialogVisibilityChange(false);
				}
				if (this.ListBoxWidget != null)
				{
					ScrollViewGridDesktop?.Children.Remove(this.ListBoxWidget);
					OnDialogVisibilityChange(false);
				}
				if (this.StickyNoteDialog != null && this.StickyNoteDialog.IsOpen)
				{
					// The sticky note editor is disabled and its labels are hidden before removal
					// is attempted from both the scroll container and Children.
					if (this.StickyNoteDialog.StickyNoteEditor != null)
					{
						this.StickyNoteDialog.StickyNoteEditor.IsEnabled = false;
					}
					if (StickyNoteDialog.CloseLabel != null)
					{
						StickyNoteDialog.CloseLabel.IsVisible = false;
					}
					if (StickyNoteDialog.SaveLabel != null)
					{
						StickyNoteDialog.SaveLabel.IsVisible = false;
					}
					if (StickyNoteDialog.EditLabel != null)
					{
						StickyNoteDialog.EditLabel.IsVisible = false;
					}
					ScrollViewGridDesktop?.Children.Remove(this.StickyNoteDialog);
					Children.Remove(this.StickyNoteDialog);
					OnDialogVisibilityChange(false);
				}
			}
		}
	}
}
