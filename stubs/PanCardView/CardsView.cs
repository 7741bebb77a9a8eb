// Stand-in for the PanCardView (CardsView.Maui) package: CardsView/CarouselView show the item at SelectedIndex of ItemsSource through ItemTemplate; a swipe moves to the next or previous item.
using System.Collections;

namespace PanCardView
{
    public partial class CardsView : ContentView
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IList), typeof(CardsView), propertyChanged: (b, _, _) => ((CardsView)b).OnItemsSourceChanged());
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(CardsView), propertyChanged: (b, _, _) => ((CardsView)b).ShowCurrent());
        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(CardsView), -1, BindingMode.TwoWay, propertyChanged: (b, _, _) => ((CardsView)b).ShowCurrent());
        public static readonly BindableProperty IsCyclicalProperty = BindableProperty.Create(nameof(IsCyclical), typeof(bool), typeof(CardsView), false);

        public CardsView()
        {
            // Swipes here jump straight to the neighbouring item with no drag or animation, while
            // the package's CardsView follows a pan gesture and animates the cards as they move.
            var left = new SwipeGestureRecognizer { Direction = SwipeDirection.Left };
            left.Swiped += (_, _) => Move(1);
            var right = new SwipeGestureRecognizer { Direction = SwipeDirection.Right };
            right.Swiped += (_, _) => Move(-1);
            GestureRecognizers.Add(left);
            GestureRecognizers.Add(right);
        }

        public IList ItemsSource { get => (IList)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
        public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }
        public bool IsCyclical { get => (bool)GetValue(IsCyclicalProperty); set => SetValue(IsCyclicalProperty, value); }
        public object SelectedItem => ItemsSource is { } items && SelectedIndex >= 0 && SelectedIndex < items.Count ? items[SelectedIndex] : null;

        void OnItemsSourceChanged()
        {
            int count = ItemsSource?.Count ?? 0;
            if (SelectedIndex < 0 || SelectedIndex >= count)
            {
                SelectedIndex = count > 0 ? 0 : -1;
            }
            ShowCurrent();
        }

        void Move(int step)
        {
            int count = ItemsSource?.Count ?? 0;
            if (count == 0)
            {
                return;
            }
            int next = SelectedIndex + step;
            if (IsCyclical)
            {
                next = (next % count + count) % count;
            }
            if (next >= 0 && next < count)
            {
                SelectedIndex = next;
            }
        }

        void ShowCurrent()
        {
            var item = SelectedItem;
            if (item is null || ItemTemplate is null)
            {
                Content = null;
                return;
            }
            var template = ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, this) : ItemTemplate;
            var view = template.CreateContent() as View;
            if (view is not null)
            {
                view.BindingContext = item;
            }
            Content = view;
        }
    }

    public partial class CarouselView : CardsView
    {
    }
}

// A namespace the app imports and calls nothing from: it needs a type to exist.
namespace PanCardView.ViewSources { internal static class NamespaceAnchor { } }
