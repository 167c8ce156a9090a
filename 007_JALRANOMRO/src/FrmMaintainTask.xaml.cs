/*
 * Drives a maintenance-task page bound to a PatrolTaskItemViewModel whose TableKey is "Maintain".
 * A scan either opens a scanner popup when no scan text is present or runs ExecScan at once. The
 * view model gets GetFocused as a callback so it can move focus after a scan or a Next. OK and NG
 * write "1" or "0" into the current item's CheckValue before calling ShowResultBtn. The two
 * history buttons push a FrmPatrolTaskItems page and use IsBusy to block repeat taps until the
 * push completes.
 */
using JALRANO.Core;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.MRO
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmMaintainTask : ContentPage
    {
        /// <summary>
        /// Single view model shared by every handler on this page.
        /// </summary>
        PatrolTaskItemViewModel viewModel;
        JALRANO.Core.UserMenu CurrUserMenu;
        /// <summary>
        /// OnAppearing runs each time the page is shown, including on return from a history page,
        /// so this flag limits loading to the first time.
        /// </summary>
        bool isFirstLoad = true;
        /// <summary>
        /// CurrUserMenu stays null here, so OnAppearing loads no settings or list boxes.
        /// </summary>
        public FrmMaintainTask()
        {
            InitializeComponent();
            this.viewModel = new PatrolTaskItemViewModel();
            viewModel.TableKey = "Maintain";
            viewModel.IsShowScanText = true;
            this.BindingContext = this.viewModel;
            this.txtScanText.Focus();
        }

        public FrmMaintainTask(UserMenu menu)
        {
            // Stored before InitializeComponent so OnAppearing and the history pages can use it.
            CurrUserMenu = menu;
            InitializeComponent();
            this.viewModel = new PatrolTaskItemViewModel();
            viewModel.TableKey = "Maintain";
            viewModel.IsShowCD = false;
            this.BindingContext = this.viewModel;
            this.txtScanText.Focus();
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();
            

            if (CurrUserMenu != null)
            {
                // Set on every appearance while a menu is present, not only the first.
                AppData.IsAllowClose = false;
                if (this.isFirstLoad)
                {
                    isFirstLoad = false;
                    // Settings and both list boxes are awaited one after another.
                    await viewModel.LoadSetting(CurrUserMenu);
                    await AppData.session.GetListBox("MES_CheckStatus");
                    await AppData.session.GetListBox("RuleType");
                }
            }
        }

        private async void Scan_Clicked(object sender, EventArgs e)
        {
            // Empty or whitespace text opens the scanner, and its result is written to ScanText
            // before ExecScan runs, so the scan uses that value.
            if (string.IsNullOrWhiteSpace(viewModel.ScanText))
            {

                FrmScan scan = new FrmScan();
                scan.OnScaned += async (string result) =>
                {
                    viewModel.ScanText = result;
                    await viewModel.ExecScan(GetFocused);
                };
                await JALRANO.Core.Popup.Services.PopupNavigation.Instance.PushAsync(scan, true);
            }
            else
            {
                await viewModel.ExecScan(GetFocused);
            }
       }

        private void GetFocused()
        {
            // Marshalled to the main thread because the view model may call this from a
            // continuation that is not on the UI thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                if (viewModel.IsShowCD)
                {
                    // With the detail panel shown and RuleType "0", focus is left unchanged.
                    if (viewModel.currPatrolTaskItem.RuleType != "0")
                    {
                        this.txtInput.Focus();
                    }
                }
                else
                {
                    this.txtScanText.Focus();
                }
            });
        }

        private async void Next_Clicked(object sender, EventArgs e)
        {
           await viewModel.GoNext(GetFocused);
        }

        private async void Ok_Clicked(object sender, EventArgs e)
        {
            viewModel.currPatrolTaskItem.CheckValue = "1";
            await viewModel.ShowResultBtn();
        }

        private async void NG_Clicked(object sender, EventArgs e)
        {
            viewModel.currPatrolTaskItem.CheckValue = "0";
            await viewModel.ShowResultBtn();
        }

        //完成输入
        private async void txtInput_Completed(object sender, EventArgs e)
        {
            // Submits only when a value has been entered.
            if (!string.IsNullOrWhiteSpace(viewModel.currPatrolTaskItem.CheckValue))
            {
                await viewModel.ShowResultBtn();
            }
        }

        private void Cancel_Clicked(object sender, EventArgs e)
        {
            viewModel.IsShowCD = false;
            // IsShowCD is now false, so this moves focus back to the scan box.
            GetFocused();
        }

        private async void ShowHis_Clicked(object sender, EventArgs e)
        {
            if (this.IsBusy)
                return;
            this.IsBusy = true;
            // Passes this page's own view model, so the history page works on the same state.
            FrmPatrolTaskItems frmPatrol = new FrmPatrolTaskItems(CurrUserMenu, viewModel);
            frmPatrol.Title = string.Format("{0}-{1}", this.Title, "检验项目历史");
            // The continuation runs on the captured UI context, so IsBusy is cleared on the UI
            // thread.
            await Navigation.PushAsync(frmPatrol).ContinueWith((a) =>
            {
                this.IsBusy = false;
            }, System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());
        }

        private async void btnHist_Clicked(object sender, EventArgs e)
        {
            if (this.IsBusy)
                return;
            this.IsBusy = true;

            // A separate view model, so BindHistDataDetail fills it and not the one this page is
            // bound to.
            PatrolTaskItemViewModel view = new PatrolTaskItemViewModel
            {
                TableKey = "Maintain",
                patrolTask = viewModel.patrolTask,
                currPatrolTaskItem = viewModel.currPatrolTaskItem,
            };

            await view.BindHistDataDetail();
            FrmPatrolTaskItems frmPatrol = new FrmPatrolTaskItems(CurrUserMenu, view);
            frmPatrol.Title = string.Format("{0}-{1}", this.Title, "检验项目历史");
            await Navigation.PushAsync(frmPatrol).ContinueWith((a) =>
            {
                this.IsBusy = false;
            }, System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());
        }
    }
}
