/*
 * Holds the display state of a robot manager screen as private fields that the MVVM toolkit's
 * source generator turns into public properties. The class is partial so that the generated half
 * can add those properties. Each generated setter raises change notifications, which lets bound
 * views refresh, and the class has no behaviour of its own.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using LocalizationResourceManager.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace RensaTix.ViewModel
{
    public partial class RensaTixRobotManagerViewModel : ObservableObject
    {
        [ObservableProperty] string selectedObroLixCode;
        /// <summary>
        /// The generated name only uppercases the first letter, so views must bind to ObroLixCode.
        /// </summary>
        [ObservableProperty] string obroLixCode;
        /// <summary>
        /// Reference-typed fields such as this color and the image sources start as null, so
        /// bindings receive null until a value is assigned.
        /// </summary>
        [ObservableProperty] Color rensaTixRobotRspColor;
        /// <summary>
        /// Starts false, since the field has no initializer.
        /// </summary>
        [ObservableProperty] bool isBusy;
        [ObservableProperty] bool isChattingRoomItemMenuVisible;
        [ObservableProperty] string iamName;
        [ObservableProperty] ImageSource iamImage;
        [ObservableProperty] string lastAccessDate;
        /// <summary>
        /// Generated setters compare values with the default equality comparer, so assigning an
        /// equal gauge value raises no change event.
        /// </summary>
        [ObservableProperty] double peltaViaFuelGauge;
        [ObservableProperty] LocalizedString fuelText;
        [ObservableProperty] string memberObjetText;
        [ObservableProperty] string managedObjetText;
        [ObservableProperty] string followerText;
        [ObservableProperty] string followingText;
        [ObservableProperty] string obroLixBadgeIcon;
        [ObservableProperty] string objetKindName;
        [ObservableProperty] ImageSource coverImage;
        [ObservableProperty] string objetNameText;
        [ObservableProperty] string titleText;
        [ObservableProperty] string descriptionText;
        [ObservableProperty] string date;
        [ObservableProperty] string obroLixClassCode;
        [ObservableProperty] string objetOwnerKind;
        [ObservableProperty] string objetOwner;
        [ObservableProperty] ImageSource objetOwnerTImage;
        [ObservableProperty] string iconFuncGeoGeo;
        [ObservableProperty] string iconFuncKind;
        [ObservableProperty] string iconFuncGroup;
        [ObservableProperty] string iconFuncHasCommunity;
        [ObservableProperty] string iconPELTAVIARobotConnect;
        [ObservableProperty] string accessControlText;
        [ObservableProperty] string accessControlIcon;
        [ObservableProperty] string statusText;

    }
}
