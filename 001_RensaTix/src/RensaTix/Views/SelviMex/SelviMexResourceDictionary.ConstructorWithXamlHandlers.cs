/*
 * Event handlers for a resource dictionary's item template that read a
 * SelviMexContentViewItemViewModel from the sender's BindingContext, and return early when the
 * sender or its context has another type. The cover-image handler marks an item as filled and sets
 * GestureCount to 0 or 1. The tap handler reads that count to choose between the stored
 * ItemViewHeight and a fixed collapsed height. The Loaded and tap handlers then pass the Border to
 * the view model's LoadedCommand or GestureCommand when one is set.
 */
namespace RensaTix.Views.SelviMex;

public partial class SelviMexResourceDictionary : ResourceDictionary
{
	public SelviMexResourceDictionary()
	{
		InitializeComponent();
	}

	void SelviMexResourceDictionary_Loaded(object sender, EventArgs e)
    {
		var EventContent = sender as Border;

        if(EventContent is null)
        {
            return;
        }

		if(EventContent.BindingContext is not SelviMexContentViewItemViewModel tmpBindingContext)
		{
			return;
		}

        if (EventContent.BindingContext is not SelviMexContentViewItemViewModel) return;
            var tmpItemView = EventContent as Border;

            tmpBindingContext = EventContent.BindingContext as SelviMexContentViewItemViewModel;
            // The border's margin is stored on the view model before LoadedCommand runs, so the
            // command can read it.
            tmpBindingContext.CurrentBookItemMargin = tmpItemView.Margin;

            if (tmpBindingContext.LoadedCommand is not null)
            {
                tmpBindingContext.LoadedCommand.Execute(EventContent);
            }

        
    }

    void OnTapped(object sender, EventArgs e)
    {
        var EventContent = sender as Border;
        if (EventContent is null) return;

        if (EventContent.BindingContext is not SelviMexContentViewItemViewModel tmpBindingContext) return;

        tmpBindingContext.SelectedColor = Colors.White;

        var EmptyForm = tmpBindingContext.IsEmpty;
        tmpBindingContext = EventContent.BindingContext as SelviMexContentViewItemViewModel;
        tmpBindingContext.IsEmpty = EmptyForm;

        if (DeviceInfo.Current.Platform.Equals(DevicePlatform.Android))
        {
            // On Android, heights outside the range above 20 up to 500 are reset to 160; for
            // example 0 or 600 becomes 160, while 500 is kept.
            if (tmpBindingContext.ItemViewHeight > 500 || tmpBindingContext.ItemViewHeight <= 20 )
                tmpBindingContext.ItemViewHeight = 160;

            // On Android a count of 1 expands the item, a count above 2 collapses it and resets
            // the count, and 0 or 2 leaves Height unchanged.
            if (tmpBindingContext.GestureCount == 1)
            {
                tmpBindingContext.Height = tmpBindingContext.ItemViewHeight;

               
            }
            else if (tmpBindingContext.GestureCount > 2)
            {
                tmpBindingContext.GestureCount = 0;
                if (DeviceInfo.Current.Idiom.Equals(DeviceIdiom.Tablet))
                {
                    tmpBindingContext.Height = 160;
                }
                else
                {
                    tmpBindingContext.Height = 150;
                }
                tmpBindingContext.Transparency = 0.5;
            }
        }
        else
        {
            // On other platforms every count other than 1 collapses the item to 150 and resets the
            // count to 0.
            if (tmpBindingContext.GestureCount == 1)
                tmpBindingContext.Height = tmpBindingContext.ItemViewHeight;
            else
            {
                tmpBindingContext.GestureCount = 0;
                tmpBindingContext.Height = 150;
                tmpBindingContext.Transparency = 0.5;
            }
        }

        // The command runs after Height and Transparency are set, so it sees the new values.
        if (tmpBindingContext.GestureCommand is not null)
        {
            tmpBindingContext.GestureCommand.Execute(EventContent);
        }

    }

    void SelviMexResourceDictionary_CoverImageLoaded(object sender, EventArgs milisecondTime)
    {

        var CoverImg = sender as Image;

        if (CoverImg == null) return;

        Border tmpItemView;

        // The image is shown and its animation started even when the binding context does not
        // match.
        CoverImg.IsVisible = true;

        CoverImg.IsAnimationPlaying = true;

        if (CoverImg.BindingContext is SelviMexContentViewItemViewModel)     //Cover Image Loaded가 ItemView Loaded Event보다 먼저 실행됨
        {
            var tmpBindingContext = CoverImg.BindingContext as SelviMexContentViewItemViewModel;
            tmpItemView = CoverImg.Parent as Border;

            // An empty item with a Border parent becomes filled with count 0, and any other item
            // gets count 1, which makes the next tap expand it to ItemViewHeight.
            if (tmpItemView != null && tmpBindingContext.IsEmpty == true)
            {
                tmpBindingContext.IsEmpty = false;
                tmpBindingContext.Transparency = 0;
                tmpBindingContext.GestureCount = 0;
            }
            else
            {
                 tmpBindingContext.Transparency = 0;
                 tmpBindingContext.GestureCount = 1;
            }
        }

    }
}
