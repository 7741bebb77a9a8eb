// Stands in for the vendor's SfDropdownEntry: the text field with a drop-down list under it that the drop-down inputs share.
using System.ComponentModel;

namespace Syncfusion.Maui.Inputs
{
    public partial class SfDropdownEntry : ContentView
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(SfDropdownEntry), string.Empty, BindingMode.TwoWay, propertyChanged: (b, o, n) => ((SfDropdownEntry)b).OnTextChanged((string)n));
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(SfDropdownEntry), Colors.Black, propertyChanged: (b, o, n) => ((SfDropdownEntry)b).entry.TextColor = (Color)n);
        public static readonly BindableProperty PlaceholderProperty = BindableProperty.Create(nameof(Placeholder), typeof(string), typeof(SfDropdownEntry), string.Empty, propertyChanged: (b, o, n) => ((SfDropdownEntry)b).entry.Placeholder = (string)n);
        public static readonly BindableProperty PlaceholderColorProperty = BindableProperty.Create(nameof(PlaceholderColor), typeof(Color), typeof(SfDropdownEntry), Colors.Gray, propertyChanged: (b, o, n) => ((SfDropdownEntry)b).entry.PlaceholderColor = (Color)n);
        public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(nameof(FontSize), typeof(double), typeof(SfDropdownEntry), 14d, propertyChanged: (b, o, n) => ((SfDropdownEntry)b).entry.FontSize = (double)n);
        public static readonly BindableProperty DropDownBackgroundProperty = BindableProperty.Create(nameof(DropDownBackground), typeof(Brush), typeof(SfDropdownEntry), null, propertyChanged: (b, o, n) => ((SfDropdownEntry)b).dropDown.Background = (Brush)n);
        public static readonly BindableProperty DropDownStrokeProperty = BindableProperty.Create(nameof(DropDownStroke), typeof(Brush), typeof(SfDropdownEntry), null, propertyChanged: (b, o, n) => ((SfDropdownEntry)b).dropDown.Stroke = (Brush)n);
        public static readonly BindableProperty ShowBorderProperty = BindableProperty.Create(nameof(ShowBorder), typeof(bool), typeof(SfDropdownEntry), true, propertyChanged: (b, o, n) => ((SfDropdownEntry)b).field.StrokeThickness = (bool)n ? 1 : 0);
        public static readonly BindableProperty IsDropDownOpenProperty = BindableProperty.Create(nameof(IsDropDownOpen), typeof(bool), typeof(SfDropdownEntry), false, BindingMode.TwoWay, propertyChanged: (b, o, n) => ((SfDropdownEntry)b).OnIsDropDownOpenChanged((bool)n));
        public static readonly BindableProperty MaxDropDownHeightProperty = BindableProperty.Create(nameof(MaxDropDownHeight), typeof(double), typeof(SfDropdownEntry), 400d, propertyChanged: (b, o, n) => ((SfDropdownEntry)b).dropDown.MaximumHeightRequest = (double)n);
        public static readonly BindableProperty DropdownWidthProperty = BindableProperty.Create(nameof(DropdownWidth), typeof(double), typeof(SfDropdownEntry), -1d, propertyChanged: (b, o, n) => ((SfDropdownEntry)b).dropDown.WidthRequest = (double)n);
        public static readonly BindableProperty IsClearButtonVisibleProperty = BindableProperty.Create(nameof(IsClearButtonVisible), typeof(bool), typeof(SfDropdownEntry), true, propertyChanged: (b, o, n) => ((SfDropdownEntry)b).UpdateButtons());
        public static readonly BindableProperty IsDropdownButtonVisibleProperty = BindableProperty.Create(nameof(IsDropdownButtonVisible), typeof(bool), typeof(SfDropdownEntry), true, propertyChanged: (b, o, n) => ((SfDropdownEntry)b).UpdateButtons());
        public static readonly BindableProperty IsEditableProperty = BindableProperty.Create(nameof(IsEditable), typeof(bool), typeof(SfDropdownEntry), false, propertyChanged: (b, o, n) => ((SfDropdownEntry)b).entry.IsReadOnly = !(bool)n);

        internal readonly Entry entry = new Entry { IsReadOnly = true, VerticalOptions = LayoutOptions.Center, BackgroundColor = Colors.Transparent };
        internal readonly Label clearButton = new Label { Text = "✕", VerticalOptions = LayoutOptions.Center, Padding = new Thickness(6, 0) };
        internal readonly Label dropDownButton = new Label { Text = "▾", VerticalOptions = LayoutOptions.Center, Padding = new Thickness(6, 0) };
        internal readonly Grid fieldGrid = new Grid { ColumnDefinitions = { new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Auto), new ColumnDefinition(GridLength.Auto) } };
        internal readonly Border field = new Border { StrokeThickness = 1, Stroke = Colors.Gray };
        internal readonly Border dropDown = new Border { IsVisible = false, StrokeThickness = 1, Stroke = Colors.Gray, MaximumHeightRequest = 400 };
        bool updatingText;

        public SfDropdownEntry()
        {
            fieldGrid.Add(entry, 0, 0);
            fieldGrid.Add(clearButton, 1, 0);
            fieldGrid.Add(dropDownButton, 2, 0);
            field.Content = fieldGrid;
            // Typed text only flows into Text here; it never searches or filters the list or
            // changes the selection, which the vendor's editable combo box does as the user types.
            entry.TextChanged += (s, e) => { if (!updatingText) Text = e.NewTextValue; };
            var clearTap = new TapGestureRecognizer();
            clearTap.Tapped += (s, e) => Clear();
            clearButton.GestureRecognizers.Add(clearTap);
            var dropTap = new TapGestureRecognizer();
            dropTap.Tapped += (s, e) => IsDropDownOpen = !IsDropDownOpen;
            dropDownButton.GestureRecognizers.Add(dropTap);
            var fieldTap = new TapGestureRecognizer();
            fieldTap.Tapped += (s, e) => { if (!IsEditable) IsDropDownOpen = !IsDropDownOpen; };
            field.GestureRecognizers.Add(fieldTap);
            // The drop-down sits under the field in the same stack, so opening it grows the
            // control and pushes later content down; the vendor control shows its list in a popup
            // over the page.
            Content = new VerticalStackLayout { Children = { field, dropDown } };
            UpdateButtons();
        }

        public event EventHandler<CancelEventArgs> DropdownOpening;

        public event EventHandler<EventArgs> DropdownOpened;

        public event EventHandler<EventArgs> DropdownClosed;

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public string Placeholder { get => (string)GetValue(PlaceholderProperty); set => SetValue(PlaceholderProperty, value); }
        public Color PlaceholderColor { get => (Color)GetValue(PlaceholderColorProperty); set => SetValue(PlaceholderColorProperty, value); }
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
        public Brush DropDownBackground { get => (Brush)GetValue(DropDownBackgroundProperty); set => SetValue(DropDownBackgroundProperty, value); }
        public Brush DropDownStroke { get => (Brush)GetValue(DropDownStrokeProperty); set => SetValue(DropDownStrokeProperty, value); }
        public bool ShowBorder { get => (bool)GetValue(ShowBorderProperty); set => SetValue(ShowBorderProperty, value); }
        public bool IsDropDownOpen { get => (bool)GetValue(IsDropDownOpenProperty); set => SetValue(IsDropDownOpenProperty, value); }
        public double MaxDropDownHeight { get => (double)GetValue(MaxDropDownHeightProperty); set => SetValue(MaxDropDownHeightProperty, value); }
        public double DropdownWidth { get => (double)GetValue(DropdownWidthProperty); set => SetValue(DropdownWidthProperty, value); }
        public bool IsClearButtonVisible { get => (bool)GetValue(IsClearButtonVisibleProperty); set => SetValue(IsClearButtonVisibleProperty, value); }
        public bool IsDropdownButtonVisible { get => (bool)GetValue(IsDropdownButtonVisibleProperty); set => SetValue(IsDropdownButtonVisibleProperty, value); }
        public bool IsEditable { get => (bool)GetValue(IsEditableProperty); set => SetValue(IsEditableProperty, value); }

        /// <summary>Empties the text (and, in the lists, the selection).</summary>
        public virtual void Clear()
        {
            Text = string.Empty;
        }

        internal void SetDisplayText(string text)
        {
            Text = text ?? string.Empty;
        }

        internal virtual void OnTextChanged(string text)
        {
            updatingText = true;
            entry.Text = text;
            updatingText = false;
        }

        internal virtual void UpdateButtons()
        {
            // The stub shows the clear button whenever IsClearButtonVisible is true, even when the
            // text is empty; the vendor control shows it only while there is text to clear.
            clearButton.IsVisible = IsClearButtonVisible;
            dropDownButton.IsVisible = IsDropdownButtonVisible;
        }

        void OnIsDropDownOpenChanged(bool open)
        {
            if (open)
            {
                var args = new CancelEventArgs();
                DropdownOpening?.Invoke(this, args);
                if (args.Cancel)
                {
                    IsDropDownOpen = false;
                    return;
                }

                dropDown.IsVisible = true;
                DropdownOpened?.Invoke(this, EventArgs.Empty);
            }
            else if (dropDown.IsVisible)
            {
                dropDown.IsVisible = false;
                DropdownClosed?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
