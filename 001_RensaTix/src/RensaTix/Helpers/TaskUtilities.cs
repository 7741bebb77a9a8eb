using System;
using System.Diagnostics;
using System.Threading.Tasks;

namespace RensaTix.Helpers;

/// <summary>
/// Starting a task without awaiting it, so that a fault is logged instead of lost.
/// </summary>
public static class TaskUtilities
{
    public static async void FireAndForgetSafeAsync(this Task task, Action<Exception> onException = null)
    {
        try
        {
            await task;
        }
        catch (Exception ex)
        {
            Trace.WriteLine($"FireAndForgetSafeAsync: {ex.Message}");
            onException?.Invoke(ex);
        }
    }
}
