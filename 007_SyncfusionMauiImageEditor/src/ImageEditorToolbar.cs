namespace Syncfusion.Maui.ImageEditor
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using Microsoft.Maui.Controls;

    /// <summary>
    /// Represents the toolbar items displayed within the <see cref="SfImageEditor"/>.
    /// </summary>
    public sealed class ImageEditorToolbar : BindableObject
    {
        #region Bindable properties

        /// <summary>
        /// Gets or sets the orientation of toolbar.
        /// </summary>
        public static readonly BindableProperty OrientationProperty = BindableProperty.Create(
            nameof(Orientation),
            typeof(ToolbarOrientation),
            typeof(ImageEditorToolbar),
            defaultValueCreator: (bindable) => ToolbarOrientation.Horizontal);

        /// <summary>
        /// Gets or sets the position of toolbar.
        /// </summary>
        public static readonly BindableProperty PositionProperty = BindableProperty.Create(
            nameof(Position),
            typeof(ToolbarPosition),
            typeof(ImageEditorToolbar),
            defaultValueCreator: (bindable) => ToolbarPosition.Start);

        /// <summary>
        /// Gets or sets the size of toolbar.
        /// </summary>
        public static readonly BindableProperty SizeProperty = BindableProperty.Create(
            nameof(Size),
            typeof(double),
            typeof(ImageEditorToolbar),
            defaultValueCreator: (bindable) => -1d);

        /// <summary>
        /// Gets or sets a value indicating whether the toolbars are visible or not.
        /// </summary>
        public static readonly BindableProperty IsVisibleProperty = BindableProperty.Create(
            nameof(IsVisible),
            typeof(bool),
            typeof(ImageEditorToolbar),
            propertyChanged: OnIsVisibleChanged,
            defaultValueCreator: (bindable) => true);

        /// <summary>
        /// Gets or sets the list of toolbar items to be displayed in the toolbar
        /// </summary>
        public static readonly BindableProperty ToolbarItemsProperty = BindableProperty.Create(
            nameof(ToolbarItems),
            typeof(List<IImageEditorToolbarItem>),
            typeof(ImageEditorToolbar),
            defaultValueCreator: (bindable) => new List<IImageEditorToolbarItem>());

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the orientation of toolbar.
        /// </summary>
        public ToolbarOrientation Orientation
        {
            get => (ToolbarOrientation)GetValue(OrientationProperty);
            set => SetValue(OrientationProperty, value);
        }

        /// <summary>
        /// Gets or sets the position of toolbar.
        /// </summary>
        public ToolbarPosition Position
        {
            get => (ToolbarPosition)GetValue(PositionProperty);
            set => SetValue(PositionProperty, value);
        }

        /// <summary>
        /// Gets or sets the size of toolbar.
        /// </summary>
        public double Size
        {
            get => (double)GetValue(SizeProperty);
            set => SetValue(SizeProperty, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether the toolbars are visible or not.
        /// </summary>
        public bool IsVisible
        {
            get => (bool)GetValue(IsVisibleProperty);
            set => SetValue(IsVisibleProperty, value);
        }

        /// <summary>
        /// Gets or sets the list of toolbar items to be displayed in the toolbar
        /// </summary>
        public List<IImageEditorToolbarItem> ToolbarItems
        {
            get => (List<IImageEditorToolbarItem>)GetValue(ToolbarItemsProperty);
            set => SetValue(ToolbarItemsProperty, value);
        }

        /// <summary>
        /// Not given a value in this type, so it is null until assigned internally.
        /// </summary>
        internal string Name { get; set; }

        /// <summary>
        /// Null until the editor creates the view; OnIsVisibleChanged depends on this and does
        /// nothing before then.
        /// </summary>
        internal View ToolbarView { get; set; }

        #endregion

        #region Overrides
        /// <inheritdoc />
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override sealed void OnBindingContextChanged()
        {
            // Base runs first so BindingContext holds the new value before it is copied to the
            // items.
            base.OnBindingContextChanged();

            // Binding contexts pass to toolbar items by hand because items held in a plain List
            // are not children of this object.
            if (ToolbarItems != null)
            {
                // The list is treated as all group items or all plain items; one group item
                // switches the whole list to the group loop.
                var isCheckList = ToolbarItems.OfType<ImageEditorToolbarGroupItem>().Any();

                // Each foreach casts every element, so a list mixing group and plain items throws
                // InvalidCastException in either branch.
                if (isCheckList)
                {
                    foreach (ImageEditorToolbarGroupItem item in ToolbarItems)
                    {
                        item.BindingContext = BindingContext;
                    }
                }
                else
                {
                    foreach (ImageEditorToolbarItem item in ToolbarItems)
                    {
                        item.BindingContext = BindingContext;
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors IsVisible onto the created toolbar view so the change shows at once.
        /// </summary>
        private static void OnIsVisibleChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var toolbar = bindable as ImageEditorToolbar;
            // Leaves early when the sender is not a toolbar or the new value is not a bool.
            if (toolbar is null || newValue is not bool newVisibleValue) return;

            // Before the view exists the value is only stored; nothing applies it later in this
            // type.
            if (toolbar.ToolbarView is null) return;
            toolbar.ToolbarView.IsVisible = newVisibleValue;
        }
        #endregion
    }
}
