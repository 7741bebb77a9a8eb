/*
 * A MAUI resource dictionary whose entries come from its paired XAML, loaded when constructed.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Syncfusion.Maui.Core;

namespace Syncfusion.Maui.Scheduler
{
    public partial class SfSchedulerStyles : global::Microsoft.Maui.Controls.ResourceDictionary
    {
        public SfSchedulerStyles()
        {
            // Until this XAML load runs, the dictionary holds no entries.
            InitializeComponent();
        }
    }
}
