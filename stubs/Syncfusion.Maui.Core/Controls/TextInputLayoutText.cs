// Stand-in for the control vendor's text input layout text (SfTextInputLayout.Text), written from the rich text editor's callers in this repo.
namespace Syncfusion.Maui.Core
{
    public partial class SfTextInputLayout
    {
        /// <summary>Gets the text of the input view the layout holds (found inside its content), or null.</summary>
        public string Text => this.Content is InputView input
            ? input.Text
            : this.Content?.GetVisualTreeDescendants().OfType<InputView>().FirstOrDefault()?.Text;
    }
}
