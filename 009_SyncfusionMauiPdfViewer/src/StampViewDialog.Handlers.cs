using System;
using Syncfusion.Maui.ListView;
using Syncfusion.Maui.TabView;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// The mobile stamp dialog's handlers: its stamp and sign buttons and tabs switch between the standard stamps and
    /// the signing stamps, a custom stamp picked from the list becomes the stamp the next tap places, and a swipe
    /// shows or hides the list.
    /// </summary>
    internal sealed partial class StampViewDialog
    {
        private void StampButton_Clicked(object? sender, EventArgs e)
        {
            if (tabView != null)
            {
                tabView.SelectedIndex = 0;
            }
        }

        private void SignButton_Clicked(object? sender, EventArgs e)
        {
            if (tabView != null)
            {
                tabView.SelectedIndex = 1;
            }
        }

        private void TabBar_SelectionChanged(object? sender, TabSelectionChangedEventArgs e)
        {
            CustomStamp = e.NewIndex != 0;
        }

        private void CustomStampListView_SelectionChanged(object? sender, ItemSelectionChangedEventArgs e)
        {
            if (pdfViewer != null && e.AddedItems.Count > 0 && e.AddedItems[0] is StandardStamps stamp)
            {
                pdfViewer.CreatedCustomStamp = stamp;
                pdfViewer.AnnotationMode = AnnotationMode.Stamp;
            }
        }

        private void ListViewHandlerChanged(object? sender, EventArgs e)
        {
            if (customStampListView != null && customStampListView.Handler != null)
            {
                customStampListView.IsVisible = isCustomStampSelected;
            }
        }

        private void SwipeUpView_SwipeThresholdRatioChanged(object? sender, double ratio)
        {
            if (customStampListView != null)
            {
                customStampListView.IsVisible = ratio > 0 && isCustomStampSelected;
            }

            if (standardStampListView != null)
            {
                standardStampListView.IsVisible = ratio > 0 && !isCustomStampSelected;
            }
        }
    }

    /// <summary>
    /// The stamp dialog's tab bar side of the standard stamps: its stamp and sign buttons and tab changes, and its look.
    /// </summary>
    internal sealed partial class StandardStamps
    {
        internal event EventHandler? TostampButtonClick;

        internal event EventHandler? TosignButtonClick;

        internal event EventHandler<TabSelectionChangedEventArgs>? TabSelectionChanged;

        internal bool IsLiquidGlassEffectEnabled { get; private set; }

        internal void SetLiquidGlassEffect(bool isEnabled)
        {
            IsLiquidGlassEffectEnabled = isEnabled;
        }

        internal void OnStampButtonClicked() => TostampButtonClick?.Invoke(this, EventArgs.Empty);

        internal void OnSignButtonClicked() => TosignButtonClick?.Invoke(this, EventArgs.Empty);

        internal void OnTabSelectionChanged(TabSelectionChangedEventArgs e) => TabSelectionChanged?.Invoke(this, e);
    }
}
