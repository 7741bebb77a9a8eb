using Syncfusion.Maui.Buttons;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Defines behaviors and visual elements of Matchcase toolbar shown in the <see cref="CalvaRo" /> control.
    /// </summary>
    /// <remarks>
    /// MatchcaseToolbar fields are placed in this partial class as it contains different implementations for each platforms.
    /// </remarks>
    internal sealed partial class MatchCaseToolbar : CustomStackLayout
    {
        #region Fields

        private string matchcaseText;

        /// <summary>
        /// The checkbox has separate normal and checked colour properties below. Their defaults are
        /// the same value, so the two states look alike until one of them is set to something else.
        /// All four properties are two-way and keep their defaults until a value or resource
        /// replaces them.
        /// </summary>
        private SfCheckBox matchCaseCheckBox;

#pragma warning disable SA1202 // Elements should be ordered by access
        /// <summary>
        /// Identifies the <see cref="MatchcaseLabelTextColor"/> property.
        /// </summary>
        private static readonly BindableProperty MatchcaseLabelTextColorProperty =
            BindableProperty.Create(nameof(MatchcaseLabelTextColor), typeof(Color), typeof(StampListView), Color.FromArgb("#49454F"), BindingMode.TwoWay);

        /// <summary>
        /// Identifies the <see cref="MatchcaseToolbarBackgroundColor"/> property.
        /// </summary>
        private static readonly BindableProperty MatchcaseToolbarBackgroundColorProperty =
         BindableProperty.Create(nameof(MatchcaseToolbarBackgroundColor), typeof(Color), typeof(StampListView), Color.FromArgb("#EEE8F4"), BindingMode.TwoWay);

        /// <summary>
        /// Identifies the <see cref="MatchcaseLabelCheckBoxNormalColor"/> property.
        /// </summary>
        private static readonly BindableProperty MatchcaseLabelCheckBoxNormalColorProperty =
            BindableProperty.Create(nameof(MatchcaseLabelCheckBoxNormalColor), typeof(Color), typeof(StampListView), Color.FromArgb("#302D38"), BindingMode.TwoWay);

        /// <summary>
        /// Identifies the <see cref="MatchcaseLabelCheckboxIsCheckedColor"/> property.
        /// </summary>
        private static readonly BindableProperty MatchcaseLabelCheckboxIsCheckedColorProperty =
         BindableProperty.Create(nameof(MatchcaseLabelCheckboxIsCheckedColor), typeof(Color), typeof(StampListView), Color.FromArgb("#302D38"), BindingMode.TwoWay);
#pragma warning restore SA1202 // Elements should be ordered by access
        #endregion
    }
}
