using System.Collections.Generic;
using Syncfusion.Maui.ListView;
using Syncfusion.Maui.Buttons;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Layouts;
using Microsoft.Maui.Graphics;
#if __IOS__ || __MACCATALYST__
using UIKit;
#endif
#if __ANDROID__
using Android.Content;
using Android.Views;
using Android.Widget;
using View = Microsoft.Maui.Controls.View;
#endif
#if __WINUI__
using Syncfusion.UI.Xaml.Grid;
using Microsoft.Maui.Platform;
#endif
using Syncfusion.Maui.TabView;
using Syncfusion.Maui.Sliders;
using Syncfusion.Maui.Themes;

namespace Syncfusion.Maui.PdfViewer
{
    internal sealed partial class StampViewDialog : SwipeUpView, IThemeElement
    {
        #region Field

        SfTabView? tabView;
        List<Microsoft.Maui.Controls.Border>? customStampBorders = new List<Microsoft.Maui.Controls.Border>();
        SfListView? standardStampListView;
        SfListView? customStampListView;
        StampsData stampsData;
        StandardStamps standardStamps;
        MaterialButton? createStampButton;
        Style? tabItemStyle;
        Style? liquidGlasstabItemStyle;
        bool isCustomStamp;
        CalvaRo? pdfViewer;
        string? name;
        StampType stampType;
        StandardStamps selectedStandardStamp;
        bool isCustomStampSelected;
        string? standardStampText;
        string? customStampText;

        #endregion

        #region Property
#nullable disable

        #region Internal Property
        internal StampsData StampsData
        {
            get
            {
                return stampsData;
            }
        }

        internal bool CustomStamp
        {
            set
            {
                if (value != isCustomStamp)
                {
                    isCustomStamp = value;
                    name = value ? CalvaRoResources.GetLocalizedString("CustomStamp") : CalvaRoResources.GetLocalizedString("Signed");
                    this.TopLabelText = name;
                    if (value)
                    {
                        stampType = StampType.CustomStamps;
                        isCustomStampSelected = true;
                    }
                    else
                    {
                        stampType = StampType.SignHere;
                        isCustomStampSelected = false;
                    }
                }
            }
        }

        #endregion

        #region Private Property
        private static readonly BindableProperty StampViewDialogBackgroundColorProperty = BindableProperty.Create("StampViewDialogBackgroundColor", typeof(Color), typeof(StampViewDialog), Color.FromArgb("#EEE8F4"), BindingMode.TwoWay);

        /// <summary>
        /// The property of text color of stamp view dialog
        /// </summary>
        private static readonly BindableProperty StampViewDialogTextColorProperty = BindableProperty.Create("StampViewDialogTextColor", typeof(Color), typeof(StampViewDialog), Color.FromArgb("#49454F"), BindingMode.TwoWay);

        /// <summary>
        /// The property of label selection color of stamp view dialog
        /// </summary>
        private static readonly BindableProperty StampViewTabViewSelectedTabTextColorProperty = BindableProperty.Create("StampViewTabViewSelectedTabTextColor", typeof(Color), typeof(StampViewDialog), Color.FromArgb("#6750A4"), BindingMode.TwoWay);

        /// <summary>
        /// The property of label unselection color of stamp view dialog
        /// </summary>
        private static readonly BindableProperty StampViewTabViewNormalTabTextColorProperty = BindableProperty.Create("StampViewTabViewNormalTabTextColorProperty", typeof(Color), typeof(StampViewDialog), Color.FromArgb("#49454F"), BindingMode.TwoWay);

        private static readonly BindableProperty CreateStampButtonBackgroundColorProperty = BindableProperty.Create("CreateStampButtonBackgroundColor", typeof(Color), typeof(StampViewDialog), Color.FromArgb("#6750A4"), BindingMode.TwoWay);

        private static readonly BindableProperty CreateStampButtonTextColorProperty = BindableProperty.Create("CreateStampButtonTextColor", typeof(Color), typeof(StampViewDialog), Color.FromArgb("#FFFFFF"), BindingMode.TwoWay);

