using System.ComponentModel;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Core.Internals;
using Syncfusion.Maui.ListView;
using Syncfusion.Maui.Themes;

namespace Syncfusion.Maui.PdfViewer
{
    internal sealed class StampListView : CustomBorder, IThemeElement
    {
        #region Fields

        /// <summary>
        /// Bindable property for <see cref="StampListViewBackgroundColor"/>.
        /// </summary>
        private static readonly BindableProperty StampListViewBackgroundColorProperty =
            BindableProperty.Create(nameof(StampListViewBackgroundColor), typeof(Color), typeof(StampListView), Color.FromArgb("#EEE8F4"), defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// Bindable property for the mouse hover color of the stamp list view.
        /// </summary>
        private static readonly BindableProperty StampListViewMouseHoverColorProperty =
            BindableProperty.Create("StampListViewMouseHoverColor", typeof(Color), typeof(StampListView), Color.FromArgb("#141C1B1F"), defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// Bindable property for the pressed color of the stamp list view.
        /// </summary>
        private static readonly BindableProperty StampListViewPressedColorProperty =
           BindableProperty.Create("StampListViewPressedColor", typeof(Color), typeof(StampListView), Color.FromArgb("#261C1B1E"), defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// Standard Stamp List View
        /// </summary>
        private SfListView? standardStampListView;
        #endregion
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="StampListView"/> class.
        /// </summary>
        /// <param name="e">The PDF viewer that hosts the stamp list.</param>
        public StampListView(CalvaRo e)
        {
            // Apply theme resources and styles
            ApplyDynamicStyles();

            // Initialize StampsData 
            StampsData = new StampsData();
            pdfViewer = e;

            // Set binding context and initial visibility
            BindingContext = StampsData;
            // The menu starts hidden and is shown only by its host.
            IsVisible = false;

            // Set border stroke shape, color, and background
            StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = new CornerRadius(4) };
            // Reads the bindable default (#EEE8F4) or the themed value. The themed resource is
            // attached only in OnControlThemeChanged, and later changes to it are not copied to
            // BackgroundColor here.
            BackgroundColor = StampListViewBackgroundColor;
            // Subscribed after the initial IsVisible = false, so that first assignment does not
            // reach the handler.
            PropertyChanged += StandardStampMenu_PropertyChanged;
            Stroke = Color.FromArgb("#33000000");
            HeightRequest = 400;
            WidthRequest = 286;
            Shadow = new Shadow()
            {
                Brush = Colors.Black,
                Offset = new Point(0, 0),
                Radius = 4,
                Opacity = 0.3f
            };

            // Initialize StandardStampListView and set binding
            standardStampListView = new SfListView()
            {
                ItemSize = 40,
            };

            // ItemsSource binds through BindingContext (StampsData). For this binding to resolve,
            // BindingContext must be set before the list is attached as Content.
            standardStampListView.SetBinding(SfListView.ItemsSourceProperty, BindingHelper.CreateBinding<StampsData, List<StandardStamps>>(nameof(StampsData.StandardStampItems), viewModel => viewModel.StandardStampItems));
            standardStampListView.ItemTapped += StandardStampsListView_ItemTapped;

            // Set item layout and template
            standardStampListView.ItemsLayout = new GridLayout()
            { SpanCount = 1 };

            // Each row is a bordered label inside a StackLayout. Its stroke, size, background,
            // text and text colour all come from the StandardStamps item, so each stamp can style
            // itself.
            standardStampListView.ItemTemplate = new DataTemplate(() =>
            {
                // Item grid
                Border item = new Border()
                {
                    StrokeThickness = 2,
                    HorizontalOptions = LayoutOptions.Start
                };
                item.SetBinding(Border.StrokeProperty, BindingHelper.CreateBinding<StandardStamps, Color>(nameof(StandardStamps.BorderColor), viewModel => viewModel.BorderColor));
                item.SetBinding(Border.HeightRequestProperty, BindingHelper.CreateBinding<StandardStamps, double?>(nameof(StandardStamps.BorderHeight), viewModel => viewModel.BorderHeight));
                item.SetBinding(Border.WidthRequestProperty, BindingHelper.CreateBinding<StandardStamps, double?>(nameof(StandardStamps.BorderWidth), viewModel => viewModel.BorderWidth));
                item.SetBinding(Border.BackgroundProperty, BindingHelper.CreateBinding<StandardStamps, Color>(nameof(StandardStamps.BorderBackground), viewModel => viewModel.BorderBackground));

                // Label text
                Label label = new Label()
                {
                    CharacterSpacing = 0.1,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    FontAutoScalingEnabled = false,
                    FontAttributes = FontAttributes.Bold,
                };
                label.SetBinding(Label.TextProperty, BindingHelper.CreateBinding<StandardStamps, string>(nameof(StandardStamps.LabelText), viewModel => viewModel.LabelText));
                label.SetBinding(Label.TextColorProperty, BindingHelper.CreateBinding<StandardStamps, Color>(nameof(StandardStamps.LabelTextColor), viewModel => viewModel.LabelTextColor));

                item.Content = label;

                // Left-aligned with start options, so each border hugs its bound width rather than
                // filling the 40-unit row.
                StackLayout stackLayout = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.Start,
                    Padding = new Thickness(10, 4, 10, 0),
                    Spacing = 0,
                    Children = { item }
                };
                return stackLayout;
            });

            // The handler is hooked before Content is set. A later SetLiquidGlassEffect call then
            // restyles the already-built menu.
            IsLiquidGlassEffectEnabledChanged += OnLiquidGlassEffectChanged;

            Content = standardStampListView;
        }

        #endregion


        #region Properites

        /// <summary>
        /// Gets or sets the type of stamp to be applied
        /// </summary>
        internal StampType StampType { get; set; }

        /// <summary>
        /// Holds the stamp data model
        /// </summary>
        internal StampsData? StampsData { get; set; }

        /// <summary>
        /// Checks whether the pdfviewer's toolbar is added or not
        /// </summary>
        internal bool IsAddedInView { get; set; }

        /// <summary>
        /// Holds the reference to the PDF Viewer
        /// </summary>
        private CalvaRo? pdfViewer { get; set; }

        #endregion

        #region Internal properties

        /// <summary>
        /// Gets stamp background color in the stamp list view.
        /// </summary>
        internal Color StampListViewBackgroundColor
        {
            get
            {
                return (Color)GetValue(StampListViewBackgroundColorProperty);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Event triggered when an item in the StandardStampsListView is tapped.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">Provides information about the item tapped event.</param>
        private void StandardStampsListView_ItemTapped(object sender, Syncfusion.Maui.ListView.ItemTappedEventArgs e)
        {
            if(pdfViewer == null)
                return;

            // A tap on an item with no label text leaves the mode and stamp type unchanged. The
            // menu still closes below.
            if (e.DataItem is StandardStamps item && item.LabelText != null)
            {
                // Set annotation mode and stamp type
                pdfViewer.AnnotationMode = AnnotationMode.Stamp;
                // StampType records which standard stamp was picked, so the placement tap that
                // follows can use it.
                StampType = item.GetStampType(item.LabelText);

                // Show toast message for adding stamp
                pdfViewer.ShowToast(CalvaRoResources.GetLocalizedString("AddStampToastMessage") ?? "Tap to add the Stamp", LayoutOptions.Center);
            }

            // The menu closes on every tap that reaches this point, whether or not a stamp was
            // chosen.
            IsVisible = false;

            // Hide stamp more option layout view if visible
            if (pdfViewer.StampMoreOptionLayoutViewDesktop != null && pdfViewer.StampMoreOptionLayoutViewDesktop.IsVisible)
            {
                pdfViewer.StampMoreOptionLayoutViewDesktop.IsVisible = false;
            }
        }

        /// <summary>
        /// Event triggered when a property of the menu item is changed.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">Provides information about the property that has changed.</param>
        private void StandardStampMenu_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            // Clearing the selection each time visibility changes means the last picked item is
            // not shown as selected when the menu opens again.
            if (e.PropertyName == "IsVisible" && standardStampListView != null)
            {
                standardStampListView.SelectedItem = null;
            }
        }
        #endregion
        #region Dynamic Styles
        /// <summary>
        /// Dynamic styles
        /// </summary>
        private void ApplyDynamicStyles()
        {
            // Registers this element with the "CalvaRoTheme" resources. It runs before any
            // colour is read, so theme-dependent values are in place when BackgroundColor is
            // assigned.
            ThemeElement.InitializeThemeResources(this, "CalvaRoTheme");
        }

        /// <summary>
        /// Control theme changed method
        /// </summary>
        /// <param name="oldTheme">old theme</param>
        /// <param name="newTheme">new theme</param>
        public void OnControlThemeChanged(string oldTheme, string newTheme)
        {
            // Dynamic resources follow later theme switches without a manual refresh. The hover
            // and pressed colours are stored but are not read anywhere in this class.
            SetDynamicResource(StampListViewBackgroundColorProperty, "CalvaRoStampListViewBackgroundColor");
            SetDynamicResource(StampListViewMouseHoverColorProperty, "CalvaRoStampListViewMouseHoverColor");
            SetDynamicResource(StampListViewPressedColorProperty, "CalvaRoStampListViewPressedColor");
        }

        /// <summary>
        /// This control needs no change on common theme switches. Only control-level resources are
        /// applied, in OnControlThemeChanged.
        /// </summary>
        public void OnCommonThemeChanged(string oldTheme, string newTheme)
        {
        }
        #endregion

        /// <summary>
        /// Method to dispose items in the stamp view
        /// </summary>
        internal void DisposeItem()
        {
            // The handler is detached first, so a tap during teardown cannot reach a cleared
            // pdfViewer. Clearing children and disconnecting the handler releases the native
            // views. ItemsSource is then nulled to drop the item references.
            if (standardStampListView != null)
            {
                standardStampListView.ItemTapped -= StandardStampsListView_ItemTapped;
                standardStampListView.Children.Clear();
                standardStampListView.Handler?.DisconnectHandler();
                standardStampListView.ItemsSource = null;
                standardStampListView = null;
            }

            // After disposal, ItemTapped returns early on the null pdfViewer, and the list is
            // gone. The instance should not be shown again.
            StampsData = null;
            pdfViewer = null;
        }

        /// <summary>
        /// Updates the appearance of the stamp list view when the liquid glass effect is toggled.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="enabled">Whether the liquid glass effect is enabled.</param>
        private void OnLiquidGlassEffectChanged(object? sender, bool enabled)
        {
            if (enabled)
            {
                // In glass mode the border is transparent, so the glass effect shows through. It
                // is 24 wider than the plain 286 (310) and 16 taller than 400 (416), which makes
                // room for the 12/8 padding on each side and keeps the inner list at its plain
                // size.
                BackgroundColor = Colors.Transparent;
                WidthRequest = 310;
                Padding = new Thickness(12, 8, 12, 8);
                HeightRequest = 416;
                StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = 34};
            }
            else
            {
                // The themed background is restored here because the glass mode sets it to
                // transparent. Turning the effect off must also put back the 286 x 400 size and
                // 4-unit corners from the constructor, or the plain look keeps the glass sizing.
                BackgroundColor = StampListViewBackgroundColor;
                WidthRequest = 286;
                HeightRequest = 400;
                Padding = new Thickness(0);
                StrokeShape = new Microsoft.Maui.Controls.Shapes.RoundRectangle { CornerRadius = 4 };
            }
        }

        /// <summary>
        /// Sets the liquid effect in the stamp list view.
        /// </summary>
        /// <param name="e">The flag to set liquid effect in the stamp list view.</param>
        internal void SetLiquidGlassEffect(bool e)
        {
            // Setting this raises IsLiquidGlassEffectEnabledChanged, which
            // OnLiquidGlassEffectChanged handles to swap between the glass and the plain size,
            // padding, background and corner radius.
            IsLiquidGlassEffectEnabled = e;
        }
    }
}
