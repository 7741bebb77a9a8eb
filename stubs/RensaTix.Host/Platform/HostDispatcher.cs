// Stand-in for the platform's UI thread: one thread running a queue of work (dispatcher, timers,
// synchronization context), as the phone's main loop would.
using System.Collections.Concurrent;
using Microsoft.Maui.Dispatching;

namespace RensaTix.Host.Platform;

public sealed class HostDispatcher : IDispatcher, IDispatcherProvider
{
    readonly BlockingCollection<Action> _queue = new();
    Thread _thread;

    public bool IsDispatchRequired => Thread.CurrentThread != _thread;

    /// <summary>
    /// Any thread, a thread-pool thread included, gets this dispatcher here, unlike MAUI on a
    /// phone, where GetForCurrentThread gives null on a thread that has no dispatcher of its own.
    /// </summary>
    public IDispatcher GetForCurrentThread() => this;

    public bool Dispatch(Action action)
    {
        if (_queue.IsAddingCompleted)
            return false;
        _queue.Add(action);
        return true;
    }

    public bool DispatchDelayed(TimeSpan delay, Action action)
    {
        Task.Delay(delay).ContinueWith(_ => Dispatch(action));
        return true;
    }

    public IDispatcherTimer CreateTimer() => new HostDispatcherTimer(this);

    /// <summary>
    /// Runs the queue on the calling thread (which becomes the UI thread) until stopped.
    /// </summary>
    public void Run(CancellationToken token)
    {
        _thread = Thread.CurrentThread;
        SynchronizationContext.SetSynchronizationContext(new HostSynchronizationContext(this));
        try
        {
            foreach (var action in _queue.GetConsumingEnumerable(token))
            {
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine($"[host] unhandled on the UI thread: {ex}");
                }
            }
        }
        catch (OperationCanceledException)
        {
        }
    }

    public void Stop() => _queue.CompleteAdding();

    sealed class HostSynchronizationContext(HostDispatcher dispatcher) : SynchronizationContext
    {
        public override void Post(SendOrPostCallback d, object state) => dispatcher.Dispatch(() => d(state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (!dispatcher.IsDispatchRequired)
            {
                d(state);
                return;
            }
            using var done = new ManualResetEventSlim();
            dispatcher.Dispatch(() => { try { d(state); } finally { done.Set(); } });
            done.Wait();
        }

        /// <summary>
        /// Gives back this same context, unlike the base SynchronizationContext, whose CreateCopy
        /// returns a new context.
        /// </summary>
        public override SynchronizationContext CreateCopy() => this;
    }

    sealed class HostDispatcherTimer(HostDispatcher dispatcher) : IDispatcherTimer
    {
        Timer _timer;

        public TimeSpan Interval { get; set; }
        public bool IsRepeating { get; set; } = true;
        public bool IsRunning => _timer != null;
        public event EventHandler Tick;

        public void Start()
        {
            Stop();
            _timer = new Timer(_ => dispatcher.Dispatch(OnTick), null, Interval, IsRepeating ? Interval : Timeout.InfiniteTimeSpan);
        }

        public void Stop()
        {
            _timer?.Dispose();
            _timer = null;
        }

        void OnTick()
        {
            if (!IsRepeating)
                Stop();
            Tick?.Invoke(this, EventArgs.Empty);
        }
    }
}
