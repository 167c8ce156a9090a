/*
 * Shows a list of patrol tasks through a bound view model, loading settings, two list-box lookups
 * and the first page of data on the first appearance when the page was opened with a menu.
 * Pull-to-refresh resets the page to zero and reloads, the more button advances the page and
 * reloads, and tapping a task loads its detail and pushes a detail page. The page's IsBusy flag is
 * shared by loading and tapping so that one of them runs at a time.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using JALRANO.Core;
namespace JALRANO.MRO
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmPatrolTaskList : ContentPage
    {
        private PatrolTaskViewModel viewModel;

        private UserMenu CurrUserMenu;
        public FrmPatrolTaskList()
        {
            InitializeComponent();
            viewModel = new PatrolTaskViewModel();
            viewModel.TableKey = "Patrol";
            this.BindingContext = viewModel;
        }

        public FrmPatrolTaskList(UserMenu menu)
        {
            CurrUserMenu = menu;
            InitializeComponent();
            viewModel = new PatrolTaskViewModel();
            viewModel.TableKey = "Patrol";
            this.BindingContext = viewModel;
        }

        /// <summary>
        /// Cleared on the first appearance so that returning from the detail page does not reload
        /// and reset the list.
        /// </summary>
        bool isFirstLoad = true;
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            // A page built with the parameterless constructor has no menu, so it loads nothing.
            if (CurrUserMenu != null)
            {
                AppData.IsAllowClose = false;

                if (isFirstLoad)
                {
                    isFirstLoad = false;
                    await viewModel.LoadSetting(CurrUserMenu);
                    await AppData.session.GetListBox("MES_CheckStatus");
                    await AppData.session.GetListBox("RuleType");
                    await this.loadData();
                }

            }


        }

        private async void ListView_RefreshingAsync(object sender, EventArgs e)
        {
            var listView = sender as ListView;
            if (listView != null)
            {
                viewModel.page = 0;
                // This continuation is given no UI scheduler, so EndRefresh is sent to the main
                // thread; it also runs when loadData returned early because a load was already in
                // progress.
                await this.loadData().ContinueWith(a=> {
                    Device.BeginInvokeOnMainThread(() => {
                        listView.EndRefresh();
                    });
                });
            }
        }

        private async Task loadData()
        {
            if (this.IsBusy)
            {
                return;
            }
            this.IsBusy = true;
            await AppData.ShowWaitForm(null);
            // The continuation runs on the UI context whether BindData completes or faults, and
            // Unwrap makes loadData wait until the wait form is closed and IsBusy is cleared.
            await viewModel.BindData().ContinueWith(async a =>
            {
                await AppData.CloseWaitForm();
                this.IsBusy = false;
            }, TaskScheduler.FromCurrentSynchronizationContext()).Unwrap();
        }

        async void patrolTaskList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (this.IsBusy)
            {
                return;
            }
            this.IsBusy = true;
            var item = e.Item as PatrolTask;
            if (item != null)
            {
                var view = new PatrolTaskItemViewModel();
                view.TableKey = viewModel.TableKey;
                view.patrolTask = item;
                await view.BindDataDetail();
                var frmPatrolTaskItems = new FrmPatrolTaskItems(this.CurrUserMenu,view);
                frmPatrolTaskItems.Title = string.Format("{0}-{1}", this.Title, "检验项目历史");
                await this.Navigation.PushAsync(frmPatrolTaskItems).ContinueWith(a=> {
                    this.IsBusy = false;
                }, TaskScheduler.FromCurrentSynchronizationContext());
            }
        }

        private async void BtnMore(object sender, EventArgs e)
        {
            if (this.IsBusy)
            {
                return;
            }
            // Refresh sets page 0, so the first tap on more requests page 1.
            viewModel.page = viewModel.page + 1;
            await this.loadData();
        }
    }
}
