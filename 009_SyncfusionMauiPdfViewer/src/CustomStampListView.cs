using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Core.Internals;
using Syncfusion.Maui.ListView;
using Syncfusion.Maui.Themes;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// The custom stamp menu view for displaying a list of custom stamps.
    /// </summary>
    internal sealed class CustomStampListView : CustomBorder, IThemeElement
    {
        private static readonly BindableProperty CustomStampListViewBackgroundColorProperty = BindableProperty.Create(nameof(CustomStampListViewBackgroundColor), typeof(Color), typeof(CustomStampListView), Color.FromArgb("#EEE8F4"), BindingMode.OneWay);
        private static readonly BindableProperty CustomStampListViewTextColorProperty = BindableProperty.Create("CustomStampListViewTextColor", typeof(Color), typeof(CustomStampListView), Color.FromArgb("#49454F"), BindingMode.OneWay);
        private SfListView customStampListView;
        private StampType stampType;
        private int? extendedHeight;

        /// <summary>
        /// Represents the custom stamp menu data.
        /// </summary>
        internal StampsData StampsData { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the stamp menu is added in the view.
        /// </summary>
        internal bool IsAddedInView { get; set; }

        /// <summary>
        /// Gets or sets the custom stamp data.
        /// </summary>
        internal StandardStamps CustomStampData { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the stamp is created.
        /// </summary>
        internal bool CustomStamp { get; set; }

        CalvaRo pdfViewer { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomStampListView"/> class.
        /// </summary>
        /// <param name="e">The PDF viewer instance.</param>
        public CustomStampListView(CalvaRo e)
        {
            this.extendedHeight = 0;
            this.ApplyDynamicStyles();
            this.StampsData = new StampsData();
            // The handler is attached before the viewer is stored, so it checks the viewer for
            // null on each call.
            if (this.StampsData.CustomStampItems != null)
                this.StampsData.CustomStampItems.CollectionChanged += this.CustomStampItems_CollectionChanged;
            this.pdfViewer = e;
            // Item bindings in the list resolve against StampsData, so replacing StampsData
            // without resetting the binding context leaves the list bound to the old collection.
            this.BindingContext = this.StampsData;
            this.IsVisible = false;
            this.StrokeShape = new RoundRectangle
            {
                CornerRadius = new CornerRadius(4)
            };
            this.BackgroundColor = this.CustomStampListViewBackgroundColor;
            this.PropertyChanged += this.CustomStampMenu_PropertyChanged;
            this.Stroke = Color.FromArgb("#33000000");
            this.Padding = new Thickness(0, 4, 0, 4);
            this.WidthRequest = 290;

            this.Shadow = new Shadow
            {
                Brush = Colors.Black,
                Offset = new Point(0, 0),
                Radius = 4f,
                Opacity = 0.3f
            };
            this.customStampListView = new SfListView
            {
                ItemSize = 44,
            };
            // ItemsSource is bound rather than assigned, so it follows CustomStampItems through
            // the binding context.
            this.customStampListView.SetBinding(SfListView.ItemsSourceProperty, BindingHelper.CreateBinding<StampsData, ObservableCollection<StandardStamps>>("CustomStampItems", (viewModel) => { return ((StampsData)viewModel).CustomStampItems; }));
            this.customStampListView.ItemTapped += this.CustomStampListView_ItemTapped;
            this.customStampListView.ItemLongPress += this.CustomStampListView_ItemLongPress;

            this.customStampListView.ItemsLayout = new GridLayout { SpanCount = 1 };

            this.customStampListView.ItemTemplate = new DataTemplate(() =>
            {
                var borderView = new Border()
                {
                    StrokeThickness = 2,
                    HorizontalOptions = LayoutOptions.Start,
                    Padding = new Thickness(10, 0, 10, 0),
                };
                borderView.SetBinding(Border.StrokeProperty, BindingHelper.CreateBinding<StandardStamps, Color>("BorderColor", (viewModel) => { return ((StandardStamps)viewModel).BorderColor; }));
                borderView.SetBinding(VisualElement.HeightRequestProperty, BindingHelper.CreateBinding<StandardStamps, double?>("BorderHeight", (viewModel) => { return ((StandardStamps)viewModel).BorderHeight; }));
                borderView.SetBinding(VisualElement.BackgroundProperty, BindingHelper.CreateBinding<StandardStamps, Color>("BorderBackground", (viewModel) => { return ((StandardStamps)viewModel).BorderBackground; }));
                var label = new Label()
                {
                    CharacterSpacing = 0.1,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    FontAutoScalingEnabled = false,
                    FontAttributes = FontAttributes.Bold,
                };
                label.SetBinding(Label.TextProperty, BindingHelper.CreateBinding<StandardStamps, string>("LabelText", (viewModel) => { return ((StandardStamps)viewModel).LabelText; }));
                label.SetBinding(Label.TextColorProperty, BindingHelper.CreateBinding<StandardStamps, Color>("LabelTextColor", (viewModel) => { return ((StandardStamps)viewModel).LabelTextColor; }));

                borderView.Content = label;

                var outer = new Border
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    Stroke = Colors.Transparent,
                    StrokeThickness = 0,
                    Padding = new Thickness(10, 4, 10, 4),
                    Content = borderView
                };

                // The outer border's stroke and thickness are bound per item to show the selection
                // state, overriding the transparent zero-width values set above.
                outer.SetBinding(Border.StrokeProperty, BindingHelper.CreateBinding<StandardStamps, Brush>("SelectionBorderColor", (viewModel) => { return ((StandardStamps)viewModel).SelectionBorderColor; }));
                outer.SetBinding(Border.StrokeThicknessProperty, BindingHelper.CreateBinding<StandardStamps, double?>("SelectionStrokeWidth", (viewModel) => { return ((StandardStamps)viewModel).SelectionStrokeWidth; }));

                var itemView = new StampListItemView(outer);
                // Each generated row subscribes this panel to its delete event, which is how
                // Grid_DeleteClicked receives the row.
                itemView.DeleteClicked += this.Grid_DeleteClicked;
                return itemView;
            });

            this.IsLiquidGlassEffectEnabledChanged += this.OnLiquidGlassEffectChanged;

            this.Content = this.customStampListView;

            this.pdfViewer = e;
        }

        /// <summary>
        /// Event handler for the delete button click event of a grid item.
        /// </summary>
        /// <param name="sender">The object that raised the event.</param>
        /// <param name="e">Event arguments associated with the event.</param>
        private void Grid_DeleteClicked(object sender, EventArgs e)
        {
            // The delete event is expected to come from the item's Grid, whose binding context is
            // the stamp for that row; any other sender removes nothing but still runs the empty
            // check below.
            if (sender is Grid grid)
            {
                if (grid.BindingContext is StandardStamps item)
                {
                    // The viewer's armed stamp is cleared when the stamp being deleted is the one
                    // it holds, so it cannot place a stamp that is no longer listed.
                    if (this.pdfViewer?.CreatedCustomStamp == item)
                    {
                        this.pdfViewer.CreatedCustomStamp = null;
                    }
                    // Remove the item directly
                    this.StampsData?.CustomStampItems?.Remove(item);
                }
            }

            // Hide the view if the collection is empty
            if (this.StampsData?.CustomStampItems != null)
            {
                // Once the last stamp is gone the panel hides itself, since it would otherwise
                // show an empty dropdown.
                if (this.StampsData?.CustomStampItems?.Count <= 0)
                {
                    this.IsVisible = false;
                }
            }
        }

        private void CustomStampItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // The stamp menu entry is enabled only while at least one custom stamp exists, and it
            // is re-evaluated on every collection change, including removals made outside this
            // panel.
            if (this.pdfViewer?.StampContextMenu?.CustomStampIcon != null)
            {
                if ((sender as ObservableCollection<StandardStamps>)?.Count > 0)
                {
                    this.pdfViewer.StampContextMenu.CustomStampIcon.IsEnabled = true;
                }
                else
                {
                    this.pdfViewer.StampContextMenu.CustomStampIcon.IsEnabled = false;
                }
            }

            if (e.Action == NotifyCollectionChangedAction.Add && this.pdfViewer != null)
            {
                // The panel grows only while its requested height stays under two thirds of the
                // viewer height; for a 900 high viewer, rows are added until the request reaches
                // 600. Past that point the extra rows are counted in extendedHeight instead, and
                // the list scrolls within the fixed height.
                if (this.HeightRequest < this.pdfViewer.Bounds.Height / 1.5)
                {
                    // The first item sets a base height of 52 rather than adding a row, and
                    // returns so the 47 row step is not applied on top of it.
                    if (this.HeightRequest <= 0)
                    {
                        this.HeightRequest = 52;
                        return;
                    }
                    this.HeightRequest += 47;
                }
                else
                {
                    this.extendedHeight += 47;
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                // Removals first consume the overflow counted in extendedHeight, so the visible
                // height only shrinks once every row beyond the cap has been removed. For example,
                // two rows past the cap take two removals before HeightRequest changes.
                if (this.extendedHeight.HasValue && this.extendedHeight > 0)
                {
                    this.extendedHeight -= 47;
                    return;
                }
                // extendedHeight is reset to zero here so a null or negative count cannot carry
                // into later adds.
                this.extendedHeight = 0;
                this.HeightRequest -= 47;
            }
        }

        /// <summary>
        /// Event handler for the custom stamp list view item tapped event.
        /// </summary>
        /// <param name="sender">The object that raised the event.</param>
        /// <param name="e">Event arguments associated with the event.</param>
        private void CustomStampListView_ItemTapped(object sender, Syncfusion.Maui.ListView.ItemTappedEventArgs e)
        {
            if (this.pdfViewer != null)
            {
                // Stamp mode is set before the tapped stamp is stored, and CustomStamp flags that
                // the next placement should use CustomStampData rather than a standard stamp.
                this.pdfViewer.AnnotationMode = AnnotationMode.Stamp;
            }
            // The cast assumes every data item is a StandardStamps, which holds while ItemsSource
            // is bound to CustomStampItems.
            this.CustomStampData = (StandardStamps)e.DataItem;
            this.CustomStamp = true;
            this.IsVisible = false;
            // The localized hint falls back to the English text when no resource string is found.
            this.pdfViewer?.ShowToast(CalvaRoResources.GetLocalizedString("AddStampToastMessage") ?? "Tap to add the Stamp", LayoutOptions.Center);
            // The desktop stamp options layout is closed as well, so neither dropdown covers the
            // page while the user taps to place the stamp.
            if (this.pdfViewer?.StampMoreOptionLayoutViewDesktop != null && this.pdfViewer.StampMoreOptionLayoutViewDesktop.IsVisible)
            {
                this.pdfViewer.StampMoreOptionLayoutViewDesktop.IsVisible = false;
            }
        }

        /// <summary>
        /// Defines a property change event handler.
        /// </summary>
        /// <param name="sender">The object that raised the event.</param>
        /// <param name="e">Event arguments associated with the event.</param>
        private void CustomStampMenu_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Clearing the selection on every show or hide lets the same stamp be tapped again,
            // because a still-selected item would not be reselected.
            if (e.PropertyName == "IsVisible")
            {
                if (this.customStampListView != null)
                {
                    this.customStampListView.SelectedItem = null;
                }
            }
        }

        /// <summary>
        /// Event handler for the custom stamp list view item long press event.
        /// </summary>
        /// <param name="sender">The object that raised the event.</param>
        /// <param name="e">Event arguments associated with the event.</param>
        private void CustomStampListView_ItemLongPress(object sender, ItemLongPressEventArgs e)
        {

        }

        internal Color CustomStampListViewBackgroundColor
        {
            get { return (Color)this.GetValue(CustomStampListViewBackgroundColorProperty); }
        }

        /// <summary>
        /// Applies dynamic styles to the custom stamp list view.
        /// </summary>
        private void ApplyDynamicStyles()
        {
#pragma warning disable CS0618
            // Theme resources have to be loaded before the constructor reads
            // CustomStampListViewBackgroundColor below.
            ThemeElement.InitializeThemeResources(this, "CalvaRoTheme");
#pragma warning restore CS0618
        }

        /// <summary>
        /// Occurs when the theme of the control is changed.
        /// </summary>
        /// <param name="oldTheme">The old theme.</param>
        /// <param name="newTheme">The new theme.</param>
        public void OnControlThemeChanged(string oldTheme, string newTheme)
        {
            // Both colors are bound as dynamic resources so they follow later theme changes
            // without rebuilding the view.
            this.SetDynamicResource(CustomStampListViewBackgroundColorProperty, "CalvaRoStampListViewBackgroundColor");
            this.SetDynamicResource(CustomStampListViewTextColorProperty, "CalvaRoStampListViewTextColor");
        }

        /// <summary>
        /// Occurs when the theme of the control is changed.
        /// </summary>
        /// <param name="oldTheme">The old theme.</param>
        /// <param name="newTheme">The new theme.</param>
        public void OnCommonThemeChanged(string oldTheme, string newTheme)
        {
        }

        /// <summary>
        /// DisposeItem unhooks the list events and drops the references to the list, data and
        /// viewer. Handlers that run afterwards see those fields as null.
        /// </summary>
        internal void DisposeItem()
        {
            this.CustomStampData = null;

            if (this.customStampListView != null)
            {
                this.customStampListView.ItemTapped -= this.CustomStampListView_ItemTapped;
                this.customStampListView.ItemLongPress -= this.CustomStampListView_ItemLongPress;
                this.customStampListView.Children.Clear();
                this.customStampListView.ItemsSource = null;
                this.customStampListView = null;
            }

            this.StampsData = null;
            this.pdfViewer = null;
        }

        /// <summary>
        /// The translucent style adds 16 to the height and the plain style takes 16 away, so the
        /// two calls stay balanced only if they alternate. The plain style restores the
        /// constructor's width of 290 and 4 vertical padding.
        /// </summary>
        private void OnLiquidGlassEffectChanged(object sender, bool enabled)
        {
            if (enabled)
            {
                this.BackgroundColor = Colors.Transparent;
                this.WidthRequest = 314;
                this.HeightRequest += 16;
                this.Padding = LiquidGlassConstants.DropDownLiquidGlassPadding;
                this.StrokeShape = new RoundRectangle
                {
                    CornerRadius = 34
                };
            }
            else
            {
                this.BackgroundColor = this.CustomStampListViewBackgroundColor;
                this.WidthRequest = 290;
                this.HeightRequest -= 16;
                this.Padding = new Thickness(0, 4, 0, 4);
                this.StrokeShape = new RoundRectangle
                {
                    CornerRadius = 4
                };
            }
        }

        internal void SetLiquidGlassEffect(bool e)
        {
            this.IsLiquidGlassEffectEnabled = e;
        }
    }
}
