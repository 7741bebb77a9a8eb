/*
 * Treats a new selection in a CollectionView as a tap: it runs a bound command and then, by
 * default, resets the selection so the same item can be picked again. OnAttachedTo subscribes to
 * SelectionChanged and OnDetachingFrom unsubscribes. OnSelectionChanged chooses the parameter,
 * checks CanExecute, runs the command and then calls ClearCurrentSelection.
 */
using System.Linq;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;

namespace RensaTix.Behavior
{
    public class CollectionViewTapBehavior : BehaviorBase<CollectionView>
    {
        public System.Windows.Input.ICommand Command
        {
            get => (System.Windows.Input.ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }

        public bool ClearSelection
        {
            get => (bool)GetValue(ClearSelectionProperty);
            set => SetValue(ClearSelectionProperty, value);
        }

        public bool UseSelectedItem
        {
            get => (bool)GetValue(UseSelectedItemProperty);
            set => SetValue(UseSelectedItemProperty, value);
        }

        public static readonly BindableProperty CommandProperty = BindableProperty.Create(
            nameof(Command),
            typeof(System.Windows.Input.ICommand),
            typeof(CollectionViewTapBehavior),
            null,
            propertyChanged: null);

        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(
            nameof(CommandParameter),
            typeof(object),
            typeof(CollectionViewTapBehavior),
            null,
            propertyChanged: null);

        /// <summary>
        /// Defaults to true, so the selection is reset after each handled tap unless this is turned
        /// off; it is read only in ClearCurrentSelection.
        /// </summary>
        public static readonly BindableProperty ClearSelectionProperty = BindableProperty.Create(
            nameof(ClearSelection),
            typeof(bool),
            typeof(CollectionViewTapBehavior),
            true,
            propertyChanged: null);

        /// <summary>
        /// Defaults to true and is read only when CommandParameter is null.
        /// </summary>
        public static readonly BindableProperty UseSelectedItemProperty = BindableProperty.Create(
            nameof(UseSelectedItem),
            typeof(bool),
            typeof(CollectionViewTapBehavior),
            true,
            propertyChanged: null);

        protected override void OnAttachedTo(CollectionView bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.SelectionChanged += OnSelectionChanged;
        }

        protected override void OnDetachingFrom(CollectionView bindable)
        {
            // Unsubscribing before the base detach stops the handler from running for a view this
            // behavior no longer serves.
            bindable.SelectionChanged -= OnSelectionChanged;
            base.OnDetachingFrom(bindable);
        }

        void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An emptied selection (such as the reset below) is not a tap.
            if (e.CurrentSelection is null || e.CurrentSelection.Count == 0)
            {
                return;
            }

            if (Command is null)
            {
                // With no command bound, the selection is still reset, so the view keeps acting as
                // a tap surface.
                ClearCurrentSelection(sender as CollectionView);
                return;
            }

            var parameter = CommandParameter;
            if (parameter is null && UseSelectedItem)
            {
                // Falls back to the first selected item only when no CommandParameter is bound. In
                // multiple selection, later items are ignored. An emptied selection has already
                // returned above.
                parameter = e.CurrentSelection?.FirstOrDefault();
            }

            // A non-null parameter that CanExecute rejects runs nothing and is not retried with
            // null. The null branch is reached only when CommandParameter is unbound and
            // UseSelectedItem is false.
            if (parameter != null && Command.CanExecute(parameter))
            {
                Command.Execute(parameter);
            }
            else if (parameter is null && Command.CanExecute(null))
            {
                Command.Execute(null);
            }

            // The reset happens whether or not the command ran.
            ClearCurrentSelection(sender as CollectionView);
        }

        void ClearCurrentSelection(CollectionView collectionView)
        {
            if (!ClearSelection || collectionView is null)
            {
                return;
            }

            // The reset is posted to the main thread rather than set inline, so it runs after this
            // handler returns. It sets SelectedItem only, not SelectedItems.
            MainThread.BeginInvokeOnMainThread(() => collectionView.SelectedItem = null);        }
    }
}
