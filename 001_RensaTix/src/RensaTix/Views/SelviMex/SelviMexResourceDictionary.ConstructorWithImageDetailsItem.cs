/*
 * Builds a data template that shows each SImageDetailsViewItem as a cached, downsampled image that
 * fills its cell, with the source and size bound to the item. Only PhotoImage raises change
 * notifications, so later changes to the size are not pushed to a view that is already bound.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using FFImageLoading.Maui;

namespace RensaTix.Views.SelviMex;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class SelviMexResourceDictionary : ResourceDictionary
{
	public SelviMexResourceDictionary()
	{
		InitializeComponent();
	}

	static DataTemplate CreateImageDetailsItemTemplate()
	{
		return new DataTemplate(() =>
		{
			var image = new CachedImage
			{
				Aspect = Aspect.AspectFill,
				HorizontalOptions = LayoutOptions.Fill,
				BitmapOptimizations = true,
				DownsampleToViewSize = true,
				VerticalOptions = LayoutOptions.Fill,
				FadeAnimationEnabled = false
			};
			image.SetBinding(CachedImage.SourceProperty, nameof(SImageDetailsViewItem.PhotoImage));
			// The bindings set the size the image asks for, and downsampling then decodes the
			// bitmap to that size.
			image.SetBinding(VisualElement.WidthRequestProperty, nameof(SImageDetailsViewItem.ViewWidth));
			image.SetBinding(VisualElement.HeightRequestProperty, nameof(SImageDetailsViewItem.ViewHeight));
			return image;
		});
	}
}

public class SImageDetailsViewItem : ObservableObject
{
	ImageSource _photoImage;
	public ImageSource PhotoImage
	{
		get => _photoImage;
		set
		{
			_photoImage = value;
			// Uses the caller's member name, "PhotoImage", and fires even when the value is
			// unchanged.
			OnPropertyChanged();
		}
	}

	public double ViewWidth { get; set; } = 500;

	public double ViewHeight { get; set; } = 500;
}
