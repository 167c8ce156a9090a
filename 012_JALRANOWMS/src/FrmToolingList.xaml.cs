/*
 * A Xamarin.Forms page that lists tooling print details and prints a label for a chosen row. On
 * its first appearance with a menu, it reads the menu's function settings into the view model and
 * then loads the first page of rows. Refresh, "more", scan and confirm all change paging or filter
 * state on the view model and then call loadData. Printing fetches the label format rows for the
 * configured FormatCode and sends the generated label to the printer, offering a retry on failure.
 * IsBusy is shared by loading and printing, so only one of them runs at a time.
 */
using JALRANO.Core;
using JALRANO.WMS;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JALRANO.Core.Popup.Pages;
using JALRANO.Core.Popup.Services;
using JALRANO.Utility;
using System.Diagnostics;

namespace JALRANO.WMS
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmToolingList : ContentPage
    {
        private ToolingPrintDetailViewModel viewModel;
        /// <summary>
        /// Stays null when the parameterless constructor is used, and OnAppearing then does
        /// nothing.
        /// </summary>
        private UserMenu CurrUserMenu = null;
        private bool isFirstLoad = true;
        public FrmToolingList()
        {
            InitializeComponent();
        }
        
        
        public FrmToolingList(UserMenu menu)
        {
            CurrUserMenu = menu;

            InitializeComponent();

            viewModel = new ToolingPrintDetailViewModel();
            BindingContext = viewModel;
        }


        protected override async void OnAppearing()
        {
            base.OnAppearing();

            if (this.CurrUserMenu != null)
            {

                AppData.IsAllowClose = false;
                // Settings and the first load run only on the first appearance; returning from a
                // popup or another page does not reload.
                if (isFirstLoad)
                {
                    isFirstLoad = false;

                    if (this.IsBusy) return;

                    await AppData.session.GetListBox("WMS_LineStatus");

                    IsBusy = true;
                    try
                    {
                        await LoadSetting();
                    }
                    finally
                    {
                        IsBusy = false;
                    }
                    // Called after the finally block has cleared IsBusy, because loadData returns
                    // at once while IsBusy is true.
                    await loadData();

                }
            }
           


        }



        private async Task LoadSetting()
        {
            var ds = await Utility.Utility.GetFrmAllFuncD(CurrUserMenu.FuncID);
            // A missing or empty "Table" leaves Functype, FormatCode and ReportID unset; PrintData
            // then treats a null FormatCode as "".
            if (ds != null && ds.Count > 0 && ds.ContainsKey("Table"))
            {
                foreach (var item in ds["Table"].ToArray())
                {
                    // Unknown FuncType values are ignored, and a repeated FuncType overwrites the
                    // value set by an earlier row.
                    switch (item["FuncType"].ToString())
                    {
                        case "MoveCode":
                            this.viewModel.Functype = item.Value<string>("Value");
                            break;
                        case "FormatCode":
                            this.viewModel.FormatCode = item.Value<string>("Value");
                            break;
                        case "ReportID":
                            this.viewModel.ReportID = item.Value<string>("Value");
                            break;
                        default:
                            break;
                    }
                }

            }
            else
            {
                await AppData.ShowMsg("异常提示", "参数加载失败了！");
            }
        }
        private async void ListView_RefreshingAsync(object sender, EventArgs e)
        {


            if (sender is ListView listView)
            {
                viewModel.Pageidx = 0;

                // ContinueWith runs whether loadData finishes, fails or returns early because
                // IsBusy is set, so the spinner always stops. EndRefresh is posted to the main
                // thread because the continuation may run on a pool thread.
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


            // Guards against overlapping loads from refresh, "more", scan or confirm while a load
            // or a print is in progress.
            if (this.IsBusy) return;
            this.IsBusy = true;

            await AppData.ShowWaitForm();


            try
            {
                await viewModel.GetOrderList();
            }
            finally
            {
                await AppData.CloseWaitForm();
                this.IsBusy = false;
            }

        }

        private async void BtnMore(object sender, EventArgs e)
        {
            if (this.IsBusy) return;
            // Increments the page before loading, so each tap asks the view model for the next
            // page.
            viewModel.Pageidx++;
            await loadData();
        }

        private async void Scan_Clicked(object sender, EventArgs e)
        {

            FrmScan frm = new FrmScan();
            // Sets the scanned device code as the filter and reloads. Pageidx is not reset here.
            frm.OnScaned += new FrmScan.OnEventHandler(async (result) =>
            {
                this.viewModel.DeviceCode = result;
                await loadData();
            });
            await PopupNavigation.Instance.PushAsync(frm);

        }

        private async void OkConfirm_Clicked(object sender, EventArgs e)
        {
            viewModel.Pageidx = 0;
            await loadData();
        }

        private async void Button_Clicked(object sender, EventArgs e)
        {
            if (this.IsBusy) return;
            this.IsBusy = true;

            if (sender is Button s)

            {
                var order = s.CommandParameter as ToolingPrintDetail;

                if (order != null)
                {
                    await AppData.ShowWaitForm();

                    try
                    {
                        // Passes an empty printer name and quantity 1.
                        await PrintData(this, order, PrintType.Three, "", null, 1, viewModel.ReportID);
                    }
                    finally
                    {
                        await AppData.CloseWaitForm();
                        this.IsBusy = false;
                    }
                }

            }

            this.IsBusy = false;

        }


        private async void orderList_ItemSelected(object sender, ItemTappedEventArgs e)
        {

        }


        /// <summary>
        /// 打印条码
        /// </summary>
        internal async Task<bool> PrintData(Page CurrPage, ToolingPrintDetail order, PrintType printType, string printerName, JToken[] dt, int printQty, string menuReportID)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(order.DeviceCode)) return false;

                // Quotes are doubled to keep the literal intact, e.g. O'Neil becomes O''Neil.
                var sqlsign = string.Format("select * from VW_MDC_Tooling where DeviceCode = '{0}'", order.DeviceCode.Replace("'", "''"));


                string sql = string.Format("select * from WMS_FormatDetail with(nolock) where FormatCode = '{0}'", (viewModel.FormatCode ?? "").Replace("'", "''"));
                JToken[] dtLabel = null;
                var ds1 = await AppData.session.GetData(sql);
                if (ds1 != null
                    && ds1.ContainsKey("Table")
                    && ds1["Table"].ToArray().Length > 0)
                {
                    dtLabel = ds1["Table"].ToArray();
                    // The label-format rows go into SendPrint's dt parameter, and its dtLabel
                    // parameter receives null.
                    return await SendPrint(CurrPage, printType, null, sqlsign, dtLabel, printerName, printQty, menuReportID);
                }



            }
            catch (Exception ex)
            {
                // Any exception is logged under "PrintNumbers" and the method falls through to
                // return false.
                await AppData.session.AppendLog("PrintNumbers", LogOPTTypeEnum.Print, ex.Message, ex.StackTrace);
            }


            return false;
        }



        private async Task<bool> SendPrint(Page CurrPage, PrintType printType, JToken[] dtLabel, string sql, JToken[] dt, string printerName, int printQty, string menureportid)
        {


            bool rtbl = false;

            // Repeats until a send succeeds or the user declines a reprint.
            while (true)
            {
                // Any exception while building or sending the label becomes a false result instead
                // of propagating.
                rtbl = await Task<bool>.Run(async () =>
                {

                    try
                    {

                        string cpclHex = PrintCommon.GetPrintLabel(printType, dtLabel, sql, dt, printQty, menureportid);

                        await FileHelper.Instance.BLESendText(cpclHex, printerName);

                        return true;
                    }
                    catch (Exception)
                    {

                        return false;
                    }
                });

                if (rtbl) break;

                // DisplayAlert returns true for the accept button "不了" (no), which ends the loop
                // with false. The cancel button "重打印" (reprint) returns false and triggers another
                // attempt.
                var retpop = await CurrPage.DisplayAlert("打印出错", "打印可能出错了，是否重新打印？", "不了", "重打印");
                if (retpop)
                {
                    return rtbl;
                }
            }

            // Reached only after a successful send, so the method then returns true.
            await AppData.ShowMsg("系统提醒", "打印完成，已发送至打印机", false);

            return rtbl;
        }




    }
}
