// Stand-in for the control vendor's icon button (SfIconButton): its click event, written from the image editor's callers.
namespace Syncfusion.Maui.Core
{
    public partial class SfIconButton
    {
        Action<string> clicked;
        TapGestureRecognizer clickRecognizer;

        /// <summary>Raised when the button is tapped; gives the button's automation id.</summary>
        public event Action<string> Clicked
        {
            add
            {
                if (this.clickRecognizer == null)
                {
                    this.clickRecognizer = new TapGestureRecognizer();
                    this.clickRecognizer.Tapped += (s, e) => this.clicked?.Invoke(this.AutomationId ?? string.Empty);
                    this.GestureRecognizers.Add(this.clickRecognizer);
                }

                this.clicked += value;
            }

            remove => this.clicked -= value;
        }
    }
}
