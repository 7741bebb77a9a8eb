/*
 * Supplies the small views the PDF viewer builds its pop-ups from: a round, tappable text label
 * that restyles itself on hover, press, focus and enabled changes, two pop-up lists for combo box
 * and list box form fields, a text-entry dialog for free text annotations, and a list item type.
 * MaterialLabel wraps a Label in a 40 by 40 Border and keeps four colour sets (normal, hover,
 * pressed, disabled). It switches between them from pointer events, tap gestures and
 * property-changing notifications. Both list dialogs close the same way: Dismiss detaches the
 * dialog from the Layout holding it, then raises CloseRequested, so listeners run after the view
 * has been taken off that layout.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Core.Internals;
using Syncfusion.Maui.ListView;
using Syncfusion.Maui.SignaturePad;
using Syncfusion.Maui.Toolbar;
using Microsoft.Maui.Controls.Shapes;
using Syncfusion.Maui.ListView.Helpers;
using Syncfusion.Maui.Themes;
using System.ComponentModel;
using Microsoft.Maui;

namespace Syncfusion.Maui.PdfViewer
{
    #region MaterialLabel
    /// <summary>
    /// Round text button that picks its look from four states, driven by touch events on its
    /// border, taps on its label and PropertyChanging notifications.
    /// </summary>
    internal sealed class MaterialLabel : ContentView, ITouchListener
    {
        #region Fields
        /// <summary>
        /// Set true when the pointer is released over the control and false on exit or reset;
        /// decides whether the end of a press falls back to the hover or the normal style.
        /// </summary>
        private bool IsMouseOver = false;
        private bool m_isPressed = false;
        /// <summary>
        /// Set when an IsPressed change applied the pressed style, so the tap that follows clears
        /// this flag instead of applying the same style a second time.
        /// </summary>
        private bool IsPressedStyleApplied = false;
        private Color m_normalBorderColor = Colors.Transparent;
        private Color m_hoverBorderColor = Colors.Transparent;
        private Color m_pressedBorderColor = Colors.Transparent;
        private Color m_disabledBorderColor = Colors.Transparent;
        private Color m_normalBackgroundColor = Colors.Transparent;
        /// <summary>
        /// The hover and pressed overlays share one RGB and differ only in alpha: 20/255 is about
        /// 8% and 31/255 about 12% opacity.
        /// </summary>
        private Color m_hoverBackgroundColor = Color.FromRgba(73, 69, 79, 20);
        private Color m_pressedBackgroundColor = Color.FromRgba(73, 69, 79, 31);
        private Color m_disabledBackgroundColor = Colors.Transparent;
        private Color m_normalTextColor = Color.FromRgb(103, 80, 164);
        private Color m_hoverTextColor = Color.FromRgb(103, 80, 164);
        private Color m_pressedTextColor = Color.FromRgb(103, 80, 164);
        /// <summary>
        /// All four text colours start equal, so the text keeps its colour across states unless a
        /// setter changes it. The disabled look comes from the 0.5 opacity in ApplyDisabledStyle
        /// instead.
        /// </summary>
        private Color m_disabledTextColor = Color.FromRgb(103, 80, 164);
        private double m_normalFontSize = 14;
        private float m_cornerRadius = 20;

        #endregion

        #region Constructor

        /// <summary>
        /// Puts the label inside the border and sizes both the border and this view at 40 by 40.
        /// With a corner radius of 20, half the side, the border draws as a circle.
        /// </summary>
        internal MaterialLabel()
        {
            CustomFrame = new Border();
            CustomLabel = new Label();
            Clicked = new TapGestureRecognizer();
            CustomLabel.GestureRecognizers.Add(Clicked);

            CustomFrame.StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(NormalCornerRadius) };

            CustomLabel.FontSize = NormalFontSize;
            CustomFrame.WidthRequest = 40;
            CustomFrame.HeightRequest = 40;
            WidthRequest = 40;
            HeightRequest = 40;
            CustomFrame.Padding = 0;
            CustomFrame.Margin = 0;
            CustomFrame.BackgroundColor = Colors.Transparent;

            // Sends pointer events on the border to OnTouch, while taps are caught by the
            // recognizer on the label.
            CustomFrame.AddTouchListener(this);
            PropertyChanging += MaterialButton_PropertyChanging;
            Clicked.Tapped += MaterialButton_Pressed;
            CustomFrame.Content = CustomLabel;
            Content = CustomFrame;
        }

        #endregion

        /// <summary>
        /// If the pressed style was just applied by an IsPressed change, the tap only clears the
        /// flag; otherwise the tap applies the pressed style itself.
        /// </summary>
        private void MaterialButton_Pressed(object sender, EventArgs e)
        {
            if ((!IsPressedStyleApplied))
            {
                ApplyPressedStyle();
            }
            else
            {
                IsPressedStyleApplied = false;
            }

        }

        /// <summary>
        /// PropertyChanging fires before the new value is stored, so the properties read here still
        /// hold their old values.
        /// </summary>
        private void MaterialButton_PropertyChanging(object sender, Microsoft.Maui.Controls.PropertyChangingEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "IsEnabled":
                    // An old value of true means the control is being disabled, so the disabled
                    // style is applied; false means it is being enabled, so the normal style is
                    // applied.
                    if (IsEnabled)
                        ApplyDisabledStyle();
                    else
                        ApplyNormalStyle();
                    break;

                case "IsPressed":
                    // When m_isPressed is false the pressed style is applied and flagged.
                    // Otherwise the look returns to hover if the pointer is over the control, else
                    // to normal.
                    if (!m_isPressed)
                    {
                        ApplyPressedStyle();
                        IsPressedStyleApplied = true;
                    }
                    else if (IsMouseOver)
                        ApplyMouseOverStyle();
                    else
                        ApplyNormalStyle();
                    break;
                case "IsFocused":
                    // IsFocused still being true means focus is about to be lost, so the normal
                    // style is restored.
                    if (IsFocused)
                        ApplyNormalStyle();
                    break;
            }
        }


        /// <summary>
        /// Chooses the style from the current enabled state and clears the hover flag, so a stale
        /// hover state is not restored after the view comes back.
        /// </summary>
        internal void ResetStyleOnDisappearing()
        {
            if (IsEnabled)
                ApplyNormalStyle();
            else
                ApplyDisabledStyle();
            IsMouseOver = false;
        }

        /// <summary>
        /// Resets opacity to 1, which undoes the 0.5 set by the disabled style.
        /// </summary>
        private void ApplyNormalStyle()
        {
            CustomFrame.BackgroundColor = NormalBackgroundColor;
            CustomLabel.TextColor = NormalTextColor;
            CustomFrame.Stroke = NormalBorderColor;
            CustomFrame.Opacity = 1;
        }

        private void ApplyDisabledStyle()
        {
            CustomFrame.BackgroundColor = DisabledBackgroundColor;
            CustomLabel.TextColor = DisabledTextColor;
            CustomFrame.Stroke = DisabledBorderColor;
            CustomFrame.Opacity = 0.50;
        }

        /// <summary>
        /// Neither the pressed nor the hover style touches opacity; they keep whatever opacity the
        /// last normal or disabled style set.
        /// </summary>
        private void ApplyPressedStyle()
        {
            CustomFrame.BackgroundColor = PressedBackgroundColor;
            CustomLabel.TextColor = PressedTextColor;
            CustomFrame.Stroke = PressedBorderColor;
        }

        private void ApplyMouseOverStyle()
        {
            CustomFrame.BackgroundColor = HoverBackgroundColor;
            CustomLabel.TextColor = HoverTextColor;
            CustomFrame.Stroke = HoverBorderColor;
        }
        /// <summary>
        /// The new colour is always stored, but it is drawn at once only while enabled; when
        /// disabled it shows the next time the normal style is applied.
        /// </summary>
        internal Color NormalBorderColor
        {
            get { return m_normalBorderColor; }
            set
            {
                m_normalBorderColor = value;
                if (IsEnabled)
                {
                    CustomFrame.Stroke = value;
                    CustomFrame.Opacity = 1;
                }
            }
        }

        internal Border CustomFrame { get; set; }

        internal Label CustomLabel { get; set; }

        internal TapGestureRecognizer Clicked { get; set; }

        /// <summary>
        /// Write-only; its value is read only by the IsPressed case of the property-changing
        /// handler.
        /// </summary>
        internal bool IsPressed
        {
            set { m_isPressed = value; }
        }

        internal Color HoverBorderColor
        {
            get { return m_hoverBorderColor; }
            set { m_hoverBorderColor = value; }
        }

        internal Color PressedBorderColor
        {
            get { return m_pressedBorderColor; }
            set { m_pressedBorderColor = value; }
        }

        internal Color DisabledBorderColor
        {
            get { return m_disabledBorderColor; }
        }

        internal Color NormalBackgroundColor
        {
            get { return m_normalBackgroundColor; }
            set
            {
                m_normalBackgroundColor = value;
                if (IsEnabled)
                {
                    CustomFrame.BackgroundColor = value;
                    CustomFrame.Opacity = 1;
                }
            }
        }

        internal Color HoverBackgroundColor
        {
            get { return m_hoverBackgroundColor; }
            set { m_hoverBackgroundColor = value; }
        }

        internal Color PressedBackgroundColor
        {
            get { return m_pressedBackgroundColor; }
            set { m_pressedBackgroundColor = value; }
        }

        internal Color DisabledBackgroundColor
        {
            get { return m_disabledBackgroundColor; }
        }

        internal Color NormalTextColor
        {
            get { return m_normalTextColor; }
            set
            {
                m_normalTextColor = value;
                if (IsEnabled)
                {
                    CustomLabel.TextColor = value;
                    CustomFrame.Opacity = 1;
                }

            }
        }

        internal Color HoverTextColor
        {
            get { return m_hoverTextColor; }
            set { m_hoverTextColor = value; }
        }

        internal Color PressedTextColor
        {
            get { return m_pressedTextColor; }
            set { m_pressedTextColor = value; }
        }

        internal Color DisabledTextColor
        {
            get { return m_disabledTextColor; }
        }

        /// <summary>
        /// Applied to the label at once, with no dependence on the enabled state.
        /// </summary>
        internal double NormalFontSize
        {
            get { return m_normalFontSize; }
            set
            {
                m_normalFontSize = value;
                CustomLabel.FontSize = value;
            }
        }

        internal float NormalCornerRadius
        {
            get { return m_cornerRadius; }
        }

        #region Public Methods

        /// <summary>
        /// A Released action shows the hover style and marks the pointer as over the control. An
        /// Exited action restores the normal style and clears that mark. Other pointer actions are
        /// ignored.
        /// </summary>
        public void OnTouch(Syncfusion.Maui.Core.Internals.PointerEventArgs e)
        {
            switch (e.Action)
            {
                case PointerActions.Released:
                    ApplyMouseOverStyle();
                    IsMouseOver = true;
                    break;

                case PointerActions.Exited:
                    ApplyNormalStyle();
                    IsMouseOver = false;
                    break;
            }
        }
        #endregion
    }

    #endregion

    #region ComboBoxFormFieldListDialog
    /// <summary>
    /// Pop-up list from which a value of a combo box form field is chosen, with bindable colours
    /// and a corner radius for its container and list items.
    /// </summary>
    internal sealed class ComboBoxFormFieldListDialog : Grid, IThemeElement
    {
        private ComboBoxFormField comboBoxField;
        private SfListView listView;
        private Grid dialog;

        private List<FormListItem> listSource;

        private CustomBorder dialogBorder;
        /// <summary>
        /// Defaults: a #F3EDF7 container with 24-unit corners, transparent item backgrounds and
        /// black item text in both the normal and the selected state.
        /// </summary>
        private static readonly BindableProperty ComboBoxDialogContainerBackgroundColorProperty = BindableProperty.Create("ComboBoxDialogContainerBackgroundColor", typeof(Color), typeof(ComboBoxFormFieldListDialog), Color.FromArgb("#F3EDF7"));
        private static readonly BindableProperty ComboBoxDialogContainerCornerRadiusProperty = BindableProperty.Create("ComboBoxDialogContainerCornerRadius", typeof(double), typeof(ComboBoxFormFieldListDialog), 24d);
        private static readonly BindableProperty ComboBoxDialogListBackgroundNormalColorProperty = BindableProperty.Create("ComboBoxDialogListNormalBackgroundColor", typeof(Color), typeof(ComboBoxFormFieldListDialog), Colors.Transparent);
        private static readonly BindableProperty ComboBoxDialogListBackgroundSelectedColorProperty = BindableProperty.Create("ComboBoxDialogListBackgroundSelectedColor", typeof(Color), typeof(ComboBoxFormFieldListDialog), Colors.Transparent);
        private static readonly BindableProperty ComboBoxDialogListNormalTextColorProperty = BindableProperty.Create("ComboBoxDialogListNormalTextColor", typeof(Color), typeof(ComboBoxFormFieldListDialog), Colors.Black);
        private static readonly BindableProperty ComboBoxDialogListSelectedTextColorProperty = BindableProperty.Create("ComboBoxDialogListSelectedTextColor", typeof(Color), typeof(ComboBoxFormFieldListDialog), Colors.Black);
        private double maximumDialogHeight = 0;
        private const double maximumListViewHeight = 500;
        private const int listItemHeight = 20;
        private const int paddingValue = 24;
        private EventHandler<EventArgs>? CloseRequested;


        /// <summary>
        /// Called when control Theme has been changed.
        /// </summary>
        /// <param name="oldTheme">The old theme.</param>
        /// <param name="newTheme">The new theme.</param>
        [RequiresDynamicCode(TrimmerConstants.ThemeResourcesDynamicCodeMessage), RequiresUnreferencedCode(TrimmerConstants.ThemeResourcesUnreferencedCodeMessage)]
        public void OnControlThemeChanged(string oldTheme, string newTheme)
        {
        }

        /// <summary>
        /// Called when common Theme has been changed.
        /// </summary>
        /// <param name="oldTheme">The old theme.</param>
        /// <param name="newTheme">The new theme.</param>
        public void OnCommonThemeChanged(string oldTheme, string newTheme) { }

        /// <summary>
        /// Takes the list off the screen and tells listeners it closed.
        /// </summary>
        internal void Dismiss()
        {
            // Only a Layout parent is detached. With no parent or a parent of another kind, the
            // dialog stays where it is, but the close event is still raised.
            if (this.Parent is Layout layout)
            {
                layout.Children.Remove(this);
            }

            // With no subscribers the null-conditional call does nothing.
            this.CloseRequested?.Invoke(this, EventArgs.Empty);
        }
    }
    #endregion

    #region ListBoxFormFieldListDialog
    /// <summary>
    /// Pop-up list for choosing values in a list box form field.
    /// </summary>
    internal sealed class ListBoxFormFieldListDialog : Grid
    {
        /// <summary>
        /// Raised by Dismiss after the dialog has been removed from its parent layout.
        /// </summary>
        internal event EventHandler<EventArgs>? CloseRequested;

        /// <summary>
        /// Takes the list off the screen and tells listeners it closed.
        /// </summary>
        internal void Dismiss()
        {
            // As in the combo box dialog, only a Layout parent removes the dialog; the event below
            // is raised either way.
            if (this.Parent is Layout layout)
            {
                layout.Children.Remove(this);
            }

            this.CloseRequested?.Invoke(this, EventArgs.Empty);
        }
    }
    #endregion

    #region FreeTextDialog
    /// <summary>
    /// Dialog in which the text of a free text annotation is typed.
    /// </summary>
    internal sealed class FreeTextDialog : DialogBase
    {
        /// <summary>
        /// The editor starts at least 80 units tall and grows as text is typed, because it
        /// auto-sizes on text changes.
        /// </summary>
        internal FreeTextDialog()
        {
            this.Editor = new Editor { AutoSize = EditorAutoSizeOption.TextChanges, MinimumHeightRequest = 80 };
            this.AddBody(this.Editor);
        }

        /// <summary>
        /// Get-only, so the editor instance is fixed; callers read and set its Text to move the
        /// annotation text in and out.
        /// </summary>
        internal Editor Editor { get; }
    }
    #endregion

    #region FormListItem
    /// <summary>
    /// Item of the form field lists. Implementing INotifyPropertyChanged lets bound list views
    /// subscribe to PropertyChanged.
    /// </summary>
    internal sealed class FormListItem : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler? PropertyChanged;
    }
    #endregion
}
