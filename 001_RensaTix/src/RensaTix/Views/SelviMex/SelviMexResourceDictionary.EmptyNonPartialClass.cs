/*
 * Declares an empty subclass of the MAUI ResourceDictionary.
 */
using RensaTix.Helpers;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace RensaTix.Views.SelviMex
{
    /// <summary>
    /// Adds no members, so it behaves exactly as ResourceDictionary.
    /// </summary>
    public class SelviMexResourceDictionary: ResourceDictionary
    {

    }
}
