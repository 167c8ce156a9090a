/*
 * Lists patrol check orders for a menu entry, 20 per page with the highest Number first, through a
 * view model bound as the page's BindingContext. On first appearance it loads four list-box
 * lookups once, then reloads the list each time the page appears. Pull-to-refresh reloads from the
 * first page, and the more button asks for the next one. IsBusy is a shared gate: loadData,
 * ShowDetail and ShowEdit return at once while it is set and clear it only after their awaited
 * work ends. Tapping a row and pressing a row's execute button open the same detail page with
 * different titles.
 */
using JALRANO.Core;
using JALRANO.Utility;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.MES
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmPatrolCheckOrder : ContentPage
    {
        bool isFirstLoad = true;
        public int pageSize = 20;

        PatrolCheckOrderViewModel viewModel;

        public string Filters = "";
        UserMenu CurrUserMenu;

        /// <summary>
        /// With this constructor viewModel and CurrUserMenu stay null, so OnAppearing loads
        /// nothing.
        /// </summary>
        public FrmPatrolCheckOrder()
        {
            InitializeComponent();
        }

        public FrmPatrolCheckOrder(UserMenu menu)
        {
            CurrUserMenu = menu;
            InitializeComponent();
            viewModel = new PatrolCheckOrderViewModel();
            BindingContext = viewModel;
        }


        protected async override void OnAppearing()
        {
            base.OnAppearing();
            if (CurrUserMenu != null)
            {
                AppData.IsAllowClose = false;
                if (isFirstLoad)
                {
                    // The flag is cleared before the lookups run, so a lookup that fails is not
                    // tried again on a later appearance.
                    isFirstLoad = false;
                    await AppData.session.GetListBox("MES_CheckStatus");
                    await AppData.session.GetListBox("MES_ExecutiveOrderStatus");
                    await AppData.session.GetListBox("MES_ScatterOrderStatus");
                    await AppData.session.GetListBox("RuleType");
                }
                await loadData(true);
            }
        }

        private async void TrlListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null)
            {
                return;
            }

            PatrolCheckOrder cur = (e.Item as PatrolCheckOrder);
            if (cur != null)
            {
                // Once navigation finishes, the selection is cleared on the main thread so the row
                // can be tapped again.
                await ShowDetail(cur).ContinueWith((a) =>
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        ListView v = sender as ListView;
                        if (v != null)
                        {
                            v.SelectedItem = null;
                        }
                    });
                });
            }
        }
        /// <summary>
        /// Page index sent to the view model: set to 0 by a refresh and raised by one on each
        /// more-load.
        /// </summary>
        int idx;
        private async void ListView_RefreshingAsync(object sender, EventArgs e)
        {
            ListView listView = sender as ListView;
            if (listView != null)
            {
                // The continuation may run off the UI thread, so EndRefresh is marshalled back to
                // the main thread.
                await loadData(true).ContinueWith((a) =>
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        listView.EndRefresh();
                    });
                });
            }
        }

        private async System.Threading.Tasks.Task loadData(bool isrefsh)
        {
            // A call made while busy leaves idx unchanged, so a skipped more-load does not skip a
            // page.
            if (IsBusy)
                return;

            IsBusy = true;

            if (isrefsh)
            {
                idx = 0;
            }
            else
            {
                idx++;
            }

            await AppData.ShowWaitForm();
            // With Filters " AND X" the where text becomes "IsDelete = 0 AND X"; with Filters
            // empty only deleted rows are excluded. The wait form is closed and IsBusy reset on
            // the captured UI context.
            await viewModel.ExecuteGetItemsCommand(isrefsh, string.Format("IsDelete = 0 {0}", Filters), "Number Desc", idx, this.pageSize).ContinueWith(async (a) =>
            {
                await AppData.CloseWaitForm();
                IsBusy = false;
            }, System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());
        }

        private async void BtnMore(object sender, EventArgs e)
        {
            await loadData(false);
        }

        private async void btnExec_Clicked(object sender, EventArgs e)
        {
            Button b = sender as Button;
            if (b != null)
            {
                PatrolCheckOrder cur = b.CommandParameter as PatrolCheckOrder;
                if (cur != null)
                {
                    await ShowEdit(cur);
                }

            }
        }

        private async System.Threading.Tasks.Task ShowDetail(PatrolCheckOrder patrolcheckorder)
        {
            if (IsBusy)
                return;
            IsBusy = true;


            FrmPatrolCheckOrderDetail frm = new FrmPatrolCheckOrderDetail(CurrUserMenu, patrolcheckorder);
            frm.Title = Title + "详细内容";

            // IsBusy is released only after the push completes, which blocks a second tap from
            // opening the page twice.
            await Navigation.PushAsync(frm).ContinueWith((a) =>
            {
                IsBusy = false;
            });
        }

        private async System.Threading.Tasks.Task ShowEdit(PatrolCheckOrder patrolcheckorder)
        {
            if (IsBusy)
                return;
            IsBusy = true;


            FrmPatrolCheckOrderDetail frm = new FrmPatrolCheckOrderDetail(CurrUserMenu, patrolcheckorder);
            // Same page and arguments as ShowDetail; only the title suffix differs.
            frm.Title = Title + "执行";

            await Navigation.PushAsync(frm).ContinueWith((a) =>
            {
                IsBusy = false;
            });
        }

    }
}
