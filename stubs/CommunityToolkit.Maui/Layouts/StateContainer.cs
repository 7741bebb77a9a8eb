// Stand-in for CommunityToolkit.Maui's StateContainer and StateView: a layout shows the state views whose key is its CurrentState, or its own children when no state is set.
namespace CommunityToolkit.Maui.Layouts;

public static partial class StateView
{
    public static readonly BindableProperty StateKeyProperty = BindableProperty.CreateAttached("StateKey", typeof(string), typeof(StateView), null);

    public static string GetStateKey(BindableObject b) => (string)b.GetValue(StateKeyProperty);

    public static void SetStateKey(BindableObject b, string value) => b.SetValue(StateKeyProperty, value);
}

public static partial class StateContainer
{
    public static readonly BindableProperty StateViewsProperty = BindableProperty.CreateAttached("StateViews", typeof(IList<View>), typeof(StateContainer), null, defaultValueCreator: _ => new List<View>());
    public static readonly BindableProperty CurrentStateProperty = BindableProperty.CreateAttached("CurrentState", typeof(string), typeof(StateContainer), null, propertyChanged: OnCurrentStateChanged);
    public static readonly BindableProperty CanStateChangeProperty = BindableProperty.CreateAttached("CanStateChange", typeof(bool), typeof(StateContainer), true, BindingMode.OneWayToSource);
    static readonly BindableProperty OriginalChildrenProperty = BindableProperty.CreateAttached("OriginalChildren", typeof(List<IView>), typeof(StateContainer), null);

    public static IList<View> GetStateViews(BindableObject b) => (IList<View>)b.GetValue(StateViewsProperty);

    public static void SetStateViews(BindableObject b, IList<View> value) => b.SetValue(StateViewsProperty, value);

    public static string GetCurrentState(BindableObject b) => (string)b.GetValue(CurrentStateProperty);

    public static void SetCurrentState(BindableObject b, string value) => b.SetValue(CurrentStateProperty, value);

    public static bool GetCanStateChange(BindableObject b) => (bool)b.GetValue(CanStateChangeProperty);

    public static void SetCanStateChange(BindableObject b, bool value) => b.SetValue(CanStateChangeProperty, value);

    static void OnCurrentStateChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (bindable is not Layout layout)
        {
            return;
        }
        // Unlike the toolkit, which throws when CurrentState changes while CanStateChange is
        // false, this stub never reads the flag; it only sets it false before the synchronous swap
        // and true after it.
        SetCanStateChange(layout, false);
        var original = (List<IView>)layout.GetValue(OriginalChildrenProperty);
        if (original is null)
        {
            original = layout.Children.ToList();
            layout.SetValue(OriginalChildrenProperty, original);
        }

        layout.Children.Clear();
        var state = newValue as string;
        var shown = string.IsNullOrEmpty(state)
            ? original
            : GetStateViews(layout).Where(v => string.Equals(StateView.GetStateKey(v), state, StringComparison.OrdinalIgnoreCase)).Cast<IView>().ToList();
        foreach (var view in shown)
        {
            layout.Children.Add(view);
        }
        SetCanStateChange(layout, true);
    }
}
