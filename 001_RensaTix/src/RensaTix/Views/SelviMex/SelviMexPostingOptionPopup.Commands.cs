using System.Windows.Input;
using CommunityToolkit.Maui.Views;
using DravaRen.Helpers;

namespace RensaTix.Views.SelviMex;

/// <summary>
/// SelviMexPostingOptionPopup - A stylish popup menu for posting options
/// Uses CommunityToolkit.Maui.Popup
/// Supports:
/// 1. Post Text - Write a text post
/// 2. Post Photo - Upload photo and description
/// 3. Post Video - Record or select video
/// 4. Post Postcard - Send beautiful postcards with inspiring insights
/// </summary>
public partial class SelviMexPostingOptionPopup : Popup<bool>
{
    #region Properties

    /// <summary>
    /// Gets or sets the command to post text.
    /// </summary>
    public ICommand PostTextCommand { get; set; }

    /// <summary>
    /// Gets or sets the command to post photo.
    /// </summary>
    public ICommand PostPhotoCommand { get; set; }

    /// <summary>
    /// Gets or sets the command to post video.
    /// </summary>
    public ICommand PostVideoCommand { get; set; }

    /// <summary>
    /// Gets or sets the command to post postcard.
    /// </summary>
    public ICommand PostPostcardCommand { get; set; }

    /// <summary>
    /// Gets or sets the command for PELTAVIACue.
    /// </summary>
    public ICommand PELTAVIACueCommand { get; set; }

    /// <summary>
    /// Gets or sets the command to exit SelviMex.
    /// </summary>
    public ICommand ExitSelviMexCommand { get; set; }

    /// <summary>
    /// Gets or sets the command to record authentic voice for post translation.
    /// This allows users who speak unusual languages to record their own voice
    /// so their post can be translated to other languages using their authentic vocal signature.
    /// </summary>
    public ICommand VoiceRecoginitionCommand { get; set; }

    #endregion

    #region Constructor

    /// <summary>
    /// Initializes a new instance of SelviMexPostingOptionPopup.
    /// </summary>
    internal static SelviMexPostingOptionPopup? Instance { get; set; }
    #endregion
}
