/*
 * Runs a Service Bus processor, obtained from ServiceBusService, that takes queue messages and
 * settles each one explicitly. StartAsync builds, wires and starts the processor. StopAsync stops
 * it, unhooks both handlers, disposes it and clears the field, and returns at once if nothing was
 * started.
 */
using System.Threading.Tasks;
using Azure.Messaging.ServiceBus;

namespace RensaTix.CloudServices.RensaTix.Services;

/// <summary>
/// Background listener helper for Azure Service Bus.
/// </summary>
public sealed class ServiceBusListener
{
    private readonly ServiceBusService _bus;
    private ServiceBusProcessor? _processor;

    public ServiceBusListener(ServiceBusService bus)
    {
        _bus = bus;
    }

    public async Task StartAsync()
    {
        // With AutoCompleteMessages off, a message leaves the queue only through the
        // CompleteMessageAsync call in OnMessageAsync. MaxConcurrentCalls of 1 handles messages
        // one after another.
        _processor = _bus.CreateProcessor(new ServiceBusProcessorOptions
        {
            AutoCompleteMessages = false,
            MaxConcurrentCalls = 1
        });

        _processor.ProcessMessageAsync += OnMessageAsync;
        _processor.ProcessErrorAsync += OnErrorAsync;

        await _processor.StartProcessingAsync();
    }

    public async Task StopAsync()
    {
        if (_processor == null)
            return;

        await _processor.StopProcessingAsync();
        _processor.ProcessMessageAsync -= OnMessageAsync;
        _processor.ProcessErrorAsync -= OnErrorAsync;
        await _processor.DisposeAsync();
        _processor = null;
    }

    private async Task OnMessageAsync(ProcessMessageEventArgs args)
    {
        var body = args.Message.Body.ToString();

        await args.CompleteMessageAsync(args.Message);
    }

    private Task OnErrorAsync(ProcessErrorEventArgs args)
    {
        return Task.CompletedTask;
    }
}
