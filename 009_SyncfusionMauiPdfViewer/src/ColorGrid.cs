/*
 * Builds a fixed 5-by-8 palette of 40 round color swatches and reports the tapped swatch's color
 * to whichever palette or redaction dialog is the grid's BindingContext. The constructor fills the
 * colors through InitializeComponent, then lays them out row by row and wires a tap recognizer to
 * each swatch. A tap shrinks the chosen swatch inside a shared ring-shaped highlight, restores the
 * previous swatch, runs the context's ColorCommand and hides any open color palettes on the
 * viewer. DisposeItems unhooks the tap handlers and releases the layout, so the grid is not meant
 * to be used afterwards.
 */
using System;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Themes;

namespace Syncfusion.Maui.PdfViewer
{
    internal sealed class ColorGrid : Grid, IThemeElement
    {
        /// <summary>
        /// Stays null until InitializeComponent runs, which is why the constructor must call it
        /// before building the swatches.
        /// </summary>
        private Color[] colors;

        /// <summary>
        /// Reassigned for every swatch in the constructor, so it ends up referring only to the last
        /// swatch added.
        /// </summary>
        internal Border? CircleFrame;
        internal Ellipse? SelectedColorButtonHighlight;
        /// <summary>
        /// The swatch selected last time, so the next tap can restore it to full size.
        /// </summary>
        internal Border? PreButton;
        internal CalvaRo? pdfViewer;

        /// <summary>
        /// Takes its value from the theme resource set in OnControlThemeChanged, and black until
        /// then.
        /// </summary>
        private static readonly BindableProperty ColorPaletteSelectedButtonStrokeColorProperty = BindableProperty.Create(nameof(ColorPaletteSelectedButtonStrokeColor), typeof(Microsoft.Maui.Graphics.Color), typeof(ColorGrid), Microsoft.Maui.Graphics.Colors.Black, BindingMode.TwoWay);

        internal Microsoft.Maui.Graphics.Color ColorPaletteSelectedButtonStrokeColor
        {
            get => (Microsoft.Maui.Graphics.Color)GetValue(ColorPaletteSelectedButtonStrokeColorProperty);
        }

        internal ColorGrid(CalvaRo e)
        {
            pdfViewer = e;
            ApplyDynamicStyles();
            this.InitializeComponent();
            this.HeightRequest = 180;
            this.WidthRequest = 280;
            this.HorizontalOptions = LayoutOptions.Center;
            this.VerticalOptions = LayoutOptions.Start;
            this.ColumnSpacing = 3;
 
            // Five rows of eight columns give exactly the 40 cells that InitializeComponent's
            // color list fills.
            for (int i = 0; i < 5; i++)
            {
                this.RowDefinitions.Add(new RowDefinition());
            }

            for (int i = 0; i < 8; i++)
            {
                this.ColumnDefinitions.Add(new ColumnDefinition());
            }

            int currentRow = 0;
            int currentColumn = 0;
            // Swatches fill left to right and wrap every 8 columns; for example, the tenth color
            // (index 9) lands in column 1 of row 1.
            if (colors != null)
            {
                foreach (var item in colors)
                {
                    CircleFrame = new Border()
                    {
                        StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(20) },
                        HeightRequest = 32,
                        WidthRequest = 32,
                        Stroke = Colors.Transparent,
                        BackgroundColor = item,
                        Padding = 2,
                    };
                    this.Add(CircleFrame, currentColumn, currentRow);
                    currentColumn++;
                    if (currentColumn == 8)
                    {
                        currentColumn = 0;
                        currentRow++;
                    }

                    var recognizer = new TapGestureRecognizer();
                    recognizer.Tapped += OnCircleButtonTapped;
                    CircleFrame.GestureRecognizers.Add(recognizer);
                }
            }
        }

        private void OnCircleButtonTapped(object sender, EventArgs e)
        {
            // Puts the previously selected swatch back to its 32x32 size before the new selection
            // is shown.
            if (PreButton != null)
            {
                PreButton.HeightRequest = 32;
                PreButton.WidthRequest = 32;
                this.PreButton.StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(20) }; ;
            }

