// Stand-in for the control vendor's chips (SfChipGroup, SfChip and chip selection data), written from their callers in this repo.
// Built from MAUI's FlexLayout and Button: one chip per item, wrapping, with single or multiple selection.
using System.Collections;
using System.Collections.Specialized;
using Microsoft.Maui.Layouts;

namespace Syncfusion.Maui.Core
{
    public enum SfChipsType
    {
        Input,
        Choice,
        Filter,
        Action,
    }

    public enum ChoiceMode
    {
        Single,
        SingleOrNone,
        Multiple,
    }

    /// <summary>One chip: a small rounded button showing an item.</summary>
    public partial class SfChip : Button
    {
        public SfChip()
        {
            this.CornerRadius = 8;
            this.Padding = new Thickness(12, 4);
            this.BorderWidth = 1;
            this.BorderColor = Colors.LightGray;
        }

        /// <summary>The item the chip shows.</summary>
        public object Item { get; internal set; }

        public bool IsSelected { get; internal set; }
    }

    /// <summary>A wrapping group of chips made from <see cref="ItemsSource"/>.</summary>
    public partial class SfChipGroup : FlexLayout
    {
        public static readonly BindableProperty ItemsSourceProperty = Create(nameof(ItemsSource), typeof(IEnumerable), null, OnItemsSourceChanged);
        public static readonly BindableProperty DisplayMemberPathProperty = Create(nameof(DisplayMemberPath), typeof(string), null);
        public static readonly BindableProperty SelectedItemProperty = Create(nameof(SelectedItem), typeof(object), null, OnSelectedItemChanged, BindingMode.TwoWay);
        public static readonly BindableProperty ChipTypeProperty = Create(nameof(ChipType), typeof(SfChipsType), SfChipsType.Input);
        public static readonly BindableProperty ChoiceModeProperty = Create(nameof(ChoiceMode), typeof(ChoiceMode), ChoiceMode.Single);
        public static readonly BindableProperty ChipBackgroundProperty = Create(nameof(ChipBackground), typeof(Brush), Brush.Transparent);
        public static readonly BindableProperty ChipTextColorProperty = Create(nameof(ChipTextColor), typeof(Color), Colors.Black);
        public static readonly BindableProperty ChipTextSizeProperty = Create(nameof(ChipTextSize), typeof(double), 14d);
        public static readonly BindableProperty ChipPaddingProperty = Create(nameof(ChipPadding), typeof(Thickness), new Thickness(12, 4));
        public static readonly BindableProperty SelectedChipBackgroundProperty = Create(nameof(SelectedChipBackground), typeof(Brush), new SolidColorBrush(Color.FromArgb("#6750A4")));
        public static readonly BindableProperty SelectedChipTextColorProperty = Create(nameof(SelectedChipTextColor), typeof(Color), Colors.White);

        readonly List<object> selectedItems = new();

        public SfChipGroup()
        {
            this.Wrap = FlexWrap.Wrap;
            this.AlignItems = FlexAlignItems.Start;
        }

        /// <summary>Raised when a chip is selected or unselected.</summary>
        public event EventHandler<Chips.SelectionChangedEventArgs> SelectionChanged;

        /// <summary>Raised when an input chip's item is removed from the group.</summary>
        public event EventHandler<Chips.SelectionChangedEventArgs> ItemRemoved;

        public IEnumerable ItemsSource { get => (IEnumerable)this.GetValue(ItemsSourceProperty); set => this.SetValue(ItemsSourceProperty, value); }

        public string DisplayMemberPath { get => (string)this.GetValue(DisplayMemberPathProperty); set => this.SetValue(DisplayMemberPathProperty, value); }

        public object SelectedItem { get => this.GetValue(SelectedItemProperty); set => this.SetValue(SelectedItemProperty, value); }

        public SfChipsType ChipType { get => (SfChipsType)this.GetValue(ChipTypeProperty); set => this.SetValue(ChipTypeProperty, value); }

        public ChoiceMode ChoiceMode { get => (ChoiceMode)this.GetValue(ChoiceModeProperty); set => this.SetValue(ChoiceModeProperty, value); }

        public Brush ChipBackground { get => (Brush)this.GetValue(ChipBackgroundProperty); set => this.SetValue(ChipBackgroundProperty, value); }

        public Color ChipTextColor { get => (Color)this.GetValue(ChipTextColorProperty); set => this.SetValue(ChipTextColorProperty, value); }

        public double ChipTextSize { get => (double)this.GetValue(ChipTextSizeProperty); set => this.SetValue(ChipTextSizeProperty, value); }

        public Thickness ChipPadding { get => (Thickness)this.GetValue(ChipPaddingProperty); set => this.SetValue(ChipPaddingProperty, value); }

        public Brush SelectedChipBackground { get => (Brush)this.GetValue(SelectedChipBackgroundProperty); set => this.SetValue(SelectedChipBackgroundProperty, value); }

        public Color SelectedChipTextColor { get => (Color)this.GetValue(SelectedChipTextColorProperty); set => this.SetValue(SelectedChipTextColorProperty, value); }

