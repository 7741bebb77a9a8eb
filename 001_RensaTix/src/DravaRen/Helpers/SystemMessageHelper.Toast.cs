using System;
using System.Diagnostics;
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Core;
using Microsoft.Maui.Controls;

namespace DravaRen.Helpers;

public static partial class SystemMessageHelper
{
    /// <summary>
    /// A short message shown as a toast (CommunityToolkit.Maui), without waiting for it.
    /// </summary>
    public static void ToastMessage(string toastMessage, ToastDuration duration = ToastDuration.Short, double textSize = 14)
    {
        Trace.WriteLine($"Toast: {toastMessage}");
        _ = OnUiAsync(async () =>
        {
            try
            {
                await Toast.Make(toastMessage, duration, textSize).Show();
            }
            catch (Exception ex)
            {
                Trace.WriteLine($"ToastMessage: {ex.Message}");
            }
        });
    }

    /// <summary>
    /// A diagnostic message for the user, shown as a toast.
    /// </summary>
    public static void DisplayMessage(string message)
    {
        ToastMessage(message);
    }
}
