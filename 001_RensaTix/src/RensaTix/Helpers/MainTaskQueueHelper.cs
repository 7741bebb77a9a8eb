namespace RensaTix.Helpers;

/// <summary>
/// One shared queue for work that must not overlap (saving a story's content): each enqueued job
/// starts only after the one before it has finished.
/// </summary>
public class MainTaskQueueHelper
{
    static readonly Lazy<MainTaskQueueHelper> instance = new(() => new MainTaskQueueHelper());
    public static MainTaskQueueHelper Instance => instance.Value;

    readonly SemaphoreSlim _gate = new(1, 1);

    /// <summary>Runs the job when its turn comes and gives its result.</summary>
    public async Task<T> Enqueue<T>(Func<Task<T>> job)
    {
        await _gate.WaitAsync();
        try
        {
            return await job();
        }
        finally
        {
            _gate.Release();
        }
    }
}
