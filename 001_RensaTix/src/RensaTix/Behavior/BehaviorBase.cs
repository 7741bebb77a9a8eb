/*
 * Gives MAUI behaviors a typed reference to the element they are attached to, and keeps the
 * behavior's BindingContext following that element's, so bindings declared on the behavior resolve
 * against the element's data.
 */
using System;
using Microsoft.Maui.Controls;

namespace RensaTix.Behavior;

public class BehaviorBase<T> : Behavior<T> where T : BindableObject
{
    public T AssociatedObject { get; private set; }

    protected override void OnAttachedTo(T bindable)
    {
        base.OnAttachedTo(bindable);
        AssociatedObject = bindable;
        if (bindable.BindingContext != null)
            BindingContext = bindable.BindingContext;

        // The handler is removed again in OnDetachingFrom, so a detached element stops pushing its
        // context into this behavior.
        bindable.BindingContextChanged += OnBindingContextChanged;
    }

    protected override void OnDetachingFrom(T bindable)
    {
        base.OnDetachingFrom(bindable);
        bindable.BindingContextChanged -= OnBindingContextChanged;
        AssociatedObject = null;
    }

    private void OnBindingContextChanged(object sender, EventArgs e)
    {
        OnBindingContextChanged();
    }

    protected override void OnBindingContextChanged()
    {
        base.OnBindingContextChanged();
        // The null check covers calls made while no element is attached.
        if (AssociatedObject != null)
            BindingContext = AssociatedObject.BindingContext;
    }
}
