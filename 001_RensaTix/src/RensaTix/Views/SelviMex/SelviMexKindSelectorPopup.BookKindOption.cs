/*
 * Declares a plain data record for one selectable kind; this part of the popup class adds no
 * members.
 */
using RensaTix.ViewModel;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Graphics;
using Plugin.Maui.Audio;

namespace RensaTix.Views.SelviMex;

public partial class SelviMexKindSelectorPopup : Popup<bool>
{
}

public class BookKindOption
{
    public string? BookOption { get; set; }
    public string? TitleText { get; set; }
    public string? DescriptionText { get; set; }
    /// <summary>
    /// Starts as true unless set to false.
    /// </summary>
    public bool HasTemplate { get; set; } = true;
    public List<string>? Files { get; set; }
}
