using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace Syncfusion.Maui.Scheduler.Internals
{
    /// <summary>
    /// EditAppointmentDesktop class representing the desktop appointment editor.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [global::System.ComponentModel.Browsable(false)]
    public partial class EditAppointmentDesktop : ContentView
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="EditAppointmentDesktop" /> class.
        /// </summary>
        public EditAppointmentDesktop()
        {
            // Builds the named views from the XAML; those fields stay null until this runs, and
            // the recurrence and exception markers start hidden.
            this.InitializeComponent();
        }

        #endregion
    }
}
