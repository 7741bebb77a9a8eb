using System.Collections.Generic;
using Syncfusion.Maui.Toolbar;
using Color = Microsoft.Maui.Graphics.Color;

namespace Syncfusion.Maui.ImageEditor
{
    /// <summary>
    /// Represents a toolbar item with text, a custom view, and optional sub-toolbars.
    /// </summary>
    /// <remarks>
    /// Use this class to define toolbar items with a text label and/or a custom view for the maui.
    /// </remarks>
    public sealed class ImageEditorToolbarItem : BindableObject, IImageEditorToolbarItem
    {
        /// <summary>
        /// Gets or sets the toolbar item visibility.
        /// <value><c>true</c> if item or any child items are to be visible; Otherwise, <c>false</c>.</value>
        /// </summary>
        /// <remarks>
        /// The <see cref="IsVisible"/> property indicates whether the item is visible or not.
        /// </remarks>
        public static readonly BindableProperty IsVisibleProperty =
            BindableProperty.Create(nameof(IsVisible), typeof(bool), typeof(ImageEditorToolbarItem), true, propertyChanged: OnIsVisibleChanged);

        /// <summary>
        /// Determines whether the item is enabled or not.
        /// <value><c>true</c> if item and any child items are to be enabled; otherwise. <c>false</c>.</value>
        /// </summary>
        /// <remarks>
        /// The <see cref="IsEnabled"/> property indicates whether the item is enabled or not.
        /// </remarks>
        public static readonly BindableProperty IsEnabledProperty =
            BindableProperty.Create(nameof(IsEnabled), typeof(bool), typeof(ImageEditorToolbarItem), true, propertyChanged: OnIsEnabledChanged);

        /// <summary>
        /// Determines whether the tooltip is need to show or not.
        /// <value><c>true</c> if the tooltip is to show; otherwise, <c>false</c>.</value>
        /// </summary>
        /// <remarks>
        /// The <see cref="ShowTooltip"/> property indicates whether the tooltip is show or not.
        /// </remarks>
        public static readonly BindableProperty ShowTooltipProperty =
            BindableProperty.Create(nameof(ShowTooltip), typeof(bool), typeof(ImageEditorToolbarItem), true);

        /// <summary>
        /// Determines the name of the item.
        /// </summary>
        public static readonly BindableProperty NameProperty =
           BindableProperty.Create(nameof(Name), typeof(string), typeof(ImageEditorToolbarItem), string.Empty);

        /// <summary>
        /// Determines the custom view of the item.
        /// </summary>
        public static readonly BindableProperty ViewProperty =
            BindableProperty.Create(nameof(View), typeof(View), typeof(ImageEditorToolbarItem), null);

        /// <summary>
        /// Determines the list of sub toolbars to be shown when user taps on the item.
        /// </summary>
        public static readonly BindableProperty SubToolbarsProperty =
            BindableProperty.Create(nameof(SubToolbars), typeof(List<ImageEditorToolbar>), typeof(ImageEditorToolbarItem), null,
                defaultValueCreator: (b) =>
                {
                    // The creator gives every item its own empty list, so sub toolbars added to
                    // one item never appear on another.
                    return new List<ImageEditorToolbar>();
                });

        /// <summary>
        /// Determines whether sub toolbars are overlaid the current toolbar or shown as a separate toolbar.
        /// </summary>
        public static readonly BindableProperty SubToolbarOverlayProperty =
            BindableProperty.Create(nameof(SubToolbarOverlay), typeof(bool), typeof(ImageEditorToolbarItem), true);

        /// <summary>
        /// Identifies the <see cref="Text"/> bindable property.
        /// </summary>
        public static readonly BindableProperty TextProperty =
              BindableProperty.Create(nameof(Text), typeof(string), typeof(ImageEditorToolbarItem), string.Empty);

        /// <summary>
        /// Gets or sets the name of the toolbar item.
        /// </summary>
        /// <remarks>
        /// Use this property to identify the item in event handlers or for custom logic.
        /// </remarks>
        public string Name
        {
            get { return (string)GetValue(NameProperty); }
            set { SetValue(NameProperty, value); }
        }

        /// <summary>
        /// Gets or sets the text of the toolbar item.
        /// </summary>
        /// <remarks>
        /// Setting this property to <c>null</c> or an empty string means that no text will be shown.
        /// </remarks>
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        /// <summary>
        /// Gets or sets whether the item should be visible or not.
        /// </summary>
        /// <remarks>
        /// Set this property to <c>false</c> to hide the item.
        /// </remarks>
        public bool IsVisible
        {
            get { return (bool)GetValue(IsVisibleProperty); }
            set { SetValue(IsVisibleProperty, value); }
        }

