/*
 * Shows a popup toolbar for a table in the editor with three items: add row, add column and delete
 * table. Tapping the row or column item opens a submenu that is built on first use and anchored
 * under that item, and _currentOpenSubmenuType records which one is open so a repeat tap closes
 * it. The row and column actions ask TableManager for the current table info, add or remove at an
 * index taken from the current row or column, then close the popup and refocus the editor. The
 * editor is reached only through a weak reference taken from TableManager, so every use checks
 * that it is still alive.
 */
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Popup;
using Syncfusion.Maui.Themes;
using Syncfusion.Maui.Toolbar;

namespace Syncfusion.Maui.RichTextEditor
{
    /// <summary>
    /// Provides a context menu for performing operations on tables.
    /// </summary>
    internal class TableOperationsContextMenu : SfPopup, IThemeElement
    {
        #region Fields

        /// <summary>
        /// Two-way double bindable property with a default of 0. The constructor points it at a
        /// theme resource key. ConfigureTemplate copies its value into the toolbar once, so a later
        /// change does not reach a toolbar that is already built.
        /// </summary>
        internal static readonly BindableProperty ToolbarSelectionCornerRadiusProperty =
           BindableProperty.Create(
               nameof(ToolbarSelectionCornerRadius),
               typeof(double),
               typeof(TableOperationsContextMenu),
               default(double), BindingMode.TwoWay);
        /// <summary>
        /// Built once in ConfigureTemplate, and the same instance is returned by the content
        /// template.
        /// </summary>
        private SfToolbar? contextMenuToolbar;
        /// <summary>
        /// Both submenus stay null until their toolbar item is first tapped, and are then reused.
        /// </summary>
        private TableContextSubmenu? contextRowMenuItems;
        private TableContextSubmenu? contextColumnMenuItems;
        /// <summary>
        /// These keep the last coordinates passed to ShowAtPosition so BackButtonPressed can reopen
        /// the menu at the same spot; they are 0 before the first call.
        /// </summary>
        private double currentContextMenuX, currentContextMenuY;
        private readonly TableManager _tableManager;
        /// <summary>
        /// Copied from the TableManager; it is weak, so the editor may already be gone when it is
        /// read.
        /// </summary>
        internal WeakReference<SfRichTextEditor> _editorRef;

        /// <summary>
        /// Holds "row", "column" or null, and is set and read only by this class.
        /// </summary>
        private string? _currentOpenSubmenuType;

        #endregion

        internal double ToolbarSelectionCornerRadius
        {
            get { return (double)GetValue(ToolbarSelectionCornerRadiusProperty); }
            set { SetValue(ToolbarSelectionCornerRadiusProperty, value); }
        }

        #region Constructor
        /// <summary>
        /// The steps run in order: theme resources come first, then the dynamic resource key, then
        /// the editor reference.
        /// </summary>
        internal TableOperationsContextMenu(TableManager tableManager)
        {
            ThemeElement.InitializeThemeResources(this, "SfRichTextEditorTheme");
            this.SetDynamicResource(ToolbarSelectionCornerRadiusProperty, "SfRichTextEditorToolbarSelectionCornerRadius");
            _tableManager = tableManager;
            // This must be assigned before ConfigurePopupProperties, which reads it to bind the
            // glass effect to the editor.
            _editorRef = tableManager._editorRef;
            ConfigurePopupProperties();
            ConfigureTemplate();
        }

        /// <summary>
        /// Configures popup settings for the context menu
        /// </summary>
        private void ConfigurePopupProperties()
        {
            WidthRequest = 190;
            HeightRequest = 56;
            AutoSizeMode = PopupAutoSizeMode.Height;
            ShowHeader = false;
            ShowFooter = false;
            ShowCloseButton = false;
            Padding = new Thickness(0);
            PopupStyle = new PopupStyle()
            {
                HasShadow = true
            };
            ShowOverlayAlways = false;
            SfRichTextEditor? editor;
            // The binding is made only if the editor is still alive, so the popup then follows the
            // editor's EnableLiquidGlassEffect setting.
            if (_editorRef != null && _editorRef.TryGetTarget(out editor))
            {
                this.SetBinding(SfPopup.EnableLiquidGlassEffectProperty, new Binding(nameof(SfRichTextEditor.EnableLiquidGlassEffect), source: editor));
            }
            // This is read once, right after the binding; the 4-unit corner radius is applied only
            // if the effect is off at construction time.
            if (!EnableLiquidGlassEffect)
            {
                PopupStyle.CornerRadius = 4;
            }
        }

