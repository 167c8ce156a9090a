/*
 * Looks up an executive order by a typed or scanned number and prints, reprints or prints per-row
 * PID labels for it. The menu constructor builds the view model and binds it as the page context.
 * Every action first checks IsBusy, then shows the wait form and hands the work to the view model.
 * When it finishes, the wait form closes and IsBusy is cleared. Printing goes through
 * PrintCommon.PrintLabel, which calls back with printer settings that are passed on to the view
 * model.
 */
using JALRANO.Core;
using JALRANO.Utility;
using JALRANO.Core.Popup.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json.Linq;

namespace JALRANO.MES
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmExecutivePrintList : ContentPage
    {
        /// <summary>
        /// Only the menu constructor assigns this, and every handler below dereferences it, so the
        /// page needs that constructor.
        /// </summary>
        private ExecutiveOrderViewModel viewModel;
        UserMenu CurrUserMenu = null;
        /// <summary>
        /// OnAppearing runs each time the page is shown, so this flag limits the status list fetch
        /// to the first appearance of each instance.
        /// </summary>
        private bool isFirstLoad = true;
        public FrmExecutivePrintList()
        {
            InitializeComponent();
        }

        public FrmExecutivePrintList(UserMenu menu)
        {
            isFirstLoad = true;
            this.CurrUserMenu = menu;
            InitializeComponent();
            this.BindingContext = this.viewModel = new ExecutiveOrderViewModel(this.CurrUserMenu);
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();
            // A page built with the parameterless constructor skips this block entirely.
            if (this.CurrUserMenu != null)
            {
                AppData.IsAllowClose = false;
                if (isFirstLoad)
                {
                    isFirstLoad = false;
                    await AppData.session.GetListBox("MES_ExecutiveOrderStatus");
                }
            }
        }

        private async System.Threading.Tasks.Task loadData()
        {
            // Drops repeated taps while a query is still running.
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            await AppData.ShowWaitForm();
            // The continuation is scheduled on the captured UI context, so closing the wait form
            // and resetting IsBusy happen on the UI thread.
            await viewModel.GetExecutiveOrder().ContinueWith(async (a) =>
            {
                await AppData.CloseWaitForm();
                IsBusy = false;
            }, System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// 扫码
        /// </summary>
        private async void Scan_Clicked(object sender, EventArgs e)
        {
            JALRANO.Core.FrmScan frm = new JALRANO.Core.FrmScan();
            frm.OnScaned += new FrmScan.OnEventHandler(async (result) =>
            {
                // The scanned text replaces the order number before the query runs, so loadData
                // searches for what was scanned.
                viewModel.executiveOrder.Number = result;
                await loadData();
            });
            await PopupNavigation.Instance.PushAsync(frm, true);
        }

        private async void OkConfirm_Clicked(object sender, EventArgs e)
        {
            await loadData();
        }

        //打印
        private async void btnPrint_Clicked(object sender, EventArgs e)
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            await AppData.ShowWaitForm();
            // The order's site and part codes, the menu's function ID and the work-order label
            // spec choose the label. The callback receives the printer name, data, copy count,
            // print type and report ID, and returns the result of PrintNumber.
            await PrintCommon.PrintLabel(viewModel.executiveOrder.SiteCode,viewModel.executiveOrder.PartCode, CurrUserMenu.FuncID, LabelSpecCoe.工单标签,async (printerName, dt, isprint,printQty,ptType,ReportID) =>
            {
                return await viewModel.PrintNumber(this, ptType, printerName, dt, printQty,ReportID);
            })
            .ContinueWith(async (a) =>
            {
                await AppData.CloseWaitForm();
                IsBusy = false;
                // A failed print is reported in an alert that shows the innermost exception's
                // message.
                if (a.IsFaulted)
                {
                    Device.BeginInvokeOnMainThread(async () => await DisplayAlert("打印", a.Exception.GetBaseException().Message, "OK"));
                }
            }, System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());
        }

        //补打
        private async void btnRePrint_Clicked(object sender, EventArgs e)
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            await AppData.ShowWaitForm();
            await PrintCommon.PrintLabel(viewModel.executiveOrder.SiteCode, viewModel.executiveOrder.PartCode, CurrUserMenu.FuncID, LabelSpecCoe.工单标签, async (printerName, dt, isprint, printQty, ptType,ReportID) =>
            {
                // Same flow as printing, but the callback calls RePrintNumber.
                return await viewModel.RePrintNumber(this, ptType, printerName, dt, printQty, ReportID);
            })
            .ContinueWith(async (a) =>
            {
                await AppData.CloseWaitForm();
                IsBusy = false;
                if (a.IsFaulted)
                {
                    Device.BeginInvokeOnMainThread(async () => await DisplayAlert("打印", a.Exception.GetBaseException().Message, "OK"));
                }
            }, System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());
        }

        //单条打印PID标签
        private async void btnOneRePrint_Clicked(object sender, EventArgs e)
        {
            Button obj = sender as Button;
            if (obj != null)
            {
                // The tapped button carries its grid row as CommandParameter; anything other than
                // a GridModel is ignored.
                object currrec = obj.CommandParameter;
                GridModel currRow = currrec as GridModel;
                if (currRow != null)
                {
                    // The busy check comes after the row checks, so a tap with no row leaves
                    // IsBusy untouched.
                    if (IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;
                    await AppData.ShowWaitForm();
                    await PrintCommon.PrintLabel(viewModel.executiveOrder.SiteCode, viewModel.executiveOrder.PartCode, CurrUserMenu.FuncID, LabelSpecCoe.工单标签,
                    async (printerName, dt, isprint, printQty, ptType,ReportID) =>
                    {
                        // The row's S1 value is passed along, so only that row's PID label is
                        // printed.
                        return await viewModel.PrintPID(this, ptType, printerName, dt, printQty, currRow.S1, ReportID);
                    });
                    // No continuation or alert is used here; the wait form closes and IsBusy
                    // clears once the awaited print returns.
                    await AppData.CloseWaitForm();
                    IsBusy = false;
                }
            }
        }
    }
}
