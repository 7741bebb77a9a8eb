/*
 * Sets up the user info editor page: loads its XAML layout, then sets the title, hides the
 * navigation bar and applies the theme background.
 */
using DravaRen.Helpers;

namespace RensaTix.Views.UserManagement
{
    public partial class UserInfoEditorPage : ContentPage
    {
        public UserInfoEditorPage()
        {
            // Runs first, so the values assigned below override any that the XAML markup sets.
            InitializeComponent();
            Title = "사용자정보 변경";
            NavigationPage.SetHasNavigationBar(this, false);
            this.BackgroundColor = AppThemeColor.PageBackColor;
        }

    }

}
