/*
 * Shows a list of quality orders from a view model and lets the user reload, filter it by a
 * scanned number, or open one order for editing. Loading goes through loadData, which uses the
 * page's IsBusy flag as a guard so only one load runs at a time. It shows a wait form, asks the
 * view model for the list, and then closes the form and clears the flag. On its first appearance,
 * the page first fetches the "MES_ScatterOrderStatus" list box and then loads the data.
 */
using JALRANO.Core;
using JALRANO.Core.Popup.Pages;
using JALRANO.Core.Popup.Services;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.MES
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmNoQualityOrderList : ContentPage
    {
        private QualityOrderViewModel _viewModel;
        private UserMenu CurrUserMenu;

        //为了重新载入一次
        private bool isFirstLoad = true;
        /// <summary>
        /// The parameterless constructor creates no view model, so OnAppearing loads nothing
        /// because CurrUserMenu stays null.
        /// </summary>
        public FrmNoQualityOrderList()
        {
            InitializeComponent();
        }
        public FrmNoQualityOrderList(UserMenu menu)
        {
            CurrUserMenu = menu;

            InitializeComponent();
            _viewModel = new QualityOrderViewModel();
            this.BindingContext = _viewModel;
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            if (CurrUserMenu != null)
            {
                AppData.IsAllowClose = false;
                // Loading happens only on the first appearance, so coming back from the edit page
                // keeps the current list.
                if (isFirstLoad)
                {
                    // The status list box is fetched before the orders, presumably so order
                    // statuses can be shown with it.
                    await AppData.session.GetListBox("MES_ScatterOrderStatus");
                    isFirstLoad = false;
                    await loadData().ContinueWith(a =>
                    {
                        IsBusy = false;
                    });
                }
            }
        }
        private async void ListView_RefreshingAsync(object sender, EventArgs e)
        {
            var listView = sender as ListView;

            if (listView != null)
            {
                // EndRefresh touches the UI, so the continuation sends it back to the main thread.
                await loadData().ContinueWith(a =>
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        listView.EndRefresh();
                    });
                });
            }
        }

        private async Task loadData()
        {
            // If a load is already running, this returns at once and starts no second request.
            if (IsBusy)
                return;
            IsBusy = true;
            await AppData.ShowWaitForm();
            await _viewModel.GetNoScatterQualityList().ContinueWith(async a =>
            {
                await AppData.CloseWaitForm();
                IsBusy = false;
            });
        }
        /// <summary>
        /// 加载更多数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void BtnMore(object sender, EventArgs e)
        {
            await loadData();
        }

        private async void Button_Clicked(object sender, EventArgs e)
        {
            // IsBusy also blocks double taps here while the edit page is being pushed.
            if (IsBusy)
                return;
            IsBusy = true;

            var s = sender as Button;
            if (s != null)
            {
                var o = s.CommandParameter as QualityOrder;
                if (o != null)
                {
                    var f = new FrmQualityOrderEdit(CurrUserMenu, o);
                    f.Title = s.Text;
                    await Navigation.PushAsync(f);
                }

            }
            IsBusy = false;
        }

        private async void Scan_Clicked(object sender, EventArgs e)
        {
            var f = new FrmScan();

            f.OnScaned += new FrmScan.OnEventHandler(async o =>
            {
                // The scanned text becomes the view model's Number before the reload.
                _viewModel.Number = o;
                await loadData();
            });
            await PopupNavigation.Instance.PushAsync(f, true);

        }

        private async void OkConfirm_Clicked(object sender, EventArgs e)
        {
            await loadData();
        }
    }
}
