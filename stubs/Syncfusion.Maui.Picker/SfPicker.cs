// Stands in for the vendor's SfPicker: columns of items (each a MAUI Picker) that keep their selection, with an OK/cancel footer in dialog mode.
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace Syncfusion.Maui.Picker
{
    public partial class SfPicker : ContentView
    {
        public static readonly BindableProperty ModeProperty = BindableProperty.Create(nameof(Mode), typeof(PickerMode), typeof(SfPicker), PickerMode.Default, propertyChanged: (b, o, n) => ((SfPicker)b).UpdateVisibility());
        public static readonly BindableProperty IsOpenProperty = BindableProperty.Create(nameof(IsOpen), typeof(bool), typeof(SfPicker), false, BindingMode.TwoWay, propertyChanged: (b, o, n) => ((SfPicker)b).UpdateVisibility());
        public static readonly BindableProperty AcceptCommandProperty = BindableProperty.Create(nameof(AcceptCommand), typeof(ICommand), typeof(SfPicker), null);
        public static readonly BindableProperty DeclineCommandProperty = BindableProperty.Create(nameof(DeclineCommand), typeof(ICommand), typeof(SfPicker), null);
        public static readonly BindableProperty FooterViewProperty = BindableProperty.Create(nameof(FooterView), typeof(PickerFooterView), typeof(SfPicker), null, defaultValueCreator: b => new PickerFooterView(), propertyChanged: (b, o, n) => ((SfPicker)b).Build());
        public static readonly BindableProperty HeaderViewProperty = BindableProperty.Create(nameof(HeaderView), typeof(PickerHeaderView), typeof(SfPicker), null, defaultValueCreator: b => new PickerHeaderView(), propertyChanged: (b, o, n) => ((SfPicker)b).Build());

        readonly Grid columnsGrid = new Grid();
        readonly VerticalStackLayout body = new VerticalStackLayout();

        public SfPicker()
        {
            Columns = new ObservableCollection<PickerColumn>();
            Columns.CollectionChanged += (s, e) => Build();
            Content = body;
            Build();
        }

        public event EventHandler<PickerSelectionChangedEventArgs> SelectionChanged;

        public event EventHandler OkButtonClicked;

        public event EventHandler CancelButtonClicked;

        public ObservableCollection<PickerColumn> Columns { get; }

        public PickerMode Mode { get => (PickerMode)GetValue(ModeProperty); set => SetValue(ModeProperty, value); }
        public bool IsOpen { get => (bool)GetValue(IsOpenProperty); set => SetValue(IsOpenProperty, value); }
        public ICommand AcceptCommand { get => (ICommand)GetValue(AcceptCommandProperty); set => SetValue(AcceptCommandProperty, value); }
        public ICommand DeclineCommand { get => (ICommand)GetValue(DeclineCommandProperty); set => SetValue(DeclineCommandProperty, value); }
        public PickerFooterView FooterView { get => (PickerFooterView)GetValue(FooterViewProperty); set => SetValue(FooterViewProperty, value); }
        public PickerHeaderView HeaderView { get => (PickerHeaderView)GetValue(HeaderViewProperty); set => SetValue(HeaderViewProperty, value); }

        /// <summary>What the OK button does: runs AcceptCommand and closes the dialog.</summary>
        internal void Accept()
        {
            OkButtonClicked?.Invoke(this, EventArgs.Empty);
            if (AcceptCommand?.CanExecute(null) == true)
            {
                AcceptCommand.Execute(null);
            }

            IsOpen = false;
        }

        /// <summary>What the cancel button does: runs DeclineCommand and closes the dialog.</summary>
        internal void Decline()
        {
            CancelButtonClicked?.Invoke(this, EventArgs.Empty);
            if (DeclineCommand?.CanExecute(null) == true)
            {
                DeclineCommand.Execute(null);
            }

            IsOpen = false;
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            foreach (var column in Columns)
            {
                SetInheritedBindingContext(column, BindingContext);
            }
        }

        void Build()
        {
            if (body == null)
            {
                return;
            }

            body.Children.Clear();
            columnsGrid.Children.Clear();
            columnsGrid.ColumnDefinitions.Clear();
            if (!string.IsNullOrEmpty(HeaderView?.Text))
            {
                // Only the header's Text is shown here, as a centred label; Height, DividerColor
                // and Background are never read, whereas the library sizes, divides and paints its
                // header with them.
                body.Add(new Label { Text = HeaderView.Text, HorizontalTextAlignment = TextAlignment.Center });
            }

            for (var i = 0; i < Columns.Count; i++)
            {
                var column = Columns[i];
                var index = i;
                SetInheritedBindingContext(column, BindingContext);
                // Each column is shown as a MAUI drop-down Picker over column.Items, not as the
                // library's scrolling wheel of items.
                var picker = new Microsoft.Maui.Controls.Picker { ItemsSource = column.Items, SelectedIndex = column.SelectedIndex };
                column.Changed = () =>
                {
                    picker.ItemsSource = column.Items;
                    picker.SelectedIndex = column.SelectedIndex;
                };
                picker.SelectedIndexChanged += (s, e) =>
                {
                    var old = column.SelectedIndex;
                    if (old != picker.SelectedIndex && picker.SelectedIndex >= 0)
                    {
                        column.SelectedIndex = picker.SelectedIndex;
                        SelectionChanged?.Invoke(this, new PickerSelectionChangedEventArgs(old, picker.SelectedIndex, index));
                    }
                };
                columnsGrid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));
                columnsGrid.Add(picker, i, 0);
            }

            body.Add(columnsGrid);
            if (Mode != PickerMode.Default && FooterView != null)
            {
                // FooterView.Background is never read here, so the footer is not painted, unlike
                // in the library.
                var buttons = new HorizontalStackLayout { HorizontalOptions = LayoutOptions.End, Spacing = 8 };
                if (FooterView.Height > 0)
                {
                    buttons.HeightRequest = FooterView.Height;
                }

                var cancel = new Button { Text = FooterView.CancelButtonText };
                cancel.Clicked += (s, e) => Decline();
                buttons.Add(cancel);
                if (FooterView.ShowOkButton)
                {
                    var ok = new Button { Text = FooterView.OkButtonText };
                    ok.Clicked += (s, e) => Accept();
                    buttons.Add(ok);
                }

                body.Add(buttons);
            }

            UpdateVisibility();
        }

        void UpdateVisibility()
        {
            // In Dialog and RelativeDialog modes the stub only shows or hides the picker in place
            // when IsOpen changes; the library opens it in a popup dialog instead.
            body.IsVisible = Mode == PickerMode.Default || IsOpen;
            if (Mode != PickerMode.Default && body.Children.LastOrDefault() is not HorizontalStackLayout)
            {
                Build();
            }
        }
    }
}
