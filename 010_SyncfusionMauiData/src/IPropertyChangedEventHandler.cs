/*
 * Declares one callback that receives a property-change notification with its sender and
 * arguments.
 */
using System.ComponentModel;
using System.Linq.Expressions;

namespace Syncfusion.Maui.Data
{
    public interface IPropertyChangedEventHandler
    {
        void OnPropertyChanged(object sender, PropertyChangedEventArgs e);
    }
}
