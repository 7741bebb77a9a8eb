/*
 * Supplies compiled, reflection-free bindings that tie a book content item's visual properties,
 * text and load command to SelviMexContentViewItemViewModel. Each public factory passes a getter,
 * an optional setter and the matching property name to Create, which builds the binding. Create
 * wraps the setter so writes are skipped while no item is present. It also makes the getter report
 * failure for a null item.
 */
using Microsoft.Maui.Controls;      // XAML runtime
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Controls.Internals;
using System;
using ObraRiaMAUI.Helpers;
using System.Runtime.CompilerServices;
using RensaTix.ViewModels;
using Plugin.Maui.Audio;
using CommunityToolkit.Maui.Behaviors;
using System.Text.Json;
using static Plugin.Maui.Audio.AudioPlayer;
using ObraRiaMAUI.Models;
using Syncfusion.Maui.Buttons;
using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Platform;
using Newtonsoft.Json;
using Microsoft.Maui.Controls.Shapes;
using Azure.Storage.Blobs;
using Azure.Storage.Blobs.Models;
using System.Buffers.Text;
using RensaTix.Services;
using Microsoft.VisualBasic;
using CommunityToolkit.Mvvm.Input;

namespace RensaTix.Views.SelviMex;

public partial class SelviMexResourceDictionary : ResourceDictionary
{
    // Bindings of a book content item to its view model
    internal static class ContentViewItemBindings
    {
        /// <summary>
        /// Each factory builds a new binding on every call, so separate targets never share one
        /// binding instance.
        /// </summary>
        public static TypedBindingBase CurrentBookItemMargin() =>
            Create<Microsoft.Maui.Thickness>(
                item => item.CurrentBookItemMargin,
                (item, value) => item.CurrentBookItemMargin = value,
                nameof(SelviMexContentViewItemViewModel.CurrentBookItemMargin));

        public static TypedBindingBase MainContainerBKColor() =>
            Create<Microsoft.Maui.Graphics.Color>(
                item => item.MainContainerBKColor,
                (item, value) => item.MainContainerBKColor = value,
                nameof(SelviMexContentViewItemViewModel.MainContainerBKColor));

        public static TypedBindingBase SelectedColor() =>
            Create<Microsoft.Maui.Graphics.Color>(
                item => item.SelectedColor,
                (item, value) => item.SelectedColor = value,
                nameof(SelviMexContentViewItemViewModel.SelectedColor));

        public static TypedBindingBase CurrentBookItemStrokeThickness() =>
            Create<double>(
                item => item.CurrentBookItemStrokeThickness,
                (item, value) => item.CurrentBookItemStrokeThickness = value,
                nameof(SelviMexContentViewItemViewModel.CurrentBookItemStrokeThickness));

        /// <summary>
        /// The setter is null, so Create leaves safeSetter null and this binding can only read the
        /// command from the view model.
        /// </summary>
        public static TypedBindingBase LoadedCommand() =>
            Create<IAsyncRelayCommand>(
                item => item.LoadedCommand,
                null,
                nameof(SelviMexContentViewItemViewModel.LoadedCommand));

        public static TypedBindingBase IsPreviewMode() =>
            Create<bool>(
                item => item.IsPreviewMode,
                (item, value) => item.IsPreviewMode = value,
                nameof(SelviMexContentViewItemViewModel.IsPreviewMode));

        /// <summary>
        /// Create is generic over T, so the getter and setter are typed to each property, such as
        /// string here and FormattedString below.
        /// </summary>
        public static TypedBindingBase Text() =>
            Create<string>(
                item => item.Text,
                (item, value) => item.Text = value,
                nameof(SelviMexContentViewItemViewModel.Text));

        public static TypedBindingBase CurrentFormattedText() =>
            Create<FormattedString>(
                item => item.CurrentFormattedText,
                (item, value) => item.CurrentFormattedText = value,
                nameof(SelviMexContentViewItemViewModel.CurrentFormattedText));

        /// <summary>
        /// Builds a one-level typed binding on SelviMexContentViewItemViewModel. The single handler
        /// watches the item itself for changes named propertyName, so the view model must raise
        /// PropertyChanged with exactly that name or the target never refreshes.
        /// </summary>
        private static TypedBinding<SelviMexContentViewItemViewModel, T> Create<T>(
            Func<SelviMexContentViewItemViewModel, T> getter,
            Action<SelviMexContentViewItemViewModel, T> setter,
            string propertyName)
        {
            // This stays null when no setter is given, which keeps read-only bindings like
            // LoadedCommand without a write path.
            Action<SelviMexContentViewItemViewModel, T> safeSetter = null;
            if (setter != null)
            {
                safeSetter = (item, value) =>
                {
                    // The binding context can be absent before it is assigned or after it is
                    // cleared, and this check skips the write in that case.
                    if (item != null)
                        setter(item, value);
                };
            }

            // A null item yields default, meaning (default(T), false), and the false flag marks
            // the read as failed. For IsPreviewMode with no context, the getter returns (false,
            // false) rather than reporting a real false.
            return new TypedBinding<SelviMexContentViewItemViewModel, T>(
                item => item != null ? (getter(item), true) : default,
                safeSetter,
                new[]
                {
                    new Tuple<Func<SelviMexContentViewItemViewModel, object>, string>(item => item, propertyName)
                });
        }
    }
}
