// Stands in for the vendor's SfAccordion: a stack of expandable AccordionItems, ExpandMode deciding how many may be open.
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Syncfusion.Maui.Expander;

namespace Syncfusion.Maui.Accordion
{
    public enum AccordionExpandMode { Single, SingleOrNone, Multiple, MultipleOrNone }

    /// <summary>One header/content pair of an accordion.</summary>
    public partial class AccordionItem : SfExpander
    {
    }

    [ContentProperty(nameof(Items))]
    public partial class SfAccordion : ContentView
    {
        public static readonly BindableProperty ExpandModeProperty = BindableProperty.Create(nameof(ExpandMode), typeof(AccordionExpandMode), typeof(SfAccordion), AccordionExpandMode.Single);

        readonly VerticalStackLayout stack = new VerticalStackLayout();

        public SfAccordion()
        {
            Items = new ObservableCollection<AccordionItem>();
            Items.CollectionChanged += OnItemsChanged;
            Content = new ScrollView { Content = stack };
        }

        public ObservableCollection<AccordionItem> Items { get; }

        public AccordionExpandMode ExpandMode { get => (AccordionExpandMode)GetValue(ExpandModeProperty); set => SetValue(ExpandModeProperty, value); }

        void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            stack.Children.Clear();
            foreach (var item in Items)
            {
                item.Expanded -= OnItemExpanded;
                item.Collapsing -= OnItemCollapsing;
                item.Expanded += OnItemExpanded;
                item.Collapsing += OnItemCollapsing;
                stack.Add(item);
            }
        }

        void OnItemExpanded(object sender, ExpandedAndCollapsedEventArgs e)
        {
            if (ExpandMode == AccordionExpandMode.Single || ExpandMode == AccordionExpandMode.SingleOrNone)
            {
                foreach (var other in Items.Where(i => i != sender && i.IsExpanded))
                {
                    other.Collapsing -= OnItemCollapsing;
                    other.IsExpanded = false;
                    other.Collapsing += OnItemCollapsing;
                }
            }
        }

        void OnItemCollapsing(object sender, ExpandingAndCollapsingEventArgs e)
        {
            // In the modes without "OrNone" the last open item stays open.
            if ((ExpandMode == AccordionExpandMode.Single || ExpandMode == AccordionExpandMode.Multiple) && Items.Count(i => i.IsExpanded) <= 1)
            {
                e.Cancel = true;
            }
        }
    }
}
