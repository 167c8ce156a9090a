/*
 * Shows a dashboard web page in the page's web view and animates a progress bar while it loads.
 * The UserMenu constructor builds the address from AppData's host and session ID and the menu's
 * FuncID. SetUrl replaces that address, and refresh reloads whichever address was set last.
 * Navigating pushes the bar toward 0.9, and Navigated snaps it back to zero.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using JALRANO.Core;

namespace JALRANO.Utility
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmdashboardview : ContentPage
    {
        /// <summary>
        /// Last address given to the browser, kept so the refresh button can reload it.
        /// </summary>
        private string url;
        public frmdashboardview()
        {
            InitializeComponent();

        }
        public frmdashboardview(UserMenu userMenu)
        {
            InitializeComponent();
            loaddata(userMenu);
        }

        public void SetUrl(string urls)
        {
            url = urls;
            JalranoBrowser.Source = url;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            await LoadingProgress.ProgressTo(0.95, 900, Easing.SpringIn);
        }

        private void loaddata(UserMenu userMenu)
        {
            url = string.Format("http://{0}:8808/Home/Phone?mode=viewer&dashboardId={1}&SessionID={2}", AppData.Url, userMenu.FuncID, AppData.session.SessionID);
            if (url.Length > 0)
            {
                JalranoBrowser.Source = url;
            }
        }

        private async void Browser_Navigating(object sender, WebNavigatingEventArgs e)
        {
            await LoadingProgress.ProgressTo(0.9, 900, Easing.SpringIn);
        }

        private void Browser_Navigated(object sender, WebNavigatedEventArgs e)
        {
            // A zero duration resets the bar at once, so it is left unawaited.
            LoadingProgress.ProgressTo(0, 0, Easing.SpringIn);
        }

        private void btnRefsh_Clicked(object sender, EventArgs e)
        {
            JalranoBrowser.Source = url;
        }
    }
}
