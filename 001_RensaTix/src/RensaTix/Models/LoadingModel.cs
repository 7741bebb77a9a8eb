namespace RensaTix.Models
{
    /// <summary>
    /// The app's start state: pages that leave for another tab wait until the app's shell is up.
    /// </summary>
    public static class LoadingModel
    {
        /// <summary>
        /// Completes once the shell is running (polled every 50 ms), or after 5 s without one.
        /// </summary>
        public static async Task IsStartModel()
        {
            for (var i = 0; i < 100 && Shell.Current == null; i++)
            {
                await Task.Delay(50);
            }
        }
    }
}
