using System.Linq.Expressions;
using System.Reflection;

namespace RensaTix.Controls;

/// <summary>
/// Fluent bindings and settings for views built in code: each sets the binding or value and hands
/// the view back.
/// </summary>
public static class BindingExtensions
{
    public static TBindable Binding<TBindable>(this TBindable bindable, BindableProperty property, BindingBase binding)
        where TBindable : BindableObject
    {
        bindable.SetBinding(property, binding);
        return bindable;
    }

    /// <summary>
    /// Binds the property the expression names (x => x.IsVisible binds IsVisibleProperty).
    /// </summary>
    public static TBindable BindingProperty<TBindable, TValue>(this TBindable bindable, Expression<Func<TBindable, TValue>> property, BindingBase binding)
        where TBindable : BindableObject
    {
        if (property.Body is not MemberExpression member)
        {
            throw new ArgumentException("The expression must name a property.", nameof(property));
        }
        var field = bindable.GetType().GetField(member.Member.Name + "Property", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy)
            ?? throw new ArgumentException($"{member.Member.Name} is not a bindable property.", nameof(property));
        bindable.SetBinding((BindableProperty)field.GetValue(null), binding);
        return bindable;
    }

    /// <summary>
    /// Runs a setting on the object and hands it back (x => x.TextColor = ..., x => Grid.SetRow(x, 1)).
    /// </summary>
    public static T Attach<T>(this T target, Action<T> setting)
    {
        setting(target);
        return target;
    }
}
