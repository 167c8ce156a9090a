/*
 * Runs the pack-print page: a user scans or types a PID, and the page hands it to the view model
 * together with the print settings for the current menu. The constructor that takes a menu creates
 * those settings. On the first appearance, OnAppearing fills them from the menu's function rows.
 * Scan, PID-entry and quantity events all route through the view model's ScanPID and UpdateQty,
 * passing the same CurrSetting. A toggle switches editing between the PID and quantity fields, and
 * any entry that becomes enabled takes focus.
 */
using JALRANO.Core;
using JALRANO.Core.Popup.Services;
using JALRANO.Utility;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.WMS
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmPackPrint : ContentPage
    {
        /// <summary>
        /// 打印标签Setting
        /// </summary>
        PackPrintSetting CurrSetting;
        /// <summary>
        /// Makes the scan button setup and LoadData run on the first appearance only, not on later
        /// appearances.
        /// </summary>
        bool isFirstLoad = true;
        PIDPrintViewModel viewModel;

        public FrmPackPrint()
        {
            InitializeComponent();
            BindingContext = viewModel = new PIDPrintViewModel();
            // The PID entry starts editable; BtnQty_Clicked later swaps editing between PID and
            // quantity.
            viewModel.CurrBoxLabel.IsEditPID = true;
        }

        public FrmPackPrint(UserMenu menu)
        {
            CurrSetting = new PackPrintSetting() { userMenu = menu };
            InitializeComponent();
            BindingContext = viewModel = new PIDPrintViewModel();
            viewModel.CurrBoxLabel.IsEditPID = true;
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();
            // The parameterless constructor leaves CurrSetting null, so this skips setup and
            // loading for such a page.
            if (CurrSetting != null)
            {
                AppData.IsAllowClose = false;
                if (isFirstLoad)
                {
                    isFirstLoad = false;
                    await PageLanguage.InitBarButton(btnScan, "scanlable", "");
                    await LoadData();
                }
            }
        }

        private async System.Threading.Tasks.Task LoadData()
        {
            // Each row under "Table" carries a FuncType and a Value; the switch copies the
            // matching Value into a CurrSetting field.
            JObject funcD = await Utility.Utility.GetFrmAllFuncD(CurrSetting.userMenu.FuncID);
            if (funcD != null && funcD.Count > 0 && funcD.ContainsKey("Table"))
            {
                foreach (var data in funcD["Table"].ToArray())
                {
                    switch (data["FuncType"].ToString())
                    {
                        case "Setting":
                            // The value is split on commas: "A,B" sets PalletReportID to "A" and
                            // PalletCode to "B". Parts after the second are ignored, and with
                            // fewer than two parts both fields stay unchanged.
                            var values = Common.ConvertTo(data["Value"], "").Split(',');
                            if (values.Length >= 2)
                            {
                                CurrSetting.PalletReportID = values[0];
                                CurrSetting.PalletCode = values[1];
                            }
                            break;
                        case "PrintType":
                            CurrSetting.PrintType = Common.ConvertTo(data["Value"], "");
                            break;
                        case "FormatCode":
                            CurrSetting.FormatCode = Common.ConvertTo(data["Value"], "");
                            break;
                        case "ReportID":
                            CurrSetting.ReportID = Common.ConvertTo(data["Value"], "");
                            break;
                        case "MoveCode":
                            CurrSetting.MoveCode = Common.ConvertTo(data["Value"], "");
                            break;
                        case "PKMInvMove":
                            CurrSetting.PKMfunctype = Common.ConvertTo(data["Value"], "");
                            break;
                        // Unknown FuncType rows are skipped, so extra rows do no harm.
                        default:
                            break;
                    }
                }
                // The label status list is loaded only when the function rows came back.
                await AppData.session.GetListBox("LabelStatus");
            }
            else
            {
                // Shown when the result is null, empty or has no "Table", and CurrSetting keeps
                // its defaults.
                await AppData.ShowMsg("异常提示", "参数加载失败了！", true, 1500);
            }
        }

        private async void btnScan_Clicked(object sender, EventArgs e)
        {
            var scan = new FrmScan();
            // A scanned code goes to ScanPID(string), which writes it into the bound PID before
            // validating.
            scan.OnScaned += async (result) =>
            {
                await ScanPID(result);
            };
            await PopupNavigation.Instance.PushAsync(scan, true);
        }

        /// <summary>
        /// Validates whatever PID is already bound from the entry, without overwriting it.
        /// </summary>
        private async System.Threading.Tasks.Task ScanPID()
        {
            await viewModel.ScanPID(CurrSetting);
        }

        /// <summary>
        /// 扫码校验
        /// 调用扫描头处理检验标签编码
        /// </summary>
        /// <param name="pid">PID</param>
        public async System.Threading.Tasks.Task ScanPID(string pid)
        {
            viewModel.CurrBoxLabel.PID = pid;
            await viewModel.ScanPID(CurrSetting);
        }

        private async void btnPID_Completed(object sender, EventArgs e)
        {
            //调用扫描头触发
            await ScanPID();
        }

        private async void btnScanPID_Clicked(object sender, EventArgs e)
        {
            await viewModel.ScanPID(CurrSetting);
        }

        private async void TxtQty_Completed(object sender, EventArgs e)
        {
            await viewModel.UpdateQty(CurrSetting);
        }

        /// <summary>
        /// 修改数量按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnQty_Clicked(object sender, EventArgs e)
        {
            // Each click flips the mode, so after every click exactly one of IsEditQty and
            // IsEditPID is true.
            if (viewModel.CurrBoxLabel.IsEditQty)
            {
                viewModel.CurrBoxLabel.IsEditQty = false;
                viewModel.CurrBoxLabel.IsEditPID = true;
                return;
            }
            viewModel.CurrBoxLabel.IsEditPID = false;
            viewModel.CurrBoxLabel.IsEditQty = true;
        }

        public void Entry_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsEnabled")
            {
                Entry entry = sender as Entry;
                // Focusing the entry as soon as it becomes enabled lets the user type or scan
                // straight after the mode switch.
                if (entry != null && entry.IsEnabled)
                {
                    entry.Focus();
                }
            }
        }
    }
}
