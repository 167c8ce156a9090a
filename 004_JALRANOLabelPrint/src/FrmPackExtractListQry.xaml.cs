/*
 * Drives a paged query screen for pack extraction orders. On its first appearance, the page
 * fetches the "WMS_LineStatus" list box, reads the form settings for the current menu function
 * into the view model, and then loads the first page of orders. Refresh, scan and confirm restart
 * at page zero, while More advances the page index, and all of these load through loadData. The
 * page's IsBusy flag is the shared guard that keeps loads from overlapping.
 */
namespace JALRANO.LabelPrint
{
    using System;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using JALRANO.Core;
    using JALRANO.PluginLib;
    using System.Threading.Tasks;
    using Newtonsoft.Json.Linq;
    using JALRANO.Core.Popup.Pages;
    using JALRANO.Core.Popup.Services;
    /// <summary>
    /// 提取查询
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    
    public partial class FrmPackExtractListQry : ContentPage
    {
        /// <summary>
        /// Cleared on the first appearance, so settings and the initial load are not repeated when
        /// the page appears again.
        /// </summary>
        bool isFirstLoad = true;
        PackExtractListQryViewModel viewModel;

        UserMenu CurrUserMenu;
        public FrmPackExtractListQry()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only this constructor creates the view model and sets the binding. With the
        /// parameterless one no menu is set, so OnAppearing skips loading.
        /// </summary>
        public FrmPackExtractListQry(UserMenu menu)
        {
            this.CurrUserMenu = menu;
            InitializeComponent();
            viewModel = new PackExtractListQryViewModel();
            BindingContext = viewModel;
        }

        /// <summary>
        /// overwrite OnAppearing for show msg etc.
        /// </summary>
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            if (CurrUserMenu != null)
            {
                AppData.IsAllowClose = false;
                if (isFirstLoad)
                {
                    isFirstLoad = false;
                    if (IsBusy)
                        return;
                    await AppData.session.GetListBox("WMS_LineStatus", null);
                 
                    // IsBusy stays true while settings load, so no handler can start a query. It
                    // is cleared just before loadData, which would otherwise return at once. The
                    // continuation runs on the UI context.
                    IsBusy = true;
                    await LoadSetting().ContinueWith(async (_) =>
                    {
                        IsBusy = false;
                        await loadData();
                    }, TaskScheduler.FromCurrentSynchronizationContext());
                }
            }
        }

        /// <summary>
        /// Load Settings
        /// </summary>
        /// <returns></returns>
        async Task LoadSetting()
        {
            var setting = await Utility.GetFrmAllSetting(CurrUserMenu.Func_ID);
            if (setting != null && setting.Count > 0 && setting.ContainsKey("Table"))
            {
                var Tables = Utility.ToArray(setting["Table"]);
                foreach (var table in Tables)
                {
                    // MoveCode fills Functype and ReportID fills ReportID; rows with any other
                    // FuncType are ignored.
                    switch (table["FuncType"].ToString())
                    {
                        case "MoveCode":
                            viewModel.Functype = table.Value<string>("Value");
                            break;
                        case "ReportID":
                            viewModel.ReportID = table.Value<string>("Value");
                            break;

                    }
                }
            }
            else
            {
                await AppData.ShowMsg("异常提示", "参数加载失败了！");
            }
        }

        /// <summary>
        /// Doing refresh work for ListView
        /// </summary>
        /// <param name="sender">that is listview.</param>
        /// <param name="e">event arguments.</param>
        private async void ListView_RefreshingAsync(object sender, EventArgs e)
        {
            var listView = sender as ListView;
            if (listView != null)
            {
                viewModel.Pageidx = 0;

                // This continuation has no UI scheduler, hence the main-thread dispatch. It also
                // runs when loadData returned early because a load was busy, so the refresh
                // spinner still stops.
                await loadData().ContinueWith((a) =>
                {
                    // set isRefreshing false for end the Refreshing action.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        listView.EndRefresh();
                    });
                });
            }
        }

        /// <summary>
        /// LoadDate
        /// </summary>
        /// <returns></returns>
        async Task loadData()
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            await AppData.ShowWaitForm();
            // The continuation runs whether GetOrderList succeeds or fails, so the wait form
            // closes and IsBusy resets either way. Awaiting it waits only until the async lambda
            // reaches its first await, so loadData can return before both are done.
            await viewModel.GetOrderList().ContinueWith(async (_) =>
            {
                await AppData.CloseWaitForm();
                IsBusy = false;
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// More
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void BtnMore(object sender, EventArgs e)
        {
            // Checked before incrementing so that a skipped load leaves the index alone: it goes
            // from 0 to 1, not on to 2 with page 1 never loaded.
            if (IsBusy) return;
            viewModel.Pageidx++;
            await loadData();
        }

        /// <summary>
        /// 扫描GoodsLable
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void Scan_Clicked(object sender, EventArgs e)
        {
            FrmScan frmScan = new FrmScan();
            frmScan.OnScaned += async (result) =>
            {
            // The scanned text becomes the query code, and the list restarts from page zero.
            viewModel.Code = result;
            viewModel.Pageidx = 0;
            await loadData();
        };
            await PopupNavigation.Instance.PushAsync(frmScan);
        }


        /// <summary>
        /// OkConfirm
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void OkConfirm_Clicked(object sender, EventArgs e)
        {
            // Reruns the query from page zero with the current criteria.
            viewModel.Pageidx = 0;
            await loadData();
        }

    }
}
