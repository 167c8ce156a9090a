/*
 * Shows a staff member's salary list, which SalaryQueryViewModel.GetSalaryList fetches using the
 * staff code held on the view model. Pull-to-refresh, the confirm button and a completed scan each
 * reload with true, while the more button passes false. Every load goes through loadData, which
 * uses the page's IsBusy flag to run one query at a time behind a wait form. A page opened with a
 * menu fetches two list-box lookups on its first appearance only.
 */
using JALRANO.Core;
using JALRANO.Core.Popup.Pages;
using JALRANO.Core.Popup.Services;
using JALRANO.MRO;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.MES
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmSalaryQuery : ContentPage
    {
        SalaryQueryViewModel _viewModel;
        /// <summary>
        /// Cleared on the first OnAppearing, so the list-box lookups are not fetched again when the
        /// page reappears after a popup closes.
        /// </summary>
        bool isFirstLoad = true;
        UserMenu CurrUserMenu;
        public int pageSize = 20;
        public string Filters = "";
        int idx;
        public FrmSalaryQuery()
        {

            InitializeComponent();

        }
        public FrmSalaryQuery(UserMenu menu)
        {
            isFirstLoad = true;
            pageSize = 20;
            Filters = "";
            CurrUserMenu = menu;
            InitializeComponent();
            BindingContext = _viewModel = new SalaryQueryViewModel();
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (CurrUserMenu != null)
            {
                AppData.IsAllowClose = false;
                if (isFirstLoad)
                {
                    isFirstLoad = false;
                    await AppData.session.GetListBox("MES_ScatterOrderStatus");
                    await AppData.session.GetListBox("PriceMode");
                }
            }
        }
        private async void ListView_RefreshingAsync(object sender, EventArgs e)
        {
            var listView = sender as ListView;
            if (listView != null)
            {
                // The continuation may run off the UI thread, so EndRefresh is sent back to the
                // main thread. It also runs when loadData returns early because IsBusy was set, so
                // the spinner still stops.
                await loadData(true).ContinueWith((a) =>
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        listView.EndRefresh();
                    });
                });
            }
        }
        async Task loadData(bool isrefsh)
        {
            // A second trigger during a running query returns at once rather than waiting; for
            // example, tapping more during a refresh does nothing.
            if (IsBusy)
                return;
            IsBusy = true;
            if (isrefsh)
                idx = 0;
            else
                idx++;
            await AppData.ShowWaitForm();
            // The finally block runs whether the query succeeds or faults, so the wait form always
            // closes and IsBusy is always cleared.
            try
            {
                await _viewModel.GetSalaryList(isrefsh, _viewModel.staff.StaffCode);
            }
            catch (Exception)
            {
            }
            finally
            {
                await AppData.CloseWaitForm();
                IsBusy = false;
            }
        }
        private async void BtnMore(object sender, EventArgs e)
        {
            await loadData(false);
        }

        private async void Scan_Clicked(object sender, EventArgs e)
        {
            FrmScan frm = new FrmScan();
            frm.OnScaned += async (result) =>
            {
                // The scanned text replaces the staff code before the reload, so the refreshed
                // list belongs to the scanned staff member.
                _viewModel.staff.StaffCode = result;
                await loadData(true);
            };
            await PopupNavigation.Instance.PushAsync(frm);
        }

        private async void OkConfirm_Clicked(object sender, EventArgs e)
        {
            await loadData(true);
        }

        private void Button_Clicked(object sender, EventArgs e)
        {
        }
    }
}
