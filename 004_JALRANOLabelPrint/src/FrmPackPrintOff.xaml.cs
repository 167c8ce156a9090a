/*
 * Drives an off-line packing label screen: it loads the menu's print settings, looks up a work
 * order and then takes label ID and PID scans, handing each step to PackViewModel. The
 * CurrBoxLabel flags IsEditLabelID, IsShowReq and IsEditPID hold the workflow state. LoadData
 * starts the page on label ID entry, and a found work order moves it to PID entry. Every input
 * source (entries, popup list, camera scan and the hardware scanner event) ends up in ExecNumber,
 * ScanLabelID or ScanPID, so they all follow the same rules.
 */
using JALRANO.Core;
using JALRANO.Core.Popup.Pages;
using JALRANO.Core.Popup.Services;
using JALRANO.PluginLib;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.LabelPrint
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmPackPrintOff : ContentPage
    {
        /// <summary>
        /// Stays null when the page is built with the parameterless constructor, and OnAppearing
        /// then skips all setup.
        /// </summary>
        private PackPrintSetting CurrSetting;
        /// <summary>
        /// Makes sure button setup and LoadData run once per page instance, not on every
        /// reappearance.
        /// </summary>
        private bool isFirstLoad;
        private PackViewModel viewModel;

        /// <summary>
        /// Leaves CurrSetting null, so the page never subscribes to the hardware scanner and never
        /// loads settings.
        /// </summary>
        public FrmPackPrintOff()
        {
            isFirstLoad = true;
            InitializeComponent();
            this.BindingContext = viewModel = new PackViewModel();
        }
        /// <summary>
        /// The menu is stored on both the setting and the view model, because LoadData reads its
        /// Func_ID and the view model needs it separately.
        /// </summary>
        public FrmPackPrintOff(UserMenu menu)
        {
            isFirstLoad = true;

            this.CurrSetting = new PackPrintSetting()
            {
                CurrUserMenu=menu
            };
            InitializeComponent();
            this.BindingContext = viewModel = new PackViewModel();
            viewModel.CurrUserMenu = menu;
        }
        /// <summary>
        /// Returning true reports that this page took the scan.
        /// </summary>
        private bool AppData_OnPageScaned(string value)
        {
            this.SetScanMsg(value);
            return (true);
        }
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            if (CurrSetting != null)
            {
                AppData.IsAllowClose = false;
                // While the page shows, the hardware scanner's input comes here.
                AppData.OnPageScaned += AppData_OnPageScaned;
                if (isFirstLoad)
                {
                    await PageLanguage.InitBarButton(btnScan, "scanlable", "");
                    isFirstLoad = false;

                    await LoadData();

                }
            }
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            AppData.OnPageScaned -= AppData_OnPageScaned;
        }
        private async Task LoadData()
        {
            // Each row of the returned Table has a FuncType that picks which setting its Value
            // fills; unknown FuncTypes are ignored.
            JObject parrent = await Utility.GetFrmAllSetting(CurrSetting.CurrUserMenu.Func_ID);
            if ((parrent != null) && (parrent.Count > 0) && parrent.ContainsKey("Table"))
            {
                foreach (var item in Utility.ToArray(parrent["Table"]))
                {
                    switch (item["FuncType"].ToString())
                    {
                        case "Setting":
                            // The value is expected as two comma parts, for example "R1,P1" gives
                            // PalletReportID R1 and PalletCode P1. Extra parts are ignored, and
                            // with fewer than two the row is skipped and the old values stay.
                            string[] settinghas = ConvertHelper.ConvertTo(item["Value"], "").Split(',');
                            if (settinghas.Length < 2)
                                continue;
                            CurrSetting.PalletReportID = settinghas[0];
                            CurrSetting.PalletCode = settinghas[1];
                            break;
                        case "PrintType":
                            CurrSetting.PrintType = ConvertHelper.ConvertTo(item["Value"], "");
                            break;
                        case "FormatCode":
                            CurrSetting.FormatCode = ConvertHelper.ConvertTo(item["Value"], "");
                            break;
                        case "ReportID":
                            CurrSetting.ReportID = ConvertHelper.ConvertTo(item["Value"], "");
                            break;
                        case "MoveCode":
                            CurrSetting.MoveCode = ConvertHelper.ConvertTo(item["Value"], "");
                            break;
                        case "PKMInvMove":
                            CurrSetting.PKMfunctype = ConvertHelper.ConvertTo(item["Value"], "");
                            break;
                    }
                }

                await AppData.session.GetListBox("LabelStatus");
            }
            else
            {

                // The error message is shown when the settings could not be loaded, but the flags
                // below are still set, so scanning is not blocked.
                await AppData.ShowMsg("异常提示", "参数加载失败了！");
            }
            // Starts the workflow on label ID entry with PID entry closed.
            viewModel.CurrBoxLabel.IsEditPID = false;
            viewModel.CurrBoxLabel.IsEditLabelID = true;
        }

        private async void BtnWONumber_Clicked(object sender, EventArgs e)
        {
            // IsBusy stops a second tap from opening another list while this one is being pushed.
            if (IsBusy)
                return;

            IsBusy = true;
            // The part code and site ID are written straight into the SQL text with single quotes
            // doubled. S1 is the order number and S2 is the part text that the list shows and
            // sorts by, descending.
            string sql = string.Format(@"select Number S1, Concat(Part_Code,' ',Part_Name) S2 from VW_WO_OrderHeader wo where IsEnable=1 " +
                                      " and Part_Code='{0}' and Site_ID = '{1}'",
                                      viewModel.CurrBoxLabel.PartCode?.Replace("'", "''"),
                                      Convert.ToString(AppData.session.CurrentUser.Site_ID)?.Replace("'", "''"));
            var step = new string[] { "S1", "S2" };
            var by = new FrmGetList(sql, "S2 desc", step);
            by.OnSelected += async (value) =>
            {
                GridModel result = value as GridModel;
                if (result != null)
                {
                    viewModel.CurrBoxLabel.Number = result.S1;
                    if (!string.IsNullOrEmpty(viewModel.CurrBoxLabel.Number))
                    {
                        await ExecNumber();
                    }
                }
            };
            await PopupNavigation.Instance.PushAsync(by);
            IsBusy = false;
        }

        private async void btnNumber_Completed(object sender, EventArgs e)
        {
            await ExecNumber();
        }
        /// <summary>
        /// Looks up the work order by site, number and part code. PackQty is counted from closed
        /// Off-Line PID labels of that order line. When no Table comes back, nothing changes and no
        /// message is shown.
        /// </summary>
        public async Task ExecNumber()
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("Site_ID", AppData.session.CurrentUser.Site_ID);
            parameters.Add("Number", viewModel.CurrBoxLabel.Number);
            parameters.Add("Part_Code", viewModel.CurrBoxLabel.PartCode);
            string strsql = @"select WOOrderDetail_ID ID,Number,Part_Code,Part_Name,Qty,(select Count(ID) from VW_PIDLabel where OrderDetail_ID=wo.WOOrderDetail_ID and Type='Off-Line' and Status='Close') AS PackQty  from VW_WO_OrderHeader wo where IsEnable=1 and Part_Code=@Part_Code and Site_ID =@Site_ID and Number=@Number";
            JObject jo = await AppData.session.GetData(strsql, parameters);
            if ((jo != null) && (jo["Table"] != null))
            {
                var res = Utility.ToArray(jo["Table"]);
                if (res.Length > 0)
                {
                    viewModel.CurrBoxLabel.ID = res[0].Value<string>("ID");
                    viewModel.CurrBoxLabel.Number = res[0].Value<string>("Number");
                    viewModel.CurrBoxLabel.PartCode = res[0].Value<string>("Part_Code");
                    viewModel.CurrBoxLabel.PartName = res[0].Value<string>("Part_Name");
                    // Quantities are read as int and cast to decimal. For example, Qty 100 with
                    // PackQty 30 gives UnPackQty 70.
                    viewModel.CurrBoxLabel.Qty = (Decimal)res[0].Value<int>("Qty");
                    viewModel.CurrBoxLabel.PackQty = (Decimal)res[0].Value<int>("PackQty");
                    viewModel.CurrBoxLabel.UnPackQty = (Decimal)(res[0].Value<int>("Qty") - res[0].Value<int>("PackQty"));
                    // A found order hides the order prompt and moves input from label ID to PID.
                    viewModel.CurrBoxLabel.IsShowReq = false;
                    viewModel.CurrBoxLabel.IsEditPID = true;
                    viewModel.CurrBoxLabel.IsEditLabelID = false;
                }
                else
                {
                    // When no row matches, the order fields are cleared and all entry is locked,
                    // leaving only the order prompt. The method returns before the PID list is
                    // reloaded.
                    await AppData.ShowMsg("系统提示", "请选择生产订单");
                    viewModel.CurrBoxLabel.ID = "";
                    viewModel.CurrBoxLabel.Number = "";
                    viewModel.CurrBoxLabel.PartName = "";
                    viewModel.CurrBoxLabel.Qty = 0;
                    viewModel.CurrBoxLabel.UnPackQty = 0;
                    viewModel.CurrBoxLabel.PackQty = 0;
                    viewModel.CurrBoxLabel.IsShowReq = true;
                    viewModel.CurrBoxLabel.IsEditPID = false;
                    viewModel.CurrBoxLabel.IsEditLabelID = false;
                    return;

                }
                // The PID detail list is refreshed only after a successful match.
                await viewModel.GetPIDDetailList();
            }
        }

        private async void btnScanNumber_Clicked(object sender, EventArgs e)
        {
            FrmScan scan = new FrmScan();
            scan.OnScaned += async (result) =>
            {
                viewModel.CurrBoxLabel.Number = result;
                await ExecNumber();
            };
            await PopupNavigation.Instance.PushAsync(scan);
        }

        /// <summary>
        /// Used by the entry's Completed event, so it works on the PID the entry is already bound
        /// to.
        /// </summary>
        private async Task ScanPID()
        {
            await viewModel.ScanPID();
        }
        public async Task ScanPID(string pid)
        {
            // While the page is still on label ID entry, the pending label ID is processed first,
            // so a PID scan never skips that step.
            if (viewModel.CurrBoxLabel.IsEditLabelID && (!viewModel.CurrBoxLabel.IsEditPID))
            {
                await viewModel.ScanLabelID();
            }
            viewModel.CurrBoxLabel.PID = pid;
            await viewModel.ScanPID();
        }
        private async Task ScanLabelID()
        {
            await viewModel.ScanLabelID();
        }
        /// <summary>
        /// Lets external callers supply the label ID before the view model processes it.
        /// </summary>
        public async Task ScanLabelID(string labelid)
        {
            viewModel.CurrBoxLabel.LabelID = labelid;
            await viewModel.ScanLabelID();
        }
        private async void btnLabelID_Completed(object sender, EventArgs e)
        {
            await this.ScanLabelID();
        }
        private async void btnPID_Completed(object sender, EventArgs e)
        {
            await this.ScanPID();
        }

        private async void btnUpdate_Clicked(object sender, EventArgs e)
        {
            await this.viewModel.UpdateStatus();
        }

        private void btnCencal_Clicked(object sender, EventArgs e)
        {
            this.viewModel.Cencal("清空完成，请重新扫描外箱标签");
        }

        private async void btnDelete_Clicked(object sender, EventArgs e)
        {
            await this.viewModel.Delete();
        }

        /// <summary>
        /// Moves focus to an entry as soon as it becomes enabled, so the next scan or typed value
        /// lands in the field the workflow has just opened.
        /// </summary>
        public void Entry_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsEnabled")
            {
                Entry entry = sender as Entry;
                if ((entry != null) && (entry.IsEnabled))
                {
                    entry.Focus();
                }
            }
        }

        /// <summary>
        /// Sends a scan to the current step: label ID comes first, then the order number while the
        /// order prompt shows, then PID. When no flag is set, the scan is dropped.
        /// </summary>
        private async void SetScanMsg(string result)
        {
            if (viewModel.CurrBoxLabel.IsEditLabelID)
            {
                viewModel.CurrBoxLabel.LabelID = result;
                await this.ScanLabelID();
            }
            else if (viewModel.CurrBoxLabel.IsShowReq)
            {
                viewModel.CurrBoxLabel.Number = result;
                await this.ExecNumber();
            }
            else if (viewModel.CurrBoxLabel.IsEditPID)
            {
                viewModel.CurrBoxLabel.PID = result;
                // Passing the value again is harmless, because the ScanPID overload also assigns
                // PID before scanning.
                await this.ScanPID(result);
            }
        }
        private async void btnScan_Clicked(object sender, EventArgs e)
        {
            FrmScan scan = new FrmScan();
            // Camera scans take the same path as hardware scanner input.
            scan.OnScaned += (string result) => { this.SetScanMsg(result); };
            await PopupNavigation.Instance.PushAsync(scan);
        }

    }
}
