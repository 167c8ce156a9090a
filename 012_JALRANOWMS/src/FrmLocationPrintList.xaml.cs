/*
 * Lists location print details page by page and prints a label for a chosen location over
 * Bluetooth. On the first appearance it reads the menu's function settings into the view model,
 * then loads the list. Refresh, scan and confirm reload from page 0, while "more" moves to the
 * next page index. `IsBusy` is the shared guard that keeps loads and prints from overlapping.
 * Printing fetches the format rows for the configured `FormatCode`, builds label text with
 * `PrintCommon` and sends it by BLE, offering a reprint when sending fails.
 */
using JALRANO.Core;
using JALRANO.Core.Popup.Pages;
using JALRANO.Core.Popup.Services;
using JALRANO.Utility;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.WMS
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmLocationPrintList : ContentPage
    {
        /// <summary>
        /// Holds the paging index, the location filter and the settings filled by `LoadSetting`.
        /// Only the menu constructor creates it, so the parameterless constructor leaves it null.
        /// </summary>
        LocationPrintDetailViewModel viewModel;

        Core.UserMenu CurrUserMenu;
        public FrmLocationPrintList()
        {
            InitializeComponent();
        }
        /// <summary>
        /// A menu is needed for any loading, since `OnAppearing` does nothing while `CurrUserMenu`
        /// is null.
        /// </summary>
        public FrmLocationPrintList(Core.UserMenu menu)
        {
            CurrUserMenu = menu;
            InitializeComponent();
            viewModel = new LocationPrintDetailViewModel();
            BindingContext = viewModel;
        }

        /// <summary>
        /// `OnAppearing` fires every time the page is shown again, so this flag keeps settings and
        /// the first page from loading more than once.
        /// </summary>
        bool isFirstLoad = true;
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
                    await AppData.session.GetListBox("WMS_LineStatus");

                    // `IsBusy` is cleared before `loadData` runs, because `loadData` returns at
                    // once while the flag is set.
                    IsBusy = true;
                    try
                    {
                        await LoadSetting();
                    }
                    finally
                    {
                        IsBusy = false;
                    }
                    await loadData();
                }
            }
        }

        private async Task LoadSetting()
        {
            // Each row's `FuncType` picks which view model setting receives its `Value`. For
            // example, `{FuncType:"FormatCode", Value:"F1"}` sets `FormatCode` to "F1". Unknown
            // types are ignored, and a later duplicate overwrites an earlier one.
            JObject js = await Utility.Utility.GetFrmAllFuncD(CurrUserMenu.FuncID);
            if (js != null && js.Count > 0 && js.ContainsKey("Table"))
            {
                foreach (JToken item in js["Table"].ToArray())
                {
                    switch (item["FuncType"].ToString())
                    {
                        case "MoveCode":
                            viewModel.Functype = item.Value<string>("Value");
                            break;
                        case "FormatCode":
                            viewModel.FormatCode = item.Value<string>("Value");
                            break;
                        case "ReportID":
                            viewModel.ReportID = item.Value<string>("Value");
                            break;
                    }
                }
            }
            else
            {
                // When there is no table, the settings stay unset, yet `OnAppearing` still goes on
                // to load the list.
                await AppData.ShowMsg("异常提示", "参数加载失败了！", true, 1500);
            }
        }

        private async void ListView_RefreshingAsync(object sender, EventArgs e)
        {
            ListView listView = sender as ListView;
            if (listView != null)
            {
                viewModel.Pageidx = 0;
                // The continuation runs whether `loadData` finished or threw. `EndRefresh` is
                // posted to the main thread because `ContinueWith` may run on a pool thread.
                await loadData().ContinueWith((a) =>
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        listView.EndRefresh();
                    });
                });
            };
        }

        /// <summary>
        /// A call made while another load is running is dropped, not queued. The `finally` block
        /// closes the wait form and clears the flag even when `GetOrderList` throws.
        /// </summary>
        async Task loadData()
        {
            if (IsBusy)
                return;
            IsBusy = true;
            await AppData.ShowWaitForm();
            try
            {
                await viewModel.GetOrderList();
            }
            finally
            {
                await AppData.CloseWaitForm();
                IsBusy = false;
            }
        }

        async void BtnMore(object sender, EventArgs e)
        {
            viewModel.Pageidx++;
            await loadData();
        }

        async void Scan_Clicked(object sender, EventArgs e)
        {
            FrmScan frm = new FrmScan();
            // A scanned code becomes the location filter, and the list reloads from the first
            // page.
            frm.OnScaned += async (string result) =>
            {
                viewModel.LocationCode = result;
                viewModel.Pageidx = 0;
                await loadData();
            };
            await PopupNavigation.Instance.PushAsync(frm);
        }

        async void OkConfirm_Clicked(object sender, EventArgs e)
        {
            viewModel.Pageidx = 0;
             await loadData();
        }

        async void Button_Clicked(object sender, EventArgs e)
        {
            if (IsBusy)
                return;
            IsBusy = true;
            Button btn = (sender as Button);
            if (btn != null)
            {
                // The row button must carry a `LocationPrintDetail` as its `CommandParameter`. It
                // prints one copy by Bluetooth with an empty printer name, no label table and the
                // report ID from the settings. The continuation runs on the UI context so it can
                // close the wait form.
                if (btn.CommandParameter is LocationPrintDetail order)
                {
                    await AppData.ShowWaitForm();
                    await PrintData(this, order, PrintType.BLUETOOTH, "",null, 1,viewModel.ReportID).ContinueWith(async (a) =>
                    {
                        await AppData.CloseWaitForm();
                        IsBusy = false;
                    }, TaskScheduler.FromCurrentSynchronizationContext());
                }
            }
            IsBusy = false;
        }

        private async void orderList_ItemSelected(object sender, ItemTappedEventArgs e)
        {

        }

        /// <summary>
        /// Returns false when `LocationCode` is blank, when the format table is missing or empty,
        /// or when an exception is caught and logged. The location query is only built here and
        /// handed on as SQL text; only the format rows are fetched here.
        /// </summary>
        internal async Task<bool> PrintData(Page CurrPage, LocationPrintDetail order, PrintType printType, string printerName,JToken[] dt, int printQty,string menuReportID)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(order.LocationCode))
                    return false;

                // Single quotes are doubled so the value stays inside the literal, for example A'1
                // becomes A''1.
                string sqlOrder = string.Format(@"select * from VW_MDC_Location where LocationCode = '{0}'", order.LocationCode.Replace("'", "''"));

                string sql = $"select * from WMS_FormatDetail with(nolock) where FormatCode = '{viewModel.FormatCode?.Replace("'", "''")}'";

                JToken[] dt2 = null;
                var json2 = await AppData.session.GetData(sql, null);
                if (json2 != null)
                {
                    if (json2.ContainsKey("Table"))
                    {
                        dt2 = json2["Table"].ToArray();
                        if (dt2.Length > 0)
                            return await SendPrint(CurrPage, printType, null, sqlOrder, dt2, printerName, printQty,menuReportID);
                    }
                }
            }
            catch (Exception e)
            {
                await AppData.session.AppendLog("PrintNumbers", Core.LogOPTTypeEnum.Error, e.Message, e.StackTrace);
            }
            return false;
        }

        /// <summary>
        /// `dtLabel` receives null from `PrintData`. Label text is built and sent on the thread
        /// pool, and any exception there becomes false.
        /// </summary>
        private async Task<bool> SendPrint(Page CurrPage,PrintType printType,JToken[] dtLabel, string sql, JToken[] dt, string printerName,int printQty,string menureportid)
        {
            bool rtbl = true;
            while (true)
            {

                rtbl = await Task.Run(async () =>
                {
                    try
                    {
                        string text = PrintCommon.GetPrintLabel(printType, dtLabel, sql, dt,printQty,menureportid);
                        await FileHelper.Instance.BLESendText(text, printerName);
                        return true;
                    }
                    catch
                    {
                        return false;
                    }
                });
                if (!rtbl)
                {
                    // `DisplayAlert` returns false for the second button, "重打印", which loops and
                    // prints again. The first button breaks out and returns false.
                    if (!await CurrPage.DisplayAlert("打印出错", "打印可能出错了，是否重新打印？", "不了", "重打印"))
                        continue;
                }
                else
                {
                    await AppData.ShowMsg("系统提醒", "打印完成，已发送至打印机");
                }
                break;
            }

            return rtbl;
        }
    }
}
