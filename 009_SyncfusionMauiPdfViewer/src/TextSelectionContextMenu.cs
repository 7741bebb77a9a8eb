using System;
using System.Collections.Generic;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Core.Internals;
using Syncfusion.Maui.Themes;
using ThemeElement = Syncfusion.Maui.Themes.ThemeElement;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Represents the context menu for text selection.
    /// </summary>
    internal sealed class TextSelectionContextMenu : ContentView, IThemeElement
    {
        #region Fields

        /// <summary>
        /// This color is only bound to a theme resource; nothing shown reads it.
        /// </summary>
        private static readonly BindableProperty ContextMenuBackGroundColorProperty =
            BindableProperty.Create(
                "ContextMenuBackGroundColor",
                typeof(Color),
                typeof(TextSelectionContextMenu),
                Color.FromArgb("#FFF7F2FB"),
                BindingMode.TwoWay);

        private static readonly BindableProperty SeparatorBackgroundColorProperty =
            BindableProperty.Create(
                nameof(SeparatorBackgroundColorProperty),
                typeof(Color),
                typeof(TextSelectionContextMenu),
                Color.FromArgb("#FFCAC4D0"),
                BindingMode.TwoWay);

        private static readonly BindableProperty ContextMenuBorderBackgroundColorProperty =
            BindableProperty.Create(
                nameof(ContextMenuBorderBackgroundColor),
                typeof(Color),
                typeof(TextSelectionContextMenu),
                Color.FromArgb("#EEE8F4"),
                BindingMode.TwoWay);

        private static readonly BindableProperty MoreOptionsBorderBackgroundColorProperty =
            BindableProperty.Create(
                nameof(MoreOptionsBorderBackgroundColor),
                typeof(Color),
                typeof(TextSelectionContextMenu),
                Color.FromArgb("#26000000"),
                BindingMode.TwoWay);

        private StackOrientation orientation;

        private double cornerRadius;

        private GestureLabel selectedItem;

        private StackLayout stackLayout = new StackLayout();

        private StackLayout moreOptionsMenu = new StackLayout { Orientation = StackOrientation.Vertical };

        private CustomBorder contextMenuborder = new CustomBorder
        {
            Stroke = Colors.Transparent,
            StrokeThickness = 1,
        };

        private CustomBorder moreOptionsMenuBorder = new CustomBorder
        {
            Stroke = Color.FromArgb("#26000000"),
            StrokeThickness = 1,
        };

        internal int DisplayItemsCount = 5;

        #endregion

        #region Constructor

        internal TextSelectionContextMenu()
        {
            // Theme resources are initialized before the content is built, so the color lookups in
            // CreateContent see themed values.
            ApplyDynamicStyles();
            HorizontalOptions = LayoutOptions.Center;
            VerticalOptions = LayoutOptions.Center;
            Content = CreateContent();
            // Both backgrounds must match the border color at startup; OnLiquidGlassEffectChanged
            // switches them between this color and transparent.
            stackLayout.BackgroundColor = moreOptionsMenuBorder.BackgroundColor = ContextMenuBorderBackgroundColor;
            // Set after CreateContent so the stack layout already exists; the separator and toggle
            // glyph chosen in AddItem also depend on this value.
            ItemsOrientation = StackOrientation.Vertical;
            DisplayItemsCount = 5;
            CornerRadius = 4;
            stackLayout.Spacing = 0;
            moreOptionsMenuBorder.IsVisible = false;
            contextMenuborder.IsLiquidGlassEffectEnabledChanged += OnLiquidGlassEffectChanged;
            moreOptionsMenuBorder.IsLiquidGlassEffectEnabledChanged += OnLiquidGlassEffectChanged;
        }

        #endregion

        #region Internal Properties

        /// <summary>
        /// Sets the corner radius of the context menu.
        /// </summary>
        internal double CornerRadius
        {
            set
            {
                cornerRadius = value;
                // Only the main border follows this value; the more-options border keeps its fixed
                // radius of 4.
                contextMenuborder.StrokeShape = new RoundRectangle { CornerRadius = value };
            }
        }

        /// <summary>
        /// Gets or sets the orientation of the items in the context menu.
        /// </summary>
        internal StackOrientation ItemsOrientation
        {
            get { return orientation; }
            set
            {
                orientation = value;
                stackLayout.Orientation = value;
            }
        }

        internal int ItemsCount;

        /// <summary>
        /// Gets the separator background color of the context menu.
        /// </summary>
        internal Color SeparatorBackgroundColor => (Color)GetValue(SeparatorBackgroundColorProperty);

        /// <summary>
        /// Gets the context menu border background color.
        /// </summary>
        internal Color ContextMenuBorderBackgroundColor => (Color)GetValue(ContextMenuBorderBackgroundColorProperty);

        /// <summary>
        /// Gets the border background color of the more options menu.
        /// </summary>
        internal Color MoreOptionsBorderBackgroundColor => (Color)GetValue(MoreOptionsBorderBackgroundColorProperty);

        /// <summary>
        /// Event triggered when an item in the context menu is tapped.
        /// </summary>
        internal event EventHandler<ItemTappedEventArgs>? ItemTapped;

        #endregion

        #region Private Methods

        /// <summary>
        /// Creates the content of the context menu.
        /// </summary>
        /// <returns>The grid containing the content.</returns>
        private Grid CreateContent()
        {
            Grid grid = new Grid();
            grid.RowDefinitions.Add(new RowDefinition());
            grid.RowDefinitions.Add(new RowDefinition());
            grid.RowDefinitions[0].Height = new GridLength(1, GridUnitType.Star);
            grid.RowDefinitions[1].Height = new GridLength(1, GridUnitType.Star);
            grid.HorizontalOptions = LayoutOptions.Center;
            grid.VerticalOptions = LayoutOptions.Center;
            // The stroke takes the border background color, so the outline blends with the fill.
            contextMenuborder.Stroke = ContextMenuBorderBackgroundColor;
            contextMenuborder.WidthRequest = 130;
            contextMenuborder.Content = stackLayout;
            grid.Children.Add(contextMenuborder);
            Grid.SetRow(contextMenuborder, 0);
            contextMenuborder.Shadow = new Shadow
            {
                Offset = new Point(0, 0),
                Opacity = 0.3f,
                Radius = 4,
            };
            moreOptionsMenuBorder.Stroke = MoreOptionsBorderBackgroundColor;
            moreOptionsMenuBorder.Content = moreOptionsMenu;
            grid.Children.Add(moreOptionsMenuBorder);
            moreOptionsMenuBorder.StrokeShape = new RoundRectangle { CornerRadius = 4 };
            // Aligned to the end so the expanded list sits under the toggle side of the main row.
            moreOptionsMenuBorder.HorizontalOptions = LayoutOptions.End;
            Grid.SetRow(moreOptionsMenuBorder, 1);
            return grid;
        }

        /// <summary>
        /// Adds items to the context menu.
        /// </summary>
        /// <param name="menuItems">The list of menu items to add.</param>
        internal void AddItems(List<string> menuItems)
        {
            // A null or empty list adds nothing and leaves the menu unchanged.
            if (menuItems != null && menuItems.Count > 0)
            {
                for (int i = 0; i < menuItems.Count; i++)
                {
                    AddItem(menuItems[i]);
                }
            }
        }

        /// <summary>
        /// Adds an item to the context menu.
        /// </summary>
        /// <param name="item">The item to add.</param>
        private void AddItem(string item)
        {
            // On reaching the DisplayItemsCount-th item, exactly once, a separator and a toggle
            // glyph are appended before the overflow starts. With the default of 5, the sixth item
            // triggers this.
            if (ItemsCount == DisplayItemsCount)
            {
                stackLayout.Children.Add(Separator());
                if (ItemsOrientation == StackOrientation.Horizontal)
                {
                    // The toggle glyph depends on the orientation at the moment of overflow;
                    // ItemClicked recognizes both glyphs as the toggle.
                    stackLayout.Children.Add(Child("\uE759"));
                }
                else
                {
                    stackLayout.Children.Add(Child("\uE725"));
                }
            }

            // Items from index DisplayItemsCount onward go to the hidden more-options list. With 7
            // items and a count of 5, two go there.
            if (ItemsCount >= DisplayItemsCount)
            {
                moreOptionsMenu.Children.Add(Child(item));
            }
            else
            {
                stackLayout.Children.Add(Child(item));
            }

            // ItemsCount only grows; nothing shown resets it, so later AddItems calls keep filling
            // the overflow list.
            ItemsCount++;
        }

        /// <summary>
        /// Creates a separator for the context menu.
        /// </summary>
        /// <returns>The line to be used as a separator.</returns>
        private Line Separator()
        {
            Line separator = new Line();
            separator.Margin = new Thickness(0, 8, 0, 8);
            separator.BackgroundColor = SeparatorBackgroundColor;
            if (ItemsOrientation == StackOrientation.Vertical)
            {
                // A vertical menu gets a horizontal 1-unit line, and a horizontal menu gets a
                // vertical one.
                separator.HeightRequest = 1;
            }
            else
            {
                separator.WidthRequest = 1;
            }

            return separator;
        }

        /// <summary>
        /// Creates a child for the context menu with the specified text.
        /// </summary>
        /// <param name="item">The text for the child.</param>
        /// <returns>The label representing the child.</returns>
        private Label Child(string item)
        {
            // The material icon font is used so the toggle glyphs render; plain item text uses the
            // same font.
            GestureLabel label = new GestureLabel
            {
                FontFamily = "MauiMaterialAssets",
                Text = item,
                VerticalTextAlignment = TextAlignment.Center,
                FontSize = 14,
                Padding = new Thickness(16, 10, 16, 10),
                HeightRequest = 40,
            };
            label.PointerPressed += ItemClicked;
            return label;
        }

        /// <summary>
        /// Applies dynamic styles to the context menu.
        /// </summary>
        private void ApplyDynamicStyles()
        {
            ThemeElement.InitializeThemeResources(this, "CalvaRoTheme");
        }

        /// <summary>
        /// Event handler for when an item in the context menu is clicked.
        /// </summary>
        /// <param name="sender">The sender object, expected to be a label representing a context menu item.</param>
        /// <param name="e">The event arguments associated with the item being clicked.</param>
        private void ItemClicked(object sender, EventArgs e)
        {
            if (sender is GestureLabel item)
            {
                string text = item.Text;
                // Remembered so Clear can reset its pressed background later.
                selectedItem = item;
                // These glyphs are the overflow toggles added in AddItem, so a menu item whose
                // text equals one of them would toggle instead of raising ItemTapped.
                if (text == "\uE759" || text == "\uE725")
                {
                    moreOptionsMenuBorder.IsVisible = !moreOptionsMenuBorder.IsVisible;
                    if (moreOptionsMenuBorder.IsVisible)
                    {
                        // Fixed heights: 126 leaves room for the expanded second grid row, 50 for
                        // the main row alone.
                        HeightRequest = 126;
                    }
                    else
                    {
                        HeightRequest = 50;
                    }
                }
                else
                {
                    // A tap inside the expanded list keeps the expanded height; the list stays
                    // open until CollapseMoreOptions is called.
                    if (!moreOptionsMenuBorder.IsVisible)
                    {
                        HeightRequest = 50;
                    }

                    ItemTapped?.Invoke(this, new ItemTappedEventArgs(text));
                }
            }
        }

        /// <summary>
        /// Clears the selection and collapses the "More options" menu.
        /// </summary>
        internal void Clear()
        {
            // Only the most recently pressed label is reset; any other label keeps whatever
            // background it last had.
            selectedItem?.ClearBackground();
            CollapseMoreOptions();
        }

        /// <summary>
        /// Collapses the "More options" menu.
        /// </summary>
        internal void CollapseMoreOptions()
        {
            moreOptionsMenuBorder.IsVisible = false;
            HeightRequest = 50;
        }

        /// <summary>
        /// Called when the liquid glass effect has changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="enabled">Set true to enable the liquid glass effect, otherwise false.</param>
        private void OnLiquidGlassEffectChanged(object sender, bool enabled)
        {
            // When the glass effect is on, the inner backgrounds are cleared so the effect shows
            // through them.
            if (enabled)
            {
                stackLayout.BackgroundColor = moreOptionsMenuBorder.BackgroundColor = Colors.Transparent;
            }
            else
            {
                stackLayout.BackgroundColor = moreOptionsMenuBorder.BackgroundColor = ContextMenuBorderBackgroundColor;
            }
        }

        /// <summary>
        /// Toggles the liquid glass effect of the context menu borders.
        /// </summary>
        /// <param name="isEnabled">Set true to enable the liquid glass effect, otherwise false.</param>
        internal void SetLiquidGlassEffect(bool isEnabled)
        {
            contextMenuborder.IsLiquidGlassEffectEnabled = isEnabled;
            moreOptionsMenuBorder.IsLiquidGlassEffectEnabled = isEnabled;
        }

        #endregion

        #region Theming

        /// <summary>
        /// Invoked when the control theme changed.
        /// </summary>
        /// <param name="oldTheme">string theme of old theme</param>
        /// <param name="newTheme">string theme of new theme</param>
        public void OnControlThemeChanged(string oldTheme, string newTheme)
        {
            SetDynamicResource(ContextMenuBackGroundColorProperty, "CalvaRoNormalContextMenuBackGroundColor");
            SetDynamicResource(SeparatorBackgroundColorProperty, "CalvaRoNormalSeparatorBackgroundColor");
            SetDynamicResource(ContextMenuBorderBackgroundColorProperty, "CalvaRoNormalContextMenuBorderBackgroundColor");
            SetDynamicResource(MoreOptionsBorderBackgroundColorProperty, "CalvaRoNormalMoreOptionsBorderBackgroundColor");
        }

        /// <summary>
        /// Invoked when the app theme changed.
        /// </summary>
        /// <param name="oldTheme">OldTheme is the old theme for the control</param>
        /// <param name="newTheme">NewTheme is the newly applied theme for the control</param>
        public void OnCommonThemeChanged(string oldTheme, string newTheme)
        {
        }

        #endregion
    }
}
