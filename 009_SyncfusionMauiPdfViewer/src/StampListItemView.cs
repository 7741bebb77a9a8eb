using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics.Text;
using Syncfusion.Maui.Themes;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// A custom view representing an item in the StampListView with delete functionality.
    /// </summary>
    /// <remarks>
    /// This view displays a stamp preview with a delete button that appears on hover.
    /// It implements the IThemeElement interface to support dynamic theming capabilities.
    /// </remarks>
    internal sealed class StampListItemView : Microsoft.Maui.Controls.Grid, IThemeElement
    {
        #region Bindable Properties

        private static readonly BindableProperty StampListViewDeleteButtonTextColorProperty = BindableProperty.Create(nameof(StampListViewDeleteButtonTextColor), typeof(Microsoft.Maui.Graphics.Color), typeof(StampListView), Color.FromArgb("#49454F"));

        private static readonly BindableProperty StampListViewItemHoverColorProperty = BindableProperty.Create("StampListViewItemHoverColor", typeof(Microsoft.Maui.Graphics.Color), typeof(StampListView), Color.FromArgb("#49454F"));

        private static readonly BindableProperty StampListViewItemPressedColorProperty = BindableProperty.Create("StampListViewItemPressedColor", typeof(Microsoft.Maui.Graphics.Color), typeof(StampListView), Color.FromArgb("#1C1B1E"));

        private static readonly BindableProperty StampListViewBackgroundColorProperty = BindableProperty.Create("StampListViewBackgroundColor", typeof(Microsoft.Maui.Graphics.Color), typeof(StampListView), Color.FromArgb("#EEE8F4"));

        #endregion
        #region Fields

        /// <summary>
        /// The delete button for removing the stamp item.
        /// </summary>
        private Button deleteButton;

        #endregion

        #region Events

        /// <summary>
        /// Occurs when the delete button is clicked.
        /// </summary>
        /// <remarks>
        /// This event is only visible within the same assembly to maintain encapsulation.
        /// </remarks>
        internal event EventHandler DeleteClicked;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="StampListItemView"/> class.
        /// </summary>
        /// <param name="view">The view to be displayed in this stamp item.</param>
        internal StampListItemView(View view)
        {
            // Theme resources are initialized before any child is built, so the delete button
            // below can read StampListViewDeleteButtonTextColor as already resolved for the
            // current theme.
            ApplyDynamicStyles();
            // The preview view is added first, so the delete button added later sits above it in
            // the same grid cell at the right edge.
            this.Children.Add(view);

            // Create delete button
            deleteButton = new Button
            {
                BackgroundColor = Colors.Transparent,
                CornerRadius = 0,
                BorderWidth = 0,
                FontFamily = "MauiMaterialAssets",
                FontSize = 16,
                FontAutoScalingEnabled = false,
                TextColor = StampListViewDeleteButtonTextColor,
                Text = "\uE70F",
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End,
                Margin = new Thickness(0, 0, 10, 0),
                Padding = 0,
                WidthRequest = 20,
                IsVisible = false
            };
            // Clicks are not handled here; they are forwarded through DeleteClicked with this item
            // as sender, so the owner can tell which stamp to remove.
            deleteButton.Clicked += DeleteButton_Clicked;

            this.Children.Add(deleteButton);

            // Add hover effect
            var gestureRecognizer = new PointerGestureRecognizer();
            // The button shows only while the pointer is over the whole item, not just over the
            // button; on input without pointer hover it stays hidden.
            gestureRecognizer.PointerEntered += (s, e) => { deleteButton.IsVisible = true; };
            gestureRecognizer.PointerExited += (s, e) => { deleteButton.IsVisible = false; };
            this.GestureRecognizers.Add(gestureRecognizer);
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Handles the Clicked event of the DeleteButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void DeleteButton_Clicked(object sender, EventArgs e)
        {
            DeleteClicked?.Invoke(this, e);
        }

        #endregion

        #region Properties
        /// <summary>
        /// The text color is read once when the button is built, so a later theme change does not
        /// recolor an existing delete button.
        /// </summary>
        internal Color StampListViewDeleteButtonTextColor => (Color)GetValue(StampListViewDeleteButtonTextColorProperty);
        #endregion
        #region Methods
        private void ApplyDynamicStyles()
        {
            // This registers the item for theme notifications under the "CalvaRoTheme" key,
            // which leads to OnControlThemeChanged being called.
            ThemeElement.InitializeThemeResources(this, "CalvaRoTheme");
        }

        /// <summary>
        /// Handles theme changes for the control elements.
        /// </summary>
        /// <param name="themeName">The current theme name.</param>
        /// <param name="theme">The current theme.</param>
        public void OnControlThemeChanged(string themeName, string theme)
        {
            // Each property is bound to a dynamic resource key, so its value follows the resource
            // dictionary whenever the theme changes.
            SetDynamicResource(StampListViewDeleteButtonTextColorProperty, "CalvaRoStampListDeleteButtonColor");
            SetDynamicResource(StampListViewItemHoverColorProperty, "CalvaRoStampListItemMouseHoverColor");
            SetDynamicResource(StampListViewItemPressedColorProperty, "CalvaRoStampListItemPressedColor");
            SetDynamicResource(StampListViewBackgroundColorProperty, "CalvaRoStampListViewBackgroundColor");
        }

        /// <summary>
        /// Handles theme changes for the common elements.
        /// </summary>
        /// <param name="themeName">The current theme name.</param>
        /// <param name="theme">The current theme.</param>
        public void OnCommonThemeChanged(string themeName, string theme)
        {
        }
        #endregion
    }
}
