/*
 * A page that loads one menu's function settings from the server and then lets the user scan or
 * type a box label ID and a traceability PID, passing each to PackViewModel together with the
 * loaded settings. Loading runs once, on the first appearance, and only when the page was built
 * from a menu. Scanner popups write the scanned text into the bound CurrBoxLabel before the view
 * model request runs. Entries that become enabled take focus, so the cursor follows whichever
 * field the view model unlocks.
 */
using JALRANO.Core;
using JALRANO.Utility;
using Newtonsoft.Json.Linq;
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.WMS
{
    /// <summary>
    /// 产品外箱标签提取
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmPack : ContentPage
    {

        /// <summary>
        /// Created only by the menu constructor and left null by the parameterless one, which makes
        /// OnAppearing skip closing control and settings loading.
        /// </summary>
        private PackPrintSetting CurrSetting;
        private bool isFirstLoad;
        private PackViewModel viewModel;
        public FrmPack()
        {
            isFirstLoad = true;
            InitializeComponent();
            this.BindingContext = viewModel = new PackViewModel();
			// Start with the box label open for input and the PID locked; ScanPID(string) checks
			// for exactly this pair.
			viewModel.CurrBoxLabel.IsEditLabelID = true;
            viewModel.CurrBoxLabel.IsEditPID = false;
        }
        public FrmPack(UserMenu menu)
        {
            isFirstLoad = true;
            CurrSetting = new PackPrintSetting();
            CurrSetting.userMenu = menu;
            InitializeComponent();
            this.BindingContext = viewModel = new PackViewModel();
			viewModel.CurrBoxLabel.IsEditLabelID = true;
            viewModel.CurrBoxLabel.IsEditPID = false;
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (CurrSetting != null)
            {
                // 禁止程序退出
                AppData.IsAllowClose = false;
                // 第一次装载加载下拉参数
                if (isFirstLoad)
                {
                    // Cleared before the await, so appearing again while the load is still running
                    // does not start a second load.
                    isFirstLoad = false;
                    await LoadData();
                }
            }
        }

        private async Task LoadData()
        {
            JObject jo = await JALRANO.Utility.Utility.GetFrmAllFuncD(CurrSetting.userMenu.FuncID);
            if (jo != null && jo.Count > 0 && jo.ContainsKey("Table"))
            {
                // Each row's FuncType chooses the setting field its Value fills. Unknown types are
                // ignored, and a repeated type keeps the last row's value.
                JToken[] ja = jo["Table"].ToArray();
                foreach (JToken jt in ja)
                {
                    switch (jt["FuncType"].ToString())
                    {
                        case "Setting":
                            // Value is split on commas, e.g. "R1,P1" gives PalletReportID "R1" and
                            // PalletCode "P1". Extra parts are ignored, and fewer than two parts
                            // leave both fields unchanged.
                            string[] strs = Common.ConvertTo(jt["Value"], "").Split(',');
                            if (strs.Length >= 2)
                            {
                                CurrSetting.PalletReportID = strs[0];
                                CurrSetting.PalletCode = strs[1];
                            }
                            break;
                        case "PrintType":
                            CurrSetting.PrintType = Common.ConvertTo(jt["Value"], "");
                            break;
                        case "FormatCode":
                            CurrSetting.FormatCode = Common.ConvertTo(jt["Value"], "");
                            break;
                        case "ReportID":
                            CurrSetting.ReportID = Common.ConvertTo(jt["Value"], "");
                            break;
                        case "MoveCode":
                            CurrSetting.MoveCode = Common.ConvertTo(jt["Value"], "");
                            break;
                        case "PKMInvMove":
                            CurrSetting.PKMfunctype = Common.ConvertTo(jt["Value"], "");
                            break;
                    }
                }
                // The LabelStatus list is requested only after the settings table loaded.
                await AppData.session.GetListBox("LabelStatus");
            }
            else
            {
                await AppData.ShowMsg("异常提示", "参数加载失败了！", true, 1500);
            }
        }
        private async void btnScanLabelID_Clicked(object sender, EventArgs e)
        {
            FrmScan s = new FrmScan();
			// The scanned text goes through ScanLabelID(string), which stores it in the bound
			// label before sending the request.
			s.OnScaned += async (string result) => await ScanLabelID(result);
            await JALRANO.Core.Popup.Services.PopupNavigation.Instance.PushAsync(s, true);
        }
        private async void btnScanPID_Clicked(object sender, EventArgs e)
        {
            FrmScan s = new FrmScan();
			s.OnScaned += async (string result) => await ScanPID(result);
            await JALRANO.Core.Popup.Services.PopupNavigation.Instance.PushAsync(s, true);
        }
        /// <summary>
        /// Sends whatever PID is already bound, such as text typed into the entry, without changing
        /// it.
        /// </summary>
        private async Task ScanPID()
        {
            await viewModel.ScanPID(CurrSetting);
        }
        public async Task ScanPID(string pid)
        {
            // 如果箱号支持编辑，且追溯标签不支持编辑时，执行一次箱号请求
            if (viewModel.CurrBoxLabel.IsEditLabelID && !viewModel.CurrBoxLabel.IsEditPID)
            {
                // While the form is still in its initial state, the typed box label is submitted
                // first, so the label request runs before the PID request.
                await viewModel.ScanLabelID(CurrSetting);
            }
            viewModel.CurrBoxLabel.PID = pid;
            await viewModel.ScanPID(CurrSetting);
        }
        private async Task ScanLabelID()
        {
            await viewModel.ScanLabelID(CurrSetting);
        }
        public async Task ScanLabelID(string labelid)
        {
            viewModel.CurrBoxLabel.LabelID = labelid;
            await viewModel.ScanLabelID(CurrSetting);
        }
        private async void btnLabelID_Completed(object sender, EventArgs e)
        {
            await ScanLabelID();
        }
        private async void btnPID_Completed(object sender, EventArgs e)
        {
            await ScanPID();
        }
        private async void btnLabelID_Clicked(object sender, EventArgs e)
        {
            await viewModel.ScanLabelID(CurrSetting);
        }
        private async void btnPID_Clicked(object sender, EventArgs e)
        {
            await viewModel.ScanPID(CurrSetting);
        }
		// 自动聚焦
		public void Entry_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only changes to IsEnabled matter here. Focus goes to the entry only when it turns
			// enabled, not when it turns disabled.
			if (e.PropertyName == "IsEnabled")
			{
				Entry entr = sender as Entry;
				if (entr!=null&&entr.IsEnabled)
				{
					entr.Focus();
				}
			}
		}
    }
}
