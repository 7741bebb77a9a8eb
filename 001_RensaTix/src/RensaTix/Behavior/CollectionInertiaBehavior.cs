using Microsoft.Maui.Controls;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Platform;
using System;

#if IOS || MACCATALYST
using UIKit;
#endif

namespace RensaTix.Behavior;

public class CollectionInertiaBehavior : Microsoft.Maui.Controls.Behavior<ItemsView>
{
    public static readonly BindableProperty IOSDecelerationProperty =
        BindableProperty.Create(nameof(IOSDeceleration), typeof(double), typeof(CollectionInertiaBehavior), 0.998, BindingMode.OneWay, propertyChanged: OnOptionChanged);

    public static readonly BindableProperty DisableBounceOnIOSProperty =
        BindableProperty.Create(nameof(DisableBounceOnIOS), typeof(bool), typeof(CollectionInertiaBehavior), false, BindingMode.OneWay, propertyChanged: OnOptionChanged);

    public static readonly BindableProperty AndroidFlingVelocityScaleProperty =
        BindableProperty.Create(nameof(AndroidFlingVelocityScale), typeof(double), typeof(CollectionInertiaBehavior), 1.0, BindingMode.OneWay, propertyChanged: OnOptionChanged);

    public static readonly BindableProperty DisableOverScrollGlowProperty =
        BindableProperty.Create(nameof(DisableOverScrollGlow), typeof(bool), typeof(CollectionInertiaBehavior), true, BindingMode.OneWay, propertyChanged: OnOptionChanged);

    public static readonly BindableProperty UseSnapHelperOnAndroidProperty =
        BindableProperty.Create(nameof(UseSnapHelperOnAndroid), typeof(bool), typeof(CollectionInertiaBehavior), false, BindingMode.OneWay, propertyChanged: OnOptionChanged);

    public double IOSDeceleration
    {
        get => (double)GetValue(IOSDecelerationProperty);
        set => SetValue(IOSDecelerationProperty, value);
    }

    public bool DisableBounceOnIOS
    {
        get => (bool)GetValue(DisableBounceOnIOSProperty);
        set => SetValue(DisableBounceOnIOSProperty, value);
    }

    public double AndroidFlingVelocityScale
    {
        get => (double)GetValue(AndroidFlingVelocityScaleProperty);
        set => SetValue(AndroidFlingVelocityScaleProperty, value);
    }

    public bool DisableOverScrollGlow
    {
        get => (bool)GetValue(DisableOverScrollGlowProperty);
        set => SetValue(DisableOverScrollGlowProperty, value);
    }

    public bool UseSnapHelperOnAndroid
    {
        get => (bool)GetValue(UseSnapHelperOnAndroidProperty);
        set => SetValue(UseSnapHelperOnAndroidProperty, value);
    }

    private ItemsView? _attached;

    protected override void OnAttachedTo(ItemsView bindable)
    {
        base.OnAttachedTo(bindable);
        _attached = bindable;

        bindable.HandlerChanged += OnHandlerChanged;
        TryApply(bindable.Handler);
    }

    protected override void OnDetachingFrom(ItemsView bindable)
    {
        bindable.HandlerChanged -= OnHandlerChanged;
        _attached = null;
        base.OnDetachingFrom(bindable);
    }

    private void OnHandlerChanged(object? sender, EventArgs e)
    {
        TryApply(_attached?.Handler);
    }

    private static void OnOptionChanged(BindableObject bo, object oldValue, object newValue)
    {
        if (bo is CollectionInertiaBehavior behavior && behavior._attached?.Handler is { } handler)
            behavior.TryApply(handler);
    }

    private void TryApply(IElementHandler? handler)
    {
        if (handler is null) return;

        // iOS
#if IOS || MACCATALYST
        if (handler.PlatformView is UICollectionView iosCollection)
        {
            // Tune deceleration
            var decel = Math.Clamp(IOSDeceleration, 0.0, 1.0);
            iosCollection.DecelerationRate = (nfloat)decel; // purely inertia feel; does not change item size

            if (DisableBounceOnIOS)
            {
                iosCollection.Bounces = false;
                iosCollection.AlwaysBounceVertical = false;
                iosCollection.AlwaysBounceHorizontal = false;
            }
        }
#endif
    }
}
