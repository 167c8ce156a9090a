/*
 * Shows the maintenance task list, backed by a view model whose TableKey is "Maintain". On first
 * appearance it loads menu settings and two list boxes, then the data. Pull-to-refresh restarts
 * paging, and the more button loads the next page. Tapping a task binds its details and opens the
 * item page. The page's IsBusy flag keeps loads and taps from overlapping.
 */
using System;
using System.Threading.Tasks;
using JALRANO.Core;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.MRO
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmMaintainTaskList : ContentPage
    {
        PatrolTaskViewModel viewModel;
        UserMenu CurrUserMenu;
        public FrmMaintainTaskList()
        {
            InitializeComponent();
            viewModel = new PatrolTaskViewModel();
            viewModel.TableKey = "Maintain";
            BindingContext = viewModel;
        }
        /// <summary>
        /// Only this constructor sets the menu; after the parameterless one, OnAppearing loads
        /// nothing.
        /// </summary>
        public FrmMaintainTaskList(UserMenu menu)
        {
            this.CurrUserMenu = menu;
            InitializeComponent();
            viewModel = new PatrolTaskViewModel();
            viewModel.TableKey = "Maintain";
            BindingContext = viewModel;
        }
        /// <summary>
        /// Makes the setup run once per page instance, so returning from a pushed page does not
        /// reload the list.
        /// </summary>
        bool isFirstLoad = true;
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            if (CurrUserMenu != null)
            {
                AppData.IsAllowClose = false; ;
                if (isFirstLoad == true)
                {
                    this.isFirstLoad = false;
                    // Settings and both list boxes are awaited before the first data load.
                    await this.viewModel.LoadSetting(CurrUserMenu);
                    await AppData.session.GetListBox("MES_CheckStatus");
                    await AppData.session.GetListBox("RuleType");
                    await loadData();
                }
            }
        }
        private async void ListView_RefreshingAsync(object sender, EventArgs e)
        {
            ListView listView = sender as ListView;
            if (listView != null)
            {
                this.viewModel.page = 0;
                await loadData().ContinueWith(a =>
                {
                    // The continuation runs on the default scheduler, so EndRefresh is sent back
                    // to the main thread.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        listView.EndRefresh();
                    });

                });
            }
        }
        private async Task loadData()
        {
            if (IsBusy)
                return;
            IsBusy = true;
            await AppData.ShowWaitForm(null);
            // The continuation runs whether BindData succeeds or faults, so the wait form closes
            // and IsBusy clears either way. Unwrap lets the await wait for that async
            // continuation.
            await this.viewModel.BindData().ContinueWith(async a =>
             {
                 await AppData.CloseWaitForm();
                 IsBusy = false;
             }, TaskScheduler.FromCurrentSynchronizationContext()).Unwrap();
        }

        private async void patrolTaskList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (IsBusy)
                return;
            IsBusy = true;
            PatrolTask patrol = e.Item as PatrolTask;
            if (patrol != null)
            {
                PatrolTaskItemViewModel view = new PatrolTaskItemViewModel();
                view.TableKey = this.viewModel.TableKey;
                view.patrolTask = patrol;
                await view.BindDataDetail();

                FrmPatrolTaskItems frm = new FrmPatrolTaskItems(CurrUserMenu, view);
                frm.Title = string.Format("{0}-{1}", this.Title, "检验项目历史");

                // IsBusy clears only after navigation finishes, which blocks repeat taps until
                // then.
                await Navigation.PushAsync(frm).ContinueWith(a =>
                {
                    IsBusy = false;
                }, TaskScheduler.FromCurrentSynchronizationContext());
            }

        }

        private async void BtnMore(object sender, EventArgs e)
        {
            if (IsBusy)
                return;
            // Page 2 becomes 3 before loadData binds.
            this.viewModel.page = this.viewModel.page + 1;
            await loadData();
        }
    }
}
