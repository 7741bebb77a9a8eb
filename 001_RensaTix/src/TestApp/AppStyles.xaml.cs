/*
 * Resource dictionary whose constructor loads its XAML-declared entries.
 */
namespace TestApp {
    public partial class AppStyles : global::Microsoft.Maui.Controls.ResourceDictionary {
        public AppStyles() {
            // Without this call, the XAML-defined resources are never added.
            InitializeComponent();
        }
    }
}
