/*
 * A Xamarin.Forms page that loads this menu's function settings into a PackPrintSetting the first
 * time it appears, then hands each product ID to the view model's ScanPID together with those
 * settings. IDs arrive from a popup scanner, from the entry's Completed event, from a button, or
 * from outside callers through the public ScanPID(string). CurrSetting exists only when the page
 * is built with a UserMenu. Without it, OnAppearing loads nothing and ScanPID receives null.
 */
using JALRANO.Core;
using Newtonsoft.Json.Linq;
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JALRANO.Utility;
using JALRANO.Core.Popup.Services;

namespace JALRANO.WMS
{
    /// <summary>
    /// 产品装箱提取-写入追溯标签自动计算包装数量
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmPackExtract : ContentPage
    {
        PackPrintSetting CurrSetting;
        /// <summary>
        /// Keeps the button setup and LoadData to a single run, because OnAppearing fires every
        /// time the page is shown again.
        /// </summary>
        private bool isFirstLoad;
        PackExtractViewModel viewModel;

        public FrmPackExtract()
        {
            isFirstLoad = true;
            InitializeComponent();
            BindingContext = viewModel = new PackExtractViewModel();
            viewModel.CurrBoxLabel.IsEditPID = true;
        }

        public FrmPackExtract(UserMenu menu)
        {
            isFirstLoad = true;
            // Only the menu is set here. LoadData fills in the remaining fields.
            CurrSetting = new PackPrintSetting
            {
                userMenu = menu,
            };
            InitializeComponent();
            BindingContext = viewModel = new PackExtractViewModel();
            viewModel.CurrBoxLabel.IsEditPID = true;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (CurrSetting != null)
            {
                AppData.IsAllowClose = false;
                if (isFirstLoad)
                {
                    // Cleared before the awaits, so an appearance during loading does not start a
                    // second load.
                    isFirstLoad = false;
                    await PageLanguage.InitBarButton(btnScan, "scanlable", "");
                    await LoadData();
                }
            }
        }

        async Task LoadData()
        {
            // Reads function rows for the menu's FuncID. Each row in "Table" carries a FuncType
            // and a Value. Rows with an unknown FuncType are ignored, and a later row of the same
            // type overwrites an earlier one.
            JObject jsonRecord = await Utility.Utility.GetFrmAllFuncD(CurrSetting.userMenu.FuncID);
            if (jsonRecord != null && jsonRecord.Count > 0 && jsonRecord.ContainsKey("Table"))
            {
                foreach (JToken jtemp in jsonRecord["Table"].ToArray())
                {
                    switch (jtemp["FuncType"].ToString())
                    {
                        case "Setting":
                            // The value is comma-separated: part one goes to PalletReportID and
                            // part two to PalletCode, so "R1,P1" gives "R1" and "P1". Any extra
                            // parts are ignored. With fewer than two parts, `continue` moves to
                            // the next row and leaves both fields unchanged.
                            string[] support = Common.ConvertTo<string>(jtemp["Value"], "").Split(',');
                            if (support.Length < 2)
                                continue;
                            CurrSetting.PalletReportID = support[0];
                            CurrSetting.PalletCode = support[1];
                            break;
                        case "PrintType":
                            CurrSetting.PrintType = Common.ConvertTo<string>(jtemp["Value"], "");
                            break;
                        case "FormatCode":
                            CurrSetting.FormatCode = Common.ConvertTo<string>(jtemp["Value"], "");
                            break;
                        case "ReportID":
                            CurrSetting.ReportID = Common.ConvertTo<string>(jtemp["Value"], "");
                            break;
                        case "MoveCode":
                            CurrSetting.MoveCode = Common.ConvertTo<string>(jtemp["Value"], "");
                            break;
                        case "PKMInvMove":
                            CurrSetting.PKMfunctype = Common.ConvertTo<string>(jtemp["Value"], "");
                            break;
                    }
                }
                // Runs only when the settings table loaded.
                await AppData.session.GetListBox("LabelStatus");
            }
            else
            {
                // Covers a null result, an empty result or a missing "Table". CurrSetting then
                // holds only the menu.
                await AppData.ShowMsg("异常提示", "参数加载失败了！", is_alert: true, TimeSpan: 1500);
            }

        }

        async void btnScan_Clicked(object sender, EventArgs e)
        {
            FrmScan OF = new FrmScan();
            // The callback goes through ScanPID(string), which writes the scanned text into PID
            // before the view model runs.
            OF.OnScaned += new FrmScan.OnEventHandler(async (string result) =>
            {
                await ScanPID(result);
            });
            await PopupNavigation.Instance.PushAsync(OF, true);
        }

        /// <summary>
        /// Scans whatever PID is already bound, such as the text typed into the entry.
        /// </summary>
        async Task ScanPID()
        {
            await viewModel.ScanPID(CurrSetting);
        }

        /// <summary>
        /// 外部扫描调用
        /// </summary>
        /// <param name="pid"></param>
        public async Task ScanPID(string pid)
        {
            viewModel.CurrBoxLabel.PID = pid;
            await viewModel.ScanPID(CurrSetting);
        }

        async void btnPID_Completed(object sender, EventArgs e)
        {
            await ScanPID();
        }

        async void btnScanPID_Clicked(object sender, EventArgs e)
        {
            await viewModel.ScanPID(CurrSetting);
        }

        /// <summary>
        /// Puts focus back on an entry as soon as it becomes enabled. Changes to other properties,
        /// and changes that disable the entry, are ignored.
        /// </summary>
        public void Entry_PropertyChanged(Object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsEnabled")
            {
                Entry entry = sender as Entry;
                if (entry != null && entry.IsEnabled)
                {
                    entry.Focus();
                }
            }

        }
    }
}
