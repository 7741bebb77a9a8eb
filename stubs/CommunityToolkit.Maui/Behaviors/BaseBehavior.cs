// Stand-in for CommunityToolkit.Maui's BaseBehavior<TView>: a behavior whose BindingContext follows the view it is attached to.
namespace CommunityToolkit.Maui.Behaviors;

public abstract partial class BaseBehavior<TView> : Behavior<TView> where TView : VisualElement
{
    protected TView View { get; private set; }

    protected override void OnAttachedTo(TView bindable)
    {
        base.OnAttachedTo(bindable);
        View = bindable;
        if (!IsSet(BindingContextProperty))
        {
            SetBinding(BindingContextProperty, new Binding(nameof(BindingContext), source: bindable));
        }
    }

    protected override void OnDetachingFrom(TView bindable)
    {
        base.OnDetachingFrom(bindable);
        View = null;
    }
}