            PreButton = sender as Border;
            // The highlight ellipse is created once and then moved between cells; its stroke color
            // is read only at that moment.
            if (this.SelectedColorButtonHighlight is null)
            {
                this.SelectedColorButtonHighlight = new Ellipse();
                this.SelectedColorButtonHighlight.WidthRequest = 32;
                this.SelectedColorButtonHighlight.HeightRequest = 32;
                this.SelectedColorButtonHighlight.VerticalOptions = LayoutOptions.Center;
                this.SelectedColorButtonHighlight.HorizontalOptions = LayoutOptions.Center;
                this.SelectedColorButtonHighlight.Stroke = ColorPaletteSelectedButtonStrokeColor;
                this.SelectedColorButtonHighlight.StrokeThickness = 2;
            }

            Border? border = sender as Border;
            if (border is not null)
            {
                // Shrinking the swatch to 24 and centering it leaves a gap inside the 32x32
                // ellipse with its 2-unit stroke, so the ring shows around the selected color.
                border.HeightRequest = 24;
                border.WidthRequest = 24;
                border.StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(20) }; ;
                border.HorizontalOptions = LayoutOptions.Center;
                border.VerticalOptions = LayoutOptions.Center;

                // The swatch's column and row are copied unchanged onto the highlight, placing it
                // in the same cell.
                int row = Grid.GetColumn(border);
                int column = Grid.GetRow(border);

                Grid.SetColumn(SelectedColorButtonHighlight, row);
                Grid.SetRow(SelectedColorButtonHighlight, column);

                // Each cast yields null unless the BindingContext is that exact kind, so only the
                // matching view model's ColorCommand runs.
                ColorPalette? vm = this.BindingContext as ColorPalette;
                vm?.ColorCommand.Execute(border.BackgroundColor);

                StrokeAndFillColorPalette? StrokeAndFillvm = this.BindingContext as StrokeAndFillColorPalette;
                StrokeAndFillvm?.ColorCommand.Execute(border.BackgroundColor);

                FreeTextColorPalette? freeTextvm = this.BindingContext as FreeTextColorPalette;
                freeTextvm?.ColorCommand.Execute(border.BackgroundColor);

                RedactionDialog? redactionVm = this.BindingContext as RedactionDialog;
                redactionVm?.ColorCommand.Execute(border.BackgroundColor);

