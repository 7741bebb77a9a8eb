/*
 * Sizes chat item content and flags share buttons from XAML events, reading the view model from
 * each sender's binding context. The size and load handlers unsubscribe themselves on the first
 * event that finds a view model and an attached window, so their work runs once per view. The tap
 * handler detaches both before running the item's chat command.
 */
using System.Runtime.InteropServices;
using Syncfusion.Maui.Barcode;

namespace RensaTix.Views.PELTAVIATalk
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PELTAVIATalkResourceDictionary : ResourceDictionary
    {
        public PELTAVIATalkResourceDictionary()
        {
            InitializeComponent();
        }

		private void RightSideView_SizeChanged(object? sender, EventArgs e)
		{
			var root = sender as VisualElement;
			// Falls back to the parent's binding context when the element itself has none.
			var item = (root?.BindingContext ?? root?.Parent?.BindingContext) as PELTAVIATalkViewItemViewModel;
			if (item is null || root?.Window is null) return;
    
			// Remove existing handler
			root.SizeChanged -= RightSideView_SizeChanged;
    
			// The branch is chosen by a substring of the view model's runtime type name, so a type
			// whose name matches none of the three gets no sizing, though the handler is still
			// removed.
			if (item.GetType().Name.Contains("ImageContainer", StringComparison.OrdinalIgnoreCase))
			{
			    item.ImageRowDefinitions ??= new RowDefinitionCollection();

				bool isPeer = item.IsPeer;
				var renderSize = new Size(root?.Width ?? 0, root?.Height ?? 0);
				// Peer messages take the left spacing, own messages the right.
				var padding = isPeer ? item.SpacingSize.Left : item.SpacingSize.Right;

				PELTAVIATalkViewModel.GetImageAndMetaInfoViewWidth(item, item.ImageRowDefinitions, renderSize, padding);
				PELTAVIATalkViewModel.GetContentFrameWidthAndHeight(item, renderSize, item.TimeStamp);
			}
			else if (item.GetType().Name.Contains("FileContainer", StringComparison.OrdinalIgnoreCase))
			{
				// File items are sized from the adaptive limits rather than the rendered size; a
				// limit width of 300 gives 268.
				double maxLimitWidth = item.MaxLimitWidthOfAdaptiveSize - 32.0;
				double maxLimitHeight = item.MaxLimitHeightOfAdaptiveSize - item.DefaultTimestampLeftAlignment - 1.0;

				PELTAVIATalkViewModel.GetContentFrameWidthAndHeight(item, new Size(maxLimitWidth, maxLimitHeight), item.TimeStamp);
			}
			else if (item.GetType().Name.Contains("InviteCardContainer", StringComparison.OrdinalIgnoreCase))
			{
				item.WeatherSize = item.Size;
			}
		}

		private void RightShareButtonView_Loaded(object? sender, EventArgs e)
		{
			var button = sender as Button;
			var item = button?.BindingContext as PELTAVIATalkViewItemViewModel;
			if (item is null || button?.Window is null) return;
			
			// Remove existing handlers
			button.Loaded -= RightShareButtonView_Loaded;
			
			item.RightSideViewEnable = true;
			item.HasRightShareButton = true;
			
			try { item.RecalculateHeightAndWidth(); }
			catch (COMException) { /* Ignore */ }
			catch { throw; }
		}

		private void ChatItemView_TapGestureRecognizer_Tapped(object? sender, TappedEventArgs e)
		{
			var tapGestureRecognizer = sender as TapGestureRecognizer;
			var item = tapGestureRecognizer?.BindingContext as PELTAVIATalkViewItemViewModel;
			if (item is null || (tapGestureRecognizer?.Parent as VisualElement)?.Window is null) return;
			
			// Remove existing handler
			var shareButton = tapGestureRecognizer.Parent.LogicalChildren.FirstOrDefault(
				c => c.GetType().Name.Contains("ShareButtonVerticalStackLayout", StringComparison.OrdinalIgnoreCase));
			if (shareButton is VisualElement shareButtonView)
				shareButtonView.Loaded -= RightShareButtonView_Loaded;
			
			// Remove existing handler
			var contentButton = tapGestureRecognizer.Parent.LogicalChildren.FirstOrDefault(
				c => c.GetType().Name.Contains("ContentButtonView", StringComparison.OrdinalIgnoreCase));
			// The size handler is removed from the AbsoluteLayout that holds the content button.
			if (contentButton?.Parent is AbsoluteLayout root)
				root.SizeChanged -= RightSideView_SizeChanged;
			
			// With no command set, the tap only detaches the handlers.
			item.ChatItemCommand?.Execute(item.ShareCommandParamData);
		}
    }
}
