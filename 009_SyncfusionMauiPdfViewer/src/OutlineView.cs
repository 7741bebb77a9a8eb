using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;
using Microsoft.Maui.Devices;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Core.Internals;
using Syncfusion.Maui.ListView;
using Syncfusion.Maui.ListView.Helpers;
using Syncfusion.Maui.TabView;
using Syncfusion.Maui.Themes;
using Syncfusion.Pdf.Interactive;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Represents a view that displays the outline (bookmarks) of a PDF document.
    /// </summary>
    internal sealed class OutlineView : SfView, IThemeElement
    {
        /// <summary>
        /// Identifies the OutlineTitleLabelFontSize property.
        /// </summary>
        private static readonly BindableProperty OutlineTitleLabelFontSizeProperty = BindableProperty.Create(nameof(OutlineTitleLabelFontSize), typeof(double), typeof(OutlineView), 14d, BindingMode.OneWay);

        /// <summary>
        /// Identifies the OutlineTitleLabelTextColor property.
        /// </summary>
        private static readonly BindableProperty OutlineTitleLabelTextColorProperty = BindableProperty.Create(nameof(OutlineTitleLabelTextColor), typeof(Microsoft.Maui.Graphics.Color), typeof(OutlineView), Color.FromArgb("#1C1B1F"), BindingMode.OneWay);

        /// <summary>
        /// Identifies the OutlineTabViewContainerBackground property.
        /// </summary>
        private static readonly BindableProperty OutlineTabViewContainerBackgroundProperty = BindableProperty.Create(nameof(OutlineTabViewContainerBackground), typeof(Microsoft.Maui.Graphics.Color), typeof(OutlineView), Color.FromArgb("#F3EDF7"), BindingMode.OneWay);

        /// <summary>
        /// Identifies the OutlineNoBookMarkTextColor property.
        /// </summary>
        private static readonly BindableProperty OutlineNoBookMarkTextColorProperty = BindableProperty.Create(nameof(OutlineNoBookMarkTextColor), typeof(Microsoft.Maui.Graphics.Color), typeof(OutlineView), Color.FromArgb("#1C1B1F"), BindingMode.OneWay);

        /// <summary>
        /// Identifies the OutlineContainerBackgroundColor property.
        /// </summary>
        private static readonly BindableProperty OutlineContainerBackgroundColorProperty = BindableProperty.Create(nameof(OutlineContainerBackgroundColor), typeof(Microsoft.Maui.Graphics.Color), typeof(OutlineView), Color.FromArgb("#F3EDF7"), BindingMode.OneWay);

        /// <summary>
        /// Identifies the OutlineSeparatorBackgroundColor property.
        /// </summary>
        private static readonly BindableProperty OutlineSeparatorBackgroundColorProperty = BindableProperty.Create(nameof(OutlineSeparatorBackgroundColor), typeof(Microsoft.Maui.Graphics.Color), typeof(OutlineView), Color.FromArgb("#CAC4D0"), BindingMode.OneWay);

        /// <summary>
        /// Identifies the OutlineTitleFontSize property.
        /// </summary>
        private static readonly BindableProperty OutlineTitleFontSizeProperty = BindableProperty.Create(nameof(OutlineTitleFontSize), typeof(double), typeof(OutlineView), 16d, BindingMode.OneWay);

        /// <summary>
        /// Identifies the OutlineTitleTextColor property.
        /// </summary>
        private static readonly BindableProperty OutlineTitleTextColorProperty = BindableProperty.Create(nameof(OutlineTitleTextColor), typeof(Microsoft.Maui.Graphics.Color), typeof(OutlineView), Color.FromArgb("#1C1B1F"), BindingMode.OneWay);

        /// <summary>
        /// Identifies the OutlineExpanderFontSize property.
        /// </summary>
        private static readonly BindableProperty OutlineExpanderFontSizeProperty = BindableProperty.Create(nameof(OutlineExpanderFontSize), typeof(double), typeof(OutlineView), 18d, BindingMode.OneWay);

        /// <summary>
        /// Identifies the OutlineExpanderIconForegroundColor property.
        /// </summary>
        private static readonly BindableProperty OutlineExpanderIconForegroundColorProperty = BindableProperty.Create(nameof(OutlineExpanderIconForegroundColor), typeof(Color), typeof(OutlineView), Color.FromArgb("#49454F"), BindingMode.OneWay);

        /// <summary>
        /// Identifies the OutlineExpanderHoverIconForegroundColor property.
        /// </summary>
        private static readonly BindableProperty OutlineExpanderHoverIconForegroundColorProperty = BindableProperty.Create(nameof(OutlineExpanderHoverIconForegroundColor), typeof(Color), typeof(OutlineView), Color.FromArgb("#49454F"), BindingMode.OneWay);

        /// <summary>
        /// Identifies the OutlineExpanderPressedIconForegroundColor property.
        /// </summary>
        private static readonly BindableProperty OutlineExpanderPressedIconForegroundColorProperty = BindableProperty.Create(nameof(OutlineExpanderPressedIconForegroundColor), typeof(Color), typeof(OutlineView), Color.FromArgb("#49454F"), BindingMode.OneWay);

        /// <summary>
        /// Identifies the OutlineExpanderCornerRadius property.
        /// </summary>
        private static readonly BindableProperty OutlineExpanderCornerRadiusProperty = BindableProperty.Create(nameof(OutlineExpanderCornerRadius), typeof(double), typeof(OutlineView), 0d, BindingMode.OneWay);

        /// <summary>
        /// Identifies the OutlineExpanderBackgroundColor property.
        /// </summary>
        private static readonly BindableProperty OutlineExpanderBackgroundColorProperty = BindableProperty.Create(nameof(OutlineExpanderBackgroundColor), typeof(Color), typeof(OutlineView), Colors.Transparent, BindingMode.OneWay);

        /// <summary>
        /// Identifies the OutlineExpanderHoverBackgroundColor property.
        /// </summary>
        private static readonly BindableProperty OutlineExpanderHoverBackgroundColorProperty = BindableProperty.Create(nameof(OutlineExpanderHoverBackgroundColor), typeof(Color), typeof(OutlineView), Color.FromRgba(73, 69, 79, 20), BindingMode.OneWay);

        /// <summary>
        /// Identifies the OutlineExpanderPressedBackgroundColor property.
        /// </summary>
        private static readonly BindableProperty OutlineExpanderPressedBackgroundColorProperty = BindableProperty.Create(nameof(OutlineExpanderPressedBackgroundColor), typeof(Color), typeof(OutlineView), Color.FromRgba(73, 69, 79, 31), BindingMode.OneWay);

        /// <summary>
        /// Identifies the OutlineExpanderIconBorderColor property.
        /// </summary>
        private static readonly BindableProperty OutlineExpanderIconBorderColorProperty = BindableProperty.Create(nameof(OutlineExpanderIconBorderColor), typeof(Color), typeof(OutlineView), Colors.Transparent, BindingMode.OneWay);

        /// <summary>
        /// Identifies the OutlineExpanderHoverIconBorderColor property.
        /// </summary>
        private static readonly BindableProperty OutlineExpanderHoverIconBorderColorProperty = BindableProperty.Create(nameof(OutlineExpanderHoverIconBorderColor), typeof(Color), typeof(OutlineView), Colors.Transparent, BindingMode.OneWay);

        /// <summary>
        /// Identifies the OutlineExpanderPressedIconBorderColor property.
        /// </summary>
        private static readonly BindableProperty OutlineExpanderPressedIconBorderColorProperty = BindableProperty.Create(nameof(OutlineExpanderPressedIconBorderColor), typeof(Color), typeof(OutlineView), Colors.Transparent, BindingMode.OneWay);

        /// <summary>
        /// Identifies the OutlineExpanderIconBorderThickness property.
        /// </summary>
        private static readonly BindableProperty OutlineExpanderIconBorderThicknessProperty = BindableProperty.Create(nameof(OutlineExpanderIconBorderThickness), typeof(double), typeof(OutlineView), 0d, BindingMode.OneWay);

        /// <summary>
        /// Identifies the OutlineExpanderHoverIconBorderThickness property.
        /// </summary>
        private static readonly BindableProperty OutlineExpanderHoverIconBorderThicknessProperty = BindableProperty.Create(nameof(OutlineExpanderHoverIconBorderThickness), typeof(double), typeof(OutlineView), 0d, BindingMode.OneWay);

        /// <summary>
        /// Identifies the OutlineExpanderPressedIconBorderThickness property.
        /// </summary>
        private static readonly BindableProperty OutlineExpanderPressedIconBorderThicknessProperty = BindableProperty.Create(nameof(OutlineExpanderPressedIconBorderThickness), typeof(double), typeof(OutlineView), 0d, BindingMode.OneWay);

        /// <summary>
        /// Identifies the OutlineCloseButtonBackgroundColor property.
        /// </summary>
        private static readonly BindableProperty OutlineCloseButtonBackgroundColorProperty = BindableProperty.Create(nameof(OutlineCloseButtonBackgroundColor), typeof(Color), typeof(OutlineView), Colors.Transparent, BindingMode.OneWay);

        /// <summary>
        /// Identifies the OutlineCloseButtonHoverBackgroundColor property.
        /// </summary>
        private static readonly BindableProperty OutlineCloseButtonHoverBackgroundColorProperty = BindableProperty.Create(nameof(OutlineCloseButtonHoverBackgroundColor), typeof(Color), typeof(OutlineView), Color.FromRgba(73, 69, 79, 20), BindingMode.OneWay);

        /// <summary>
        /// Identifies the OutlineCloseButtonPressedBackgroundColor property.
        /// </summary>
        private static readonly BindableProperty OutlineCloseButtonPressedBackgroundColorProperty = BindableProperty.Create(nameof(OutlineCloseButtonPressedBackgroundColor), typeof(Color), typeof(OutlineView), Color.FromRgba(73, 69, 79, 31), BindingMode.OneWay);

        /// <summary>
        /// Identifies the OutlineCloseButtonFontSize property.
        /// </summary>
        private static readonly BindableProperty OutlineCloseButtonFontSizeProperty = BindableProperty.Create(nameof(OutlineCloseButtonFontSize), typeof(double), typeof(OutlineView), 24d, BindingMode.OneWay);

        /// <summary>
        /// Identifies the OutlineCloseButtonIconBorderColor property.
        /// </summary>
        private static readonly BindableProperty OutlineCloseButtonIconBorderColorProperty = BindableProperty.Create(nameof(OutlineCloseButtonIconBorderColor), typeof(Color), typeof(OutlineView), Color.FromArgb("#49454F"), BindingMode.OneWay);

        /// <summary>
        /// Identifies the OutlineCloseButtonHoverIconBorderColor property.
        /// </summary>
        private static readonly BindableProperty OutlineCloseButtonHoverIconBorderColorProperty = BindableProperty.Create(nameof(OutlineCloseButtonHoverIconBorderColor), typeof(Color), typeof(OutlineView), Color.FromArgb("#49454F"), BindingMode.OneWay);

        /// <summary>
        /// Identifies the OutlineCloseButtonPressedIconBorderColor property.
        /// </summary>
        private static readonly BindableProperty OutlineCloseButtonPressedIconBorderColorProperty = BindableProperty.Create(nameof(OutlineCloseButtonPressedIconBorderColor), typeof(Color), typeof(OutlineView), Color.FromArgb("#49454F"), BindingMode.OneWay);

        /// <summary>
        /// Identifies the OutlineCloseButtonIconBorderThickness property.
        /// </summary>
        private static readonly BindableProperty OutlineCloseButtonIconBorderThicknessProperty = BindableProperty.Create(nameof(OutlineCloseButtonIconBorderThickness), typeof(double), typeof(OutlineView), 0d, BindingMode.OneWay);

        /// <summary>
        /// Identifies the OutlineCloseButtonHoverIconBorderThickness property.
        /// </summary>
        private static readonly BindableProperty OutlineCloseButtonHoverIconBorderThicknessProperty = BindableProperty.Create(nameof(OutlineCloseButtonHoverIconBorderThickness), typeof(double), typeof(OutlineView), 0d, BindingMode.OneWay);

        /// <summary>
        /// Identifies the OutlineCloseButtonPressedIconBorderThickness property.
        /// </summary>
        private static readonly BindableProperty OutlineCloseButtonPressedIconBorderThicknessProperty = BindableProperty.Create(nameof(OutlineCloseButtonPressedIconBorderThickness), typeof(double), typeof(OutlineView), 0d, BindingMode.OneWay);

        /// <summary>
        /// Identifies the OutlineCloseButtonIconForegroundColor property.
        /// </summary>
        private static readonly BindableProperty OutlineCloseButtonIconForegroundColorProperty = BindableProperty.Create(nameof(OutlineCloseButtonIconForegroundColor), typeof(Color), typeof(OutlineView), Color.FromArgb("#49454F"), BindingMode.OneWay);

        /// <summary>
        /// Identifies the OutlineCloseButtonHoverIconForegroundColor property.
        /// </summary>
        private static readonly BindableProperty OutlineCloseButtonHoverIconForegroundColorProperty = BindableProperty.Create(nameof(OutlineCloseButtonHoverIconForegroundColor), typeof(Color), typeof(OutlineView), Color.FromArgb("#49454F"), BindingMode.OneWay);

        /// <summary>
        /// Identifies the OutlineCloseButtonPressedIconForegroundColor property.
        /// </summary>
        private static readonly BindableProperty OutlineCloseButtonPressedIconForegroundColorProperty = BindableProperty.Create(nameof(OutlineCloseButtonPressedIconForegroundColor), typeof(Color), typeof(OutlineView), Color.FromArgb("#49454F"), BindingMode.OneWay);

        /// <summary>
        /// Identifies the BookmarkMoreIconNormalForegroundColor property.
        /// </summary>
        private static readonly BindableProperty BookmarkMoreIconNormalForegroundColorProperty = BindableProperty.Create(nameof(BookmarkMoreIconNormalForegroundColor), typeof(Color), typeof(OutlineView), Color.FromArgb("#49454F"), BindingMode.OneWay);

        /// <summary>
        /// Identifies the BookmarkMoreIconHoverForegroundColor property.
        /// </summary>
        private static readonly BindableProperty BookmarkMoreIconHoverForegroundColorProperty = BindableProperty.Create(nameof(BookmarkMoreIconHoverForegroundColor), typeof(Color), typeof(OutlineView), Color.FromArgb("#49454F"), BindingMode.OneWay);

        /// <summary>
        /// Identifies the BookmarkMoreIconPressedForegroundColor property.
        /// </summary>
        private static readonly BindableProperty BookmarkMoreIconPressedForegroundColorProperty = BindableProperty.Create(nameof(BookmarkMoreIconPressedForegroundColor), typeof(Color), typeof(OutlineView), Color.FromArgb("#49454F"), BindingMode.OneWay);

        /// <summary>
        /// Identifies the BookmarkMoreIconNormalBackgroundColor property.
        /// </summary>
        private static readonly BindableProperty BookmarkMoreIconNormalBackgroundColorProperty = BindableProperty.Create(nameof(BookmarkMoreIconNormalBackgroundColor), typeof(Color), typeof(OutlineView), Colors.Transparent, BindingMode.OneWay);

        /// <summary>
        /// Identifies the BookmarkMoreIconHoverBackgroundColor property.
        /// </summary>
        private static readonly BindableProperty BookmarkMoreIconHoverBackgroundColorProperty = BindableProperty.Create(nameof(BookmarkMoreIconHoverBackgroundColor), typeof(Color), typeof(OutlineView), Colors.Transparent, BindingMode.OneWay);

        /// <summary>
        /// Identifies the BookmarkMoreIconPressedBackgroundColor property.
        /// </summary>
        private static readonly BindableProperty BookmarkMoreIconPressedBackgroundColorProperty = BindableProperty.Create(nameof(BookmarkMoreIconPressedBackgroundColor), typeof(Color), typeof(OutlineView), Color.FromArgb("#1F49454F"), BindingMode.OneWay);

        /// <summary>
        /// Identifies the BookmarkEditMenuItemBackgroundColor property.
        /// </summary>
        private static readonly BindableProperty BookmarkEditMenuItemBackgroundColorProperty = BindableProperty.Create(nameof(BookmarkEditMenuItemBackgroundColor), typeof(Color), typeof(OutlineView), Color.FromArgb("#EEE8F4"), BindingMode.OneWay);

        /// <summary>
        /// Identifies the BookmarkEditMenuItemIconColor property.
        /// </summary>
        private static readonly BindableProperty BookmarkEditMenuItemIconColorProperty = BindableProperty.Create(nameof(BookmarkEditMenuItemIconColor), typeof(Color), typeof(OutlineView), Color.FromArgb("#1C1B1F"), BindingMode.OneWay);

        /// <summary>
        /// Identifies the OutlineEditMenuItemHoverBackgroundColor property.
        /// </summary>
        private static readonly BindableProperty OutlineEditMenuItemHoverBackgroundColorProperty = BindableProperty.Create(nameof(OutlineEditMenuItemHoverBackgroundColor), typeof(Color), typeof(OutlineView), Color.FromArgb("#1C1B1F14"), BindingMode.OneWay);

        /// <summary>
        /// Identifies the BookmarkButtonBackgroundColor property.
        /// </summary>
        private static readonly BindableProperty BookmarkButtonBackgroundColorProperty = BindableProperty.Create(nameof(BookmarkButtonBackgroundColor), typeof(Color), typeof(OutlineView), Color.FromArgb("#6750A4"), BindingMode.OneWay);

        /// <summary>
        /// Identifies the BookmarkButtonForegroundColor property.
        /// </summary>
        private static readonly BindableProperty BookmarkButtonForegroundColorProperty = BindableProperty.Create(nameof(BookmarkButtonForegroundColor), typeof(Color), typeof(OutlineView), Color.FromArgb("#FFFFFF"), BindingMode.OneWay);

        /// <summary>
        /// Identifies the BookmarkButtonDisableBackgroundColor property.
        /// </summary>
        private static readonly BindableProperty BookmarkButtonDisableBackgroundColorProperty = BindableProperty.Create(nameof(BookmarkButtonDisableBackgroundColor), typeof(Color), typeof(OutlineView), Color.FromRgba(28, 27, 31, 10), BindingMode.OneWay);

        /// <summary>
        /// Identifies the BookmarkButtonDisableForegroundColor property.
        /// </summary>
        private static readonly BindableProperty BookmarkButtonDisableForegroundColorProperty = BindableProperty.Create(nameof(BookmarkButtonDisableForegroundColor), typeof(Color), typeof(OutlineView), Color.FromRgba(27, 31, 97, 96), BindingMode.OneWay);

        /// <summary>
        /// Identifies the BookmarkEditMenuItemTextColor property.
        /// </summary>
        private static readonly BindableProperty BookmarkEditMenuItemTextColorProperty = BindableProperty.Create(nameof(BookmarkEditMenuItemTextColor), typeof(Color), typeof(OutlineView), Color.FromArgb("#1C1B1F"), BindingMode.OneWay);

        /// <summary>
        /// Identifies the OutlineNoOutlineNormalTextColorProperty property.
        /// </summary>
        private static readonly BindableProperty OutlineNoOutLineNormalTextColorProperty = BindableProperty.Create("OutlineNoOutlineTextColor", typeof(Microsoft.Maui.Graphics.Color), typeof(OutlineView), Color.FromArgb("#611C1B1F"), BindingMode.OneWay);

        /// <summary>
        /// Identifies the BookmarkRenameCloseIconNormalBackgroundColor property.
        /// </summary>
        private static readonly BindableProperty BookmarkRenameCloseIconNormalBackgroundColorProperty = BindableProperty.Create(nameof(BookmarkRenameCloseIconNormalBackgroundColor), typeof(Color), typeof(OutlineView), Colors.Transparent, BindingMode.OneWay);

        /// <summary>
        /// Identifies the BookmarkRenameCloseIconHoverBackgroundColor property.
        /// </summary>
        private static readonly BindableProperty BookmarkRenameCloseIconHoverBackgroundColorProperty = BindableProperty.Create(nameof(BookmarkRenameCloseIconHoverBackgroundColor), typeof(Color), typeof(OutlineView), Color.FromRgba(73, 69, 79, 20), BindingMode.OneWay);

        /// <summary>
        /// Identifies the BookmarkRenameCloseIconPressedBackgroundColor property.
        /// </summary>
        private static readonly BindableProperty BookmarkRenameCloseIconPressedBackgroundColorProperty = BindableProperty.Create(nameof(BookmarkRenameCloseIconPressedBackgroundColor), typeof(Color), typeof(OutlineView), Color.FromRgba(73, 69, 79, 31), BindingMode.OneWay);

        /// <summary>
        /// Identifies the BookmarkRenameCloseIconNormalForegroundColor property.
        /// </summary>
        private static readonly BindableProperty BookmarkRenameCloseIconNormalForegroundColorProperty = BindableProperty.Create(nameof(BookmarkRenameCloseIconNormalForegroundColor), typeof(Color), typeof(OutlineView), Color.FromArgb("#1C1B1F"), BindingMode.OneWay);

        /// <summary>
        /// Identifies the BookmarkRenameCloseIconHoverForegroundColor property.
        /// </summary>
        private static readonly BindableProperty BookmarkRenameCloseIconHoverForegroundColorProperty = BindableProperty.Create(nameof(BookmarkRenameCloseIconHoverForegroundColor), typeof(Color), typeof(OutlineView), Color.FromArgb("#1C1B1F"), BindingMode.OneWay);

        /// <summary>
        /// Identifies the BookmarkRenameCloseIconPressedForegroundColor property.
        /// </summary>
        private static readonly BindableProperty BookmarkRenameCloseIconPressedForegroundColorProperty = BindableProperty.Create(nameof(BookmarkRenameCloseIconPressedForegroundColor), typeof(Color), typeof(OutlineView), Color.FromArgb("#49454F"), BindingMode.OneWay);

        /// <summary>
        /// Identifies the BookmarkTextInputFocusedStrokeColor property.
        /// </summary>
        private static readonly BindableProperty BookmarkTextInputFocusedStrokeColorProperty = BindableProperty.Create(nameof(BookmarkTextInputFocusedStrokeColor), typeof(Color), typeof(OutlineView), Color.FromArgb("#6750A4"), BindingMode.OneWay);

        /// <summary>
        /// Identifies the OutlineHoverColor property.
        /// </summary>
        private static readonly BindableProperty OutlineHoverColorProperty = BindableProperty.Create(nameof(OutlineHoverColor), typeof(Color), typeof(OutlineView), Color.FromArgb("#141C1B1F"), BindingMode.OneWay);

        /// <summary>
        /// The list element for bookmarks.
        /// </summary>
        private ObservableCollection<BookmarkPaneBindingContext>? currentListElements;

        /// <summary>
        /// The current custom bookmark list element for bookmarks.
        /// </summary>
        private ObservableCollection<CustomBookmarkBindingContext>? currentCustomBookmarBindingList;

        /// <summary>
        /// Stores the custom bookmarks of the PDF viewer.
        /// </summary>
        private ObservableCollection<Bookmark>? customBookmarksElements;

        /// <summary>
        /// The overlay container grid that specifies the container view of the outline view.
        /// </summary>
        private Grid? overlayContainer;

        /// <summary>
        /// The grid represents the container for the list view.
        /// </summary>
        private CustomGrid? outlineContainer;

        /// <summary>
        /// The grid represents the container for the tab view.
        /// </summary>
        private Grid? tabViewContainer;

        /// <summary>
        /// The label is used to display a message when there are no bookmarks available.
        /// </summary>
        private Label? noBookmarksLabel;

        /// <summary>
        /// The label is used to display a message when there are no custom bookmarks available.
        /// </summary>
        private Label? noCustomBookmarksLabel;

        /// <summary>
        /// The list view used to display the list of bookmarks.
        /// </summary>
        private SfListView? listView;

        /// <summary>
        /// The SfListView is used to display the list of custom bookmarks.
        /// </summary>
        private SfListView? customBookmarkListView;

        /// <summary>
        /// The SfTabView is used to display the tab view with outline and custom bookmarks.
        /// </summary>
        private SfTabView? tabView;

        /// <summary>
        /// The TabItemCollection is used to store the tab items in the SfTabView.
        /// </summary>
        private TabItemCollection? tabItems;

        /// <summary>
        /// The button used to add a custom bookmark.
        /// </summary>
        private Button? addCustomBookmarkButton;

        /// <summary>
        /// The border represents the edit menu view.
        /// </summary>
        private CustomBorder? editMenu;

        /// <summary>
        /// The rename entry is used to rename the custom bookmarks.
        /// </summary>
        private CustomBookmarkEditEntry? currentRenameEntry;

        /// <summary>
        /// The converter for flow direction to rotation.
        /// </summary>
        private FlowDirectionToRotationConverter? flowDirectionToRotationConverter;

        /// <summary>
        /// The converter for outline element expand icon.
        /// </summary>
        private OutlineElementExpandIconConverter? outlineElementExpandIconConverter;

        /// <summary>
        /// The converter for outline element margin.
        /// </summary>
        private OutlineElementMarginConverter? outlineElementMarginConverter;

        /// <summary>
        /// The converter for outline element padding.
        /// </summary>
        private OutlineElementPaddingConverter? outlineElementPaddingConverter;

        /// <summary>
        /// The converter for outline element custom bookmark icon.
        /// </summary>
        private OutlineElementCustomBookmarkIconConverter? outlineElementCustomBookmarkIconConverter;

        /// <summary>
        /// The visual container for the custom bookmark list view.
        /// </summary>
        private VisualContainer? customBookmarkListViewVisualContainer;

        /// <summary>
        /// The border represents the floating button disable state.
        /// </summary>
        private Border? floatingButtonDisableState;

        /// <summary>
        /// The PDF viewer instance.
        /// </summary>
        private CalvaRo? pdfViewer;

        /// <summary>
        /// The currently selected outline item for showing the menu.
        /// </summary>
        private MaterialIconButton? selectedMoreMenu;

        /// <summary>
        /// The style for list view items.
        /// </summary>
        private Style? listViewItemStyle;

        /// <summary>
        /// The list view used to show the edit list items.
        /// </summary>
        private SfListView? editListItem;
        #region Events

        /// <summary>
        /// Occurs when an outline list view item is tapped.
        /// </summary>
        internal event EventHandler<EventArgs>? OutlineListViewItemTapped;

        /// <summary>
        /// Occurs when a custom bookmark item is tapped.
        /// </summary>
        internal event EventHandler<EventArgs>? CustomBookmarkItemTapped;

        /// <summary>
        /// Occurs when a custom bookmark is removed.
        /// </summary>
        private EventHandler<OutlineEventArgs>? CustomBookmarkRemoved;

        /// <summary>
        /// Occurs when the add custom bookmark button is pressed.
        /// </summary>
        internal event EventHandler<EventArgs>? AddCustomBookmarkPressed;
        #endregion

        #region Private Variables

        /// <summary>
        /// The selected index is used to track the selected custom bookmark item index.
        /// </summary>
        private int selectedCutomBookmarkIndex = -1;

        /// <summary>
        /// The current page number.
        /// </summary>
        private int currentPageNumber = 0;

        /// <summary>
        /// The value is used to store the custom bookmark's Thumb position.
        /// </summary>
        private int customBookmarkListViewScrollY;

        /// <summary>
        /// The custom bookmark list view text.
        /// </summary>
        private string customBookmarkText = CalvaRoResources.GetLocalizedString("AddBookmark") ?? "Add bookmark";
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the foreground color of the highlighted toolbar item.
        /// </summary>
        internal Color OutlineHoverColor
        {
            get { return (Color)GetValue(OutlineHoverColorProperty); }
        }

        /// <summary>
        /// Gets or sets the font size of the outline tab item label.
        /// </summary>
        internal double OutlineTitleLabelFontSize
        {
            get { return (double)GetValue(OutlineTitleLabelFontSizeProperty); }
        }

        /// <summary>
        /// Gets or sets the color of the outline tab item label.
        /// </summary>
        internal Color OutlineTitleLabelTextColor
        {
            get { return (Color)GetValue(OutlineTitleLabelTextColorProperty); }
        }

        /// <summary>
        /// Gets or sets the color used to customize the tab view container of the outline.
        /// </summary>
        internal Color OutlineTabViewContainerBackground
        {
            get { return (Color)GetValue(OutlineTabViewContainerBackgroundProperty); }
        }

        /// <summary>
        /// Gets or sets the color used to customize the outline container.
        /// </summary>
        internal Color OutlineContainerBackgroundColor
        {
            get { return (Color)GetValue(OutlineContainerBackgroundColorProperty); }
        }

        /// <summary>
        /// Gets or sets the color used to customize the outline separator.
        /// </summary>
        internal Color OutlineSeparatorBackgroundColor
        {
            get { return (Color)GetValue(OutlineSeparatorBackgroundColorProperty); }
        }

        /// <summary>
        /// Gets or sets the font used by the font in the outline title bar.
        /// </summary>
        internal double OutlineTitleFontSize
        {
            get { return (double)GetValue(OutlineTitleFontSizeProperty); }
        }

        /// <summary>
        /// Gets or sets the color used to customize the outline title.
        /// </summary>
        internal Color OutlineTitleTextColor
        {
            get { return (Color)GetValue(OutlineTitleTextColorProperty); }
        }

        /// <summary>
        /// Gets or sets the font size of the outline header indicator.
        /// </summary>
        internal double OutlineExpanderFontSize
        {
            get { return (double)GetValue(OutlineExpanderFontSizeProperty); }
        }

        /// <summary>
        /// Gets or sets the color used to customize the strokes of the outline header indicator.
        /// </summary>
        internal Color OutlineExpanderIconForegroundColor
        {
            get { return (Color)GetValue(OutlineExpanderIconForegroundColorProperty); }
        }

        /// <summary>
        /// Gets or sets the color used to customize the strokes of the outline header indicator on hover.
        /// </summary>
        internal Color OutlineExpanderHoverIconForegroundColor
        {
            get { return (Color)GetValue(OutlineExpanderHoverIconForegroundColorProperty); }
        }

        /// <summary>
        /// Gets or sets the color used to customize the strokes of the outline header indicator on pressed state.
        /// </summary>
        internal Color OutlineExpanderPressedIconForegroundColor
        {
            get { return (Color)GetValue(OutlineExpanderPressedIconForegroundColorProperty); }
        }

        /// <summary>
        /// Gets or sets the corner radius of the outline’s child items' expander.
        /// </summary>
        internal double OutlineExpanderCornerRadius
        {
            get { return (double)GetValue(OutlineExpanderCornerRadiusProperty); }
        }

        /// <summary>
        /// Gets or sets the color used to customize the expander background.
        /// </summary>
        internal Color OutlineExpanderBackgroundColor
        {
            get { return (Color)GetValue(OutlineExpanderBackgroundColorProperty); }
        }

        /// <summary>
        /// Gets or sets the color used to customize the outline header indicator on hover.
        /// </summary>
        internal Color OutlineExpanderHoverBackgroundColor
        {
            get { return (Color)GetValue(OutlineExpanderHoverBackgroundColorProperty); }
        }

        /// <summary>
        /// Gets or sets the color used to customize the outline header indicator on pressed state.
        /// </summary>
        internal Color OutlineExpanderPressedBackgroundColor
        {
            get { return (Color)GetValue(OutlineExpanderPressedBackgroundColorProperty); }
        }

        /// <summary>
        /// Gets or sets the color used to customize the expander border.
        /// </summary>
        internal Color OutlineExpanderIconBorderColor
        {
            get { return (Color)GetValue(OutlineExpanderIconBorderColorProperty); }
        }

        /// <summary>
        /// Gets or sets the color used to customize the outline header indicator on hover.
        /// </summary>
        internal Color OutlineExpanderHoverIconBorderColor
        {
            get { return (Color)GetValue(OutlineExpanderHoverIconBorderColorProperty); }
        }

        /// <summary>
        /// Gets or sets the color used to customize the outline header indicator on pressed state.
        /// </summary>
        internal Color OutlineExpanderPressedIconBorderColor
        {
            get { return (Color)GetValue(OutlineExpanderPressedIconBorderColorProperty); }
        }

        /// <summary>
        /// Gets or sets the thickness of the strokes in the options button.
        /// </summary>
        internal double OutlineExpanderIconBorderThickness
        {
            get { return (double)GetValue(OutlineExpanderIconBorderThicknessProperty); }
        }

        /// <summary>
        /// Gets or sets the thickness of the strokes in the outline header indicator on hover.
        /// </summary>
        internal double OutlineExpanderHoverIconBorderThickness
        {
            get { return (double)GetValue(OutlineExpanderHoverIconBorderThicknessProperty); }
        }

        /// <summary>
        /// Gets or sets the thickness of the strokes in the outline header indicator on pressed state.
        /// </summary>
        internal double OutlineExpanderPressedIconBorderThickness
        {
            get { return (double)GetValue(OutlineExpanderPressedIconBorderThicknessProperty); }
        }

        /// <summary>
        /// Gets or sets the background color of the close button.
        /// </summary>
        internal Color OutlineCloseButtonBackgroundColor
        {
            get { return (Color)GetValue(OutlineCloseButtonBackgroundColorProperty); }
        }

        /// <summary>
        /// Gets or sets the background color of the close button on hover.
        /// </summary>
        internal Color OutlineCloseButtonHoverBackgroundColor
        {
            get { return (Color)GetValue(OutlineCloseButtonHoverBackgroundColorProperty); }
        }

        /// <summary>
        /// Gets or sets the background color of the close button on pressed state.
        /// </summary>
        internal Color OutlineCloseButtonPressedBackgroundColor
        {
            get { return (Color)GetValue(OutlineCloseButtonPressedBackgroundColorProperty); }
        }

        /// <summary>
        /// Gets or sets the size of the font in the close button.
        /// </summary>
        internal double OutlineCloseButtonFontSize
        {
            get { return (double)GetValue(OutlineCloseButtonFontSizeProperty); }
        }

        /// <summary>
        /// Gets or sets the color used to customize the stroke color of the close button.
        /// </summary>
        internal Color OutlineCloseButtonIconBorderColor
        {
            get { return (Color)GetValue(OutlineCloseButtonIconBorderColorProperty); }
        }

        /// <summary>
        /// Gets or sets the color used to customize the stroke color of the close button on hover.
        /// </summary>
        internal Color OutlineCloseButtonHoverIconBorderColor
        {
            get { return (Color)GetValue(OutlineCloseButtonHoverIconBorderColorProperty); }
        }

        /// <summary>
        /// Gets or sets the color used to customize the stroke color of the close button on pressed state.
        /// </summary>
        internal Color OutlineCloseButtonPressedIconBorderColor
        {
            get { return (Color)GetValue(OutlineCloseButtonPressedIconBorderColorProperty); }
        }

        /// <summary>
        /// Gets or sets the thickness of the stroke color of the close button.
        /// </summary>
        internal double OutlineCloseButtonIconBorderThickness
        {
            get { return (double)GetValue(OutlineCloseButtonIconBorderThicknessProperty); }
        }

        /// <summary>
        /// Gets or sets the thickness of the stroke color of the close button on hover.
        /// </summary>
        internal double OutlineCloseButtonHoverIconBorderThickness
        {
            get { return (double)GetValue(OutlineCloseButtonHoverIconBorderThicknessProperty); }
        }

        /// <summary>
        /// Gets or sets the thickness of the stroke color of the close button on pressed state.
        /// </summary>
        internal double OutlineCloseButtonPressedIconBorderThickness
        {
            get { return (double)GetValue(OutlineCloseButtonPressedIconBorderThicknessProperty); }
        }

        /// <summary>
        /// Gets or sets the color used to customize the text color of the close button.
        /// </summary>
        internal Color OutlineCloseButtonIconForegroundColor
        {
            get { return (Color)GetValue(OutlineCloseButtonIconForegroundColorProperty); }
        }

        /// <summary>
        /// Gets or sets the color used to customize the text color of the close button on hover.
        /// </summary>
        internal Color OutlineCloseButtonHoverIconForegroundColor
        {
            get { return (Color)GetValue(OutlineCloseButtonHoverIconForegroundColorProperty); }
        }

        /// <summary>
        /// Gets or sets the color used to customize the text color of the close button on pressed state.
        /// </summary>
        internal Color OutlineCloseButtonPressedIconForegroundColor
        {
            get { return (Color)GetValue(OutlineCloseButtonPressedIconForegroundColorProperty); }
        }

        /// <summary>
        /// Gets or sets the color applied to the more icon for bookmarks in its normal state.
        /// </summary>
        internal Color BookmarkMoreIconNormalForegroundColor
        {
            get { return (Color)GetValue(BookmarkMoreIconNormalForegroundColorProperty); }
        }

        /// <summary>
        /// Gets or sets the color applied to the more icon for bookmarks when hovered.
        /// </summary>
        internal Color BookmarkMoreIconHoverForegroundColor
        {
            get { return (Color)GetValue(BookmarkMoreIconHoverForegroundColorProperty); }
        }

        /// <summary>
        /// Gets or sets the color used to customize the text color of the more icon for bookmark on pressed state.
        /// </summary>
        internal Color BookmarkMoreIconPressedForegroundColor
        {
            get { return (Color)GetValue(BookmarkMoreIconPressedForegroundColorProperty); }
        }

        /// <summary>
        /// Gets or sets the color used to customize the background color of the more icon of bookmark in its normal state.
        /// </summary>
        internal Color BookmarkMoreIconNormalBackgroundColor
        {
            get { return (Color)GetValue(BookmarkMoreIconNormalBackgroundColorProperty); }
        }

        /// <summary>
        /// Gets or sets the color used to customize the background color of the more icon of bookmark on hover state.
        /// </summary>
        internal Color BookmarkMoreIconHoverBackgroundColor
        {
            get { return (Color)GetValue(BookmarkMoreIconHoverBackgroundColorProperty); }
        }

        /// <summary>
        /// Gets or sets the color used to customize the background color of the more icon of bookmark on pressed state.
        /// </summary>
        internal Color BookmarkMoreIconPressedBackgroundColor
        {
            get { return (Color)GetValue(BookmarkMoreIconPressedBackgroundColorProperty); }
        }

        /// <summary>
        /// Gets or sets the color used to customize the background color of the bookmark edit menu item.
        /// </summary>
        internal Color BookmarkEditMenuItemBackgroundColor
        {
            get { return (Color)GetValue(BookmarkEditMenuItemBackgroundColorProperty); }
        }

        /// <summary>
        /// Gets or sets the color used to customize the icon of the bookmark edit menu item.
        /// </summary>
        internal Color BookmarkEditMenuItemIconColor
        {
            get { return (Color)GetValue(BookmarkEditMenuItemIconColorProperty); }
        }

        /// <summary>
        /// Gets or sets the color used to customize the background color of the outline edit menu item on hover state.
        /// </summary>
        internal Color OutlineEditMenuItemHoverBackgroundColor
        {
            get { return (Color)GetValue(OutlineEditMenuItemHoverBackgroundColorProperty); }
        }

        /// <summary>
        /// Gets or sets the color used to customize the text color of the no bookmark item.
        /// </summary>
        internal Color OutlineNoBookMarkTextColor
        {
            get { return (Color)GetValue(OutlineNoBookMarkTextColorProperty); }
        }

        /// <summary>
        /// Gets or sets the color used to customize the normal background color of the custom bookmark button.
        /// </summary>
        internal Color BookmarkButtonBackgroundColor
        {
            get { return (Color)GetValue(BookmarkButtonBackgroundColorProperty); }
        }

        /// <summary>
        /// Gets or sets the color used to customize the normal foreground color of the custom bookmark button.
        /// </summary>
        internal Color BookmarkButtonForegroundColor
        {
            get { return (Color)GetValue(BookmarkButtonForegroundColorProperty); }
        }

        /// <summary>
        /// Gets or sets the color used to customize the disabled background color of the custom bookmark button.
        /// </summary>
        internal Color BookmarkButtonDisableBackgroundColor
        {
            get { return (Color)GetValue(BookmarkButtonDisableBackgroundColorProperty); }
        }

        /// <summary>
        /// Gets or sets the color used to customize the disabled foreground color of the custom bookmark button.
        /// </summary>
        internal Color BookmarkButtonDisableForegroundColor
        {
            get { return (Color)GetValue(BookmarkButtonDisableForegroundColorProperty); }
        }

        /// <summary>
        /// Gets or sets the color used to customize the text color of the bookmark edit menu item.
        /// </summary>
        internal Color BookmarkEditMenuItemTextColor
        {
            get { return (Color)GetValue(BookmarkEditMenuItemTextColorProperty); }
        }

        /// <summary>
        /// Gets or sets the color used to customize the text color of the outline’s child items.
        /// </summary>
        internal Color OutlineNoOutlineNormalTextColor
        {
            get { return (Color)GetValue(OutlineNoOutLineNormalTextColorProperty); }
        }

        /// <summary>
        /// Gets or sets the color used to customize the normal background color of the custom bookmark rename close icon.
        /// </summary>
        internal Color BookmarkRenameCloseIconNormalBackgroundColor
        {
            get { return (Color)GetValue(BookmarkRenameCloseIconNormalBackgroundColorProperty); }
        }

        /// <summary>
        /// Gets or sets the color used to customize the hover background color of the custom bookmark rename close icon.
        /// </summary>
        internal Color BookmarkRenameCloseIconHoverBackgroundColor
        {
            get { return (Color)GetValue(BookmarkRenameCloseIconHoverBackgroundColorProperty); }
        }

        /// <summary>
        /// Gets or sets the color used to customize the pressed background color of the custom bookmark rename close icon.
        /// </summary>
        internal Color BookmarkRenameCloseIconPressedBackgroundColor
        {
            get { return (Color)GetValue(BookmarkRenameCloseIconPressedBackgroundColorProperty); }
        }

        /// <summary>
        /// Gets or sets the color used to customize the normal foreground color of the custom bookmark rename close icon.
        /// </summary>
        internal Color BookmarkRenameCloseIconNormalForegroundColor
        {
            get { return (Color)GetValue(BookmarkRenameCloseIconNormalForegroundColorProperty); }
        }

        /// <summary>
        /// Gets or sets the color used to customize the hover foreground color of the custom bookmark rename close icon.
        /// </summary>
        internal Color BookmarkRenameCloseIconHoverForegroundColor
        {
            get { return (Color)GetValue(BookmarkRenameCloseIconHoverForegroundColorProperty); }
        }

        /// <summary>
        /// Gets or sets the color used to customize the pressed foreground color of the custom bookmark rename close icon.
        /// </summary>
        internal Color BookmarkRenameCloseIconPressedForegroundColor
        {
            get { return (Color)GetValue(BookmarkRenameCloseIconPressedForegroundColorProperty); }
        }

        /// <summary>
        /// Gets or sets the color used to customize the focused stroke color of the custom bookmark text input.
        /// </summary>
        internal Color BookmarkTextInputFocusedStrokeColor
        {
            get { return (Color)GetValue(BookmarkTextInputFocusedStrokeColorProperty); }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="OutlineView"/> class.
        /// </summary>
        /// <param name="e"><see cref="CalvaRo"/> element.</param>
        internal OutlineView(CalvaRo e)
        {
            pdfViewer = e;
            // Theme resources are initialized before any control is created, so the values read
            // during construction come from the theme.
            ApplyDynamicStyles();
            flowDirectionToRotationConverter = new FlowDirectionToRotationConverter();

            outlineElementExpandIconConverter = new OutlineElementExpandIconConverter();
            outlineElementMarginConverter = new OutlineElementMarginConverter();
            outlineElementPaddingConverter = new OutlineElementPaddingConverter();
            outlineElementCustomBookmarkIconConverter = new OutlineElementCustomBookmarkIconConverter();
            // The converters must exist before InitializeComponent, because the templates and
            // bindings built there refer to them.
            this.InitializeComponent();
        }
        #endregion

        /// <summary>
        /// Initializes the component and sets up the UI elements.
        /// </summary>
        private void InitializeComponent()
        {
            this.PropertyChanged += this.OutlineView_PropertyChanged;

            overlayContainer = this.CreateOverlayContainer();
            listView = this.CreateOutlineListView();
            customBookmarkListView = this.CreateCustomBookmarkListView();
            tabViewContainer = this.CreateTabViewContainer(listView, customBookmarkListView);
            addCustomBookmarkButton = this.CreateCustomBookmarkButton();
            outlineContainer = this.CreateListViewContainer(tabViewContainer);
            var tabViewTapGesture = new TapGestureRecognizer();
            tabViewTapGesture.Tapped += this.TapGestureRecognizer_Tapped;
            outlineContainer.GestureRecognizers.Add(tabViewTapGesture);

            editMenu = this.CreateEditMenu();
            floatingButtonDisableState = this.CreateFloatingButtonDisableState();
            if (DeviceInfo.Current.Idiom == DeviceIdiom.Desktop || DeviceInfo.Current.Idiom == DeviceIdiom.Tablet)
            {
                Grid.SetColumn(outlineContainer, 1);
                overlayContainer.Children.Add(outlineContainer);
                Children.Add(overlayContainer);
            }
            else
            {
                Children.Add(outlineContainer);
            }

            if (floatingButtonDisableState is not null)
            {
                Children.Add(floatingButtonDisableState);
            }

            if (addCustomBookmarkButton is not null)
            {
                Children.Add(addCustomBookmarkButton);
            }
        }

        /// <summary>
        /// Creates the floating button disable state control.
        /// </summary>
        /// <returns>A <see cref="Border"/> element representing the floating button disable state.</returns>
        private Border CreateFloatingButtonDisableState()
        {
            InverseBooleanConverter outlineEditButtonConverter = new InverseBooleanConverter();
            var border = new Border
            {
                BackgroundColor = BookmarkButtonDisableBackgroundColor,
                HeightRequest = 56,
                WidthRequest = 56,
                HorizontalOptions = LayoutOptions.End,
                Stroke = Colors.Transparent,
                Content = new Label
                {
                    Text = "\uE729",
                    FontFamily = "MauiMaterialAssets",
                    FontSize = 24,
                    TextColor = BookmarkButtonDisableForegroundColor,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                },
                StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = 16 }
            };

            // The disabled placeholder binds to the same IsEnabled flag as the add button, passed
            // through an inverse converter. Exactly one of the two is visible at any time.
            border.SetBinding(IsVisibleProperty, BindingHelper.CreateBinding(nameof(OutlineElementCustomBookmarkIconConverter.IsEnabled), (OutlineElementCustomBookmarkIconConverter outlineElementCustomBookmarkIconConverter) => outlineElementCustomBookmarkIconConverter.IsEnabled, null, BindingMode.Default, outlineEditButtonConverter, source: outlineElementCustomBookmarkIconConverter));

            return border;
        }

        /// <summary>
        /// Handles the tap gesture event for the outline view.
        /// </summary>
        /// <remarks>If the edit menu is visible, this method removes it when the outline view is tapped.
        /// This method is intended to be used as an event handler for tap gesture events on the outline view.</remarks>
        /// <param name="sender">The source of the tap gesture event.</param>
        /// <param name="e">The event data associated with the tap gesture.</param>
        private void TapGestureRecognizer_Tapped(object? sender, TappedEventArgs e)
        {
            // A tap anywhere on the panel closes the menu, clears the highlight on the more
            // button, and commits any rename whose entry has lost focus.
            RemoveEditMenu();
            if (selectedMoreMenu != null)
            {
                selectedMoreMenu.NormalBackgroundColor = BookmarkMoreIconNormalBackgroundColor;
                selectedMoreMenu = null;
            }

            if (currentRenameEntry is not null)
            {
                this.UpdateRenameText(currentRenameEntry?.Text);
            }
        }

        /// <summary>
        /// Creates the "more" menu.
        /// </summary>
        /// <returns>The created <see cref="CustomBorder"/> which contain the rename and delete options.</returns>
        private CustomBorder CreateEditMenu()
        {
            CustomBorder menu = new CustomBorder
            {
                WidthRequest = 133,
                HeightRequest = 96,
                Stroke = Colors.Transparent,
                Padding = new Thickness(0, 6, 0, 0),
                BackgroundColor = BookmarkEditMenuItemBackgroundColor
            };

            ObservableCollection<ContextMenuItem> moreMenuItems = new ObservableCollection<ContextMenuItem>()
            { new ContextMenuItem(CalvaRoResources.GetLocalizedString("Rename"), "\uE756"), new ContextMenuItem(CalvaRoResources.GetLocalizedString("Delete"), "\uE70F") };

            menu.StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle
            {
                CornerRadius = 5
            };

            menu.Shadow = new Shadow
            {
                Brush = new SolidColorBrush(Color.FromArgb("#000000")),
                Offset = new Point(1, 3d),
                Radius = 5,
                Opacity = 0.3f
            };

            this.editListItem = new SfListView()
            {
                AutoFitMode = AutoFitMode.DynamicHeight,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                SelectionBackground = Colors.Transparent,
                ItemsSource = moreMenuItems,
            };

            this.editListItem.ItemTapped += this.EditListItem_ItemTapped;
            this.editListItem.ItemTemplate = new DataTemplate(() =>
            {
                HorizontalStackLayout horizontalLayout = new HorizontalStackLayout()
                {
                    Spacing = 12,
                    HeightRequest = 40
                };

                Label iconLabel = new Label
                {
                    FontFamily = "MauiMaterialAssets",
                    FontSize = 18,
                    FontAutoScalingEnabled = false,
                    Padding = this.pdfViewer?.FlowDirection == FlowDirection.RightToLeft ? new Thickness(0, 11, 14, 11) : new Thickness(14, 11, 0, 11),
                    TextColor = this.BookmarkEditMenuItemIconColor,
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center
                };

                iconLabel.SetBinding(Label.TextProperty, BindingHelper.CreateBinding(nameof(ContextMenuItem.Icon), (ContextMenuItem item) => item.Icon));
                horizontalLayout.Children.Add(iconLabel);

                Label nameLabel = new Label
                {
                    FontSize = 14,
                    FontAutoScalingEnabled = false,
                    Padding = new Thickness(0, 10, 0, 10),
                    TextColor = this.BookmarkEditMenuItemTextColor,
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center
                };

                nameLabel.SetBinding(Label.TextProperty, BindingHelper.CreateBinding(nameof(ContextMenuItem.Name), (ContextMenuItem item) => item.Name));
                horizontalLayout.Children.Add(nameLabel);

                this.EditMenuItemStyle(horizontalLayout);
                return horizontalLayout;
            });
            menu.Content = this.editListItem;
            return menu;
        }

        /// <summary>
        /// Sets the style of the provided horizontal stack layout to match the style of menu list item.
        /// </summary>
        /// <param name="viewLayout">The horizontal stack layout control whose style should be customized.
        /// This control will be updated to reflect the theme and appearance of menu list item.</param>
        private void EditMenuItemStyle(HorizontalStackLayout viewLayout)
        {
            // Define the Normal State
            VisualStateGroupList visualStateGroups = new VisualStateGroupList();
            VisualStateGroup commonStatesGroup = new VisualStateGroup
            {
                Name = "CommonStates"
            };

            VisualState normalState = new VisualState
            {
                Name = "Normal"
            };

            normalState.Setters.Add(new Setter
            {
                Property = VisualElement.BackgroundColorProperty,
                Value = Colors.Transparent,
            });

            // Define the PointerOver State
            VisualState pressedState = new VisualState
            {
                Name = "PointerOver"
            };

            pressedState.Setters.Add(new Setter
            {
                Property = VisualElement.BackgroundColorProperty,
                Value = this.OutlineEditMenuItemHoverBackgroundColor,
            });

            // Add the states to the group
            commonStatesGroup.States.Add(normalState);
            commonStatesGroup.States.Add(pressedState);
            visualStateGroups.Add(commonStatesGroup);

            // Apply the VisualStateGroups to the Style
            Setter visualStateSetter = new Setter
            {
                Property = VisualStateManager.VisualStateGroupsProperty,
                Value = visualStateGroups
            };

            Style buttonStyle = new Style(typeof(HorizontalStackLayout));
            buttonStyle.Setters.Add(visualStateSetter);

            ResourceDictionary resourceDictionary = this.Resources;
            resourceDictionary[typeof(HorizontalStackLayout).FullName!] = buttonStyle;

            viewLayout.Style = buttonStyle;
        }

        /// <summary>
        /// Handles the ItemTapped event of the editListItem control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Syncfusion.Maui.ListView.ItemTappedEventArgs"/> instance containing the event data.</param>
        private void EditListItem_ItemTapped(object? sender, Syncfusion.Maui.ListView.ItemTappedEventArgs e)
        {
            if (e.DataItem is ContextMenuItem menuItem)
            {
                // Menu items are matched by their localized display names. These must be the same
                // strings that CreateEditMenu used to build them.
                if (menuItem.Name == CalvaRoResources.GetLocalizedString("Rename"))
                {
                    this.RenameCustomBookmarkItem();
                }
                else if (menuItem.Name == CalvaRoResources.GetLocalizedString("Delete"))
                {
                    this.DeleteCustomBookmarkItem();
                }
            }

            // The menu is closed after any tap on an item, including a tap that matches no known
            // action.
            this.RemoveEditMenu();
        }

        /// <summary>
        /// Renames the selected custom bookmark item and updates the UI accordingly.
        /// </summary>
        private void RenameCustomBookmarkItem()
        {
            if (currentCustomBookmarBindingList == null)
            {
                return;
            }

            // Only the selected row is switched into edit mode, and every other row is forced out
            // of it, so at most one rename input is visible at a time.
            if (this.selectedCutomBookmarkIndex > -1 && currentCustomBookmarBindingList.Count() > this.selectedCutomBookmarkIndex)
            {
                currentCustomBookmarBindingList[this.selectedCutomBookmarkIndex].IsAllowEdit = true;
            }

            for (int i = 0; i < currentCustomBookmarBindingList.Count; i++)
            {
                if (i != this.selectedCutomBookmarkIndex)
                {
                    currentCustomBookmarBindingList[i].IsAllowEdit = false;
                }
            }
        }

        /// <summary>
        /// Updates the text of the custom bookmark item based on the specified value.
        /// </summary>
        /// <param name="value">The new text to set for the bookmark. If empty, the bookmark will be set to "Untitled".</param>
        private void UpdateRenameText(string? value)
        {
            if (customBookmarksElements is not null && this.selectedCutomBookmarkIndex > -1 && this.selectedCutomBookmarkIndex < customBookmarksElements.Count)
            {
                var customBookmark = customBookmarksElements[this.selectedCutomBookmarkIndex];
                var currentText = customBookmark.Name;
                // An empty name is stored as "Untitled" so that a bookmark is never left without a
                // visible name.
                if (value == string.Empty)
                {
                    customBookmarksElements[this.selectedCutomBookmarkIndex].Name = "Untitled";
                }
                else
                {
                    customBookmarksElements[this.selectedCutomBookmarkIndex].Name = value;
                }
            }

            // The pending entry is cleared first, so that a later outside tap does not commit the
            // same text a second time.
            this.currentRenameEntry = null;
            this.CloseRenameEntry();
        }

        /// <summary>
        /// Deletes the selected custom bookmark item from the collection.
        /// </summary>
        private void DeleteCustomBookmarkItem()
        {
            if (customBookmarksElements is not null)
            {
                string? currentText = customBookmarksElements[this.selectedCutomBookmarkIndex].Name;
                // The index is reset to -1 straight after removal, because the old position may
                // now refer to a different bookmark.
                customBookmarksElements.RemoveAt(this.selectedCutomBookmarkIndex);
                this.selectedCutomBookmarkIndex = -1;
                // The removed bookmark's name is captured before RemoveAt, because the item is no
                // longer available from the collection after removal.
                OutlineEventArgs outlineEventArgs = new OutlineEventArgs(string.Empty, currentText);
                this.CustomBookmarkRemoved?.Invoke(this, outlineEventArgs);
                this.selectedMoreMenu = null;
            }
        }

        /// <summary>
        /// Handles the CollectionChanged event of the custom bookmarks elements.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Collections.Specialized.NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
        private void CustomBookmarksElements_CollectionChanged(object? sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // When the collection becomes empty, the empty-state label is shown, the bindings are
            // dropped and the selection is reset to -1. This keeps later index-based operations
            // from touching a removed item.
            if (this.customBookmarksElements is not null)
            {
                if (this.customBookmarksElements.Count == 0)
                {
                    this.CreateAndAddNoBookmarkLabel();
                    currentCustomBookmarBindingList?.Clear();
                    this.selectedCutomBookmarkIndex = -1;
                }
                else
                {
                    this.CheckCustomBookmarkList();
                }
            }

            // Any change to the collection can move rows, so the open menu is closed, and the add
            // button state is recomputed for the current page.
            this.RemoveEditMenu();
            this.UpdateButtonState();
        }

        /// <summary>
        /// Updates the outline view with the specified page number.
        /// </summary>
        /// <param name="pageNumber">The page number to display in the outline view.</param>
        internal void UpdateOutlineViewPageNumber(int pageNumber)
        {
            // The page number is stored before the state update because UpdateButtonState compares
            // bookmarks against it.
            this.currentPageNumber = pageNumber;
            this.UpdateButtonState();
        }

        /// <summary>
        /// Updates the state of the custom bookmark button based on the current page and custom bookmarks.
        /// </summary>
        private void UpdateButtonState()
        {
            if (this.outlineElementCustomBookmarkIconConverter is not null && this.customBookmarksElements is not null)
            {
                // Adding is disabled when any custom bookmark already points at the current page.
                // This stops the same page from being bookmarked twice. An empty collection leaves
                // adding enabled.
                this.outlineElementCustomBookmarkIconConverter.IsEnabled = !this.customBookmarksElements.Any(bookmark => bookmark.PageNumber == this.currentPageNumber);
            }
        }

        /// <summary>
        /// Creates a button for adding custom bookmarks.
        /// </summary>
        /// <returns>A <see cref="Button"/> instance representing the custom bookmark button.</returns>
        private Button CreateCustomBookmarkButton()
        {
            Button customBookmarkButton = new Button
            {
                Text = "\uE729",
                FontFamily = "MauiMaterialAssets",
                HeightRequest = 56,
                WidthRequest = 56,
                BackgroundColor = this.BookmarkButtonBackgroundColor,
                TextColor = this.BookmarkButtonForegroundColor,
                FontSize = 24,
                FontAutoScalingEnabled = false,
                HorizontalOptions = LayoutOptions.End,
                CornerRadius = 16,
                Shadow = new Shadow
                {
                    Offset = new Point(-1d, 0d),
                    Brush = Color.FromRgba("#000000"),
                    Radius = 8,
                    Opacity = 0.3f,
                },
            };

            ToolTipProperties.SetText(customBookmarkButton, this.customBookmarkText);

            // The add button is shown only while IsEnabled is true, which means the current page
            // has no custom bookmark yet.
            customBookmarkButton.SetBinding(IsVisibleProperty, BindingHelper.CreateBinding(nameof(OutlineElementCustomBookmarkIconConverter.IsEnabled), (OutlineElementCustomBookmarkIconConverter outlineElementCustomBookmarkIconConverter) => outlineElementCustomBookmarkIconConverter.IsEnabled, null, BindingMode.Default, source: outlineElementCustomBookmarkIconConverter));

            customBookmarkButton.SetAccessibility("Add Custom Bookmark");
            customBookmarkButton.AutomationId = "CustomBookmarksAddButton";
            customBookmarkButton.Clicked += this.CustomBookmarkButton_Clicked;
            return customBookmarkButton;
        }

        /// <summary>
        /// Handles the SizeAllocated event of the visual element.
        /// </summary>
        /// <param name="width">The new width of the element.</param>
        /// <param name="height">The new height of the element.</param>
        protected sealed override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            if (this.addCustomBookmarkButton is not null)
            {
                // The floating button and its disabled placeholder get the same top margin, so
                // they overlap exactly, 120 units above the bottom and 25 from the right. For
                // example, a height of 800 gives a top margin of 680.
                this.addCustomBookmarkButton.Margin = new Thickness(0, height - 120, 25, 0);
            }

            if (this.floatingButtonDisableState is not null)
            {
                this.floatingButtonDisableState.Margin = new Thickness(0, height - 120, 25, 0);
            }
        }

        /// <summary>
        /// Called when the parent of this view changes.
        /// </summary>
        protected sealed override void OnParentChanged()
        {
            base.OnParentChanged();
            if (this.Parent is null)
            {
                // The menu and rename state are cleared when the panel is detached, so it does not
                // reopen with a stale menu.
                this.RemoveEditMenu();
                this.CloseRenameEntry();
            }
        }

        /// <summary>
        /// Handles the Clicked event of the custom bookmark button.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The event data.</param>
        private void CustomBookmarkButton_Clicked(object? sender, EventArgs e)
        {
            // The binding list is synced before the add event is raised, and the add event's
            // handler adds the bookmark, which is then picked up through CollectionChanged.
            this.CheckCustomBookmarkList();
            this.RemoveEditMenu();
            this.CloseRenameEntry();
            this.AddCustomBookmarkPressed?.Invoke(sender, e);
            // The bookmark tab is selected after a bookmark is added, so that the new entry can be
            // seen.
            if (this.tabView != null && this.tabView.SelectedIndex != 1)
            {
                this.tabView.SelectedIndex = 1;
            }
        }

        /// <summary>
        /// Checks the list of custom bookmarks.
        /// </summary>
        private void CheckCustomBookmarkList()
        {
            if (customBookmarksElements is not null && currentCustomBookmarBindingList is not null)
            {
                // This keeps the binding list in step with the bookmark collection after a single
                // change. When the collection has grown, its last element is taken as the new one.
                // When it has shrunk, the first binding whose bookmark is no longer present is
                // removed.
                if (customBookmarksElements.Count > currentCustomBookmarBindingList.Count)
                {
                    var customBookmarkBindingContext = new CustomBookmarkBindingContext(customBookmarksElements.Last());
                    currentCustomBookmarBindingList.Add(customBookmarkBindingContext);
                }
                else if (customBookmarksElements.Count == 0)
                {
                    currentCustomBookmarBindingList?.Clear();
                }
                else
                {
                    var bookmarkToBeRemoved = currentCustomBookmarBindingList.FirstOrDefault(bookmark =>
                        bookmark.Bookmark is not null && !customBookmarksElements.Contains(bookmark.Bookmark));

                    if (bookmarkToBeRemoved is not null)
                    {
                        currentCustomBookmarBindingList.Remove(bookmarkToBeRemoved);
                    }
                }
            }

            // If the bookmark tab is currently showing the empty-state label, the list view is put
            // back. The ItemsSource is reassigned when it was never set or when the collection had
            // been emptied, because the binding list may have been cleared.
            if (this.tabItems is not null && tabItems[1].Content != customBookmarkListView && this.customBookmarkListView is not null)
            {
                if (this.customBookmarkListView.ItemsSource is null || (this.customBookmarksElements is not null && this.customBookmarksElements.Count == 0))
                {
                    this.customBookmarkListView.ItemsSource = currentCustomBookmarBindingList;
                }

                // The tab content swap is dispatched so that it runs after the current
                // collection-change notification has finished.
                this.Dispatcher.Dispatch(() =>
                {
                    if (this.tabItems is not null && this.customBookmarkListView is not null)
                    {
                        this.tabItems[1].Content = this.customBookmarkListView;
                    }
                });
            }
        }

        /// <summary>
        /// Assigns a collection of custom bookmarks to the internal collection and subscribes to change notifications.
        /// </summary>
        /// <remarks>Any previously assigned custom bookmarks collection is replaced.</remarks>
        /// <param name="customBookmarks">The collection of <see cref="Bookmark"/> objects to assign as custom bookmarks.</param>
        internal void AssignCustomBookmarkCollection(ObservableCollection<Bookmark>? customBookmarks)
        {
            this.customBookmarksElements = customBookmarks;
            // The subscription is made on the collection that was passed in.
            // PopulateCustomBookmarks later builds the bindings from this same collection.
            this.customBookmarksElements.CollectionChanged += this.CustomBookmarksElements_CollectionChanged;
        }

        /// <summary>
        /// Creates a grid containing a tab view with customized background for outline navigation.
        /// </summary>
        /// <returns>A <see cref="Grid"/> containing an <see cref="SfTabView"/> with a customized background for outline navigation.</returns>
        private Grid CreateTabViewContainer(SfListView outlineListView, SfListView customBookmarksListView)
        {
            var tabViewContainer = new Grid
            {
                Background = OutlineTabViewContainerBackground,
                RowSpacing = 0,
            };
            this.tabView = new SfTabView
            {
                EnableSwiping = false,
                HeaderHorizontalTextAlignment = TextAlignment.Center,
                IndicatorWidthMode = IndicatorWidthMode.Stretch,
            };

            this.tabItems = new TabItemCollection
            {
                new SfTabItem
                {
                    Header = "\uE793",
                    FontFamily = "MauiMaterialAssets",
                    FontSize = 20,
                    Content = outlineListView,
                    AutomationId = "Outlines"
                },

                new SfTabItem
                {
                    Header = "\uE794",
                    FontFamily = "MauiMaterialAssets",
                    FontSize = 20,
                    Content = customBookmarksListView,
                    AutomationId = "CustomBookmarks"
                },
            };

            this.tabView.Items = tabItems;
            this.tabView.SelectionChanged += this.TabView_SelectionChanged;
            tabViewContainer.Children.Add(tabView);
            return tabViewContainer;
        }

        /// <summary>
        /// Handles the selection changed event of the tab view.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The event data.</param>
        private void TabView_SelectionChanged(object? sender, TabSelectionChangedEventArgs e)
        {
            // Leaving for the outline tab closes the bookmark menu and the rename input, because
            // they belong to the other tab.
            if (e.NewIndex == 0)
            {
                this.RemoveEditMenu();
                this.CloseRenameEntry();
            }
        }

        /// <summary>
        /// Handles the PropertyChanged event of the outline view.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The event data.</param>
        private void OutlineView_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            // When the flow direction changes, the expand-icon converter is switched and every row
            // is refreshed, so that the arrow glyphs point the right way.
            if (e.PropertyName == nameof(this.FlowDirection) && this.listView is not null && this.outlineElementExpandIconConverter is not null)
            {
                this.outlineElementExpandIconConverter.IsRTL = FlowDirection == FlowDirection.RightToLeft;
                this.listView.RefreshItem(-1, -1, true);
            }
        }

        /// <summary>
        /// Handles the ItemTapped event of the SfListView.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The event data.</param>
        private void SfListView_ItemTapped(object? sender, Syncfusion.Maui.ListView.ItemTappedEventArgs e)
        {
            // The panel is closed before the navigation event is raised. The tapped data item is
            // passed as the event sender, and the empty EventArgs carries nothing.
            this.Close();
            this.OutlineListViewItemTapped?.Invoke(e.DataItem, EventArgs.Empty);
        }

        /// <summary>
        /// Handles the item tapped event of the custom bookmark list view.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The event data.</param>
        private void CustomBookmarkListView_ItemTapped(object? sender, Syncfusion.Maui.ListView.ItemTappedEventArgs e)
        {
            // As with outline items, the bookmark item itself is the sender, and the panel closes
            // first.
            this.Close();
            this.CustomBookmarkItemTapped?.Invoke(e.DataItem, EventArgs.Empty);
        }

        /// <summary>
        /// Populates the initial bookmarks for the outline view.
        /// </summary>
        /// <param name="fistPagebookmarkBase">The bookmark base to populate.</param>
        internal void PopulateInitialBookmarks(PdfBookmarkBase fistPagebookmarkBase)
        {
            if (this.listView is not null)
            {
                this.currentListElements = new ObservableCollection<BookmarkPaneBindingContext>();
                // Only the top-level outline entries are added here. Deeper levels are inserted
                // when an item is expanded. An outline with no entries replaces the list with a
                // "no outline" label.
                if (fistPagebookmarkBase.Count > 0)
                {
                    for (int i = 0; i < fistPagebookmarkBase.Count; i++)
                    {
                        var outlineItem = new BookmarkPaneBindingContext(fistPagebookmarkBase[i]);
                        this.currentListElements?.Add(outlineItem);
                    }

                    this.listView.ItemsSource = this.currentListElements;
                }
                else
                {
                    if (this.noBookmarksLabel is null)
                    {
                        this.noBookmarksLabel = new Label
                        {
                            FontAttributes = FontAttributes.Bold,
                            Text = CalvaRoResources.GetLocalizedString("NoOutline"),
                            FontSize = 16,
                            FontAutoScalingEnabled = false,
                            TextColor = this.OutlineNoOutlineNormalTextColor,
                            VerticalOptions = LayoutOptions.Center,
                            HorizontalOptions = LayoutOptions.Center,
                            VerticalTextAlignment = TextAlignment.Center,
                        };
                    }

                    if (this.tabItems is not null)
                    {
                        this.tabItems[0].Content = this.noBookmarksLabel;
                    }
                }
            }
        }

        /// <summary>
        /// Populates the custom bookmarks list view with custom bookmarks.
        /// </summary>
        internal void PopulateCustomBookmarks()
        {
            if (this.customBookmarkListView is not null && this.customBookmarksElements is not null)
            {
                this.currentCustomBookmarBindingList = new ObservableCollection<CustomBookmarkBindingContext>();
                // A new binding list is always created, so earlier bindings are discarded. An
                // empty collection shows the empty-state label instead of the list.
                if (this.customBookmarksElements.Count > 0)
                {
                    for (int i = 0; i < this.customBookmarksElements.Count; i++)
                    {
                        var customBookmarkBindingContext = new CustomBookmarkBindingContext(this.customBookmarksElements[i]);
                        currentCustomBookmarBindingList?.Add(customBookmarkBindingContext);
                    }

                    this.customBookmarkListView.ItemsSource = currentCustomBookmarBindingList;
                }
                else
                {
                    this.CreateAndAddNoBookmarkLabel();
                }
            }
        }

        /// <summary>
        /// Creates the no bookmark label and adds it to the tab view.
        /// </summary>
        private void CreateAndAddNoBookmarkLabel()
        {
            // The label is created once and reused. The swap is skipped when the label is already
            // showing.
            if (this.tabItems is not null && this.tabItems[1].Content != this.noCustomBookmarksLabel)
            {
                if (this.noCustomBookmarksLabel is null)
                {
                    this.noCustomBookmarksLabel = new Label
                    {
                        FontAttributes = FontAttributes.Bold,
                        Text = CalvaRoResources.GetLocalizedString("NoBookmarks"),
                        FontSize = 16,
                        FontAutoScalingEnabled = false,
                        TextColor = this.OutlineNoBookMarkTextColor,
                        VerticalOptions = LayoutOptions.Center,
                        HorizontalOptions = LayoutOptions.Center,
                        VerticalTextAlignment = TextAlignment.Center,
                    };
                }

                // The content swap is deferred to the dispatcher so that it does not happen while
                // the collection is still raising its change notification.
                this.Dispatcher.Dispatch(() =>
                {
                    if (this.tabItems is not null && this.noCustomBookmarksLabel is not null)
                    {
                        this.tabItems[1].Content = this.noCustomBookmarksLabel;
                    }
                });
            }
        }

        /// <summary>
        /// Creates a back button with the specified settings.
        /// </summary>
        /// <returns>A <see cref="MaterialButton"/> configured with the specified settings.</returns>
        private MaterialButton CreateBackButton()
        {
            var backButton = new MaterialIconButton
            {
                FontSize = this.OutlineCloseButtonFontSize,
                FontAttributes = FontAttributes.Bold,
                NormalTextColor = this.OutlineCloseButtonIconForegroundColor,
                HoverTextColor = this.OutlineCloseButtonHoverIconForegroundColor,
                PressedTextColor = this.OutlineCloseButtonPressedIconForegroundColor,
                NormalBorderColor = this.OutlineCloseButtonIconBorderColor,
                HoverBorderColor = this.OutlineCloseButtonHoverIconBorderColor,
                PressedBorderColor = this.OutlineCloseButtonPressedIconBorderColor,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                NormalBackgroundColor = this.OutlineCloseButtonBackgroundColor,
                HoverBackgroundColor = this.OutlineCloseButtonHoverBackgroundColor,
                PressedBackgroundColor = this.OutlineCloseButtonPressedBackgroundColor,
                NormalBorderThickness = this.OutlineCloseButtonIconBorderThickness,
                HoverBorderThickness = this.OutlineCloseButtonHoverIconBorderThickness,
                PressedBorderThickness = this.OutlineCloseButtonPressedIconBorderThickness,
            };

            // The button's rotation follows the flow direction, so the glyph mirrors in
            // right-to-left layouts.
            backButton.SetBinding(VisualElement.RotationProperty, BindingHelper.CreateBinding<OutlineView, FlowDirection>(nameof(FlowDirection), item => item.FlowDirection, converter: new FlowDirectionToRotationConverter(), source: this));

            backButton.Clicked += CloseButton_Clicked;
            if (DeviceInfo.Current.Idiom == DeviceIdiom.Desktop || DeviceInfo.Current.Idiom == DeviceIdiom.Tablet)
            {
                backButton.Margin = new Thickness(0, 8, 8, 8);
                backButton.Text = "\uE70B";
                backButton.FontSize = 18;
                backButton.FontAutoScalingEnabled = false;
                backButton.SetAccessibility("Close");
                backButton.HorizontalOptions = LayoutOptions.Center;
                backButton.AutomationId = "OutlinesCloseButton";
            }
            else
            {
                backButton.Margin = new Thickness(8, 8, 0, 8);
                backButton.Text = "\uE72D";
                backButton.FontSize = 18;
                backButton.FontAutoScalingEnabled = false;
                backButton.SetAccessibility("Back");
                backButton.VerticalOptions = LayoutOptions.Center;
                backButton.HorizontalOptions = LayoutOptions.Center;
                backButton.AutomationId = "OutlinesBackButton";
            }

            return backButton;
        }

        /// <summary>
        /// Creates and configures a label for displaying the outline title.
        /// </summary>
        /// <returns>A configured Label instance styled for the outline title.</returns>
        private Label CreateTitleLabel()
        {
            var titleLabel = new Label()
            {
                FontAttributes = FontAttributes.Bold,
                WidthRequest = ToolbarConstants.OutlineLabelWidthRequest,
                Text = CalvaRoResources.GetLocalizedString("Outline"),
                FontSize = this.OutlineTitleFontSize,
                FontAutoScalingEnabled = false,
                TextColor = this.OutlineTitleTextColor,
                Background = Colors.Transparent,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                LineBreakMode = LineBreakMode.TailTruncation,
            };

            return titleLabel;
        }

        /// <summary>
        /// Creates a title bar grid layout containing a back button, a title label, and a separator line.
        /// </summary>
        /// <remarks>The title bar adapts its layout based on the device idiom to match platform
        /// conventions. The back button is always present, while the title label position depends on whether the app
        /// is running on a desktop or tablet.</remarks>
        /// <returns>A <see cref="Grid"/> control configured as a title bar with responsive layout for the current device type.
        /// Includes a back button, a title label, and a horizontal line separator at the bottom.</returns>
        private Grid CreateTitleBar()
        {
            MaterialButton backButton = this.CreateBackButton();
            Label titleLabel = this.CreateTitleLabel();
            titleLabel.SetAccessibility();
            Microsoft.Maui.Controls.Shapes.Line line = new Microsoft.Maui.Controls.Shapes.Line()
            {
                HeightRequest = 1,
                BackgroundColor = this.OutlineSeparatorBackgroundColor,
                Fill = new SolidColorBrush(Colors.Transparent),
            };

            Grid titleBar = new Grid
            {
                Background = Colors.Transparent,
            };

            Grid.SetColumn(line, 0);
            Grid.SetColumnSpan(line, 2);
            Grid.SetRow(line, 1);
            Grid.SetRow(backButton, 0);
            Grid.SetRow(titleLabel, 0);

            // On desktop and tablet the close button sits on the right and the title on the left.
            // On phone a back button comes first, in a fixed 48-wide column.
            if (DeviceInfo.Current.Idiom == DeviceIdiom.Desktop || DeviceInfo.Current.Idiom == DeviceIdiom.Tablet)
            {
                titleBar.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                titleBar.ColumnDefinitions.Add(new ColumnDefinition { Width = 48 });

                Grid.SetColumn(backButton, 1);
                Grid.SetColumn(titleLabel, 0);
                titleLabel.Margin = new Thickness(16, 16, 0, 16);
            }
            else
            {
                titleBar.ColumnDefinitions.Add(new ColumnDefinition { Width = 48 });
                titleBar.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

                Grid.SetColumn(backButton, 0);
                Grid.SetColumn(titleLabel, 1);
                titleLabel.Margin = new Thickness(8, 16, 0, 16);
            }

            titleBar.RowDefinitions.Add(new RowDefinition { Height = 56 });
            titleBar.RowDefinitions.Add(new RowDefinition { Height = 1 });
            titleBar.Children.Add(backButton);
            titleBar.Children.Add(titleLabel);
            titleBar.Children.Add(line);
            return titleBar;
        }

        /// <summary>
        /// Creates and configures an instance of the SfListView control for displaying outlines.
        /// </summary>
        /// <remarks>This method sets up the list view with automatic height fitting and item tap
        /// handling. It also applies a visual state style for visually highlighting items on pointer over.</remarks>
        /// <returns>A configured SfListView control representing the outlines view.</returns>
        private SfListView CreateOutlineListView()
        {
            if (listViewItemStyle == null)
            {
                VisualStateGroupList visualStateGroupList = new VisualStateGroupList();
                VisualStateGroup visualStateGroup = new VisualStateGroup();
                VisualState normalState = new VisualState();
                normalState.Name = "Normal";
                normalState.Setters.Add(new Setter
                {
                    Property = VisualElement.BackgroundProperty,
                    Value = Colors.Transparent
                });

                visualStateGroup.States.Add(normalState);
                VisualState optionsVisible = new VisualState();
                optionsVisible.Name = "PointerOver";
                optionsVisible.Setters.Add(new Setter
                {
                    Property = VisualElement.BackgroundProperty,
                    Value = this.OutlineHoverColor
                });

                visualStateGroup.States.Add(optionsVisible);
                visualStateGroupList.Add(visualStateGroup);
                // This style gives list rows a pointer-over highlight drawn in the theme hover
                // color.
                listViewItemStyle = new Style(typeof(ListViewItem));
                listViewItemStyle.Setters.Add(new Setter
                {
                    Property = VisualStateManager.VisualStateGroupsProperty,
                    Value = visualStateGroupList,
                });
                this.Resources?.Add(listViewItemStyle);
            }

            var outlineListView = new SfListView
            {
                AutoFitMode = AutoFitMode.DynamicHeight,
                Margin = new Thickness(0, 10, 0, 0),
            };

            outlineListView.ItemTapped += this.SfListView_ItemTapped;
            outlineListView.ItemTemplate = new DataTemplate(() => GetListViewItemTemplate());
            return outlineListView;
        }

        /// <summary>
        /// Creates and configures an instance of the <see cref="SfListView"/> control for displaying custom bookmarks.
        /// </summary>
        /// <returns>A configured <see cref="SfListView"/> instance representing the custom bookmark list view.</returns>
        private SfListView CreateCustomBookmarkListView()
        {
            var customBookmarkListView = new SfListView
            {
                AutoFitMode = AutoFitMode.DynamicHeight,
                Margin = new Thickness(0, 10, 0, 0),
            };

            customBookmarkListView.ItemTapped += this.CustomBookmarkListView_ItemTapped;
            customBookmarkListView.ScrollStateChanged += this.CustomBookmarkListView_ScrollStateChanged;
            customBookmarkListView.ItemTemplate = new DataTemplate(() => GetCustomBookmarkListViewItemTemplate());
            // The visual container is kept so that the scrollbar offset can be read when
            // positioning the edit menu.
            this.customBookmarkListViewVisualContainer = customBookmarkListView.GetVisualContainer();
            return customBookmarkListView;
        }

        /// <summary>
        /// Handles the scroll state change event of the custom bookmark list view.
        /// </summary>
        /// <remarks>Updates the stored vertical scroll position of the custom bookmark list view whenever
        /// the scroll state changes and removes the edit menu.</remarks>
        /// <param name="sender">The source of the event. Typically the <see cref="SfListView"/> instance whose scroll state changed.</param>
        /// <param name="e">The scroll state change event data.</param>
        private void CustomBookmarkListView_ScrollStateChanged(object? sender, Syncfusion.Maui.ListView.ScrollStateChangedEventArgs e)
        {
            if (this.customBookmarkListViewVisualContainer != null && this.customBookmarkListViewVisualContainer.ScrollRows != null)
            {
                // The scroll offset is stored, and the menu is closed because it would no longer
                // line up with its row.
                this.customBookmarkListViewScrollY = (int)this.customBookmarkListViewVisualContainer.ScrollRows.ScrollBar.Value;
            }

            this.RemoveEditMenu();
        }

        /// <summary>
        /// Creates the item template view for a custom bookmark.
        /// </summary>
        /// <remarks>The returned grid holds the bookmark name, an edit button that opens the edit menu,
        /// and a text input layout used to rename the bookmark, which is visible only while editing.</remarks>
        /// <returns>A Grid representing the custom bookmark list view item.</returns>
        private View GetCustomBookmarkListViewItemTemplate()
        {
            Grid grid = new Grid()
            {
                Background = Colors.Transparent,
                Margin = new Thickness(12, 0, 0, 0),
            };

            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });

            Button bookmarkNameButton = new Button
            {
                Background = Colors.Transparent,
                FontSize = 14,
                FontAutoScalingEnabled = false,
                TextColor = this.OutlineTitleLabelTextColor,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Start,
                Padding = new Thickness(0, 10, 0, 10),
                InputTransparent = true,
                BorderWidth = 0,
            };
            // The name is displayed on an input-transparent button, so that taps pass through to
            // the list row and select it.
            bookmarkNameButton.SetBinding(Button.TextProperty, BindingHelper.CreateBinding(nameof(CustomBookmarkBindingContext.BookmarkName), (CustomBookmarkBindingContext item) => item.BookmarkName, null, BindingMode.TwoWay));
            bookmarkNameButton.SetAccessibility();
            Grid.SetColumn(bookmarkNameButton, 0);
            grid.Children.Add(bookmarkNameButton);

            Button editIcon = new MaterialIconButton
            {
                Text = "\uE759",
                FontSize = 14,
                FontAutoScalingEnabled = false,
                FontFamily = "MauiMaterialAssets",
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End,
                CornerRadius = 20,
                NormalBackgroundColor = this.BookmarkMoreIconNormalBackgroundColor,
                HoverBackgroundColor = this.BookmarkMoreIconHoverBackgroundColor,
                PressedBackgroundColor = this.BookmarkMoreIconPressedBackgroundColor,
                NormalTextColor = this.BookmarkMoreIconNormalForegroundColor,
                HoverTextColor = this.BookmarkMoreIconHoverForegroundColor,
                PressedTextColor = this.BookmarkMoreIconPressedForegroundColor,
                BorderColor = Colors.Transparent
            };

            Grid.SetColumn(editIcon, 1);
            editIcon.SetAccessibility("Edit");
            editIcon.Clicked += this.EditOption_Clicked;
            grid.Children.Add(editIcon);

            SfTextInputLayout textInputLayout = new SfTextInputLayout
            {
                HeightRequest = 40,
                ShowHint = false,
                BackgroundColor = this.OutlineContainerBackgroundColor,
                FocusedStrokeThickness = 2,
                Stroke = this.BookmarkTextInputFocusedStrokeColor,
                ContainerType = ContainerType.Filled,
                ReserveSpaceForAssistiveLabels = false,
                Margin = new Thickness(-12, 0, 0, 0),
                InputViewPadding = new Thickness(8, 0, 0, 0),
                UnfocusedStrokeThickness = 1,
            };

            textInputLayout.PropertyChanging += this.TextInputLayout_PropertyChanging;

            var customEntry = new CustomBookmarkEditEntry
            {
                FontSize = 14,
                FontAutoScalingEnabled = false,
                Margin = new Thickness(12, 0, 0, 0),
                WidthRequest = 380d,
                TextColor = this.OutlineTitleLabelTextColor,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
                BackgroundColor = Color.FromArgb("#F3EDF7"),
            };

            customEntry.Completed += this.CustomEntry_Completed;
            customEntry.Unfocused += this.CustomizedEntry_Unfocused;

            textInputLayout.Content = customEntry;
            Button entryClearButton = new MaterialIconButton
            {
                Text = "\uE70B",
                FontAutoScalingEnabled = false,
                FontFamily = "MauiMaterialAssets",
                TextColor = this.OutlineTitleLabelTextColor,
                NormalBackgroundColor = this.BookmarkRenameCloseIconNormalBackgroundColor,
                HoverBackgroundColor = this.BookmarkRenameCloseIconHoverBackgroundColor,
                PressedBackgroundColor = this.BookmarkRenameCloseIconPressedBackgroundColor,
                NormalTextColor = this.BookmarkRenameCloseIconNormalForegroundColor,
                HoverTextColor = this.BookmarkRenameCloseIconHoverForegroundColor,
                PressedTextColor = this.BookmarkRenameCloseIconPressedForegroundColor,
                BorderColor = Colors.Transparent,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End,
                WidthRequest = 32,
                HeightRequest = 32,
                Padding = new Thickness(2),
                FontSize = 18,
                Margin = new Thickness(0, 0, 0, 2)
            };

            textInputLayout.TrailingView = entryClearButton;
            // The clear button empties only the entry. Committing empty text afterwards stores
            // "Untitled".
            entryClearButton.Clicked += (sender, e) =>
            {
                customEntry.Text = string.Empty;
            };

            // The entry is one-way bound to the bookmark's name, so typing does not change the
            // bookmark until the rename is committed.
            customEntry.SetBinding(Entry.TextProperty, BindingHelper.CreateBinding(nameof(CustomBookmarkBindingContext.Bookmark) + "." + nameof(Bookmark.Name), (CustomBookmarkBindingContext item) => item.Bookmark?.Name, null, BindingMode.OneWay));
            // The rename input is shown only for the row whose IsAllowEdit flag is true.
            textInputLayout.SetBinding(IsVisibleProperty, BindingHelper.CreateBinding(nameof(CustomBookmarkBindingContext.IsAllowEdit), (CustomBookmarkBindingContext item) => item.IsAllowEdit));
            Grid.SetColumnSpan(textInputLayout, 2);
            grid.Children.Add(textInputLayout);
            return grid;
        }

        /// <summary>
        /// Handles the PropertyChanging event for an SfTextInputLayout instance.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">A PropertyChangingEventArgs object that contains the name of the property that is changing.</param>
        private void TextInputLayout_PropertyChanging(object? sender, Microsoft.Maui.Controls.PropertyChangingEventArgs e)
        {
            if (e.PropertyName == nameof(IsVisible) && sender is SfTextInputLayout textInputLayout)
            {
                _ = textInputLayout.IsVisible;
            }
        }

        /// <summary>
        /// Closes the rename entry in the custom bookmark's list.
        /// </summary>
        internal void CloseRenameEntry()
        {
            if (this.selectedCutomBookmarkIndex > -1 && currentCustomBookmarBindingList is not null && currentCustomBookmarBindingList.Count() > this.selectedCutomBookmarkIndex)
            {
                currentCustomBookmarBindingList[this.selectedCutomBookmarkIndex].IsAllowEdit = false;
            }
        }

        /// <summary>
        /// Occurs when the custom entry is completed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event data.</param>
        private void CustomEntry_Completed(object? sender, EventArgs e)
        {
            if (sender is Entry entry)
            {
                this.UpdateRenameText(entry.Text);
            }

            // The more button reference is dropped after a rename is completed, so the next tap on
            // it opens the menu again instead of being treated as a second tap.
            this.selectedMoreMenu = null;
        }

        /// <summary>
        /// Executes when the entry on which the custom bookmark is being edited loses focus.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The event data.</param>
        private void CustomizedEntry_Unfocused(object? sender, FocusEventArgs e)
        {
            // The entry is remembered when it loses focus, so that the next tap on the panel can
            // save its text through UpdateRenameText.
            this.currentRenameEntry = sender as CustomBookmarkEditEntry;
        }

        /// <summary>
        /// Handles the EditOption clicked.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The event arguments containing the position of the click.</param>
        private void EditOption_Clicked(object? sender, EventArgs e)
        {
            // Any menu that is already open is closed, and any rename that is in progress is
            // ended, before the menu opens for another row.
            this.RemoveEditMenu();
            this.CloseRenameEntry();
            if (this.editMenu != null && this.outlineContainer != null && this.customBookmarkListView != null && this.tabViewContainer != null)
            {
                if (sender is Button editButton)
                {
                    // The menu's right edge sits about 25 units past the edit button's left edge,
                    // so the menu opens to the left of the button. For example, with the container
                    // at X 0, the button at X 300 and a 133-wide menu, the menu's left edge lands
                    // at 192.
                    double xPosition = this.outlineContainer.X + (editButton.X - this.editMenu.WidthRequest) + 25;
                    // The vertical start is the top of the custom bookmark list, measured in this
                    // view's coordinates.
                    double yPosition = this.tabViewContainer.Y + this.customBookmarkListView.Y;
                    // The menu is added as a child of this view, so RemoveEditMenu can tell
                    // whether it is showing by checking whether Parent is null.
                    this.Children.Add(this.editMenu);

                    // The scroll offset is read again here because the stored value changes only
                    // when the scroll state changes, and it may be out of date by the time the
                    // menu opens.
                    if (this.customBookmarkListViewVisualContainer != null && this.customBookmarkListViewVisualContainer.ScrollRows != null)
                    {
                        this.customBookmarkListViewScrollY = (int)this.customBookmarkListViewVisualContainer.ScrollRows.ScrollBar.Value;
                    }

                    // The index must be resolved before the row-height loop and before any rename
                    // or delete, because those act on selectedCutomBookmarkIndex.
                    this.AssignSelectedCustomIndex(editButton.BindingContext);
                    // This adds one row height for each row up to and including the selected one.
                    // The height comes from the tapped row's own grid, so every row is assumed to
                    // be as tall as that one. For example, index 2 with 40-high rows adds 120.
                    for (int i = 0; i <= this.selectedCutomBookmarkIndex; i++)
                    {
                        if (editButton.Parent is Grid grid)
                        {
                            yPosition += grid.Height;
                        }
                    }

                    // Subtracting the scroll offset keeps the menu next to the visible row after
                    // the list has been scrolled.
                    yPosition -= this.customBookmarkListViewScrollY;
                    // If the menu would run past the bottom of this view, it is pinned to the
                    // bottom edge. Otherwise it is dropped 48 units below the computed row
                    // position. For example, with Height 600, a menu 96 high and a position of
                    // 500, the sum 500 + 96 + 48 is 644, which exceeds 600, so the position
                    // becomes 504.
                    if ((yPosition + this.editMenu.HeightRequest + 48) > this.Height)
                    {
                        yPosition = this.Height - this.editMenu.HeightRequest;
                    }
                    else
                    {
                        yPosition += 48;
                    }

                    // The layout bounds are given as absolute values, and the size comes from the
                    // menu's requested width and height.
                    AbsoluteLayout.SetLayoutBounds(this.editMenu, new Rect(xPosition, yPosition, this.editMenu.WidthRequest, this.editMenu.HeightRequest));
                }
            }

            // Tapping the same more button a second time closes the menu and clears the selection.
            // Tapping a different button highlights it with the pressed background until the menu
            // closes.
            if (sender is MaterialIconButton moreMenu)
            {
                if (selectedMoreMenu == moreMenu)
                {
                    this.RemoveEditMenu();
                    selectedMoreMenu = null;
                    return;
                }
                else
                {
                    selectedMoreMenu = moreMenu;
                    moreMenu.NormalBackgroundColor = this.BookmarkMoreIconPressedBackgroundColor;
                }
            }

        }

        /// <summary>
        /// Removes the edit menu from the view when present.
        /// </summary>
        /// <remarks>This method resets the padding and removes the edit menu control from its parent
        /// layout. If the edit menu is not present, no action is taken.</remarks>
        private void RemoveEditMenu()
        {
            if (this.editMenu != null && this.editMenu.Parent != null)
            {
                if ((this.editMenu.Content as SfListView)?.ItemTemplate is not null and DataTemplate dataTemplate)
                {
                    var templateView = dataTemplate.CreateContent();
                    HorizontalStackLayout? view = (templateView is View ? templateView as HorizontalStackLayout : (templateView as Element)?.Handler?.VirtualView as HorizontalStackLayout);

                    if (view is not null)
                    {
                        view.BackgroundColor = Colors.Transparent;
                    }
                }

                this.Padding = new Thickness(0);
                if (this.selectedMoreMenu != null)
                {
                    this.selectedMoreMenu.NormalBackgroundColor = this.BookmarkMoreIconNormalBackgroundColor;
                }

                this.Children.Remove(this.editMenu);
            }
        }

        /// <summary>
        /// Assigns the index of the selected custom bookmark to the currently bound custom bookmark view model.
        /// </summary>
        /// <param name="data">The data context object representing the selected custom bookmark. Expected to be a <see
        /// cref="CustomBookmarkBindingContext"/> instance containing a valid <see cref="Bookmark"/>.</param>
        private void AssignSelectedCustomIndex(object? data)
        {
            if (this.customBookmarkListView != null && this.customBookmarksElements != null)
            {
                if (data is CustomBookmarkBindingContext vm && vm.Bookmark is not null)
                {
                    this.selectedCutomBookmarkIndex = this.customBookmarksElements.IndexOf(vm.Bookmark);
                }
            }
        }

        /// <summary>
        /// Creates a list view container with the specified grid content.
        /// </summary>
        /// <param name="grid">The grid containing the outline title items and applying the outline view styling.</param>
        /// <returns>A Grid representing the list view container with styling.</returns>
        private CustomGrid CreateListViewContainer(Grid grid)
        {
            CustomGrid listViewContainer = new CustomGrid
            {
                Background = OutlineContainerBackgroundColor,
                RowSpacing = 0,
            };

            listViewContainer.IsLiquidGlassEffectEnabledChanged += OnLiquidGlassEffectChanged;

            Grid titleBar = this.CreateTitleBar();
            // Row 0 is 57 high, which fits the title bar's 56-unit row plus its 1-unit separator.
            listViewContainer.RowDefinitions.Add(new RowDefinition { Height = 57 });
            listViewContainer.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

            Grid.SetRow(titleBar, 0);
            Grid.SetRow(grid, 1);
            listViewContainer.Children.Add(titleBar);
            listViewContainer.Children.Add(grid);
            return listViewContainer;
        }

        /// <summary>
        /// Applies liquid glass visual styling to the outline container.
        /// </summary>
        private void ApplyLiquidGlassContainerStyle()
        {
            if (this.outlineContainer is not null)
            {
                this.outlineContainer.Background = Colors.Transparent;
                this.outlineContainer.Margin = new Thickness(0, 12, 12, 12);
            }
            if (this.tabViewContainer is not null)
            {
                this.tabViewContainer.Background = Colors.Transparent;
            }

            if (this.floatingButtonDisableState is not null)
            {
                this.floatingButtonDisableState.BackgroundColor = Colors.Transparent;
            }
        }

        /// <summary>
        /// Handles the liquid glass effect changed event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="enabled">Whether the effect is enabled.</param>
        private void OnLiquidGlassEffectChanged(object? sender, bool enabled)
        {
            if (this.outlineContainer is null)
            {
                return;
            }

            // With glass enabled, the solid backgrounds become transparent, the menu gets rounded
            // corners, and the tabs use the glass style. With it disabled, each theme value is put
            // back.
            if (enabled)
            {
                this.ApplyLiquidGlassContainerStyle();

#if IOS || MACCATALYST
                if (UIKit.UIDevice.CurrentDevice.UserInterfaceIdiom == UIKit.UIUserInterfaceIdiom.Pad)
                {
                    this.ApplyLiquidGlassContainerStyle();
                }
#endif

                if (this.editMenu is not null)
                {
                    this.editMenu.BackgroundColor = Colors.Transparent;
                    this.editMenu.StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = 34 };
                }

                if (this.tabView is not null)
                {
                    this.tabView.IndicatorPlacement = TabIndicatorPlacement.Fill;
                    this.tabView.Padding = 10;
                }

                if (this.addCustomBookmarkButton is not null)
                {
                    this.addCustomBookmarkButton.BackgroundColor = LiquidGlassConstants.PrimaryButtonBackgroundColor;
                    this.addCustomBookmarkButton.TextColor = LiquidGlassConstants.PrimaryButtonTextColor;
                }

                if (this.tabItems is not null)
                {
                    foreach (var tabItem in this.tabItems)
                    {
                        tabItem.Style = this.GetLiquidGlassTabStyle();
                    }
                }
            }
            else
            {
                if (this.outlineContainer is not null)
                {
                    this.outlineContainer.Background = OutlineContainerBackgroundColor;
                    this.outlineContainer.Margin = new Thickness(0);
                }

                if (this.tabViewContainer is not null)
                {
                    this.tabViewContainer.Background = OutlineTabViewContainerBackground;
                }

                if (this.floatingButtonDisableState is not null)
                {
                    this.floatingButtonDisableState.BackgroundColor = this.BookmarkButtonDisableBackgroundColor;
                }

                if (this.editMenu is not null)
                {
                    this.editMenu.BackgroundColor = this.BookmarkEditMenuItemBackgroundColor;
                    this.editMenu.StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = 5 };
                }

                if (this.addCustomBookmarkButton is not null)
                {
                    this.addCustomBookmarkButton.BackgroundColor = this.BookmarkButtonBackgroundColor;
                    this.addCustomBookmarkButton.TextColor = this.BookmarkButtonForegroundColor;
                }

                if (this.tabView is not null)
                {
                    this.tabView.IndicatorPlacement = TabIndicatorPlacement.Bottom;
                    this.tabView.Padding = 0;
                }

                if (this.tabItems is not null)
                {
                    foreach (var tabItem in this.tabItems)
                    {
                        tabItem.Style = null;
                    }
                }
            }
        }

        /// <summary>
        /// Sets the liquid glass effect on all child controls.
        /// </summary>
        internal void SetLiquidGlassEffect(bool value)
        {
            // The glass effect is set on the child controls. The container's changed event then
            // applies the matching styling.
            if (this.tabView is not null)
            {
                this.tabView.EnableLiquidGlassEffect = value;
            }

            if (this.outlineContainer is not null)
            {
                this.outlineContainer.IsLiquidGlassEffectEnabled = value;
            }

            if (this.editMenu is not null)
            {
                this.editMenu.IsLiquidGlassEffectEnabled = value;
            }
        }

        /// <summary>
        /// Gets the liquid glass style for tab items.
        /// </summary>
        private Style GetLiquidGlassTabStyle()
        {
            Style buttonStyle = new Style(typeof(SfTabItem));
            buttonStyle.Setters.Add(new Setter
            {
                Property = VisualStateManager.VisualStateGroupsProperty,
                Value = new VisualStateGroupList
                {
                    new VisualStateGroup
                    {
                        States =
                        {
                            new VisualState
                            {
                                Name = "Normal",
                                Setters =
                                {
                                    new Setter { Property = SfTabItem.TextColorProperty, Value = LiquidGlassConstants.TabViewNormalColor },
                                    new Setter { Property = SfTabItem.FontSizeProperty, Value = 20 }
                                }
                            },
                            new VisualState
                            {
                                Name = "Selected",
                                Setters =
                                {
                                    new Setter { Property = SfTabItem.TextColorProperty, Value = LiquidGlassConstants.TabViewSelectionColor },
                                    new Setter { Property = SfTabItem.FontSizeProperty, Value = 24 }
                                }
                            },
                            new VisualState
                            {
                                Name = "NormalFilled",
                                Setters =
                                {
                                    new Setter { Property = SfTabItem.TextColorProperty, Value = LiquidGlassConstants.TabViewNormalColor },
                                    new Setter { Property = SfTabItem.FontSizeProperty, Value = 20 }
                                }
                            },
                            new VisualState
                            {
                                Name = "SelectedFilled",
                                Setters =
                                {
                                    new Setter { Property = SfTabItem.TextColorProperty, Value = LiquidGlassConstants.TabViewSelectionColor },
                                    new Setter { Property = SfTabItem.FontSizeProperty, Value = 24 }
                                }
                            }
                        }
                    }
                }
            });

            return buttonStyle;
        }

        private Grid CreateOverlayContainer()
        {
            var overlayContainer = new Grid()
            {
                Background = Colors.Transparent
            };

            overlayContainer.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            overlayContainer.ColumnDefinitions.Add(new ColumnDefinition { Width = 350 });
            overlayContainer.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

            SemiTransparentBackgroundView semiTransparentBackgroundView = new SemiTransparentBackgroundView();
            // Only the dimmed area to the left closes the panel when tapped. The right column lies
            // behind the panel.
            semiTransparentBackgroundView.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => this.Close()) });
            SemiTransparentBackgroundView semiTransparentBackgroundView2 = new SemiTransparentBackgroundView();
            Grid.SetColumn(semiTransparentBackgroundView2, 1);

            overlayContainer.Children.Add(semiTransparentBackgroundView2);
            Grid.SetColumn(semiTransparentBackgroundView, 0);
            overlayContainer.Children.Add(semiTransparentBackgroundView);
            return overlayContainer;
        }
        /// <summary>
        /// Creates a grid layout containing an expander button and a label, with properties bound for dynamic expand
        /// state and visibility.
        /// </summary>
        /// <remarks>The returned grid arranges the expander button and label horizontally, with the button
        /// on the left and the label on the right. The button's icon, visibility, and command parameter are bound to
        /// the item's expand state. Clicking the button toggles the expanded state of the item. This layout is
        /// typically used for outline items in tree-like controls.</remarks>
        /// <returns>A <see cref="Grid"/> instance representing the list view item layout with the configured expander button, label,
        /// and bindings.</returns>
        private View GetListViewItemTemplate()
        {
            var gridLayout = new Grid()
            {
                Background = Colors.Transparent,
            };

            // A fixed 48-wide column holds the expander so that titles line up whether or not an
            // item has children. The button is hidden when an item has none.
            gridLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = 48 });
            gridLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            var expanderButton = new MaterialIconButton
            {
                FontSize = this.OutlineExpanderFontSize,
                FontFamily = "MauiMaterialAssets",
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Center,
                CornerRadius = (int)this.OutlineExpanderCornerRadius,
                NormalBackgroundColor = this.OutlineExpanderBackgroundColor,
                HoverBackgroundColor = this.OutlineExpanderHoverBackgroundColor,
                PressedBackgroundColor = this.OutlineExpanderPressedBackgroundColor,
                NormalTextColor = this.OutlineExpanderIconForegroundColor,
                HoverTextColor = this.OutlineExpanderHoverIconForegroundColor,
                PressedTextColor = this.OutlineExpanderPressedIconForegroundColor,
                NormalBorderColor = this.OutlineExpanderIconBorderColor,
                HoverBorderColor = this.OutlineExpanderHoverIconBorderColor,
                PressedBorderColor = this.OutlineExpanderPressedIconBorderColor,
                NormalBorderThickness = this.OutlineExpanderIconBorderThickness,
                HoverBorderThickness = this.OutlineExpanderHoverIconBorderThickness,
                PressedBorderThickness = this.OutlineExpanderPressedIconBorderThickness
            };

            expanderButton.SetAccessibility("Expand");
            expanderButton.SetBinding(VisualElement.RotationProperty, BindingHelper.CreateBinding<OutlineView, FlowDirection>(nameof(FlowDirection), view => view.FlowDirection, converter: this.flowDirectionToRotationConverter, source: this));
            expanderButton.SetBinding(Button.TextProperty, BindingHelper.CreateBinding(nameof(BookmarkPaneBindingContext.IsExpanded), (BookmarkPaneBindingContext view) => view.IsExpanded, converter: this.outlineElementExpandIconConverter));
            // The command parameter is the row's own binding context, which ExpandButton_Clicked
            // uses to find the item.
            expanderButton.SetBinding(Button.CommandParameterProperty, BindingHelper.CreateBinding("Self", (object item) => item, (item, value) => { }));
            expanderButton.SetBinding(IsVisibleProperty, BindingHelper.CreateBinding(nameof(BookmarkPaneBindingContext.HasChildren), (BookmarkPaneBindingContext viewModel) => viewModel.HasChildren));

            Grid.SetColumn(expanderButton, 0);
            expanderButton.Clicked += this.ExpandButton_Clicked;
            gridLayout.Children.Add(expanderButton);

            var label = new Button
            {
                FontSize = this.OutlineTitleLabelFontSize,
                FontAutoScalingEnabled = false,
                TextColor = this.OutlineTitleLabelTextColor,
                Background = Colors.Transparent,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Start,
                Padding = new Thickness(0, 10, 0, 10),
                InputTransparent = true,
                BorderWidth = 0,
            };

            label.SetBinding(Button.TextProperty, BindingHelper.CreateBinding(nameof(BookmarkPaneBindingContext.Title), (BookmarkPaneBindingContext item) => item.Title));
            label.SetAccessibility();
            // The row margin comes from LeftMargin, which sets the visible indentation for each
            // depth.
            gridLayout.SetBinding(View.MarginProperty, BindingHelper.CreateBinding(nameof(BookmarkPaneBindingContext.LeftMargin), (BookmarkPaneBindingContext item) => item.LeftMargin, converter: this.outlineElementMarginConverter));
            gridLayout.SetBinding(Microsoft.Maui.Controls.Layout.PaddingProperty, BindingHelper.CreateBinding(nameof(BookmarkPaneBindingContext.HasChildren), (BookmarkPaneBindingContext item) => item.HasChildren, converter: this.outlineElementPaddingConverter));

            Grid.SetColumn(label, 1);
            gridLayout.Children.Add(label);

            return gridLayout;
        }

        /// <summary>
        /// Handles the Clicked event of the expand button, toggling the expansion state of an item in the outline list.
        /// </summary>
        /// <remarks>If the item is expanded, all of its descendant items are removed from the
        /// outline. If the item is collapsed, its child items are added to the outline if it has any. No action is
        /// taken if the sender or binding context is not valid.</remarks>
        /// <param name="sender">The source of the event, expected to be a button whose CommandParameter is a BookmarkPaneBindingContext item.</param>
        /// <param name="e">The event data associated with the click event.</param>
        private void ExpandButton_Clicked(object? sender, EventArgs e)
        {
            var expandButton = (Button)sender;
            if (expandButton?.CommandParameter is BookmarkPaneBindingContext outlineItem && this.currentListElements is not null)
            {
                // Children of an item are inserted directly after it, so the item that currently
                // follows the parent marks where the insertion or removal begins.
                int index = this.currentListElements.IndexOf(outlineItem);
                index++;
                BookmarkPaneBindingContext? outlineItemToBeInsertBefore = null;
                // When the parent is the last row, there is no following item, so children are
                // appended at the end.
                if (index < this.currentListElements.Count)
                {
                    outlineItemToBeInsertBefore = this.currentListElements[index];
                }

                // IsExpanded still holds the state from before the click. It is toggled only after
                // the list has been updated.
                if (!outlineItem.IsExpanded)
                {
                    // EXPAND
                    this.UpdateItemsOnExpand(outlineItem, outlineItemToBeInsertBefore);
                }
                else
                {
                    // COLLAPSE
                    var currentItem = this.currentListElements[index];
                    // Removal is by depth. Every row that directly follows this item and has a
                    // larger LeftMargin is treated as one of its descendants. The loop stops at
                    // the first row at the same depth or shallower.
                    while (currentItem.LeftMargin > outlineItem.LeftMargin && index < this.currentListElements.Count)
                    {
                        this.currentListElements.Remove(currentItem);
                        if (index < this.currentListElements.Count)
                        {
                            currentItem = this.currentListElements[index];
                        }
                    }
                }

                outlineItem.IsExpanded = !outlineItem.IsExpanded;
            }
        }

        /// <summary>
        /// Recursively inserts the children of the specified outline item into the collection when expanding.
        /// </summary>
        /// <remarks>This method is typically used to dynamically populate a tree or outline control when
        /// a node is expanded. The left margin of each child is adjusted to reflect its depth in the hierarchy.
        /// Recursively processes child nodes that are themselves expanded.</remarks>
        /// <param name="outlineItem">The outline item whose children are being processed for expansion. Must not be null and should have a valid
        /// Children collection.</param>
        /// <param name="outlineItemToBeInsertBefore">The outline item before which new child items should be inserted in the collection. If null, items are appended at the
        /// end of the collection.</param>
        private void UpdateItemsOnExpand(BookmarkPaneBindingContext outlineItem, BookmarkPaneBindingContext? outlineItemToBeInsertBefore)
        {
            if (this.currentListElements is not null && outlineItem.Children is not null)
            {
                foreach (var childItem in outlineItem.Children)
                {
                    // The default index is Count, which appends. When there is a following item,
                    // its index is looked up again on every pass, because each insert pushes it
                    // one place down, so children keep their order ahead of it.
                    int index = this.currentListElements.Count;
                    if (outlineItemToBeInsertBefore is not null)
                    {
                        index = this.currentListElements.IndexOf(outlineItemToBeInsertBefore);
                    }

                    // Each level of depth indents by 12. For example, a top-level item at margin 0
                    // gets children at 12 and grandchildren at 24.
                    childItem.LeftMargin = outlineItem.LeftMargin + 12;
                    this.currentListElements.Insert(index, childItem);

                    // Descendants that were left expanded are restored as well. They are inserted
                    // before the same following item, so the subtree comes out in depth-first
                    // order.
                    if (childItem.HasChildren && childItem.IsExpanded)
                    {
                        this.UpdateItemsOnExpand(childItem, outlineItemToBeInsertBefore);
                    }
                }
            }
        }

        /// <summary>
        /// Handles the Clicked event of the close button for the outline view.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The event data.</param>
        private void CloseButton_Clicked(object? sender, EventArgs e)
        {
            this.Close();
            this.selectedMoreMenu = null;
        }

        /// <summary>
        /// Clears the selection states of the outline and custom bookmark list views.
        /// </summary>
        internal void ClearSelection()
        {
            listView?.SelectedItems?.Clear();
            customBookmarkListView?.SelectedItems?.Clear();
        }

        /// <summary>
        /// Closes the outline view and removes it from the parent scrollable container.
        /// </summary>
        internal void Close()
        {
            // This applies only when the panel is hosted in a ScrollableViewContainer, whose
            // grandparent is expected to be the viewer. Hiding the panel clears the visibility
            // flag on the viewer.
            if (this.Parent is ScrollableViewContainer pdfViewer)
            {
                if (this.Parent?.Parent?.Parent is CalvaRo calvaRo)
                {
                    this.Parent?.Parent?.Parent?.SetValue(CalvaRo.IsOutlineViewVisibleProperty, false);
                    if (calvaRo?.ShowToolbars == true)
                    {
                        if (calvaRo?.TopToolbarDesktop?.Items?.GetByName("Redaction") != null)
                        {
                            // If redaction was active when the outline opened, the redaction
                            // toolbar is reopened on close. This happens only when toolbars are
                            // shown and a redaction item exists.
                            if (calvaRo?.RedactionMode == RedactionMode.Rect || calvaRo?.RedactionMode == RedactionMode.Text || calvaRo?.RedactionMarks.Count > 0)
                            {
                                calvaRo?.OpenRedactionToolbar();
                            }
                        }
                    }
                }

                // The removal from the container is dispatched so that it does not change the
                // child list during the tap handler that called Close.
                DispatcherUtils.Dispatch(this, () =>
                {
                    pdfViewer.Children.Remove(this);
                });
            }

            selectedMoreMenu = null;
        }

        /// <summary>
        /// Unloads the outline view and clears the current list of bookmarks.
        /// </summary>
        internal void Unload()
        {
            if (this.outlineContainer is not null && this.listView is not null && this.noBookmarksLabel is not null)
            {
                // With no outline entries, the tabs may be showing empty-state labels. The list
                // views are restored, so the next document starts from them.
                if (this.currentListElements?.Count == 0)
                {
                    if (this.tabItems is not null && this.tabItems[0].Content != this.listView)
                    {
                        this.tabItems[0].Content = this.listView;
                    }

                    if (this.tabItems is not null && this.tabItems[1].Content != this.customBookmarkListView)
                    {
                        this.tabItems[1].Content = this.customBookmarkListView;
                    }
                }
            }

            this.currentListElements?.Clear();
            this.Close();
        }

        /// <summary>
        /// Called when the control theme changes.
        /// </summary>
        /// <param name="oldTheme">The old theme.</param>
        /// <param name="newTheme">The new theme.</param>
        public void OnControlThemeChanged(string oldTheme, string newTheme)
        {
            // Every theme resource is bound dynamically, so colors and sizes update when the theme
            // dictionary changes. Controls that were already built keep the values they were
            // created with.
            this.SetDynamicResource(OutlineHoverColorProperty, "CalvaRoNormalContextMenuHoverColor");
            this.SetDynamicResource(OutlineTitleFontSizeProperty, "CalvaRoNormalOutlineTitleFontSize");
            this.SetDynamicResource(OutlineTitleTextColorProperty, "CalvaRoNormalOutlineTitleTextColor");
            this.SetDynamicResource(OutlineTabViewContainerBackgroundProperty, "CalvaRoOutlineTabViewContainerBackgroundColor");
            this.SetDynamicResource(OutlineNoBookMarkTextColorProperty, "CalvaRoOutlineNoBookMarkTextColor");

            this.SetDynamicResource(OutlineExpanderFontSizeProperty, "CalvaRoNormalOutlineExpanderFontSize");
            this.SetDynamicResource(OutlineExpanderCornerRadiusProperty, "CalvaRoNormalOutlineExpanderCornerRadius");
            this.SetDynamicResource(OutlineExpanderBackgroundColorProperty, "CalvaRoNormalOutlineExpanderBackgroundColor");
            this.SetDynamicResource(OutlineExpanderHoverBackgroundColorProperty, "CalvaRoHoverOutlineExpanderBackgroundColor");
            this.SetDynamicResource(OutlineExpanderPressedBackgroundColorProperty, "CalvaRoPressedOutlineExpanderBackgroundColor");
            this.SetDynamicResource(OutlineExpanderIconBorderColorProperty, "CalvaRoNormalOutlineExpanderButtonIconBorderColor");
            this.SetDynamicResource(OutlineExpanderHoverIconBorderColorProperty, "CalvaRoHoverOutlineExpanderButtonIconBorderColor");
            this.SetDynamicResource(OutlineExpanderPressedIconBorderColorProperty, "CalvaRoPressedOutlineExpanderButtonIconBorderColor");
            this.SetDynamicResource(OutlineExpanderIconBorderThicknessProperty, "CalvaRoNormalOutlineExpanderButtonIconBorderThickness");
            this.SetDynamicResource(OutlineExpanderHoverIconBorderThicknessProperty, "CalvaRoHoverOutlineExpanderButtonIconBorderThickness");
            this.SetDynamicResource(OutlineExpanderPressedIconBorderThicknessProperty, "CalvaRoPressedOutlineExpanderButtonIconBorderThickness");
            this.SetDynamicResource(OutlineExpanderIconForegroundColorProperty, "CalvaRoNormalOutlineExpanderButtonIconForegroundColor");
            this.SetDynamicResource(OutlineExpanderHoverIconForegroundColorProperty, "CalvaRoHoverOutlineExpanderButtonIconForegroundColor");
            this.SetDynamicResource(OutlineExpanderPressedIconForegroundColorProperty, "CalvaRoPressedOutlineExpanderButtonIconForegroundColor");
            this.SetDynamicResource(OutlineSeparatorBackgroundColorProperty, "CalvaRoNormalOutlineSeparatorBackgroundColor");
            this.SetDynamicResource(OutlineContainerBackgroundColorProperty, "CalvaRoNormalOutlineContainerBackgroundColor");
            this.SetDynamicResource(OutlineTitleLabelFontSizeProperty, "CalvaRoNormalOutlineTitleLabelFontSize");
            this.SetDynamicResource(OutlineTitleLabelTextColorProperty, "CalvaRoNormalOutlineTitleLabelTextColor");

            this.SetDynamicResource(OutlineCloseButtonBackgroundColorProperty, "CalvaRoNormalOutlineCloseButtonBackgroundColor");
            this.SetDynamicResource(OutlineCloseButtonHoverBackgroundColorProperty, "CalvaRoHoverOutlineCloseButtonBackgroundColor");
            this.SetDynamicResource(OutlineCloseButtonPressedBackgroundColorProperty, "CalvaRoPressedOutlineCloseButtonBackgroundColor");
            this.SetDynamicResource(OutlineCloseButtonFontSizeProperty, "CalvaRoNormalOutlineCloseButtonFontSize");
            this.SetDynamicResource(OutlineCloseButtonIconBorderColorProperty, "CalvaRoNormalOutlineCloseButtonIconBorderColor");
            this.SetDynamicResource(OutlineCloseButtonHoverIconBorderColorProperty, "CalvaRoHoverOutlineCloseButtonIconBorderColor");
            this.SetDynamicResource(OutlineCloseButtonPressedIconBorderColorProperty, "CalvaRoPressedOutlineCloseButtonIconBorderColor");
            this.SetDynamicResource(OutlineCloseButtonIconBorderThicknessProperty, "CalvaRoNormalOutlineCloseButtonIconBorderThickness");
            this.SetDynamicResource(OutlineCloseButtonHoverIconBorderThicknessProperty, "CalvaRoHoverOutlineCloseButtonIconBorderThickness");
            this.SetDynamicResource(OutlineCloseButtonPressedIconBorderThicknessProperty, "CalvaRoPressedOutlineCloseButtonIconBorderThickness");
            this.SetDynamicResource(OutlineCloseButtonIconForegroundColorProperty, "CalvaRoNormalOutlineCloseButtonIconForegroundColor");
            this.SetDynamicResource(OutlineCloseButtonHoverIconForegroundColorProperty, "CalvaRoHoverOutlineCloseButtonIconForegroundColor");
            this.SetDynamicResource(OutlineCloseButtonPressedIconForegroundColorProperty, "CalvaRoPressedOutlineCloseButtonIconForegroundColor");

            this.SetDynamicResource(BookmarkMoreIconNormalBackgroundColorProperty, "CalvaRoNormalBookmarkMoreIconBackgroundColor");
            this.SetDynamicResource(BookmarkMoreIconHoverBackgroundColorProperty, "CalvaRoHoverBookmarkMoreIconBackgroundColor");
            this.SetDynamicResource(BookmarkMoreIconPressedBackgroundColorProperty, "CalvaRoPressedBookmarkMoreIconBackgroundColor");
            this.SetDynamicResource(BookmarkMoreIconNormalForegroundColorProperty, "CalvaRoNormalBookmarkMoreIconForegroundColor");
            this.SetDynamicResource(BookmarkMoreIconHoverForegroundColorProperty, "CalvaRoHoverBookmarkMoreIconForegroundColor");
            this.SetDynamicResource(BookmarkMoreIconPressedForegroundColorProperty, "CalvaRoPressedBookmarkMoreIconForegroundColor");
            this.SetDynamicResource(BookmarkEditMenuItemBackgroundColorProperty, "CalvaRoNormalBookmarkEditMenuItemBackgroundColor");
            this.SetDynamicResource(BookmarkEditMenuItemIconColorProperty, "CalvaRoNormalBookmarkEditMenuItemIconColor");
            this.SetDynamicResource(OutlineEditMenuItemHoverBackgroundColorProperty, "CalvaRoNormalOutlineMenuItemHoverBackgroundColor");

            this.SetDynamicResource(BookmarkButtonDisableBackgroundColorProperty, "CalvaRoDisableBookmarkButtonBackgroundColor");
            this.SetDynamicResource(BookmarkButtonDisableForegroundColorProperty, "CalvaRoDisableBookmarkButtonForegroundColor");
            this.SetDynamicResource(BookmarkButtonBackgroundColorProperty, "CalvaRoNormalBookmarkButtonBackgroundColor");
            this.SetDynamicResource(BookmarkButtonForegroundColorProperty, "CalvaRoNormalBookmarkButtonForegroundColor");
            this.SetDynamicResource(BookmarkEditMenuItemTextColorProperty, "CalvaRoNormalBookmarkEditMenuItemTextColor");
            this.SetDynamicResource(OutlineNoOutLineNormalTextColorProperty, "CalvaRoOutlineNoOutlineNormalTextColor");

            this.SetDynamicResource(BookmarkRenameCloseIconNormalBackgroundColorProperty, "CalvaRoNormalBookmarkRenameCloseIconBackgroundColor");
            this.SetDynamicResource(BookmarkRenameCloseIconHoverBackgroundColorProperty, "CalvaRoHoverBookmarkRenameCloseIconBackgroundColor");
            this.SetDynamicResource(BookmarkRenameCloseIconPressedBackgroundColorProperty, "CalvaRoPressedBookmarkRenameCloseIconBackgroundColor");
            this.SetDynamicResource(BookmarkRenameCloseIconNormalForegroundColorProperty, "CalvaRoNormalBookmarkRenameCloseIconForegroundColor");
            this.SetDynamicResource(BookmarkRenameCloseIconHoverForegroundColorProperty, "CalvaRoHoverBookmarkRenameCloseIconForegroundColor");
            this.SetDynamicResource(BookmarkRenameCloseIconPressedForegroundColorProperty, "CalvaRoPressedBookmarkRenameCloseIconForegroundColor");
            this.SetDynamicResource(BookmarkTextInputFocusedStrokeColorProperty, "CalvaRoBookmarkTextInputFocusedStrokeColor");
        }

        private void ApplyDynamicStyles()
        {
            ThemeElement.InitializeThemeResources(this, "CalvaRoTheme");
        }

        /// <summary>
        /// Called when the common theme changes.
        /// </summary>
        /// <param name="oldTheme">The old theme.</param>
        /// <param name="newTheme">The new theme.</param>
        public void OnCommonThemeChanged(string oldTheme, string newTheme)
        {
            // since common theme not modified.
        }

        /// <summary>
        /// Disposes the item and its associated resources.
        /// </summary>
        internal void DisposeItem()
        {
            if (this.pdfViewer != null)
            {
                this.pdfViewer = null;
            }

            if (this.editListItem != null)
            {
                // Event handlers and templates are detached before the references are dropped, so
                // the list views no longer call back into this view.
                this.editListItem.Clear();
                this.editListItem.ItemTapped -= this.EditListItem_ItemTapped;
                this.editListItem.ItemTemplate = null;
                this.editListItem = null;
            }

            this.currentListElements?.Clear();
            this.currentListElements = null;
            this.currentCustomBookmarBindingList?.Clear();
            this.currentCustomBookmarBindingList = null;
            // The shared bookmark collection is cleared here as well, not just released.
            this.customBookmarksElements?.Clear();
            this.customBookmarksElements = null;
            if (this.customBookmarkListView != null)
            {
                this.customBookmarkListView.ItemTapped -= this.CustomBookmarkListView_ItemTapped;
                this.customBookmarkListView.ScrollStateChanged -= this.CustomBookmarkListView_ScrollStateChanged;
                this.customBookmarkListView.ItemTemplate = null;
                this.customBookmarkListView.Handler = null;
                this.customBookmarkListView.Clear();
            }

            if (this.listView != null)
            {
                this.listView.ItemTapped -= this.SfListView_ItemTapped;
                this.listView.ItemTemplate = null;
                this.listView.Clear();
                this.listView.Handler = null;
                this.listView = null;
            }

            if (this.tabItems != null)
            {
                this.tabItems.Clear();
                this.tabItems = null;
            }

            if (this.tabView != null)
            {
                this.tabView.SelectionChanged -= this.TabView_SelectionChanged;
                this.tabView.Handler = null;
                this.tabView = null;
            }

            this.tabViewContainer?.Clear();
        }
    }
}
