/*
 * A mobile custom-stamp dialog view that keeps its look in private bindable color properties: one
 * for the dialog background and others for the apply button, the back button, the entry text and
 * the selected-color highlight. Each property is private and static, so only this class can read
 * or write it through GetValue and SetValue. Each one defaults to a fixed ARGB color and binds
 * two-way. Fields hold the grids, top bar, scroll view, buttons and inner layout that make up the
 * view, along with a reference to a CalvaRo instance. The class implements IThemeElement, but both
 * theme callbacks are empty, so a theme switch changes none of these colors.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;
using Microsoft.Maui.Media;
using Microsoft.Maui.Storage;
using Syncfusion.Maui.Core.Internals;
using Syncfusion.Maui.Themes;
using System;

namespace Syncfusion.Maui.PdfViewer
{
    internal sealed class CustomStampDialogMobile : ContentView, IThemeElement
    {
        #region Bindable Properties

        /// <summary>
        /// Defaults to opaque white; the other text and highlight colors below share one default.
        /// </summary>
        private static readonly BindableProperty CustomStampDialogBackgroundColorProperty =
            BindableProperty.Create("CustomStampDialogBackgroundColor", typeof(Color), typeof(CustomStampDialogMobile), Color.FromArgb("#FFFFFF"), BindingMode.TwoWay);

        private static readonly BindableProperty CustomStampApplyButtonTextColorProperty =
           BindableProperty.Create("CustomStampApplyButtonTextColor", typeof(Color), typeof(CustomStampDialogMobile), Color.FromArgb("#49454F"), BindingMode.TwoWay);

        private static readonly BindableProperty CustomStampBackButtonTextColorProperty =
            BindableProperty.Create("CustomStampBackButtonTextColor", typeof(Color), typeof(CustomStampDialogMobile), Color.FromArgb("#49454F"), BindingMode.TwoWay);

        private static readonly BindableProperty CustomStampDialogLayoutCustomEntryTextColorProperty =
            BindableProperty.Create("CustomStampDialogLayoutCustomEntryTextColor", typeof(Color), typeof(CustomStampDialogMobile), Color.FromArgb("#49454F"), BindingMode.TwoWay);

        private static readonly BindableProperty CustomStampDialogLayoutSelectedColorButtonHighlightColorProperty =
            BindableProperty.Create("CustomStampDialogLayoutSelectedColorButtonHighlightColor", typeof(Color), typeof(CustomStampDialogMobile), Color.FromArgb("#49454F"), BindingMode.TwoWay);

        #endregion
        #region Styles

        /// <summary>
        /// The normal (unpressed) backgrounds of both buttons default to fully transparent (alpha
        /// 00), so only the pressed state shows a fill.
        /// </summary>
        private static readonly BindableProperty CustomStampApplyButtonNormalBackgroundColorProperty =
            BindableProperty.Create("CustomStampApplyButtonNormalBackgroundColor", typeof(Color), typeof(CustomStampDialogMobile), Color.FromArgb("#00000000"), BindingMode.TwoWay);

        private static readonly BindableProperty CustomStampApplyButtonPressedBackgroundColorProperty =
            BindableProperty.Create("CustomStampApplyButtonPressedBackgroundColor", typeof(Color), typeof(CustomStampDialogMobile), Color.FromArgb("#1FCAC4D0"), BindingMode.TwoWay);

        private static readonly BindableProperty CustomStampApplyPressedTextColorProperty =
            BindableProperty.Create("CustomStampApplyPressedTextColor", typeof(Color), typeof(CustomStampDialogMobile), Color.FromArgb("#49454F"), BindingMode.TwoWay);

        private static readonly BindableProperty CustomStampBackButtonNormalBackgroundColorProperty =
            BindableProperty.Create("CustomStampBackButtonNormalBackgroundColor", typeof(Color), typeof(CustomStampDialogMobile), Color.FromArgb("#00000000"), BindingMode.TwoWay);

        private static readonly BindableProperty CustomStampBackButtonPressedBackgroundColorProperty =
            BindableProperty.Create("CustomStampBackButtonPressedBackgroundColor", typeof(Color), typeof(CustomStampDialogMobile), Color.FromArgb("#1FCAC4D0"), BindingMode.TwoWay);

        private static readonly BindableProperty CustomStampBackButtonPressedTextColorProperty =
            BindableProperty.Create("CustomStampBackButtonPressedTextColor", typeof(Color), typeof(CustomStampDialogMobile), Color.FromArgb("#49454F"), BindingMode.TwoWay);

        #endregion

        #region Internal Variables

        CalvaRo? pdfViewer;

        /// <summary>
        /// Flag read by theme-related code to decide whether theme colors should replace the
        /// defaults above; nothing shown here sets it.
        /// </summary>
        private bool _applyThemeColors;
        /// <summary>
        /// A plain delegate field rather than an event, so only this class can invoke or replace
        /// it; its arguments carry the created stamp's Border and Label.
        /// </summary>
        private EventHandler<CustomStampEventArgs>? CustomStampCreated;
        
        /// <summary>
        /// Layout for custom stamp dialog in mobile
        /// </summary>
        CustomStampDialogLayout? customStampDialogLayout;

        /// <summary>
        ///  Back button to navigate to main view
        /// </summary>
        internal MaterialIconButton backButton;

        /// <summary>
        /// Specifies the stamp viewer name.
        /// </summary>
        private string name;

        Grid StampLayout;
        CustomGrid mainGrid;
        Grid TopBar;
        MaterialIconButton applyButton;
        ScrollView scrollView;
        #endregion

        #region Theme
        /// <summary>
        /// Required by IThemeElement; the body does nothing, so a change to the control theme
        /// leaves the bindable colors as they are.
        /// </summary>
        public void OnControlThemeChanged(string oldTheme, string newTheme)
        {
        }

        public void OnCommonThemeChanged(string? oldTheme, string? newTheme)
        {
        }

        #endregion
    }
}