        private static readonly BindableProperty StampListViewSelectedItemBackgroundColorProperty = BindableProperty.Create("StampListViewSelectedItemBackgroundColor", typeof(Color), typeof(StampViewDialog), Color.FromArgb("#1C1B1F1F"), BindingMode.TwoWay);

        private static readonly BindableProperty CreateStampButtonLongPressedBackgroundColorProperty = BindableProperty.Create("CreateStampButtonLongPressedBackgroundColor", typeof(Color), typeof(StampViewDialog), Color.FromArgb("#B3261E"), BindingMode.TwoWay);

        private static readonly BindableProperty StampViewEditableStampSelectionBorderColorProperty = BindableProperty.Create("StampViewEditableStampSelectionBorderColor", typeof(Color), typeof(StampViewDialog), Color.FromArgb("#1C1B1F"), BindingMode.TwoWay);
        #endregion
#nullable enable
        #endregion

        #region Method

        #region Internal Method
        internal void SetLiquidGlassEffect(bool e)
        {
            if (standardStamps != null)
            {
                standardStamps.SetLiquidGlassEffect(e);
            }

            if (createStampButton != null)
                createStampButton.EnableLiquidGlassEffect = e;
        }

        internal void DisposeItem()
        {
            customStampBorders?.Clear();
            customStampBorders = null;
            standardStampListView?.Dispose();
            this.SwipeThresholdRatioChanged -= SwipeUpView_SwipeThresholdRatioChanged;
            customStampBorders = null;
            standardStampListView = null;
            if (customStampListView != null)
            {
                customStampListView.SelectionChanged -= CustomStampListView_SelectionChanged;
                customStampListView.HandlerChanged -= ListViewHandlerChanged;
                customStampListView = null;
            }

            stampsData = null;
            if (standardStamps != null)
            {
                standardStamps.TostampButtonClick -= StampButton_Clicked;
                standardStamps.TosignButtonClick -= SignButton_Clicked;
                standardStamps.TabSelectionChanged -= TabBar_SelectionChanged;
                standardStamps = null;
            }

            if (tabView != null)
            {
                tabView.SelectionChanged -= TabBar_SelectionChanged;
                tabView = null;
            }


            if (createStampButton != null)
            {
                createStampButton.Dispose();
                createStampButton = null;
            }
            this.DragView = null;
        }
        #endregion

        #region Private Method

        /// <summary>
        /// To apply theme resources for CalvaRo controls
        /// </summary>
        public void OnControlThemeChanged(string oldTheme, string newTheme)
        {
            this.SetDynamicResource(StampViewDialogBackgroundColorProperty, "CalvaRoStampViewDialogBackgroundColor");
            this.SetDynamicResource(StampViewDialogTextColorProperty, "CalvaRoStampViewDialogTextColor");
            this.SetDynamicResource(StampViewTabViewSelectedTabTextColorProperty, "CalvaRoTabViewSelectedTabTextColor");
            this.SetDynamicResource(StampViewTabViewNormalTabTextColorProperty, "CalvaRoTabViewNormalTabTextColor");
            this.SetDynamicResource(CreateStampButtonBackgroundColorProperty, "CalvaRoCreateStampButtonBackgroundColor");
            this.SetDynamicResource(CreateStampButtonTextColorProperty, "CalvaRoCreateStampButtonTextColor");
            this.SetDynamicResource(StampListViewSelectedItemBackgroundColorProperty, "CalvaRoListViewSelectedItemBackgroundColor");
            this.SetDynamicResource(CreateStampButtonLongPressedBackgroundColorProperty, "CalvaRoCreateStampButtonLongPressedBackgroundColor");
            this.SetDynamicResource(StampViewEditableStampSelectionBorderColorProperty, "CalvaRoStampViewEditableStampSelectionBorderColor");
        }

        /// <summary>
        /// To apply theme resources for common 
        /// </summary>
        public void OnCommonThemeChanged(string oldTheme, string newTheme)
        {
        }

        #endregion
#nullable enable
        #endregion
    }
}
