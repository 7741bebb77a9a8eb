/*
 * Declares two contracts that toolbar parts use. IToolbarView exposes the toolbar's items, grouped
 * item lists, selection state and layout settings. It also exposes the calls that raise tap,
 * touch, long-press and selection events and commands. Item views such as MoreItemView and
 * SeparatorView keep only this interface and read state or report input through it. IToolbar
 * covers building the items layout and the Enter-click actions of the more, navigation, extended
 * and overlay buttons; SfToolbar implements it.
 */
using System.Collections.ObjectModel;

namespace Syncfusion.Maui.Toolbar
{
    /// <summary>
    /// The toolbar state and events that item views, layouts and helpers work through.
    /// </summary>
    internal interface IToolbarView
    {
        IToolbar ToolbarView { get; }

        double DefaultPadding { get; }

        IList<BaseToolbarItem> ToolbarItems { get; }

        ObservableCollection<SfToolbarItem> SelectedItems { get; }

        ObservableCollection<BaseToolbarItem> LeadingItems { get; set; }

        ObservableCollection<BaseToolbarItem> TrailingItems { get; set; }

        ObservableCollection<BaseToolbarItem> CenterItems { get; set; }

        Core.Internals.SfInteractiveScrollView ScrollView { get; }

        ToolbarOrientation Orientation { get; }

        ToolbarItemOverflowMode OverflowMode { get; }

        ToolbarToolTipSettings ToolTipSettings { get; }

        double ItemSpacing { get; }

        ToolbarSelectionMode SelectionMode { get; }

        double SelectionCornerRadius { get; }

        /// <summary>
        /// Null until the layout is built, so callers such as MoreItemView check it before use.
        /// </summary>
        SfToolbarLayout? ToolbarLayout { get; }

        SfToolbarItem? SelectedItem { get; set; }

        SfToolbarItem? PreviousSelectedItem { get; set; }

        List<SfToolbarItem> SelectedToolbarItem { get; }

        bool EnableLiquidGlassEffect { get; }

        double CornerRadius { get; }

        bool IsRTL { get; }

        void InvokeTappedEvent(SfToolbarItem arg1, SfToolbarItem arg2);

        bool CanRaiseTapCommand();

        void TriggerTapCommand(ToolbarTappedEventArgs arg);

        void TriggerSelectionChangedCommand(ToolbarSelectionChangedEventArgs arg);

        void InvokeSelectionChangedEvent(List<SfToolbarItem> arg1, List<SfToolbarItem> arg2);

        void InvokeTouchEvent(SfToolbarItem arg1, ToolbarItemPointerActions arg2);

        void InvokeLongPressEvent(SfToolbarItem arg1);

        bool CanRaiseTouchCommand();

        bool CanRaiseLongPressCommand();

        void TriggerTouchCommand(ToolbarItemTouchInteractionEventArgs arg);

        void TriggerLongPressCommand(ToolbarItemLongPressedEventArgs arg);

        bool CanRaiseSelectionChangedCommand();

        void OverlayButtonOnEnterClick();

        SfToolbarItem? GetPreviousSelectedItem();

        void UpdatePreviousSelectedItem(SfToolbarItem item);
    }

    /// <summary>
    /// The part of a toolbar that builds its own layout and owns the more, navigation and overlay
    /// buttons.
    /// </summary>
    internal interface IToolbar
    {
        /// <summary>
        /// SfToolbar builds an SfToolbarLayout here and then reapplies any selection set before the
        /// item views existed. It also calls this itself on first measure when no layout exists
        /// yet.
        /// </summary>
        void InitializeToolbarLayout();

        void ShowOverlayToolbar(ToolbarTappedEventArgs args);

        void MoreButtonOnEnterClick();

        /// <summary>
        /// In SfToolbar the backward and forward actions scroll the items by one viewport length,
        /// clamped at zero. The more and extended actions both open the more-items list.
        /// </summary>
        void BackwardButtonOnEnterClick();

        void ForwardButtonOnEnterClick();

        void ExtendedButtonOnEnterClick();
    }
}
