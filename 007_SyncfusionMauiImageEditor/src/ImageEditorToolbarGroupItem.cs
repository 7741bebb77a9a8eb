using System.Collections.Generic;

namespace Syncfusion.Maui.ImageEditor
{
    /// <summary>
    /// Represents a group of image editor toolbar items within the image editor toolbar.
    /// </summary>
    public sealed class ImageEditorToolbarGroupItem : BindableObject, IImageEditorToolbarItem
    {
        /// <summary>
        /// The children that hiding or disabling the group turned off, to be turned on again with it.
        /// </summary>
        readonly List<ImageEditorToolbarItem> hiddenItems = new List<ImageEditorToolbarItem>(), disabledItems = new List<ImageEditorToolbarItem>();

        /// <summary>
        /// Identifies the <see cref="Name"/> bindable property.
        /// </summary>
        public static readonly BindableProperty NameProperty =
            BindableProperty.Create(nameof(Name), typeof(string), typeof(ImageEditorToolbarGroupItem), string.Empty);

        /// <summary>
        /// Identifies the <see cref="IsVisible"/> bindable property.
        /// </summary>
        public static readonly BindableProperty IsVisibleProperty =
            BindableProperty.Create(nameof(IsVisible), typeof(bool), typeof(ImageEditorToolbarGroupItem), true, propertyChanged: OnIsVisibleChanged);

        /// <summary>
        /// Identifies the <see cref="IsEnabled"/> bindable property.
        /// </summary>
        public static readonly BindableProperty IsEnabledProperty =
            BindableProperty.Create(nameof(IsEnabled), typeof(bool), typeof(ImageEditorToolbarGroupItem), true, propertyChanged: OnIsEnableChanged);

        /// <summary>
        /// Identifies the <see cref="Items"/> bindable property.
        /// </summary>
        public static readonly BindableProperty ItemsProperty =
            BindableProperty.Create(nameof(Items), typeof(List<ImageEditorToolbarItem>), typeof(ImageEditorToolbarGroupItem), null,
                defaultValueCreator: (bindable) =>
                {
                    // The creator gives every group its own empty list, so adding to one group's
                    // Items never changes another group's Items.
                    return new List<ImageEditorToolbarItem>();
                });

        /// <summary>
        /// Identifies the <see cref="Alignment"/> bindable property.
        /// </summary>
        public static readonly BindableProperty AlignmentProperty =
            BindableProperty.Create(nameof(Alignment), typeof(ToolbarGroupItemAlignment), typeof(ImageEditorToolbarGroupItem), null,
                defaultValueCreator: (bindable) =>
                {
                    // Groups are centered in the toolbar unless Alignment is set.
                    return ToolbarGroupItemAlignment.Center;
                });

        /// <summary>
        /// Gets or sets the name of the toolbar group item.
        /// </summary>
        /// <remarks>
        /// Use this property to identify the group item in event handlers or for custom logic.
        /// </remarks>
        public string Name
        {
            get { return (string)GetValue(NameProperty); }
            set { SetValue(NameProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether the toolbar group item is visible.
        /// </summary>
        /// <remarks>
        /// Set this property to <c>false</c> to hide the group item and all its child items.
        /// </remarks>
        public bool IsVisible
        {
            get { return (bool)GetValue(IsVisibleProperty); }
            set { SetValue(IsVisibleProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether the toolbar group item is enabled.
        /// </summary>
        /// <remarks>
        /// Set this property to <c>false</c> to disable the group item and all its child items.
        /// </remarks>
        public bool IsEnabled
        {
            get { return (bool)GetValue(IsEnabledProperty); }
            set { SetValue(IsEnabledProperty, value); }
        }

        /// <summary>
        /// Gets or sets the list of toolbar items contained within this group.
        /// </summary>
        public List<ImageEditorToolbarItem> Items
        {
            get { return (List<ImageEditorToolbarItem>)GetValue(ItemsProperty); }
            set { SetValue(ItemsProperty, value); }
        }

        /// <summary>
        /// Gets or sets the alignment of the toolbar group item within the image editor toolbar.
        /// </summary>
        /// <remarks>
        /// Use this property to control whether the group item is aligned to the start, center, or end of the toolbar.
        /// </remarks>
        public ToolbarGroupItemAlignment Alignment
        {
            get { return (ToolbarGroupItemAlignment)GetValue(AlignmentProperty); }
            set { SetValue(AlignmentProperty, value); }
        }

        /// <inheritdoc/>
        protected sealed override void OnBindingContextChanged()
        {
            // Base runs first so BindingContext already holds the new value when it is copied to
            // the child items.
            base.OnBindingContextChanged();
            // Items can be set to null, so a null list is skipped and no child gets a context.
            if (Items != null)
            {
                foreach (var item in Items)
                {
                    item.BindingContext = BindingContext;
                }
            }
        }

        /// <summary>
        /// Passes a group visibility change to its child items. Nothing happens when Items is null
        /// or empty.
        /// </summary>
        private static void OnIsVisibleChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // The pattern also rejects a null Items list, because Count cannot match on null.
            if (bindable is ImageEditorToolbarGroupItem item && item is { Items.Count: > 0 } && newValue is bool isVisible)
            {
                // Hiding the group hides its visible children and keeps them; showing the group
                // again shows just those, so a child that was hidden on its own stays hidden.
                foreach (var subItem in ChildrenToSwitch(item.hiddenItems, item.Items.Where(i => i.IsVisible), isVisible))
                {
                    subItem.IsVisible = isVisible;
                }
            }
        }

        /// <summary>
        /// Passes a group enabled change to its child items, in the same way as visibility.
        /// </summary>
        private static void OnIsEnableChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is ImageEditorToolbarGroupItem item && item is { Items.Count: > 0 } && newValue is bool isEnable)
            {
                // Enabling the group enables just the children that disabling it disabled, so a
                // child that was disabled on its own (Undo with nothing to undo) stays disabled.
                foreach (var subItem in ChildrenToSwitch(item.disabledItems, item.Items.Where(i => i.IsEnabled), isEnable))
                {
                    subItem.IsEnabled = isEnable;
                }
            }

        }

        /// <summary>
        /// The children to switch: turning the group off switches those that are on and keeps them
        /// in <paramref name="kept"/>; turning it on switches back just the kept ones.
        /// </summary>
        private static List<ImageEditorToolbarItem> ChildrenToSwitch(List<ImageEditorToolbarItem> kept, IEnumerable<ImageEditorToolbarItem> on, bool value)
        {
            var subItems = value ? kept.ToList() : on.ToList();
            kept.Clear();
            if (!value)
                kept.AddRange(subItems);
            return subItems;
        }
    }
}
