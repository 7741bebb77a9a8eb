namespace RensaTix
{
    /// <summary>
    /// The shell's "leave this page" the chat page asks for (page jump back).
    /// </summary>
    public static class AppShellExitPageExtensions
    {
        /// <summary>
        /// Goes back one page; at the root of a tab there is nothing to go back to and the call
        /// does nothing.
        /// </summary>
        public static async void ExitPage(this AppShell shell)
        {
            try
            {
                if (shell.Navigation.NavigationStack.Count > 1 || shell.Navigation.ModalStack.Count > 0)
                {
                    await shell.GoToAsync("..", true);
                }
            }
            catch (Exception ex)
            {
                RensaTix.Helpers.LogHelper.CreateLogWithException("Error", "AppShell ExitPage", ex);
            }
        }
    }
}