        private void ConfigureTemplate()
        {
            contextMenuToolbar = new SfToolbar();
            contextMenuToolbar.ItemSpacing = 4;
            contextMenuToolbar.SelectionCornerRadius = ToolbarSelectionCornerRadius;
            // Detaching before attaching keeps a single Tapped subscription even if this method
            // runs more than once.
            contextMenuToolbar.Tapped -= ContextMenuItem_Tapped;
            contextMenuToolbar.Tapped += ContextMenuItem_Tapped;
            // The glyphs come from the MauiMaterialAssets font; main icons are size 24 and
            // chevrons size 16.
            var rowIcon = GenerateFontLabel("\uE7BB", 24);
            var rowChevron = GenerateFontLabel("\uE705", 16);
            var columnIcon = GenerateFontLabel("\uE7BC", 24);
            var columnChevron = GenerateFontLabel("\uE705", 16);
            var deleteTableIcon = GenerateFontLabel("\uE7BD", 24);
            SfRichTextEditor? editor;
            // Every icon's text colour and the toolbar background are bound to the editor's
            // ToolbarSettings, so they follow those settings while the editor lives.
            if (_tableManager._editorRef != null && _tableManager._editorRef.TryGetTarget(out editor))
            {
                rowIcon.SetBinding(Label.TextColorProperty, new Binding("TextColor", source: editor.ToolbarSettings));
                rowChevron.SetBinding(Label.TextColorProperty, new Binding("TextColor", source: editor.ToolbarSettings));
                columnIcon.SetBinding(Label.TextColorProperty, new Binding("TextColor", source: editor.ToolbarSettings));
                columnChevron.SetBinding(Label.TextColorProperty, new Binding("TextColor", source: editor.ToolbarSettings));
                deleteTableIcon.SetBinding(Label.TextColorProperty, new Binding("TextColor", source: editor.ToolbarSettings));
                contextMenuToolbar.SetBinding(BackgroundProperty, new Binding("BackgroundColor", source: editor.ToolbarSettings));
            }

            // The row and column items each hold an icon and a chevron and get width 58; the
            // delete item holds one icon and gets 40. The item names must match the cases in
            // ContextMenuItem_Tapped.
            double widthRequest = 58;
            contextMenuToolbar.Items.Add(CreateContextMenuItem("AddTableRowMenuItem", [rowIcon, rowChevron], widthRequest));
            contextMenuToolbar.Items.Add(CreateContextMenuItem("AddTableColumnMenuItem", [columnIcon, columnChevron], widthRequest));
            contextMenuToolbar.Items.Add(CreateContextMenuItem("DeleteTable", [deleteTableIcon], 40));

            ContentTemplate = new DataTemplate(() => contextMenuToolbar);
        }

        private Label GenerateFontLabel(string text, double fontSize = 14, Color? textColor = null)
        {
            // A LabelAdv is returned as a Label and centred both ways, so it sits in the middle of
            // its item.
            return new LabelAdv()
            {
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                FontFamily = "MauiMaterialAssets",
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Text = text,
                FontSize = fontSize,
            };
        }

        /// <summary>
        /// The given labels are stacked horizontally with spacing 2 inside a TouchManager that is
        /// 40 high and widthRequest wide. The Name set here is the key the tap handler switches on.
        /// </summary>
        private SfToolbarItem CreateContextMenuItem(string name, List<Label> icons, double widthRequest)
        {
            StackLayout iconStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 2,
                HorizontalOptions = LayoutOptions.Center
            };
            foreach (var icon in icons)
            {
                iconStack.Children.Add(icon);
            }
            SfToolbarItem toolBarItem = new SfToolbarItem();
            toolBarItem.Name = name;
            TouchManager touchManager = new TouchManager
            {
                HeightRequest = 40,
                WidthRequest = widthRequest,
                Children =
               {
                   iconStack
               }
            };
            toolBarItem.View = touchManager;
            return toolBarItem;
        }

        /// <summary>
        /// Each tap is routed by item name. The row and column items toggle their own submenu, and
        /// the delete item runs DeleteTableClicked.
        /// </summary>
        private void ContextMenuItem_Tapped(object? sender, ToolbarTappedEventArgs e)
        {
            if (sender is SfToolbar && e.NewToolbarItem != null)
            {
                string? name = e.NewToolbarItem.Name;

                switch (name)
                {
                    case "AddTableRowMenuItem":
                        // A second tap on the row item while its submenu is open closes it and
                        // clears the state. If the submenu was closed some other way, IsOpen is
                        // false, so the tap reopens it instead.
                        if (_currentOpenSubmenuType == "row" && contextRowMenuItems?.IsOpen == true)
                        {
                            contextRowMenuItems.IsOpen = false;
                            _currentOpenSubmenuType = null;
                            return;
                        }
                        else
                        {
                            // The column submenu is closed first so only one submenu is open at a
                            // time. For example, tapping row, then column, then column again
                            // leaves state "row", then "column", then null.
                            if (contextColumnMenuItems != null && contextColumnMenuItems.IsOpen)
                                contextColumnMenuItems.IsOpen = false;
                            ShowContextRowMenuItems(e.NewToolbarItem);
                            _currentOpenSubmenuType = "row";
                        }
                        break;
                    case "AddTableColumnMenuItem":
                        // This mirrors the row case with the roles swapped.
                        if (_currentOpenSubmenuType == "column" && contextColumnMenuItems?.IsOpen == true)
                        {
                            contextColumnMenuItems.IsOpen = false;
                            _currentOpenSubmenuType = null;
                            return;
                        }
                        else
                        {
                            if (contextRowMenuItems != null && contextRowMenuItems.IsOpen)
                                contextRowMenuItems.IsOpen = false;
                            ShowContextColumnMenuItems(e.NewToolbarItem);
                            _currentOpenSubmenuType = "column";
                        }
                        break;
                    case "DeleteTable":
                        DeleteTableClicked();
                        break;
                }
            }
        }

