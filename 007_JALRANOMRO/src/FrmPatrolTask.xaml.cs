/*
 * Drives a Xamarin.Forms page for working through patrol task items: it binds a
 * PatrolTaskItemViewModel and passes scan, next, OK/NG, input and cancel actions on to it.
 * GetFocused is handed to the view model as a callback, so after each step focus returns to either
 * the scan field or the value input. When opened with a menu, the first appearance loads settings
 * and two list boxes. Two history buttons open FrmPatrolTaskItems, with IsBusy guarding against
 * double pushes.
 */
using JALRANO.Core;
using Newtonsoft.Json;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.MRO
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmPatrolTask : ContentPage
    {
        PatrolTaskItemViewModel viewModel;
        private UserMenu CurrUserMenu;
        /// <summary>
        /// OnAppearing runs again each time the page reappears, for example after returning from a
        /// history page, so this flag keeps the loading to the first time.
        /// </summary>
        bool isFirstLoad = true;
        /// <summary>
        /// Leaves CurrUserMenu null, so OnAppearing loads nothing for pages built this way.
        /// </summary>
        public FrmPatrolTask()
        {
            InitializeComponent();

            viewModel = new PatrolTaskItemViewModel();
            viewModel.TableKey = "Patrol";
            viewModel.IsShowScanText = true;
            BindingContext = viewModel;

            this.txtScanText.Focus();
        }


        /// <param name="menu">菜单</param>
        public FrmPatrolTask(UserMenu menu)
        {
            CurrUserMenu = menu;
            InitializeComponent();

            viewModel = new PatrolTaskItemViewModel();

            viewModel.TableKey = "Patrol";
            // With IsShowCD false, GetFocused sends focus to the scan field.
            viewModel.IsShowCD = false;

            BindingContext = viewModel;

            this.txtScanText.Focus();
        }


        protected async override void OnAppearing()
        {
            base.OnAppearing();

            if (CurrUserMenu != null)
            {
                // Set on every appearance with a menu, not only on the first load.
                AppData.IsAllowClose = false;
                if (isFirstLoad)
                {
                    isFirstLoad = false;
                    await viewModel.LoadSetting(CurrUserMenu);
                    await AppData.session.GetListBox("MES_CheckStatus");
                    ///获取巡检规则类型
                    await AppData.session.GetListBox("RuleType");
                }

            }

        }

        private async void Scan_Clicked(object sender, EventArgs e)
        {

            // With no text, the scanner popup supplies the text and then runs the same ExecScan as
            // the typed-text path.
            if (string.IsNullOrWhiteSpace(viewModel.ScanText))
            {

                FrmScan s = new FrmScan();
                s.OnScaned += async (string result) =>
                 {
                     viewModel.ScanText = result;
                     await viewModel.ExecScan(GetFocused);
                 };
                await JALRANO.Core.Popup.Services.PopupNavigation.Instance.PushAsync(s, true);
            }
            else
            {
                await viewModel.ExecScan(GetFocused);
            }
        }


        /// <summary>
        /// When IsShowCD is true and RuleType is "0", no field receives focus.
        /// </summary>
        void GetFocused()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                if (viewModel.IsShowCD)
                {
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


            // OK stores "1" and NG stores "0" as the CheckValue before ShowResultBtn runs.
            viewModel.currPatrolTaskItem.CheckValue = "1";

            await viewModel.ShowResultBtn();




        }

        private async void NG_Clicked(object sender, EventArgs e)
        {



            viewModel.currPatrolTaskItem.CheckValue = "0";


            await viewModel.ShowResultBtn();

        }

        private async void txtInput_Completed(object sender, EventArgs e)
        {
            // Only continues once a value has been entered.
            if (!string.IsNullOrWhiteSpace(viewModel.currPatrolTaskItem.CheckValue))
            {
                await viewModel.ShowResultBtn();
            }
        }

        private void Cancel_Clicked(object sender, EventArgs e)
        {
            // Because IsShowCD is now false, GetFocused moves focus back to the scan field.
            viewModel.IsShowCD = false;
            GetFocused();
        }

        private async void ShowHis_Clicked(object sender, EventArgs e)
        {

            // ContinueWith runs whether PushAsync succeeds or fails, and does so on the UI
            // context, so IsBusy is reset either way.
            if (IsBusy) { return; }
            IsBusy = true;
            // Passes this page's own view model, so the history page shares its state.
            FrmPatrolTaskItems frm = new FrmPatrolTaskItems(CurrUserMenu, viewModel);

            frm.Title = $"{this.Title}-检验项目历史";
            await Navigation.PushAsync(frm).ContinueWith(a =>
            {
                IsBusy = false;
            }, System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());

        }

        private async void btnHist_Clicked(object sender, EventArgs e)
        {

            if (IsBusy) { return; }
            IsBusy = true;

            // Uses a separate view model given this page's task and current item, so loading the
            // detail history leaves this page's view model unchanged.
            PatrolTaskItemViewModel view = new PatrolTaskItemViewModel();
            view.TableKey = "Patrol";
            view.patrolTask = viewModel.patrolTask;
            view.currPatrolTaskItem = viewModel.currPatrolTaskItem;
            await view.BindHistDataDetail();
            FrmPatrolTaskItems frm = new FrmPatrolTaskItems(CurrUserMenu, view);

            frm.Title = $"{this.Title}-检验项目历史";
            await Navigation.PushAsync(frm).ContinueWith(a =>
            {
                IsBusy = false;
            }, System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());
        }
    }


}
