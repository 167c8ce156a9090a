/*
 * Lists process orders for the PID held by ProcessCheckOrderQueryViewModel. Refresh, confirm and a
 * finished scan reload from the start, while the more button fetches the next batch. All of these
 * go through loadData, which uses IsBusy to allow only one load at a time. When opened from a
 * menu, the page fetches two status list boxes on its first appearance.
 */
using System;
using System.Threading.Tasks;
using JALRANO.Core;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.MES
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmProcessCheckOrderQuery : ContentPage
    {
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // Only the menu constructor sets CurrUserMenu, so a page built without a menu skips
            // both the close lock and the list-box fetch.
            if (CurrUserMenu != null)
            {
                AppData.IsAllowClose = false;

                if (isFirstLoad)
                {
                    isFirstLoad = false;
                    await AppData.session.GetListBox("MES_ScatterOrderStatus");
                    await AppData.session.GetListBox("MES_ExecutiveOrderStatus");
                }
            }
        }


        private bool isFirstLoad = true;
        public int pageSize = 20;
        public string Filters = "";
        public FrmProcessCheckOrderQuery()
        {
            InitializeComponent();
        }

        private ProcessCheckOrderQueryViewModel _viewModel;
        private Core.UserMenu CurrUserMenu;

        public FrmProcessCheckOrderQuery(Core.UserMenu menu)
        {
            isFirstLoad = true;
            pageSize = 20;
            Filters = "";
            CurrUserMenu = menu;
            InitializeComponent();
            BindingContext = _viewModel = new ProcessCheckOrderQueryViewModel();
        }




        private async void ListView_RefreshingAsync(object sender, EventArgs e)
        {
            ListView lv = sender as ListView;
            if (lv != null)
            {
                // The continuation may run off the UI thread, so EndRefresh is posted to the main
                // thread to stop the spinner.
                await loadData(true).ContinueWith((a) =>
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        lv.EndRefresh();
                    });
                });
            }
        }

        int idx = 0;
        private async Task loadData(bool isrefsh)
        {
            // A trigger that arrives while a load is running returns at once and leaves idx
            // unchanged.
            if (IsBusy)
                return;

            IsBusy = true;

            if (isrefsh)
                idx = 0;
            else
                idx++;

            await AppData.ShowWaitForm(null);
            // ContinueWith runs whether the fetch succeeds or faults, so the wait form is closed
            // and IsBusy cleared in both cases.
            await _viewModel.GetScatterListByPID(isrefsh, _viewModel.processLabel.PID).ContinueWith(async (a) =>
            {
                await AppData.CloseWaitForm();
                IsBusy = false;
            });
        }

        private async void BtnMore(object sender, EventArgs e)
        {
            await loadData(false);
        }

        private async void Scan_Clicked(object sender, EventArgs e)
        {
            FrmScan frm = new FrmScan();
            // The scanned text replaces the PID, and a fresh load then starts from the first
            // batch.
            frm.OnScaned += async (string result) =>
            {
                _viewModel.processLabel.PID = result;
                await loadData(true);
            };

            await Core.Popup.Services.PopupNavigation.Instance.PushAsync(frm, true);
        }

        private async void OkConfirm_Clicked(object sender, EventArgs e)
        {
            await loadData(true);
        }
    }
}
