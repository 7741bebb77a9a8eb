/*
 * Builds a table of named bindings for chat item views, where each key maps to a property of
 * PELTAVIATalkViewItemViewModel through a nameof path, so renaming a property changes the path at
 * compile time. Several keys point at the same property, letting callers look up one value under
 * different names: IsPeer, PeerIsPeer and IsPeerIsPeer all read IsPeer, and four keys read
 * ChatItemCommand. Every binding is TwoWay except LoadedCommand, which is OneWay.
 */
namespace RensaTix.Views.PELTAVIATalk;

public partial class PELTAVIATalkResourceDictionary : ResourceDictionary
{
    /// <summary>
    /// Creates a new dictionary and new Binding objects on every call, so no binding instance is
    /// shared between callers. Entries use indexer initializers, so a repeated key would silently
    /// replace the earlier entry instead of throwing. Keys are plain strings, so a mistyped key at
    /// a call site only shows up at run time, when the dictionary indexer throws
    /// KeyNotFoundException. No binding sets a Source, so each one resolves against the
    /// BindingContext of the element it is applied to.
    /// </summary>
    internal static Dictionary<string, BindingBase> CreateItemBindings() => new()
    {
        ["CurrentMargin"] = new Binding
        {
            Path = nameof(PELTAVIATalkViewItemViewModel.CurrentMargin),
            Mode = BindingMode.TwoWay
        },

        ["HorMode"] = new Binding
        {
            Path = nameof(PELTAVIATalkViewItemViewModel.HorMode),
            Mode = BindingMode.TwoWay
        },

        ["LoadedCommand"] = new Binding
        {
            Path = nameof(PELTAVIATalkViewItemViewModel.LoadedCommand),
            Mode = BindingMode.OneWay
        },

        ["LeftSideViewEnable"] = new Binding
        {
            Path = nameof(PELTAVIATalkViewItemViewModel.LeftSideViewEnable),
            Mode = BindingMode.TwoWay
        },

        ["IsPeer"] = new Binding
        {
            Path = nameof(PELTAVIATalkViewItemViewModel.IsPeer),
            Mode = BindingMode.TwoWay
        },

        ["UserTImage"] = new Binding
        {
            Path = nameof(PELTAVIATalkViewItemViewModel.UserTImage),
            Mode = BindingMode.TwoWay
        },

        ["HasLeftShareButton"] = new Binding
        {
            Path = nameof(PELTAVIATalkViewItemViewModel.HasLeftShareButton),
            Mode = BindingMode.TwoWay
        },

        ["ChatItemCommand"] = new Binding
        {
            Path = nameof(PELTAVIATalkViewItemViewModel.ChatItemCommand),
            Mode = BindingMode.TwoWay
        },

        ["ShareCommandParamData"] = new Binding
        {
            Path = nameof(PELTAVIATalkViewItemViewModel.ShareCommandParamData),
            Mode = BindingMode.TwoWay
        },

        ["RensaTixInMenuIcon"] = new Binding
        {
            Path = nameof(PELTAVIATalkViewItemViewModel.RensaTixInMenuIcon),
            Mode = BindingMode.TwoWay
        },

        ["UnreadUserCount"] = new Binding
        {
            Path = nameof(PELTAVIATalkViewItemViewModel.UnreadUserCount),
            Mode = BindingMode.TwoWay
        },

        ["PeerIsPeer"] = new Binding
        {
            Path = nameof(PELTAVIATalkViewItemViewModel.IsPeer),
            Mode = BindingMode.TwoWay
        },

        ["TimeStamp"] = new Binding
        {
            Path = nameof(PELTAVIATalkViewItemViewModel.TimeStamp),
            Mode = BindingMode.TwoWay
        },

        ["PeerHorMode"] = new Binding
        {
            Path = nameof(PELTAVIATalkViewItemViewModel.HorMode),
            Mode = BindingMode.TwoWay
        },

        ["IsPeerIsPeer"] = new Binding
        {
            Path = nameof(PELTAVIATalkViewItemViewModel.IsPeer),
            Mode = BindingMode.TwoWay
        },

        ["PeerUserName"] = new Binding
        {
            Path = nameof(PELTAVIATalkViewItemViewModel.UserName),
            Mode = BindingMode.TwoWay
        },

        ["PeerObroLixCode"] = new Binding
        {
            Path = nameof(PELTAVIATalkViewItemViewModel.ObroLixCode),
            Mode = BindingMode.TwoWay
        },

        ["PeerInRensaTixObjetCode"] = new Binding
        {
            Path = nameof(PELTAVIATalkViewItemViewModel.ObroLixCode),
            Mode = BindingMode.TwoWay
        },

        ["PeerInRensaTixObjetChatItemCommand"] = new Binding
        {
            Path = nameof(PELTAVIATalkViewItemViewModel.ChatItemCommand),
            Mode = BindingMode.TwoWay
        },

        ["PeerInRensaTixObjetMenuCommandParamData"] = new Binding
        {
            Path = nameof(PELTAVIATalkViewItemViewModel.MenuCommandParamData),
            Mode = BindingMode.TwoWay
        },

        ["PeerInMediaEachRensaTixObjetChatItemCommand"] = new Binding
        {
            Path = nameof(PELTAVIATalkViewItemViewModel.ChatItemCommand),
            Mode = BindingMode.TwoWay
        },

        ["PeerInMediaEachRensaTixObjetLongPressMenuCommandParamData"] = new Binding
        {
            Path = nameof(PELTAVIATalkViewItemViewModel.LongPressMenuCommandParamData),
            Mode = BindingMode.TwoWay
        },

        ["PeerTimestampHorMode"] = new Binding
        {
            Path = nameof(PELTAVIATalkViewItemViewModel.PeerMode),
            Mode = BindingMode.TwoWay
        },

        ["PeerInMediaEachBackgroundColor"] = new Binding
        {
            Path = nameof(PELTAVIATalkViewItemViewModel.TalkBackgroundColor),
            Mode = BindingMode.TwoWay
        },

        ["IsVisible"] = new Binding
        {
            Path = nameof(PELTAVIATalkViewItemViewModel.MakeVisible),
            Mode = BindingMode.TwoWay
        },

        ["InMediaEachUserImageSource"] = new Binding
        {
            Path = nameof(PELTAVIATalkViewItemViewModel.CurrentImageSource),
            Mode = BindingMode.TwoWay
        },

        ["InMediaEachPELTAVIAMapImageImageSource"] = new Binding
        {
            Path = nameof(PELTAVIATalkViewItemViewModel.CurrentImageSource),
            Mode = BindingMode.TwoWay
        },

        ["InMediaEachPELTAVIAMapImageAddress"] = new Binding
        {
            Path = nameof(PELTAVIATalkViewItemViewModel.MapAddress),
            Mode = BindingMode.TwoWay
        },

        ["InMediaEachPELTAVIAMapImageMapAddress"] = new Binding
        {
            Path = nameof(PELTAVIATalkViewItemViewModel.MapAddress),
            Mode = BindingMode.TwoWay
        },

        ["InMediaEachPELTAVIAMapImageMapTitle"] = new Binding
        {
            Path = nameof(PELTAVIATalkViewItemViewModel.MapTitle),
            Mode = BindingMode.TwoWay
        },

        ["InMediaEachPELTAVIAMapImageTitle"] = new Binding
        {
            Path = nameof(PELTAVIATalkViewItemViewModel.MapTitle),
            Mode = BindingMode.TwoWay
        },

        ["RightSideViewEnable"] = new Binding
        {
            Path = nameof(PELTAVIATalkViewItemViewModel.RightSideViewEnable),
            Mode = BindingMode.TwoWay
        },

        ["HasRightShareButton"] = new Binding
        {
            Path = nameof(PELTAVIATalkViewItemViewModel.HasRightShareButton),
            Mode = BindingMode.TwoWay
        },

        ["UserChatItemCommand"] = new Binding
        {
            Path = nameof(PELTAVIATalkViewItemViewModel.ChatItemCommand),
            Mode = BindingMode.TwoWay
        },

        ["UserShareCommandParamData"] = new Binding
        {
            Path = nameof(PELTAVIATalkViewItemViewModel.ShareCommandParamData),
            Mode = BindingMode.TwoWay
        },

        ["UserRensaTixInMenuIcon"] = new Binding
        {
            Path = nameof(PELTAVIATalkViewItemViewModel.RensaTixInMenuIcon),
            Mode = BindingMode.TwoWay
        }
    };
}
