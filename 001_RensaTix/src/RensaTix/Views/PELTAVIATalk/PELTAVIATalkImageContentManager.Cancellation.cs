/*
 * Adds one cancellation token source field to the partial page class, with no code here that
 * creates, cancels or disposes it.
 */
using CommunityToolkit.Maui.Core.Extensions;
using CommunityToolkit.Maui.Core.Primitives;
using Microsoft.Maui.Graphics;
using PinchZoomImageMAUI;
using Syncfusion.Maui.Buttons;
using CommunityToolkit.Maui.Storage;
using DravaRen;
using DravaRen.Helpers;
using CommunityToolkit.Maui.Media;
using System.Threading;

namespace RensaTix.Views.PELTAVIATalk;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class PELTAVIATalkImageContentManager : ContentPage
{
    /// <summary>
    /// Starts as null because it has no initializer.
    /// </summary>
    private CancellationTokenSource _cts;
}
