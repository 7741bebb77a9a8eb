namespace RensaTix.ViewModel
{
    /// <summary>
    /// The app's page navigation state: whether the move under way is a back move, and the
    /// controller that moves the shell back.
    /// </summary>
    public static class RensaTixPage
    {
        public static bool IsGoingBack { get; set; }

        public static ShellNavigationController ShellNavigationController { get; } = new ShellNavigationController();
    }

    public class ShellNavigationController
    {
        /// <summary>
        /// One page back in the shell; IsGoingBack is cleared once the move is done.
        /// </summary>
        public async Task GoBack()
        {
            try
            {
                if (Shell.Current != null)
                {
                    await Shell.Current.GoToAsync("..");
                }
            }
            finally
            {
                RensaTixPage.IsGoingBack = false;
            }
        }
    }
}
