/*
 * Handles events from the SelviMex image views. Loading an image with a rollover file adds a
 * pointer gesture that swaps its file on enter and back on exit, and unloading removes that
 * gesture. The details handlers size the button region, cap the list height and clear selection.
 */
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;
using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Controls.Shapes;
using Syncfusion.Maui.DataGrid;

namespace RensaTix.Views.SelviMex;

public partial class SelviMexResourceDictionary : ResourceDictionary
{
	private void ImageView_Loaded(object sender, EventArgs e)
	{
		// csharpier-ignore
		if (sender is Image BookImage)
		{
			SelviMexImage? ParentImageObject = BookImage.GetParentContainerView();
			// Only parent containers with a rollover image get a pointer gesture.
			if (!string.IsNullOrEmpty(ParentImageObject?.RolloverImage))
			{
				// Create and add a PointerGestureRecognizer to detect pointer movement
				PointerGestureRecognizer PointerGesture = new PointerGestureRecognizer();
				PointerGesture.PointerEntered += (s, _) =>
				{
					if (BookImage.Source is FileImageSource NextImage)
					{
						// Setting File on the existing FileImageSource swaps the shown picture;
						// other source types are left unchanged.
						NextImage.File = ParentImageObject.FinalRolloverImage;
					}
				};
				PointerGesture.PointerExited += (s, _) =>
				{
					if (BookImage.Source is FileImageSource NextImage)
					{
						NextImage.File = ParentImageObject.FinalImage;
					}
				};
				BookImage.GestureRecognizers.Add(PointerGesture);
			}
		}
	}

	private void ImageView_Unloaded(object sender, EventArgs e)
	{
		// Check if this image has a mouse rollover image
		if (sender is Image BookImage)
		{
			SelviMexImage? ParentImageObject = BookImage.GetParentContainerView();
			// Same test as in loading, so only views that got a gesture remove one, taking the
			// first found.
			if (!string.IsNullOrEmpty(ParentImageObject?.RolloverImage))
			{
				// Remove the PointerGestureRecognizer
				PointerGestureRecognizer? MyPointerGesture = BookImage.GestureRecognizers.OfType<PointerGestureRecognizer>().FirstOrDefault();
				if (MyPointerGesture != null)
				{
					_ = BookImage.GestureRecognizers.Remove(MyPointerGesture);
				}
			}
		}
	}

	private void SImageDetailsLoaded(object sender, EventArgs e)
	{
		if (sender is SImageDetailsView MyImageDetails)
		{
			// Set the size of the left button region to 0 width (remove left button)
			MyImageDetails.LeftButtonRegionSize = new GridLength(0);
			// Adjust and set the size of the right button, so all buttons fits
			int RightCnt = 398 + (MyImageDetails.ShowOwnerButtons ? 70 : 0);
			// Width is 398, plus 70 with owner buttons, plus 68 per shown button; delete and
			// unreleased also need owner buttons. Owner, delete and favorites give 398+70+68+68 =
			// 604.
			bool ShownDelete = MyImageDetails.ShowRightDeleteButton && MyImageDetails.ShowOwnerButtons;
			bool ShownUnreleased = MyImageDetails.ShowRightUnreleasedButton && MyImageDetails.ShowOwnerButtons;
			bool ShownReleased = MyImageDetails.ShowRightReleasedButton;
			bool ShownFavorites = MyImageDetails.ShowRightFavoritesButton;
			if (ShownDelete)
			{
				RightCnt += 68;
			}
			if (ShownUnreleased)
			{
				RightCnt += 68;
			}
			if (ShownReleased)
			{
				RightCnt += 68;
			}
			if (ShownFavorites)
			{
				RightCnt += 68;
			}
			MyImageDetails.RightButtonRegionSize = new GridLength(RightCnt);
		}
	}

	private void SImageDetailsListLoaded(object sender, EventArgs e)
	{
		// Set hieight on the ImageList SfDataGrid control
		if (sender is SfDataGrid MyGrid && MyGrid.Parent != null && MyGrid.Parent is Border MyBorder)
		{
			// Grid height plus 20, capped at 300: 150 gives 170, 400 gives 300.
			MyBorder.HeightRequest = Math.Min(MyGrid.Height + 20, 300);
		}
	}

	private void SImageDetailsSelecting(object sender, DataGridGestureEventArgs e)
	{
		if (sender is SfDataGrid MyDataGrid)
		{
			// Clearing SelectedItem on selection keeps rows from staying selected.
			MyDataGrid.SelectedItem = null;
		}
	}
}