                RedactionDialogMobile? redactionDialogMobileVm = this.BindingContext as RedactionDialogMobile;
                redactionDialogMobileVm?.ColorCommand.Execute(border.BackgroundColor);
            }

            // The highlight joins the grid only on the first tap; later taps merely move it
            // through the cell settings above.
            if (SelectedColorButtonHighlight.Parent == null)
            {
                this.Add(SelectedColorButtonHighlight);
            }

            // Visible palettes on the viewer are hidden once a color is picked.
            if (this.pdfViewer?.ColorPalette != null && this.pdfViewer.ColorPalette.IsVisible)
            {
                this.pdfViewer.ColorPalette.IsVisible = false;
            }

            if (this.pdfViewer?.StrokeAndFillColorPalette != null && this.pdfViewer.StrokeAndFillColorPalette.IsVisible)
            {
                this.pdfViewer.StrokeAndFillColorPalette.IsVisible = false;
            }

            if (this.pdfViewer?.FreeTextColorPalette != null && this.pdfViewer.FreeTextColorPalette.IsVisible)
            {
                this.pdfViewer.FreeTextColorPalette.IsVisible = false;
            }
        }

        internal void DisposeItems()
        {
            // Clean up gesture recognizers and handlers for child elements.
            foreach (var child in this.Children)
            {
                if (child is Border border)
                {
                    // Walks backward so RemoveAt does not shift the recognizers still to be
                    // visited.
                    for (int i = border.GestureRecognizers.Count - 1; i >= 0; i--)
                    {
                        if (border.GestureRecognizers[i] is TapGestureRecognizer recognizer)
                        {
                            recognizer.Tapped -= OnCircleButtonTapped;
                        }

                        border.GestureRecognizers.RemoveAt(i);
                    }
                }
            }

            // Stops the highlight stroke color from tracking theme changes.
            this.RemoveDynamicResource(ColorPaletteSelectedButtonStrokeColorProperty);

            // Clear the selection highlight.
            if (SelectedColorButtonHighlight != null)
            {
                SelectedColorButtonHighlight.Handler?.DisconnectHandler();
                SelectedColorButtonHighlight.BindingContext = null;
                SelectedColorButtonHighlight = null;
            }

            colors = null;
            PreButton = null;
            pdfViewer = null;

            // Only the last-built swatch is held here; the other swatches are released by
            // this.Clear below.
            if (CircleFrame != null)
            {
                CircleFrame.StrokeShape = null;
                CircleFrame.BindingContext = null;
                CircleFrame.Handler?.DisconnectHandler();
                CircleFrame = null;
            }

            // Remove all row and column definitions if present.
            this.RowDefinitions?.Clear();
            this.ColumnDefinitions?.Clear();
            this.RowDefinitions = null;
            this.ColumnDefinitions = null;

            // Removes every child view, the highlight ellipse included, before the grid's own
            // handler is disconnected.
            this.Clear();
            this.Handler?.DisconnectHandler();
        }

        private void ApplyDynamicStyles()
        {
            // Runs before the swatches are built, so the theme resources are in place from the
            // start.
            ThemeElement.InitializeThemeResources(this, "CalvaRoTheme");
        }

        public void OnControlThemeChanged(string oldTheme, string newTheme)
        {
            // Binds the highlight stroke color to the theme key, which gives
            // ColorPaletteSelectedButtonStrokeColor its value.
            this.SetDynamicResource(ColorPaletteSelectedButtonStrokeColorProperty, "CalvaRoColorPaletteSelectedButtonStrokeColor");
        }

        public void OnCommonThemeChanged(string oldTheme, string newTheme)
        {
        }

        /// <summary>
        /// Fills the 40 colors in row order, eight per grid row, so each source line matches one
        /// row of swatches.
        /// </summary>
        private void InitializeComponent()
        {
            colors = new Color[]
            {
            Color.FromArgb("#FFFFFF"), Color.FromArgb("#DADADA"), Color.FromArgb("#B2B2B2"), Color.FromArgb("#909090"), Color.FromArgb("#707070"), Color.FromArgb("#525151"), Color.FromArgb("#383737"), Color.FromArgb("#060606"),
            Color.FromArgb("#FFA6A6"), Color.FromArgb("#FFDEA6"), Color.FromArgb("#FBFBA6"), Color.FromArgb("#A7FFAB"), Color.FromArgb("#A6FFF9"), Color.FromArgb("#ACA9FF"), Color.FromArgb("#E7A6FF"), Color.FromArgb("#FBA6FB"),
            Color.FromArgb("#FF0000"), Color.FromArgb("#FFA200"), Color.FromArgb("#F3F500"), Color.FromArgb("#03FF0F"), Color.FromArgb("#00FFEF"), Color.FromArgb("#1108FF"), Color.FromArgb("#B900FF"), Color.FromArgb("#F500F3"),
            Color.FromArgb("#D60000"), Color.FromArgb("#D68800"), Color.FromArgb("#CACC00"), Color.FromArgb("#00D60A"), Color.FromArgb("#00D6C9"), Color.FromArgb("#0800E0"), Color.FromArgb("#9B00D6"), Color.FromArgb("#CC00CA"),
            Color.FromArgb("#990000"), Color.FromArgb("#996100"), Color.FromArgb("#989900"), Color.FromArgb("#009907"), Color.FromArgb("#00998F"), Color.FromArgb("#060099"), Color.FromArgb("#6F0099"), Color.FromArgb("#990098")
            };
        }
    }
}
