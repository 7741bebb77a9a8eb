/*
 * A bordered label view that takes part in theming; two private bindable properties supply its
 * background and text colors.
 */
using Syncfusion.Maui.Themes;

namespace Syncfusion.Maui.PdfViewer
{
    internal sealed class PageCountLabelView : Border, IThemeElement
    {
        private Grid pageDialogGrid = null!;
        private Label pageNumberLabel = null!;
        private Label pageCountLabel = null!;

        public void SetPageNumberLabelText(int pageNumber)
        {
            throw new NotSupportedException("Linked away");
        }

        public void SetPageCountLabelText(int pageCount)
        {
            throw new NotSupportedException("Linked away");
        }

        /// <summary>
        /// Created with this type as owner and OneWay binding, so this hex default applies until a
        /// value is set or bound.
        /// </summary>
        private static readonly BindableProperty PageCountLabelBackgroundColorProperty = BindableProperty.Create("PageCountLabelBackgroundColor", typeof(Color), typeof(PageCountLabelView), Color.FromArgb("#393D47"), defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// Same shape as the background property, holding the text color default.
        /// </summary>
        private static readonly BindableProperty PageCountLabelTextColorProperty = BindableProperty.Create("PageCountLabelTextColor", typeof(Color), typeof(PageCountLabelView), Color.FromArgb("#F4EFF4"), defaultBindingMode: BindingMode.OneWay);

        public void OnControlThemeChanged(string oldTheme, string newTheme)
        {
            throw new NotSupportedException("Linked away");
        }

        /// <summary>
        /// Left empty, so a common theme change leaves this view as it is.
        /// </summary>
        public void OnCommonThemeChanged(string oldTheme, string newTheme)
        {

        }
    }
}
