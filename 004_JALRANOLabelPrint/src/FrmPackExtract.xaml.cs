/*
 * A Xamarin.Forms page that forwards scanned IDs to its view model, together with print settings
 * loaded for the current menu function. When the page first appears with a setting, it loads the
 * function's saved settings into a PackPrintSetting and loads the "LabelStatus" list. An ID can
 * come from the popup scanner, the Enter key in the entry, or a button. Each route passes that
 * same setting to the view model's ScanPID.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JALRANO.Core;
using JALRANO.PluginLib;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using System.Threading.Tasks;
using JALRANO.Core.Popup.Services;

namespace JALRANO.LabelPrint
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmPackExtract : ContentPage
    {
        /// <summary>
        /// Null when the parameterless constructor is used. OnAppearing then skips all loading, and
        /// scans pass null to the view model.
        /// </summary>
        private PackPrintSetting CurrSetting = null;

        //是否是第一次加载界面
        private bool isFirstLoad = true;

        /// <summary>
        /// Also serves as the BindingContext, so every scan route and the edit flag go through this
        /// one instance.
        /// </summary>
        private PackExtractViewModel viewModel;

        public FrmPackExtract()
        {
            InitializeComponent();
            this.BindingContext = viewModel = new PackExtractViewModel();
        }

        public FrmPackExtract(UserMenu menu)
        {
            // Holds the menu whose Func_ID selects which settings LoadData fetches.
            this.CurrSetting = new PackPrintSetting();
            this.CurrSetting.CurrUserMenu = menu;

            InitializeComponent();
            this.BindingContext = viewModel = new PackExtractViewModel();
        }
        #region 界面加载

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            if (CurrSetting != null)
            {
                //界面不允许关闭
                AppData.IsAllowClose = false;

                //判断是否是第一次进入
                if (isFirstLoad)
                {
                    // Cleared before the first await. If OnAppearing fires again while loading is
                    // still under way, it will not start a second load.
                    isFirstLoad = false;

                    await PageLanguage.InitBarButton(btnScan, "scanlable", "");

                    //加载参数
                    await LoadData();
                }
            }
        }

        /// <summary>
        /// 加载参数
        /// </summary>
        private async Task LoadData()
        {
            JObject json = await Utility.GetFrmAllSetting(CurrSetting.CurrUserMenu.Func_ID);
            // Without a non-empty "Table", only the error message is shown, and no settings are
            // filled.
            if (json != null && json.Count > 0 && json.ContainsKey("Table"))
            {
                foreach (var row in Utility.ToArray(json["Table"]))
                {
                    string FuncType = row["FuncType"].ToString();

                    // Rows are applied in order, so a later row with the same FuncType overwrites
                    // an earlier one. Unknown types are ignored.
                    switch (FuncType)
                    {
                        case "Setting":
                            // For example, "R1,P1" sets PalletReportID "R1" and PalletCode "P1",
                            // and any further parts are ignored. A value with no comma, such as
                            // "R1", gives one part, so continue skips to the next row and leaves
                            // both fields unchanged.
                            string[] values = ConvertHelper.ConvertTo<string>(row["Value"], "").Split(',');
                            if (values.Length < 2)
                                continue;
                            this.CurrSetting.PalletReportID = values[0];
                            this.CurrSetting.PalletCode = values[1];

                            break;
                        case "PrintType":
                            this.CurrSetting.PrintType = ConvertHelper.ConvertTo<string>(row["Value"], "");
                            break;
                        case "FormatCode":
                            this.CurrSetting.FormatCode = ConvertHelper.ConvertTo<string>(row["Value"], "");
                            break;
                        case "ReportID":
                            this.CurrSetting.ReportID = ConvertHelper.ConvertTo<string>(row["Value"], "");
                            break;
                        case "MoveCode":
                            this.CurrSetting.MoveCode = ConvertHelper.ConvertTo<string>(row["Value"], "");
                            break;
                        case "PKMInvMove":
                            this.CurrSetting.PKMfunctype = this.CurrSetting.PKMfunctype = ConvertHelper.ConvertTo<string>(row["Value"], "");
                            break;
                    }
                }

                //加载标签状态列表
                await AppData.session.GetListBox("LabelStatus", null);
            }
            else
            {
                await AppData.ShowMsg("异常提示", "参数加载失败了！", true, 1500);
            }

            // Runs in both branches, so the ID entry becomes editable even when loading fails.
            viewModel.CurrBoxLabel.IsEditPID = true;
        }
        #endregion

        #region 输入框操作
        /// <summary>
        /// 扫描托盘
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void btnScan_Clicked(object sender, EventArgs e)
        {
            FrmScan frm = new FrmScan();
            // Each click creates a new FrmScan, so the handler is attached once per popup, and the
            // scanned text takes the same path as a typed ID.
            frm.OnScaned += async (result) =>
            {
                await this.ScanPID(result);
            };
            await PopupNavigation.Instance.PushAsync(frm);
        }

        /// <summary>
        /// 扫描框：回车操作
        /// </summary>
        private async Task ScanPID()
        {
            await viewModel.ScanPID(this.CurrSetting);
        }

        public async Task ScanPID(string pid)
        {
            // The view model reads the ID from CurrBoxLabel, so it must be stored there before the
            // call.
            viewModel.CurrBoxLabel.PID = pid;

            await viewModel.ScanPID(this.CurrSetting);
        }
        /// <summary>
        /// 界面-扫描条码：回车扫描
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void btnPID_Completed(object sender, EventArgs e)
        {
            await this.ScanPID();
        }

        /// <summary>
        /// 界面-扫描条码：按钮扫描
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void btnScanPID_Clicked(object sender, EventArgs e)
        {
            await viewModel.ScanPID(this.CurrSetting);
        }
        #endregion

        /// <summary>
        /// Moves the cursor into any Entry that just became enabled, so the user can type or scan
        /// without tapping it first.
        /// </summary>
        public void Entry_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsEnabled")
            {
                //文本是可编辑状态
                Entry enBox = sender as Entry;
                if (enBox != null && enBox.IsEnabled)
                {
                    //获取焦点
                    enBox.Focus();
                }
            }
        }
    }
}
