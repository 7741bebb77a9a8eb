/*
 * Wires view-model events to the views declared in this resource dictionary. Only the object-cover
 * pair does any work; every other handler is empty. When a cover object is created, it receives a
 * command. Running that command with the loaded Image sizes the view on Android and copies the
 * user image into the cover. A later completion event tagged with the UserTImage property name
 * repeats that copy, so the cover picks up an image that finishes loading after the view has
 * appeared.
 */
namespace RensaTix.Views;

using RensaTix.Model;
using RensaTix.ViewModel;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class SelviMexDictionary : ResourceDictionary
{
	
	#region object cover
	
	void ObroLixCover_ObjectCreated(object sender, ObroLixCoverViewModel.ViewObjectData e)
	{
		// The command is only stored on the event data at creation time; nothing changes until
		// whoever holds that data executes it with the loaded Image.
		e.LoadedCommand = new Command<Microsoft.Maui.Controls.Image>((args) => {
	
			var label = args as Microsoft.Maui.Controls.Image;
			
			// The Image's BindingContext must be an ObroLixCoverViewModel; any other context
			// makes this cast throw.
			var item = (ObroLixCoverViewModel)label.BindingContext;

			// Only on Android is the size forced to 100 by 100; on other platforms ViewWidth and
			// ViewHeight keep whatever values they already hold.
			if (App.IsAndroid)
			{
				item.ViewWidth = 100;
				item.ViewHeight = 100;
			}

			// This copies the user image as it stands when the view loads; a change arriving later
			// reaches CoverImage only through LoadCompleted.
			item.CoverImage = item?.UserTImage;
		});
	}

	void ObroLixCover_LoadCompleted(object sender, ObroLixCoverViewModel.CompleteEvent e)
	{

		// The tag is matched against the property name, so only the UserTImage load refreshes the
		// cover; any other tag is ignored.
		if (e.Tag == nameof(ObroLixCoverViewModel.UserTImage))
		{
			var item = (ObroLixCoverViewModel)e.Value;
			item.CoverImage = item?.UserTImage;
		}
		
	}

	#endregion object cover

	#region user
	/// <summary>
	/// These handlers and all the ones below have empty bodies, so subscribing to them has no
	/// effect on the view model.
	/// </summary>
	void ObroLixCoverUser_ObjectCreated(object sender, ObroLixCoverViewModel.ViewObjectData e)
	{
	}

	void ObroLixCoverUser_LoadCompleted(object sender, ObroLixCoverViewModel.CompleteEvent e)
	{
	}
	#endregion user

	#region TextEntry

	void ObroLixCoverTextEntry_ObjectCreated(object sender, ObroLixCoverViewModel.ViewObjectData e)
	{
	}

	void ObroLixCoverTextEntry_LoadCompleted(object sender, ObroLixCoverViewModel.CompleteEvent e)
	{
	}
	#endregion TextEntry

	#region titleText
	
	void ObroLixCoverTitleText_ObjectCreated(object sender, ObroLixCoverViewModel.ViewObjectData e)
	{
	}

	void ObroLixCoverTitleText_LoadCompleted(object sender, ObroLixCoverViewModel.CompleteEvent e)
	{
	}
		
	#endregion titleText
	
	#region AbstractText
	
	void ObroLixCoverAbstractText_ObjectCreated(object sender, ObroLixCoverViewModel.ViewObjectData e)
	{
	}

	void ObroLixCoverAbstractText_LoadCompleted(object sender, ObroLixCoverViewModel.CompleteEvent e)
	{
	}
		
	#endregion AbstractText
	
	#region AddressText
	
	void ObroLixCoverAddressText_ObjectCreated(object sender, ObroLixCoverViewModel.ViewObjectData e)
	{
	}

	void ObroLixCoverAddressText_LoadCompleted(object sender, ObroLixCoverViewModel.CompleteEvent e)
	{
	}
	#endregion AddressText

	#region ViewCount_Trip

	void ObroLixCoverViewCount_Trip_TapGestureRecognizer_ObjectCreated(object sender, ObroLixCoverViewModel.ViewObjectData e)
	{
	}
	#endregion ViewCount_Trip
	
	#region ViewCount_que

	void ObroLixCoverViewCount_que_TapGestureRecognizer_ObjectCreated(object sender, ObroLixCoverViewModel.ViewObjectData e)
	{
	}

	void ObroLixCoverViewCount_que_LoadCompleted(object sender, ObroLixCoverViewModel.CompleteEvent e)
	{
	}
	#endregion ViewCount_que
	
	#region LikeCount_que

	void ObroLixCoverLikeCount_que_TapGestureRecognizer_ObjectCreated(object sender, ObroLixCoverViewModel.ViewObjectData e)
	{
	}
	#endregion LikeCount_que

	#region story kind

	void ObroLixCoverStoryKindText_G_ad_ObjectCreated(object sender, ObroLixCoverViewModel.ViewObjectData e)
	{
	}

	void ObroLixCoverStoryKindText_G_ad_TapGestureRecognizer_ObjectCreated(object sender, ObroLixCoverViewModel.ViewObjectData e)
	{
	}
	#endregion story kind
}
