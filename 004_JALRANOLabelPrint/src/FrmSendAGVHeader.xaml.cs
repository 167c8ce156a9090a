/*
 * This Xamarin.Forms page loads function settings for the current user menu into a view model,
 * then shows pages of orders that the view model fetches, lets the user tick rows, and sends them.
 * OnAppearing runs LoadSetting once and then loadData. Refresh, search, scan and "more" each reset
 * or advance Pageidx before calling loadData. IsBusy stops loads from overlapping. Tapping a row
 * adds or removes an "S3,S9" key in list, and a successful load empties list.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.LabelPrint
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmSendAGVHeader : ContentPage
    {
        bool isFirstLoad = true;
        /// <summary>
        /// Holds one "S3,S9" key per ticked row. The Contains checks keep duplicate keys out.
        /// loadData swaps in a new empty list after each successful fetch.
        /// </summary>
        public List<string> list = new List<string>();
        SendAGVHeaderViewModel viewModel;
        JALRANO.Core.UserMenu CurrUserMenu;
        /// <summary>
        /// Here viewModel and CurrUserMenu stay null, so OnAppearing skips all loading.
        /// </summary>
        public FrmSendAGVHeader()
        {
            InitializeComponent();
        }
        public FrmSendAGVHeader(JALRANO.Core.UserMenu menu)
        {
            this.CurrUserMenu = menu;
            InitializeComponent();
            viewModel = new SendAGVHeaderViewModel();
            this.BindingContext = viewModel;
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();

            if (CurrUserMenu != null)
            {
                if (this.isFirstLoad)
                {
                    // Cleared before any await, so returning to the page later does not load the
                    // settings again.
                    isFirstLoad = false;
                    if (this.IsBusy)
                        return;
                    this.IsBusy = true;

                    // The continuation runs on the UI context whether or not LoadSetting showed
                    // its error. IsBusy must be cleared first, because loadData returns at once
                    // while IsBusy is true.
                    await this.LoadSetting().ContinueWith(async (a) =>
                    {
                        this.IsBusy = false;
                        await this.loadData();
                    }, System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());
                }
            }
        }
        private async System.Threading.Tasks.Task LoadSetting()//加载参数
        {
            Newtonsoft.Json.Linq.JObject jonSetting = await JALRANO.PluginLib.Utility.GetFrmAllSetting(CurrUserMenu.Func_ID);
            // Each row of the "Table" array names its target in FuncType. "ReqType" and "Setting"
            // copy Value into the view model, and other types are ignored.
            if (jonSetting != null && jonSetting.Count > 0 && jonSetting.ContainsKey("Table"))
            {
                Newtonsoft.Json.Linq.JToken[] lstGroupLabel = JALRANO.PluginLib.Utility.ToArray(jonSetting["Table"]);
                foreach (var item in lstGroupLabel)
                {
                    switch (item["FuncType"].ToString())
                    {
                        case "ReqType":
                            viewModel.ReqType = item.Value<string>("Value");
                            break;
                        case "Setting":
                            viewModel.Setting = item.Value<string>("Value");
                            break;
                    }
                }
            }
            else
            {
                await JALRANO.Core.AppData.ShowMsg("异常提示", "参数加载失败了！", true);

            }
        }
        async void ListView_RefreshingAsync(object sender, EventArgs e)
        {
            ListView lv = sender as ListView;
            if (lv != null)
            {
                // A pull-to-refresh always restarts at the first page.
                this.viewModel.Pageidx = 0;
                await this.loadData().ContinueWith((a) =>
                {
                    // The continuation runs on the default scheduler, so EndRefresh is sent back
                    // to the main thread.
                    Device.BeginInvokeOnMainThread(() => {
                        lv.EndRefresh();
                    });
                });
            }
        }

        private void TrlListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null)
                return;
            Core.GridModel gModel = e.Item as Core.GridModel;
            if (gModel != null)
            {
                // The key joins S3 and S9 with a comma. For example, S3 "A1" and S9 "7" give
                // "A1,7".
                gModel.B1 = !gModel.B1;
                if (gModel.B1)
                {
                    if (!this.list.Contains(gModel.S3 + "," + gModel.S9))
                        this.list.Add(gModel.S3 + "," + gModel.S9);
                }
                else
                {
                    if (this.list.Contains(gModel.S3 + "," + gModel.S9))
                        this.list.Remove(gModel.S3 + "," + gModel.S9);
                }
            }
        }
        async System.Threading.Tasks.Task loadData()
        {
            // A second trigger during a running load is dropped, not queued.
            if (this.IsBusy)
                return;
            this.IsBusy = true;
            await JALRANO.Core.AppData.ShowWaitForm();
            try
            {
                await this.viewModel.GetOrderList();
                // The rows have been reloaded, so earlier selections no longer apply.
                this.list = new List<string>();
            }
            catch (Exception ex)
            {
                await JALRANO.Core.AppData.ShowMsg("异常提示", ex.Message, true);
            }
            finally
            {
                await JALRANO.Core.AppData.CloseWaitForm();
                this.IsBusy = false;
            }
        }

        async void BtnMore(object sender, System.EventArgs e)
        {
            if (this.IsBusy)
                return;
            // The page index stays advanced even if the load fails.
            viewModel.Pageidx++;
            await this.loadData();
        }
        async void OkConfirm_Clicked(object sender, EventArgs args)
        {
            viewModel.Pageidx = 0;
            // Null text becomes an empty code, and surrounding spaces are removed.
            viewModel.Code = (txtSearch.Text ?? string.Empty).Trim();
            await this.loadData();
        }
        async void Send_Clicked(object sender, EventArgs args)
        {
            if (list != null && list.Count > 0)
            {
                try
                {
                    // Only the non-empty count of list is checked before SendOrder is called.
                    await this.viewModel.SendOrder();
                }
                catch (Exception ex)
                {
                    await JALRANO.Core.AppData.ShowMsg("异常提示", ex.Message, true);
                    // On failure the method returns without reloading, so the ticked selections
                    // are kept.
                    return;
                }
                await JALRANO.Core.AppData.ShowMsg("系统提示", "发送完成！", false);
                // Reloading also empties list, so sent rows start unticked.
                await this.loadData();
            }
            else
            {
                await JALRANO.Core.AppData.ShowMsg("系统提示", "请选择至少一条信息发送！", true);
            }
        }
        async void Scan_Clicked(object sender, EventArgs args)
        {
            Core.FrmScan frmScan = new Core.FrmScan();
            // The scanned value replaces Code and restarts at page 0. txtSearch is left unchanged.
            frmScan.OnScaned += new Core.FrmScan.OnEventHandler(async (result) =>
            {
                viewModel.Pageidx = 0;
                viewModel.Code = result;
                await this.loadData();
            });
            await Core.Popup.Services.PopupNavigation.Instance.PushAsync(frmScan);
        }
    }
}
