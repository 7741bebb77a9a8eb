/*
 * Resource dictionary whose constructor loads its XAML-defined entries through
 * InitializeComponent.
 */
using Microsoft.Maui.Controls;

namespace Syncfusion.Maui.RichTextEditor
{
    public partial class SfRichTextEditorStyles : ResourceDictionary
    {
        public SfRichTextEditorStyles()
        {
            InitializeComponent();
        }
    }
}
