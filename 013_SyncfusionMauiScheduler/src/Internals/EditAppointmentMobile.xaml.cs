using System.ComponentModel;
using Microsoft.Maui.Controls.Shapes;

namespace Syncfusion.Maui.Scheduler.Internals
{
    /// <summary>
    /// Represents the mobile view of an appointment's details. It shows the appointment and offers options to close, edit, or delete it.
    /// </summary>
    [System.ComponentModel.Browsable(false)]
    public partial class EditAppointmentMobile : ContentView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EditAppointmentMobile"/> class.
        /// </summary>
        public EditAppointmentMobile()
        {
            // Builds the XAML tree and assigns its named fields; those fields stay null until this
            // call returns, so it must run before any other setup.
            InitializeComponent();
        }
    }
}
