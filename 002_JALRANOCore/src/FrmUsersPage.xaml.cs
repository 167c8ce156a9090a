/*
 * Shows who is signed in and where, and opens the about, change-password and debug pages. Logging
 * off ends the session, clears the quick-start items, saves the user config, pops back to the root
 * page and then shows the login. The constructor reads AppData.session.CurrentUser, so the page
 * can only be built while a user is signed in.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.Core
{
    /// <summary>
    /// 用户设置：当前用户，关于、修改密码、调试和注销
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmUsersPage : ContentPage
    {
        public FrmUsersPage()
        {
            InitializeComponent();
            var user = AppData.session.CurrentUser;
            // The text is set once here, so a later change to the user does not refresh it.
            lblUser.Text = user.Code + " " + user.Name;
            lblGroup.Text = AppData.DomainDisplayName + " " + user.Company_Name + " " + user.Site_Name;
        }

        private async void BtnAbout_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new AboutPage());
        }

        private async void BtnChangePwd_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new FrmChangePwd());
        }

        private async void BtnDebug_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new FrmDebug());
        }

        private async void BtnLogOff_Clicked(object sender, EventArgs e)
        {
            await AppData.session.LogOff();
            await UserMenuViewModel.ClearQSItemsAsync();
            await AppData.SaveUserConfig();
            // The navigation stack is emptied before the login is shown.
            await Navigation.PopToRootAsync();
            PageHelper.ShowLogin(true);
        }
    }
}
