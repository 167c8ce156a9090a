/*
 * Shows a paged order list for a user menu entry, using form settings loaded from the server the
 * first time the page appears. OnAppearing loads the line-status list box and the form settings,
 * which fill the view model's Functype and ReportID, then runs the first query. Every query path
 * goes through loadData, which uses the page's IsBusy flag as a one-query lock and shows a wait
 * form until GetOrderList finishes. Refresh, scan and confirm reset Pageidx to 0, while load more
 * advances it by one.
 */
using JALRANO.Core;
using JALRANO.Core.Popup.Pages;
using JALRANO.Core.Popup.Services;
using JALRANO.PluginLib;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.LabelPrint
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmPackListQry : ContentPage
    {
        PackListQryViewModel viewModel;
        JALRANO.Core.UserMenu CurrUserMenu;
        public FrmPackListQry()
        {
            InitializeComponent();
        }


        public FrmPackListQry(JALRANO.Core.UserMenu menu)
        {
            CurrUserMenu = menu;
            InitializeComponent();
            viewModel = new PackListQryViewModel();
            BindingContext = viewModel;
        }
        /// <summary>
        /// Cleared on the first appearance so that coming back to the page does not reload the
        /// settings or the list.
        /// </summary>
        bool isFirstLoad = true;
        protected override async void OnAppearing()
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
                    IsBusy = true;
                    // Awaiting in sequence keeps IsBusy and loadData on the UI thread; IsBusy must
                    // be cleared first or loadData returns immediately.
                    await LoadSetting();
                    IsBusy = false;
                    await loadData();
                }


            }
            
        }
        private async Task LoadSetting()
        {
            JObject jobj = await Utility.GetFrmAllSetting(CurrUserMenu.Func_ID);
            // A null or empty result, or one without a Table key, shows an error message and
            // leaves Functype and ReportID unset, yet OnAppearing still runs the first query
            // afterwards.
            if (jobj != null && jobj.Count > 0 && jobj.ContainsKey("Table"))
            {
                foreach (JToken jo in Utility.ToArray(jobj["Table"]))
                {
                    // Rows are matched on FuncType: other types are ignored, and a later duplicate
                    // row overwrites an earlier one.
                    switch (jo["FuncType"].ToString())
                    {
                        case "MoveCode":
                            viewModel.Functype = jo.Value<string>("Value");
                            break;
                        case "ReportID":
                            viewModel.ReportID = jo.Value<string>("Value");
                            break;

                    }
                }
            }
            else
            {
                await AppData.ShowMsg("异常提示", "参数加载失败了！", true, 1500);
                return;
            }
        }
        private async void ListView_RefreshingAsync(object sender, EventArgs e)
        {
            ListView listView = sender as ListView;

            if (listView != null)
            {
                viewModel.Pageidx = 0;
                await loadData().ContinueWith(a =>
                {
                    // The continuation runs on the default scheduler and may be off the UI thread,
                    // so EndRefresh is sent back to the main thread to stop the spinner.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        listView.EndRefresh();
                    });
                });
            }


        }
        private async Task loadData()
        {
            // IsBusy is the lock shared by every query path, so a call made while a query is
            // running is dropped, not queued.
            if (IsBusy)
                return;
            IsBusy = true;

            await AppData.ShowWaitForm(null);


            // The continuation is scheduled on the UI context, so the wait form is closed and
            // IsBusy is cleared on the UI thread whether GetOrderList completed or faulted.
            await viewModel.GetOrderList().ContinueWith(async a =>
            {
                await AppData.CloseWaitForm();
                IsBusy = false;
            }, TaskScheduler.FromCurrentSynchronizationContext());

        }
        private async void BtnMore(object sender, EventArgs e)
        {


            // Checked before the increment so Pageidx does not advance for a load that would be
            // dropped; for example, two completed taps from page 0 reach page 2.
            if (IsBusy) return;
            viewModel.Pageidx++;
            await loadData();

        }
        private async void Scan_Clicked(object sender, EventArgs e)
        {
            FrmScan frmScan = new FrmScan();
            // The scanned text becomes the query code, and the list restarts at page 0.
            frmScan.OnScaned += async (string result) =>
            {
                viewModel.Code = result;
                viewModel.Pageidx = 0;
                await loadData();
               
            };
            await PopupNavigation.Instance.PushAsync((PopupPage)frmScan, true);
        }

        private async void OkConfirm_Clicked(object sender, EventArgs e)
        {
            viewModel.Pageidx = 0;
            await loadData();
        }
    }
}