        /// <summary>
        /// A ripple starts at the centre of the item's TouchManager. Integer division truncates, so
        /// a 58 by 40 item ripples at (29, 20).
        /// </summary>
        private void ApplyEffects(SfToolbarItem toolbarItem)
        {
            if (toolbarItem.View is TouchManager manager)
                manager.ApplyRippleEffects((int)manager.Width / 2, (int)manager.Height / 2);
        }

        /// <summary>
        /// The submenu is created on first use with this menu and true; the column version passes
        /// false. Later calls only reposition and reopen the cached instance.
        /// </summary>
        private void ShowContextRowMenuItems(SfToolbarItem? sfToolbarItem)
        {
            if (contextRowMenuItems != null)
            {
                ShowContextRowMenuRelative(sfToolbarItem!);
                return;
            }
            contextRowMenuItems = new TableContextSubmenu(this, true);
            ShowContextRowMenuRelative(sfToolbarItem!);
        }

        private void ShowContextColumnMenuItems(SfToolbarItem? sfToolbarItem)
        {
            if (contextColumnMenuItems != null)
            {
                ShowContextColumnMenuRelative(sfToolbarItem!);
                return;
            }
            contextColumnMenuItems = new TableContextSubmenu(this, false);
            ShowContextColumnMenuRelative(sfToolbarItem!);
        }

        private void ShowContextRowMenuRelative(SfToolbarItem sfToolbarItem)
        {
            // The submenu is anchored below the tapped item's view and shown only when both the
            // submenu and the view exist.
            if (contextRowMenuItems != null && sfToolbarItem != null! && sfToolbarItem.View != null!)
                contextRowMenuItems.ShowRelativeToView(sfToolbarItem.View, PopupRelativePosition.AlignBottom, double.NaN, double.NaN);
        }

        private void ShowContextColumnMenuRelative(SfToolbarItem sfToolbarItem)
        {
            if (contextColumnMenuItems != null && sfToolbarItem != null! && sfToolbarItem.View != null!)
                contextColumnMenuItems.ShowRelativeToView(sfToolbarItem.View, PopupRelativePosition.AlignBottom, double.NaN, double.NaN);
        }

        /// <summary>
        /// The coordinates are stored even when the editor is gone, but the menu is shown only
        /// relative to a live editor, aligned to the top.
        /// </summary>
        internal void ShowAtPosition(double x, double y)
        {
            currentContextMenuX = x;
            currentContextMenuY = y;
            SfRichTextEditor? editor;
            if (_editorRef?.TryGetTarget(out editor) == true)
                this.ShowRelativeToView(editor, PopupRelativePosition.AlignTop, x, y);
        }

        /// <summary>
        /// Both submenus are closed and the main menu is shown again at the last stored
        /// coordinates.
        /// </summary>
        internal void BackButtonPressed()
        {
            if (contextRowMenuItems != null)
                contextRowMenuItems.IsOpen = false;
            if (contextColumnMenuItems != null)
                contextColumnMenuItems.IsOpen = false;
            SfRichTextEditor? editor;
            if (_editorRef?.TryGetTarget(out editor) == true)
                this.ShowRelativeToView(editor, PopupRelativePosition.AlignTop, currentContextMenuX, currentContextMenuY);
        }

        /// <summary>
        /// Deletes the table based on the current selection.
        /// </summary>
        internal async void DeleteTableClicked()
        {
            // Open submenus are closed before the deletion is awaited. After deletion, the state
            // is cleared, the popup closes and focus returns to the editor.
            if (contextRowMenuItems != null && contextRowMenuItems.IsOpen)
                contextRowMenuItems.IsOpen = false;
            if (contextColumnMenuItems != null && contextColumnMenuItems.IsOpen)
                contextColumnMenuItems.IsOpen = false;
            if (_tableManager != null)
            {
                await _tableManager.DeleteTableAsync();
                _currentOpenSubmenuType = null;
                CloseAndRestoreFocus();
            }
        }

