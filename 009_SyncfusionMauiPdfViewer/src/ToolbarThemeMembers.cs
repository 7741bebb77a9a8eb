namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Readers of the match-case toolbar's theme colours, which MatchCaseToolbar.cs declares as bindable properties.
    /// </summary>
    internal sealed partial class MatchCaseToolbar
    {
        internal Color MatchcaseLabelTextColor
        {
            get => (Color)GetValue(MatchcaseLabelTextColorProperty);
            set => SetValue(MatchcaseLabelTextColorProperty, value);
        }

        internal Color MatchcaseToolbarBackgroundColor
        {
            get => (Color)GetValue(MatchcaseToolbarBackgroundColorProperty);
            set => SetValue(MatchcaseToolbarBackgroundColorProperty, value);
        }

        internal Color MatchcaseLabelCheckBoxNormalColor
        {
            get => (Color)GetValue(MatchcaseLabelCheckBoxNormalColorProperty);
            set => SetValue(MatchcaseLabelCheckBoxNormalColorProperty, value);
        }

        internal Color MatchcaseLabelCheckboxIsCheckedColor
        {
            get => (Color)GetValue(MatchcaseLabelCheckboxIsCheckedColorProperty);
            set => SetValue(MatchcaseLabelCheckboxIsCheckedColorProperty, value);
        }
    }

    /// <summary>
    /// Reader of the page settings layout's background colour, which PageSettingsLayoutView.cs declares.
    /// </summary>
    internal sealed partial class PageSettingsLayoutView
    {
        internal Color PageSettingsLayoutViewBackgroundColor
        {
            get => (Color)GetValue(PageSettingsLayoutViewBackgroundColorProperty);
            set => SetValue(PageSettingsLayoutViewBackgroundColorProperty, value);
        }
    }

    /// <summary>
    /// The desktop toolbar's page number entry takes digits only.
    /// </summary>
    internal sealed partial class PrimaryToolbarViewDesktop
    {
        private void PageEntry_TextChanged(object? sender, TextChangedEventArgs e)
        {
            if (this.PageEntry != null && !string.IsNullOrEmpty(e.NewTextValue) && !e.NewTextValue.All(char.IsDigit))
            {
                this.PageEntry.Text = e.OldTextValue;
            }
        }
    }
}
