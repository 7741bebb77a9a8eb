using Syncfusion.Maui.Core.Themes;

namespace Syncfusion.Maui.TreeView
{
    /// <summary>
    /// Popup grid shown while items are dragged; its background follows the theme, and the look
    /// depends on whether the glass effect applies.
    /// </summary>
    internal sealed class SfDragPopupGrid : Grid
    {
        #region Fields

        /// <summary>
        /// Identifies the <see cref="DragViewBackground"/> dependency property.
        /// </summary>
        internal static readonly BindableProperty DragViewBackgroundProperty =
            BindableProperty.Create(nameof(DragViewBackground), typeof(Brush), typeof(SfDragPopupGrid), new SolidColorBrush(Color.FromArgb("#F3EDF7")), propertyChanged: OnDragViewBackgroundChanged);

        #endregion

        #region Constructor

        internal SfDragPopupGrid(SfTreeView owner)
        {
            // An explicit style keyed to this type keeps implicit Grid styles from the app
            // restyling the popup.
            this.Style = new Style(typeof(SfDragPopupGrid));
            this.SetDynamicResource(DragViewBackgroundProperty, nameof(SfTreeViewThemeResource.SfTreeViewNormalDragViewBackground));
            // The property-changed callback only fires when the resource value differs from the
            // default, so the current value is copied once here.
            this.Background = DragViewBackground;
            this.VerticalOptions = LayoutOptions.End;
            this.HorizontalOptions = LayoutOptions.Start;
            this.IsClippedToBounds = true;

            this.Padding = new Thickness(16, 12);
            // The glass background and the shadow are exclusive: glass needs the owner flag and an
            // OS version of 26 or later, otherwise the default background keeps a drop shadow.
#if IOS || MACCATALYST
            if (owner.EnableLiquidGlassEffect && UIKit.UIDevice.CurrentDevice.CheckSystemVersion(26, 0))
#else
            if (false)
#endif
            {
                // Rebinding after the normal resource replaces it, so the glass brush wins when
                // both resources exist.
                this.SetDynamicResource(DragViewBackgroundProperty, nameof(SfTreeViewThemeResource.SfTreeViewGlassDragViewBackground));
            }
            else
            {
                this.ApplyShadow();
            }
        }
        #endregion

        #region Internal Properties
        /// <summary>
        /// Gets the background brush for the Drag View.
        /// </summary>
        internal Brush DragViewBackground
        {
            get { return (Brush)GetValue(DragViewBackgroundProperty); }
        }
        #endregion
        #region Protected Methods
        /// <inheritdoc/>
        protected sealed override void OnHandlerChanged()
        {
            base.OnHandlerChanged();
        }

        /// <inheritdoc/>
        protected sealed override void OnPropertyChanged(string? e = null)
        {
            base.OnPropertyChanged(e);

            if (e == nameof(Height))
            {
            }
            else if (e == nameof(Width))
            {
            }
        }
        #endregion

        #region Private Static Methods
        /// <summary>
        /// Keeps Background in sync whenever the theme resource behind DragViewBackground changes
        /// at runtime.
        /// </summary>
        private static void OnDragViewBackgroundChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is not SfDragPopupGrid dragPopup)
                return;

            dragPopup.Background = dragPopup.DragViewBackground;
        }
        #endregion

        #region Private Methods
        private void ApplyShadow()
        {
            // A black shadow at 30% alpha, offset one unit right and down with a radius of 6, set
            // only when the glass look is off.
            this.Shadow = new Shadow
            {
                Brush = new SolidColorBrush(Color.FromRgba(0, 0, 0, 0.3)),
                Offset = new Point(1.0, 1.0),
                Radius = 6,
            };
        }
        #endregion
    }
}
