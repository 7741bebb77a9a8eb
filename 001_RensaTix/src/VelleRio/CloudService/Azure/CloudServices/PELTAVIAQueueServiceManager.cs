/*
 * Wraps one QueueServiceClient so callers can create queues and send, receive, peek, re-time,
 * delete and clear messages by queue name. Each operation builds a QueueClient on demand from the
 * shared service client and turns a RequestFailedException into a trace line plus a false, null or
 * empty result. Other exceptions, such as cancellation, still propagate. A received message is
 * finished by calling DeleteAsync with its PopReceipt, or UpdateVisibilityAsync first.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Azure;
using Azure.Storage.Queues;
using Azure.Storage.Queues.Models;
using System.Diagnostics;

namespace VelleRio.CloudService.Azure.CloudServices
{
    /// <summary>
    /// Singleton Azure Storage Queues manager.
    /// - No Table parallelism.
    /// - No Table resolvers.
    /// NuGet: Azure.Storage.Queues
    /// </summary>
    public sealed class PELTAVIAQueueServiceManager
    {
        /// <summary>
        /// Set once in either constructor and shared by every queue operation.
        /// </summary>
        private QueueServiceClient _serviceClient;

        /// <summary>
        /// Built on first access through instanceHolder with the parameterless constructor; objects
        /// made with the string constructor are separate from it.
        /// </summary>
        public static PELTAVIAQueueServiceManager Instance => instanceHolder.Value;
        public PELTAVIAQueueServiceManager()
        {
            _serviceClient = new QueueServiceClient("DefaultEndpointsProtocol=https;AccountName=<account-name>;AccountKey=<account-key>;EndpointSuffix=core.windows.net");
        }

        /// <summary>
        /// Initialize with a storage account connection string.
        /// </summary>
        public PELTAVIAQueueServiceManager(string connectionString)
        {
            _serviceClient = new QueueServiceClient(connectionString);
        }

        /// <summary>
        /// Only builds a client object; no request is sent until an operation is called on it.
        /// </summary>
        private QueueClient GetQueue(string queueName) => _serviceClient.GetQueueClient(queueName);

        /// <summary>Create queue if not exists.</summary>
        public async Task<bool> EnsureQueueAsync(string queueName, CancellationToken ct = default)
        {
            try
            {
                var resp = await GetQueue(queueName).CreateIfNotExistsAsync(cancellationToken: ct);
                // So the result is true only when this call created the queue; an existing queue
                // and a failed request both give false.
                return resp != null; // null when already exists
            }
            catch (RequestFailedException e)
            {
                System.Diagnostics.Trace.WriteLine("EnsureQueueAsync: " + e.Message);
                return false;
            }
        }

        /// <summary>Enqueue a text message (e.g., a JSON payload).</summary>
        public async Task<bool> EnqueueAsync(string queueName, string messageText,
            TimeSpan? visibilityTimeout = null, TimeSpan? timeToLive = null, CancellationToken ct = default)
        {
            try
            {
                var q = GetQueue(queueName);
                // Lets a send to a new queue name work without a prior EnsureQueueAsync, at the
                // cost of one extra request per message; its result is ignored.
                await q.CreateIfNotExistsAsync(cancellationToken: ct);
                // A visibility timeout hides the new message for that long; null values leave the
                // service defaults.
                await q.SendMessageAsync(messageText, visibilityTimeout, timeToLive, ct);
                return true;
            }
            catch (RequestFailedException e)
            {
                System.Diagnostics.Trace.WriteLine("EnqueueAsync: " + e.Message);
                return false;
            }
        }

        /// <summary>Receive up to N messages with optional invisibility window.</summary>
        public async Task<QueueMessage[]> ReceiveAsync(string queueName, int maxMessages = 1,
            TimeSpan? visibilityTimeout = null, CancellationToken ct = default)
        {
            try
            {
                var resp = await GetQueue(queueName)
                    .ReceiveMessagesAsync(maxMessages, visibilityTimeout, ct);
                // Returned messages stay hidden for the visibility window; unless deleted in time
                // with their PopReceipt, they become visible and can be received again.
                return resp.Value;
            }
            catch (RequestFailedException e)
            {
                System.Diagnostics.Trace.WriteLine("ReceiveAsync: " + e.Message);
                // To the caller, an empty array here looks the same as an empty queue.
                return Array.Empty<QueueMessage>();
            }
        }

        /// <summary>Peek without changing visibility.</summary>
        public async Task<PeekedMessage[]> PeekAsync(string queueName, int maxMessages = 1, CancellationToken ct = default)
        {
            try
            {
                // Peeked messages carry no PopReceipt, so they cannot be passed to DeleteAsync or
                // UpdateVisibilityAsync.
                var resp = await GetQueue(queueName).PeekMessagesAsync(maxMessages, ct);
                return resp.Value;
            }
            catch (RequestFailedException e)
            {
                System.Diagnostics.Trace.WriteLine("PeekAsync: " + e.Message);
                return Array.Empty<PeekedMessage>();
            }
        }

        /// <summary>Delete a processed message. Requires MessageId and PopReceipt.</summary>
        public async Task<bool> DeleteAsync(string queueName, string messageId, string popReceipt, CancellationToken ct = default)
        {
            try
            {
                // The pop receipt must be the latest one; after UpdateVisibilityAsync only the
                // receipt it returned works.
                await GetQueue(queueName).DeleteMessageAsync(messageId, popReceipt, ct);
                return true;
            }
            catch (RequestFailedException e)
            {
                System.Diagnostics.Trace.WriteLine("DeleteAsync: " + e.Message);
                return false;
            }
        }

        /// <summary>Change the visibility timeout of a message; the message's new PopReceipt, which
        /// the next delete or update needs, or null on failure.</summary>
        public async Task<string> UpdateVisibilityAsync(string queueName, string messageId, string popReceipt,
            TimeSpan visibilityTimeout, CancellationToken ct = default)
        {
            try
            {
                // The string cast picks the text overload of UpdateMessageAsync, sending null as
                // the text.
                var resp = await GetQueue(queueName).UpdateMessageAsync(messageId, popReceipt, (string?)null, visibilityTimeout, ct);
                return resp.Value.PopReceipt;
            }
            catch (RequestFailedException e)
            {
                System.Diagnostics.Trace.WriteLine("UpdateVisibilityAsync: " + e.Message);
                return null;
            }
        }

        /// <summary>Clear all messages in a queue.</summary>
        public async Task<bool> ClearAsync(string queueName, CancellationToken ct = default)
        {
            try
            {
                // Removes the messages only; the queue itself remains.
                await GetQueue(queueName).ClearMessagesAsync(ct);
                return true;
            }
            catch (RequestFailedException e)
            {
                System.Diagnostics.Trace.WriteLine("ClearAsync: " + e.Message);
                return false;
            }
        }


        /// <summary>
        /// Lazy makes the first Instance access build exactly one object even when threads race.
        /// </summary>
        private static readonly Lazy<PELTAVIAQueueServiceManager> instanceHolder =
    new(() => new PELTAVIAQueueServiceManager());
    }
}
