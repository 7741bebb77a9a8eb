// Stand-in for CommunityToolkit.Maui's EventToCommandBehavior: runs a command when the attached view raises the named event.
using System.Reflection;
using System.Windows.Input;

namespace CommunityToolkit.Maui.Behaviors;

public partial class EventToCommandBehavior : BaseBehavior<VisualElement>
{
    public static readonly BindableProperty EventNameProperty =
        BindableProperty.Create(nameof(EventName), typeof(string), typeof(EventToCommandBehavior), propertyChanged: (b, _, _) => ((EventToCommandBehavior)b).RegisterEvent());

    public static readonly BindableProperty CommandProperty =
        BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior));

    public static readonly BindableProperty CommandParameterProperty =
        BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(EventToCommandBehavior));

    public static readonly BindableProperty EventArgsConverterProperty =
        BindableProperty.Create(nameof(EventArgsConverter), typeof(IValueConverter), typeof(EventToCommandBehavior));

    static readonly MethodInfo onTriggerHandled = typeof(EventToCommandBehavior).GetMethod(nameof(OnTriggerHandled), BindingFlags.Instance | BindingFlags.NonPublic);

    Delegate eventHandler;
    EventInfo eventInfo;

    public string EventName { get => (string)GetValue(EventNameProperty); set => SetValue(EventNameProperty, value); }
    public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
    public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
    public IValueConverter EventArgsConverter { get => (IValueConverter)GetValue(EventArgsConverterProperty); set => SetValue(EventArgsConverterProperty, value); }

    protected override void OnAttachedTo(VisualElement bindable)
    {
        base.OnAttachedTo(bindable);
        RegisterEvent();
    }

    protected override void OnDetachingFrom(VisualElement bindable)
    {
        UnregisterEvent();
        base.OnDetachingFrom(bindable);
    }

    void RegisterEvent()
    {
        UnregisterEvent();
        var view = View;
        if (view is null || string.IsNullOrWhiteSpace(EventName))
        {
            return;
        }
        eventInfo = view.GetType().GetRuntimeEvent(EventName)
            ?? throw new ArgumentException($"{nameof(EventToCommandBehavior)}: Couldn't resolve the event.", nameof(EventName));
        eventHandler = onTriggerHandled.CreateDelegate(eventInfo.EventHandlerType, this);
        eventInfo.AddEventHandler(view, eventHandler);
    }

    void UnregisterEvent()
    {
        if (eventInfo is not null && eventHandler is not null && View is not null)
        {
            eventInfo.RemoveEventHandler(View, eventHandler);
        }
        eventInfo = null;
        eventHandler = null;
    }

    protected virtual void OnTriggerHandled(object sender = null, object eventArgs = null)
    {
        var parameter = CommandParameter ?? EventArgsConverter?.Convert(eventArgs, typeof(object), null, null);
        var command = Command;
        if (command?.CanExecute(parameter) ?? false)
        {
            command.Execute(parameter);
        }
    }
}