        /// <summary>The chips now shown.</summary>
        public IEnumerable<SfChip> Chips => this.Children.OfType<SfChip>();

        static BindableProperty Create(string name, Type type, object defaultValue, BindableProperty.BindingPropertyChangedDelegate changed = null, BindingMode mode = BindingMode.OneWay)
        {
            return BindableProperty.Create(name, type, typeof(SfChipGroup), defaultValue, mode, propertyChanged: changed ?? ((b, o, n) => ((SfChipGroup)b).UpdateChips()));
        }

        static void OnItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var group = (SfChipGroup)bindable;
            if (oldValue is INotifyCollectionChanged oldCollection)
            {
                oldCollection.CollectionChanged -= group.OnItemsChanged;
            }

            if (newValue is INotifyCollectionChanged newCollection)
            {
                newCollection.CollectionChanged += group.OnItemsChanged;
            }

            group.RebuildChips();
        }

        static void OnSelectedItemChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var group = (SfChipGroup)bindable;
            group.selectedItems.Clear();
            if (newValue != null)
            {
                group.selectedItems.Add(newValue);
            }

            group.UpdateChips();
        }

        void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e) => this.RebuildChips();

        void RebuildChips()
        {
            foreach (SfChip chip in this.Chips.ToList())
            {
                chip.Clicked -= this.OnChipClicked;
                this.Children.Remove(chip);
            }

            if (this.ItemsSource != null)
            {
                foreach (object item in this.ItemsSource)
                {
                    var chip = new SfChip { Item = item, Text = this.DisplayText(item) };
                    chip.Clicked += this.OnChipClicked;
                    this.Children.Add(chip);
                }
            }

            this.UpdateChips();
        }

        string DisplayText(object item)
        {
            if (item == null)
            {
                return string.Empty;
            }

            if (string.IsNullOrEmpty(this.DisplayMemberPath))
            {
                return item.ToString();
            }

            object value = item;
            foreach (string part in this.DisplayMemberPath.Split('.'))
            {
                value = value?.GetType().GetProperty(part)?.GetValue(value);
            }

            return value?.ToString() ?? string.Empty;
        }

        void OnChipClicked(object sender, EventArgs e)
        {
            var chip = (SfChip)sender;
            switch (this.ChipType)
            {
                // Tapping anywhere on an input chip removes its item in this stub; the vendor's
                // input chips do this through a close button on the chip.
                case SfChipsType.Input:
                    if (this.ItemsSource is IList list && !list.IsReadOnly && !list.IsFixedSize)
                    {
                        list.Remove(chip.Item);
                        if (this.ItemsSource is not INotifyCollectionChanged)
                        {
                            this.RebuildChips();
                        }
                    }

                    this.ItemRemoved?.Invoke(this, new Chips.SelectionChangedEventArgs(null, chip.Item));
                    break;
                case SfChipsType.Choice:
                case SfChipsType.Filter:
                    this.ToggleSelection(chip);
                    break;
            }
        }

        void ToggleSelection(SfChip chip)
        {
            object item = chip.Item;
            bool wasSelected = this.selectedItems.Contains(item);
            if (wasSelected && (this.ChoiceMode == ChoiceMode.Single && this.ChipType == SfChipsType.Choice))
            {
                return;
            }

            object removed = null;
            if (wasSelected)
            {
                this.selectedItems.Remove(item);
                removed = chip;
            }
            else
            {
                if (this.ChoiceMode != ChoiceMode.Multiple)
                {
                    removed = this.Chips.FirstOrDefault(c => this.selectedItems.Contains(c.Item));
                    this.selectedItems.Clear();
                }

                this.selectedItems.Add(item);
            }

            this.SetValue(SelectedItemProperty, this.selectedItems.LastOrDefault());
            this.UpdateChips();
            this.SelectionChanged?.Invoke(this, new Chips.SelectionChangedEventArgs(wasSelected ? null : chip, removed));
        }

        void UpdateChips()
        {
            foreach (SfChip chip in this.Chips)
            {
                chip.IsSelected = this.selectedItems.Contains(chip.Item);
                chip.Background = chip.IsSelected ? this.SelectedChipBackground : this.ChipBackground;
                chip.TextColor = chip.IsSelected ? this.SelectedChipTextColor : this.ChipTextColor;
                chip.FontSize = this.ChipTextSize;
                chip.Padding = this.ChipPadding;
                chip.Margin = new Thickness(2);
                VisualStateManager.GoToState(chip, chip.IsSelected ? "Selected" : "Normal");
            }
        }
    }
}

namespace Syncfusion.Maui.Core.Chips
{
    /// <summary>Chip selection change: the chip selected and the one unselected (for removals, the removed item).</summary>
    public partial class SelectionChangedEventArgs : EventArgs
    {
        public SelectionChangedEventArgs(object addedItem, object removedItem)
        {
            this.AddedItem = addedItem;
            this.RemovedItem = removedItem;
        }

        public object AddedItem { get; }

        public object RemovedItem { get; }
    }
}
