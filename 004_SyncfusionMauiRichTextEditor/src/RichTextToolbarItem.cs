using System.Collections.ObjectModel;

namespace Syncfusion.Maui.RichTextEditor
{
    /// <summary>
    /// An item of the editor's toolbar, named by the option it offers.
    /// </summary>
    public class RichTextToolbarItem
    {
        /// <summary>
        /// Gets or sets the option the item offers.
        /// </summary>
        public RichTextToolbarOptions Type { get; set; }
    }

    /// <summary>
    /// The toolbar items of the <see cref="SfRichTextEditor"/>, in order.
    /// </summary>
    public class RichTextEditorToolBarItemCollection : ObservableCollection<RichTextToolbarItem>
    {
    }
}
