/*
 * Shows a paged list of submitted records for a date range and lets the user withdraw one. The
 * first appearance with a menu sets the range to the last 30 days, fetches the "MES_ProcessStatus"
 * list box, and loads. Every load goes through loadData, which passes the page index and both
 * dates to the view model. Pull-to-refresh, the More button, scanning and the confirm button all
 * reload through it. The page's IsBusy flag is the guard shared by loading, removal and date
 * checks.
 */
using JALRANO.Core;
using JALRANO.Core.Popup.Services;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.MES
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmSubmittedHist : ContentPage
    {
        /// <summary>
        /// Left null by the parameterless constructor.
        /// </summary>
        private SubmittedViewModel viewModel;
        private JALRANO.Core.UserMenu CurrUserMenu;
        /// <summary>
        /// Makes the date default and first load happen once, not each time the page reappears.
        /// </summary>
        bool isFirstLoad = true;
        /// <summary>
        /// Page number sent to the view model: pull-to-refresh sets it to zero and the More button
        /// raises it.
        /// </summary>
        private int pageindex;
        public FrmSubmittedHist()
        {
            
            InitializeComponent();
        }


        public FrmSubmittedHist(JALRANO.Core.UserMenu menu)
        {
            this.CurrUserMenu = menu;
            InitializeComponent();
            viewModel = new SubmittedViewModel();
            this.BindingContext = viewModel;
        }
        public FrmSubmittedHist(JALRANO.Core.UserMenu menu,string number)
        {
            this.CurrUserMenu = menu;
            InitializeComponent();
            viewModel = new SubmittedViewModel();
            // Set before binding so the view model holds the number from the start.
            viewModel.Number = number;
            this.BindingContext = viewModel;
        }
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            if (this.CurrUserMenu != null)
            {
                AppData.IsAllowClose = false;
                if (isFirstLoad==true)
                {
                    this.BeginDatePicker.Date = DateTime.Now.AddDays(-30);
                    isFirstLoad = false;
                    // The list box is fetched before the first list load.
                    await AppData.session.GetListBox("MES_ProcessStatus");
                    await loadData();
                }
            }
        }

        private async void ListView_RefreshingAsync(object sender, EventArgs e)
        {
            ListView LView = sender as ListView;
            if (LView != null)
            {
                this.pageindex = 0;
                // ContinueWith ends the refresh spinner even if loadData returned early because it
                // was busy, or threw; it can run off the UI thread, hence BeginInvokeOnMainThread.
                await loadData().ContinueWith(a =>
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        LView.EndRefresh();
                    });
                });
            }
        }

        private async Task loadData()
        {
            // A call made while another is running is dropped, not queued.
            if (this.IsBusy)
            {
                return;
            }
            this.IsBusy = true;
            await AppData.ShowWaitForm();
            string begindate, enddate;
            begindate = this.BeginDatePicker.Date.ToShortDateString();
            // The end date is moved forward one day, so equal begin and end pickers still span one
            // day.
            enddate = this.EndDatePicker.Date.AddDays(1).ToShortDateString();
            try
            {
                await this.viewModel.GetSubmitedList(this.pageindex, begindate, enddate);
            }
            finally
            {
                // Runs even if the query throws, so the wait form closes and IsBusy is cleared.
                await AppData.CloseWaitForm();
                this.IsBusy = false;
            }
        }

        private async void BtnMore(object sender, EventArgs e)
        {
            // The index is raised only when a load can start.
            if (this.IsBusy)
            {
                return;
            }
            this.pageindex++;
            await loadData();
        }
        private async void Button_Clicked(object sender, EventArgs e)
        {
            if (this.IsBusy)
            {
                return;
            }
             // IsBusy is held through the whole confirm-and-remove sequence, so loads and other
             // removals are refused meanwhile.
             this.IsBusy = true;
            Button button = sender as Button;
            if (button != null)
            {
                // The row's item arrives as CommandParameter; anything that is not a Submited is
                // ignored.
                object btnParent = button.CommandParameter;
                Submited submitd = btnParent as Submited;
                if (submitd != null)
                {
                    bool isDel = await this.DisplayAlert("系统提示", "确定要撤销单据吗？", "确定撤销", "返回");
                    if (isDel)
                    {
                        await this.viewModel.RemoveSubmited(submitd);
                    }
                }
            }
             this.IsBusy = false;
        }


        private async void OnDateSelected(object sender, EventArgs e)
        {
            if (this.IsBusy)
            {
                return;
            }
             this.IsBusy = true;
            await AppData.ShowWaitForm();
            string begindate, enddate;
            begindate = this.BeginDatePicker.Date.ToShortDateString();
            enddate = this.EndDatePicker.Date.AddDays(1).ToShortDateString();
            // Keeps the range ordered by moving the end date up to the begin date; no reload
            // happens here, OkConfirm_Clicked does that.
            if ((BeginDatePicker.Date) > (EndDatePicker.Date))
                EndDatePicker.Date = BeginDatePicker.Date;
            await AppData.CloseWaitForm();
            this.IsBusy = false;
        }
        private async void Scan_Clicked(object sender, EventArgs e)
        {
            FrmScan scan = new FrmScan();
            scan.OnScaned += async (result) =>
            {
                // The scan result replaces Number, and the list reloads at the current page index.
                this.viewModel.Number = result;
                await loadData();
            };
            await PopupNavigation.Instance.PushAsync(scan);
        }

        private async void OkConfirm_Clicked(object sender, EventArgs e)
        {
            await loadData();
        }
    }
}
