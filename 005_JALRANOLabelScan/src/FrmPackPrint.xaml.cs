/*
 * A Xamarin.Forms page that loads its settings once, when it first appears, and then passes each
 * label ID (PID) scan or quantity change to the bound view model. The view model receives
 * CurrSetting with each call. The two constructors differ only in whether CurrSetting is created;
 * without it, OnAppearing loads nothing. Buttons and entry events switch editing between the PID
 * and quantity fields and give focus to whichever field becomes enabled.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JALRANO.Core;
using System.ComponentModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using JALRANO.PluginLib;

namespace JALRANO.LabelScan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmPackPrint : ContentPage
    {
        /// <summary>
        /// Stays null when the parameterless constructor is used, so the view model calls then
        /// receive null.
        /// </summary>
        PackPrintSetting CurrSetting;
        /// <summary>
        /// OnAppearing runs again each time the page reappears, for example after the scan popup
        /// closes, so this flag keeps settings from loading twice.
        /// </summary>
        bool isFirstLoad;
        PIDPrintViewModel viewModel;

        public FrmPackPrint()
        {            
            this.isFirstLoad = true;
            InitializeComponent();
            this.BindingContext = viewModel = new PIDPrintViewModel(); //初始化操纵对象
            this.viewModel.CurrBoxLabel.IsEditPID = true;
        }

        //业务里面不需要提供数据源，而是设置一些参数，比如报表模板等参数。
        public FrmPackPrint(UserMenu menu)
        {
            this.isFirstLoad = true;
            CurrSetting = new PackPrintSetting { userMenu = menu };
            InitializeComponent();

            this.BindingContext = viewModel = new PIDPrintViewModel(); //初始化操纵对象
            this.viewModel.CurrBoxLabel.IsEditPID = true;            
       } 


        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (this.CurrSetting != null)
            {
                // Set on every appearance while a setting exists, not only the first.
                AppData.IsAllowClose = false;
                if (this.isFirstLoad)
                {
                    this.isFirstLoad = false;
                    await PageLanguage.InitBarButton(this.btnScan, "scanlable", "");
                    await this.LoadData();
                }
            }
        }

        async Task LoadData()
        {
            // A result without a "Table" key goes to the error message, and every CurrSetting
            // field keeps its default.
            JObject res = await  Utility.GetFrmAllSetting(CurrSetting.userMenu.Func_ID);
            if(res != null && res.Count > 0 && res.ContainsKey("Table"))
            {
                foreach (var item in res["Table"].ToArray())
                {
                    // Unknown FuncType values are ignored, and a repeated FuncType overwrites the
                    // value stored earlier.
                    switch (item["FuncType"].ToString())
                    {
                        case "Setting":
                            // The value is split on commas, so "R1,P1" gives PalletReportID "R1"
                            // and PalletCode "P1"; parts after the second are ignored.
                            var fieldList = ConvertHelper.ConvertTo(item["Value"], "").Split(',');
                            // With fewer than two parts, this row is skipped and the pallet fields
                            // stay unchanged.
                            if (fieldList.Length < 2) continue;
                            CurrSetting.PalletReportID = fieldList[0];
                            CurrSetting.PalletCode = fieldList[1];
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
                // Runs only when the settings loaded.
                await AppData.session.GetListBox("LabelStatus",null);                
            }
            else
            {
               await AppData.ShowMsg("异常提示", "参数加载失败了！",true, 1500);
            }
        }

        async void btnScan_Clicked(object sender,EventArgs e)
        {
            FrmScan frmScan = new FrmScan();
            // Each click creates a new popup with its own handler, which writes the scanned text
            // into PID before scanning.
            frmScan.OnScaned += async (string result) =>
            {
                await ScanPID(result);
            };
            await Core.Popup.Services.PopupNavigation.Instance.PushAsync(frmScan, true);
        }



        /// <summary>
        /// Scans the PID already bound on the view model, such as text typed into the entry.
        /// </summary>
        async Task  ScanPID()
        {
            await viewModel.ScanPID(CurrSetting);
        }



        /// <summary>
        /// Sets PID first so that the view model scans this value.
        /// </summary>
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


        async void TxtQty_Completed(object sender, EventArgs e)
        {
            await viewModel.UpdateQty(CurrSetting);
        }

        void BtnQty_Clicked(object sender, EventArgs e)
        {
            // After the toggle, exactly one of IsEditQty and IsEditPID is true. If quantity was
            // not being edited, PID editing is turned off and quantity editing on.
            if (this.viewModel.CurrBoxLabel.IsEditQty)
            {
                this.viewModel.CurrBoxLabel.IsEditQty = false;
                this.viewModel.CurrBoxLabel.IsEditPID = true;
            }
            else
            {
                this.viewModel.CurrBoxLabel.IsEditPID = false;
                this.viewModel.CurrBoxLabel.IsEditQty = true;
            }
        }

        public void Entry_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only IsEnabled changes matter here. An entry that becomes enabled, for example after
            // the toggle above, receives focus.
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
