namespace Syncfusion.Maui.Scheduler
{
    /// <summary>
    /// The appointment editor of desktop layouts: the form the editor controller fills and reads.
    /// </summary>
    internal partial class AppointmentEditorDesktop : ContentView
    {
        public AppointmentEditorDesktop()
        {
            this.InitializeComponent();
        }
    }
}
