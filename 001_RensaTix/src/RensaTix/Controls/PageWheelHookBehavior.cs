/*
 * An empty behavior for ContentPage; attaching it adds no handlers or state.
 */
using System.Runtime.Versioning;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Platform;

namespace RensaTix.Controls;

public sealed class PageWheelHookBehavior : Behavior<ContentPage>
{
}
