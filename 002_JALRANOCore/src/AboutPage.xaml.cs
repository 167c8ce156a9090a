/*
 * Shows an about page with device details, app version and build, the session's app path, and one
 * row per loaded plugin. It also has buttons to open a web page and to check for updates. The
 * labels are filled once, on the page's first appearance. The plugin list is built by
 * SetPluginDisplay at that point and rebuilt after the update button reloads the plugins.
 */
using JALRANO.Core.Popup.Pages;
using JALRANO.Core.Popup.Services;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.Core
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AboutPage : ContentPage
    {
        /// <summary>
        /// Lets OnAppearing fill the labels only on the first appearance, not each time the page
        /// comes back into view.
        /// </summary>
        private bool isFirstLoad = true;

        public AboutPage()
        {
            InitializeComponent();
        }

        async Task InitDate()
        {
            await PageLanguage.InitBarButton(tbAbout, "about");
            lblcomp.Text = "牧言运行管理系统";
            lblcdate.Text = DateTime.Now.ToString("yyyy");
            lblVersionName.Text = DeviceInfo.Name;
            lblVersion.Text = DeviceInfo.VersionString;
            lblappVersion.Text = AppInfo.VersionString;
            lblappbulid.Text = AppInfo.BuildString;
            lblappPath.Text = $"App {AppData.session.AppPath}";
            SetPluginDisplay();
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, before the one-time setup: it makes this page the current
            // main page and blocks closing.
            AppData.mainPage = this;
            AppData.IsAllowClose = false;
            if (isFirstLoad)
            {
                isFirstLoad = false;
                await InitDate();
            }
        }
        private void SetPluginDisplay()
        {

            // Clearing first means a second call, after a plugin reload, does not double the rows.
            if (listVersion.Children.Count > 0)
            {
                listVersion.Children.Clear();
            }
            // This is the default row colour. A Color stored under the LVColor resource key
            // replaces it, and a value of any other type there is ignored.
            Color framecolor = Color.Wheat;

            foreach (var item in AppData.session.GetPlugins())
            {
                // If the assembly or its name is missing, the version part is empty, so the row
                // shows only the plugin name.
                Label Labelplugin = new Label()
                {
                    Text = $"{item.Value.Plugin_Name} {item.Value.DLL?.GetName()?.Version}",

                };
                var st = new StackLayout
                {
                    Margin = new Thickness(0, 0, 0, 0),
                    Padding = new Thickness(10, 10, 10, 10),
                    Orientation = StackOrientation.Horizontal
                };
                if (Application.Current.Resources.Keys.Contains("LVColor"))
                {
                    var c = Application.Current.Resources["LVColor"];
                    if (c is Color)
                    {
                        var color = (Color)c;
                        framecolor = color;
                    }
                }
                st.BackgroundColor = framecolor;
                st.Children.Add(Labelplugin);
                listVersion.Children.Add(st);
            }
        }
        async void BtnAbout_Clicked(object sender, System.EventArgs e)
        {
            FrmWeb frm = new FrmWeb();
            frm.Title = await AppData.session.GetMsg("About");
            // If setting the address or navigating throws, the same page is tried again with a
            // fixed fallback address.
            try
            {
                frm.SetUrl("http://" + AppData.Url);
                await Navigation.PushAsync(frm);
            }
            catch
            {
                frm.SetUrl("http://www.vendor.example");
                await Navigation.PushAsync(frm);
            }
        }

        private async void btnUpdate_Clicked(object sender, EventArgs e)
        {
            if (AppData.session.isConnection)
            {
                if (!string.IsNullOrEmpty(AppData.APKUrl))
                {
                    // The update popup opens only when CheckUpdateProgress returns true; otherwise
                    // a fixed notice is shown.
                    if (await FileHelper.Instance.CheckUpdateProgress())
                    {
                        await PopupNavigation.Instance.PushAsync(new FrmUpdate(), true);
                    }
                    else
                        await AppData.ShowMsg("系统提示", "您已经是最新版本了。");
                }
                // Plugins are reloaded whenever a connection exists, even with no update address.
                // The continuation may run off the UI thread, so the list rebuild is posted to the
                // main thread.
                await AppData.session.LoadPlugIn().ContinueWith(a =>
                {
                    if (a.IsCompleted)
                    {
                        Device.BeginInvokeOnMainThread(SetPluginDisplay);
                    }
                });

            }
        }

    }
}