        /// <summary>
        /// Gets or sets whether the item is enabled or not.
        /// </summary>
        /// <remarks>
        /// Set this property to <c>false</c> to disable the item.
        /// </remarks>
        public bool IsEnabled
        {
            get { return (bool)GetValue(IsEnabledProperty); }
            set { SetValue(IsEnabledProperty, value); }
        }

        /// <summary>
        /// Gets or sets whether the tooltip is shown or not.
        /// </summary>
        /// <remarks>
        /// Set this property to <c>true</c> to show the tooltip.
        /// </remarks>
        /// <value>The default value is <c>true</c>.</value>
        public bool ShowTooltip
        {
            get { return (bool)GetValue(ShowTooltipProperty); }
            set { SetValue(ShowTooltipProperty, value); }
        }

        /// <summary>
        /// Gets or sets the custom view to be shown as the toolbar item.
        /// </summary>
        /// <remarks>
        /// Use this property to set a custom view as the toolbar item. This is useful for scenarios where you need controls like progress bar.
        /// </remarks>
        public View View
        {
            get { return (View)GetValue(ViewProperty); }
            set { SetValue(ViewProperty, value); }
        }

        /// <summary>
        /// Gets or sets the list of sub toolbars to be displayed when the user taps the toolbar item.
        /// </summary>
        /// <remarks>
        /// Use this property to attach multiple sub toolbars to a single toolbar item. Each sub toolbar in the list will be displayed when the parent toolbar item is tapped.
        /// </remarks>
        public List<ImageEditorToolbar> SubToolbars
        {
            get { return (List<ImageEditorToolbar>)GetValue(SubToolbarsProperty); }
            set { SetValue(SubToolbarsProperty, value); }
        }

        /// <summary>
        /// Gets or sets whether the sub toolbar is displayed as an overlay or as a separate modal dialog.
        /// </summary>
        /// <remarks>
        /// Set this property to <c>true</c> to show the sub toolbars as an inline overlay. Set it to <c>false</c> to display sub toolbars as a modal or separate dialog.
        /// </remarks>
        public bool SubToolbarOverlay
        {
            get { return (bool)GetValue(SubToolbarOverlayProperty); }
            set { SetValue(SubToolbarOverlayProperty, value); }
        }

        /// <summary>
        /// Internal state, not a bindable property, so a change here raises no property change and
        /// cannot be bound.
        /// </summary>
        internal Color? Color { get; set; }

        /// <summary>
        /// The toolbar item from Syncfusion.Maui.Toolbar that stands for this item. It can be null,
        /// so every handler checks it before use.
        /// </summary>
        internal SfToolbarItem? ToolbarItem { get; set; }

        /// <inheritdoc/>
        protected sealed override void OnBindingContextChanged()
        {
            // Base runs first so BindingContext already holds the new value when it is copied to
            // each sub toolbar.
            base.OnBindingContextChanged();
            // SubToolbars can be set to null, in which case no sub toolbar gets a context.
            if (SubToolbars != null)
            {
                foreach (var item in SubToolbars)
                {
                    item.BindingContext = BindingContext;
                }
            }
        }

        /// <summary>
        /// Copies a visibility change onto the view of the linked toolbar item, if there is one.
        /// </summary>
        private static void OnIsVisibleChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is ImageEditorToolbarItem item && newValue is bool isVisible)
            {
                // When there is no linked toolbar item or it has no view, the new value is only
                // stored here. Nothing reapplies it later from this class.
                if (item.ToolbarItem?.View != null)
                {
                    item.ToolbarItem.View.IsVisible = isVisible;
                }
            }
        }

        /// <summary>
        /// Copies an enabled change onto the custom View and then onto the linked toolbar item.
        /// </summary>
        private static void OnIsEnabledChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is ImageEditorToolbarItem item && newValue is bool isEnabled)
            {
                // Both updates happen only when a custom View is set. An item that shows only Text
                // leaves its linked toolbar item's IsEnabled unchanged.
                if (item.View != null)
                {
                    item.View.IsEnabled = isEnabled;

                    // The custom View is updated before this check, so it changes even when no
                    // linked toolbar item exists yet.
                    if (item.ToolbarItem != null)
                    {
                        item.ToolbarItem.IsEnabled = isEnabled;
                    }
                }
            }
        }
    }
}