        /// <summary>
        /// Inserts a new row below the current row.
        /// </summary>
        internal async void InsertRowBelowClicked()
        {
            if (_tableManager != null)
            {
                // The row is inserted at CurrentRow + 1, so CurrentRow 2 inserts at 3;
                // InsertRowAboveClicked passes CurrentRow itself. If no table info comes back,
                // only the submenu closes and the main popup stays open.
                var tableInfo = await _tableManager.GetTableInfoAsync();
                if (tableInfo != null)
                {
                    await _tableManager.AddRowAsync(tableInfo.CurrentRow + 1);
                    _currentOpenSubmenuType = null;
                    CloseAndRestoreFocus();
                }
                if (contextRowMenuItems != null)
                    contextRowMenuItems.IsOpen = false;
            }
        }

        /// <summary>
        /// Inserts a new row above the current row.
        /// </summary>
        internal async void InsertRowAboveClicked()
        {
            if (_tableManager != null)
            {
                var tableInfo = await _tableManager.GetTableInfoAsync();
                if (tableInfo != null)
                {
                    await _tableManager.AddRowAsync(tableInfo.CurrentRow);
                    _currentOpenSubmenuType = null;
                    CloseAndRestoreFocus();
                }
                if (contextRowMenuItems != null)
                    contextRowMenuItems.IsOpen = false;
            }
        }

        /// <summary>
        /// Deletes the row from the table.
        /// </summary>
        internal async void DeleteRowClicked()
        {
            if (_tableManager != null)
            {
                var tableInfo = await _tableManager.GetTableInfoAsync();

                // A row is removed only when the table reports at least one row, and the removed
                // row is the current one.
                if (tableInfo != null && tableInfo.Rows >= 1)
                {
                    await _tableManager.RemoveRowAsync(tableInfo.CurrentRow);
                    _currentOpenSubmenuType = null;
                    CloseAndRestoreFocus();
                }
                if (contextRowMenuItems != null)
                    contextRowMenuItems.IsOpen = false;
            }
        }

        /// <summary>
        /// Inserts a new column to the left of the current column.
        /// </summary>
        internal async void InsertColumnLeftClicked()
        {
            if (_tableManager != null)
            {
                var tableInfo = await _tableManager.GetTableInfoAsync();
                if (tableInfo != null)
                {
                    // The column is inserted at CurrentColumn, so it lands before the current
                    // column; InsertColumnRightClicked passes CurrentColumn + 1, for example 3
                    // when the current column is 2.
                    await _tableManager.AddColumnAsync(tableInfo.CurrentColumn);
                    _currentOpenSubmenuType = null;
                    CloseAndRestoreFocus();
                }
                if (contextColumnMenuItems != null)
                    contextColumnMenuItems.IsOpen = false;
            }
        }

        /// <summary>
        /// Inserts a new column to the right of the current column.
        /// </summary>
        internal async void InsertColumnRightClicked()
        {
            if (_tableManager != null)
            {
                var tableInfo = await _tableManager.GetTableInfoAsync();
                if (tableInfo != null)
                {
                    await _tableManager.AddColumnAsync(tableInfo.CurrentColumn + 1);
                    _currentOpenSubmenuType = null;
                    CloseAndRestoreFocus();
                }
                if (contextColumnMenuItems != null)
                    contextColumnMenuItems.IsOpen = false;
            }
        }

        /// <summary>
        /// Deletes the column from the table.
        /// </summary>
        internal async void DeleteColumnClicked()
        {
            if (_tableManager != null)
            {
                var tableInfo = await _tableManager.GetTableInfoAsync();
                // A column is removed only when the table reports at least one column, and the
                // removed column is the current one.
                if (tableInfo != null && tableInfo.Columns >= 1)
                {
                    await _tableManager.RemoveColumnAsync(tableInfo.CurrentColumn);
                    _currentOpenSubmenuType = null;
                    CloseAndRestoreFocus();
                }
                if (contextColumnMenuItems != null)
                    contextColumnMenuItems.IsOpen = false;
            }
        }

        /// <summary>
        /// Only the main popup closes here. Callers close the submenus themselves, and the editor
        /// regains focus only if it is still alive.
        /// </summary>
        internal void CloseAndRestoreFocus()
        {
            IsOpen = false;
            if (_tableManager._editorRef?.TryGetTarget(out SfRichTextEditor? editor) == true)
            {
                editor?.Focus();
            }
        }

        #endregion

        #region Interface Members

        /// <summary>
        /// Both theme-change callbacks have empty bodies.
        /// </summary>
        void IThemeElement.OnControlThemeChanged(string oldTheme, string newTheme)
        {
        }

        void IThemeElement.OnCommonThemeChanged(string oldTheme, string newTheme)
        {
        }

        #endregion
    }
}
