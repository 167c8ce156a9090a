/*
 * A label-history page for a single order. On its first appearance it loads that order's labels
 * through the view model, showing a wait form meanwhile. Its buttons reprint either every label of
 * the order or one chosen row. Both paths build a SELECT over OrderLabel joined to VB_Label and
 * pass it to PrintData, which hands printing off to the shared print plugin. IsBusy stops loads
 * and prints from overlapping.
 */
using JALRANO.Core;
using Newtonsoft.Json.Linq;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.LabelPrint
{
    [XamlCompilation(XamlCompilationOptions.Compile)]  
    public partial class FrmLabelPrintHist : ContentPage
    {
        private LabelPrintHistViewModel viewModel;
        /// <summary>
        /// Only the two-argument constructor sets this, so a page built with the parameterless
        /// constructor skips loading in OnAppearing.
        /// </summary>
        private UserMenu CurrUserMenu;
        public OrderMasterDetail order;
        /// <summary>
        /// Ensures the order's labels load once, not again each time the page reappears.
        /// </summary>
        bool isFirstLoad = true;
        public FrmLabelPrintHist()
        {
            InitializeComponent();
        }
        public FrmLabelPrintHist(UserMenu menu, OrderMasterDetail od)
        {
            isFirstLoad = true;
            CurrUserMenu = menu;
            InitializeComponent();
            order = od;
            BindingContext = viewModel = new LabelPrintHistViewModel(menu);
           
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (CurrUserMenu != null)
            {
                AppData.IsAllowClose = false;
                if (isFirstLoad)
                {
                    await loadData();
                    isFirstLoad = false;
                }
            }

        }
        private async Task loadData()
        {
            // A load already running makes this call return at once instead of queuing a second
            // one.
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            await AppData.ShowWaitForm();
            // The continuation runs on the UI synchronization context whether GetOrderLabel
            // succeeds or faults, so the wait form is closed and IsBusy cleared in both cases.
            await viewModel.GetOrderLabel(order.ID).ContinueWith(async a =>
              {
                  await AppData.CloseWaitForm();
                  IsBusy = false;
              }, TaskScheduler.FromCurrentSynchronizationContext()
            );
        }
        private void EndRefresh(object sender, System.EventArgs e)
        {
            (sender as ListView)?.EndRefresh();
        }

        /// <summary>
        /// PrintLabel receives the site, part and the menu's Func_ID, and calls back with the
        /// printer, format, quantity and report ID it settled on. The callback prints the rows of
        /// sql, and any exception inside it becomes false. An exception from PrintLabel itself is
        /// shown, logged and returns false; otherwise the result is true.
        /// </summary>
        public async Task<bool> PrintData(ContentPage page, string sql, string SiteCode,string PartCode)
        {
            try
            {
                await PluginLib.PrintCommon.PrintLabel(page, SiteCode,PartCode ,  CurrUserMenu.Func_ID, async (printerName, dtFromat, printQty,reportid) =>
                 {
                     try
                     { 
                         return await PluginLib.PrintCommon.StartPrintLabel(page, printerName, sql, dtFromat, printQty,reportid); 
                     }
                     catch (Exception )
                     {
                         return false;
                     }
                 });

            }
            catch (Exception ex)
            {
               await AppData.ShowMsg("系统提醒", ex.Message);
                await AppData.session.AppendLog(nameof(FrmLabelPrintHist) + ".PrintData", LogOPTTypeEnum.system, ex.Message,ex.StackTrace);
                return false;
            }
            return true;
        }

        internal async Task<bool> RePrintNumber(ContentPage page, string ID)
        {
            try
            {
                // Single quotes are doubled before being placed in the literal; for example, O'1
                // becomes O''1. The filter is on the order detail, so every label of the order is
                // selected.
                string sql = $"Select l.*,ol.UpdateTime PrintDate from OrderLabel ol inner join VB_Label l on ol.Label_ID = l.ID where ol.OrderDetail_ID='{ID?.Replace("'", "''")}'";
                return await PrintData(page, sql,order.Site_Code,order.Part_Code);
            }
            catch (Exception ex)
            {
                await AppData.session.AppendLog(nameof(RePrintNumber), LogOPTTypeEnum.system, ex.Message,ex.StackTrace);
            }
            return false;
        }

        internal async Task<bool> PrintLabel(ContentPage page, string ID)
        {
            try
            {
                // Filters on the label's own ID, so only that one label is selected.
                string sql = $"Select l.*,ol.UpdateTime PrintDate from OrderLabel ol inner join VB_Label l on ol.Label_ID = l.ID where l.ID='{ID?.Replace("'", "''")}'";
                return await PrintData(page, sql, order.Site_Code, order.Part_Code);
            }
            catch (Exception ex)
            {
                await AppData.session.AppendLog(nameof(PrintLabel), LogOPTTypeEnum.system, ex.Message, ex.StackTrace);
            }
            return false;
        }
        private async void btnRePrint_Clicked(object sender, EventArgs e)
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            // IsBusy is set before the prompt so another tap can't start a second reprint while
            // the dialog is open; cancelling clears it again.
            bool isRePrint = await DisplayAlert("系统提示", "您确定全部重新打印吗？\r\n", "确定", "取消");
            if (!isRePrint)
            {
                IsBusy = false;
                return;
            }
            await RePrintNumber(this,order.ID);
            IsBusy = false;
        }

        private async void btnOneRePrint_Clicked(object sender, EventArgs e)
        {
            if(sender is Button btn)
            {
                // Each row's button carries its GridModel, and S1 is passed on as the label ID.
                if(btn.CommandParameter is GridModel gd)
                {
                    if (IsBusy)
                    {
                        return;
                    }
                    IsBusy = true; 
                    await PrintLabel(this, gd.S1);
                    IsBusy = false;
                }
            }
        }
    }
}
