using System;
using System.Threading.Tasks;
using Azure.Messaging.ServiceBus;

namespace RensaTix.CloudServices.RensaTix.Services;

/// <summary>
/// Helper service for Azure Service Bus messaging.
/// </summary>
public sealed class ServiceBusService : IAsyncDisposable
{
    private readonly ServiceBusClient _client;
    private readonly string _queueName;
    private readonly ServiceBusReceiver _receiver;

    public ServiceBusService(string connectionString, string queueName)
    {
        _client = new ServiceBusClient(connectionString);
        _queueName = queueName;
        _receiver = _client.CreateReceiver(_queueName);
    }

    /// <summary>
    /// Sends a message to the configured queue.
    /// </summary>
    public async Task SendMessageAsync(string body, string? messageId = null, string? sessionId = null)
    {
        // A new sender is created and disposed on every call; the shared client holds the
        // connection.
        await using var sender = _client.CreateSender(_queueName);

        var message = new ServiceBusMessage(body)
        {
            MessageId = messageId ?? Guid.NewGuid().ToString("N"),
            SessionId = sessionId
        };

        await sender.SendMessageAsync(message);
    }

    /// <summary>
    /// Receives a single message from the queue, waiting up to the given time.
    /// </summary>
    public async Task<ServiceBusReceivedMessage?> ReceiveMessageAsync(TimeSpan maxWait)
    {
        // The shared receiver is kept open, so the message can be completed through
        // CompleteMessageAsync below, which uses the same receiver.
        return await _receiver.ReceiveMessageAsync(maxWait);
    }

    /// <summary>
    /// Completes a message, removing it from the queue.
    /// </summary>
    public async Task CompleteMessageAsync(ServiceBusReceivedMessage message)
    {
        await _receiver.CompleteMessageAsync(message);
    }

    /// <summary>
    /// Creates a processor for processing messages continuously.
    /// </summary>
    public ServiceBusProcessor CreateProcessor(ServiceBusProcessorOptions? options = null)
    {
        // These defaults apply only when options is null; a caller's options replace all three,
        // including AutoCompleteMessages.
        return _client.CreateProcessor(
            _queueName,
            options ?? new ServiceBusProcessorOptions
            {
                AutoCompleteMessages = false,
                MaxConcurrentCalls = 2,
                PrefetchCount = 0
            });
    }

    public async ValueTask DisposeAsync()
    {
        // Closes the client, after which senders, receivers and processors made from it no longer
        // work.
        await _client.DisposeAsync();
    }
}
