/*
 * A Xamarin.Forms page that lists patrol task items through a bound view model and fetches further
 * pages of history detail on request. When built with a menu, appearing sets AppData.IsAllowClose
 * to false. The more-button handler uses the page's IsBusy flag as a re-entry guard around the
 * load and the wait form.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JALRANO.Core;

namespace JALRANO.MRO
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmPatrolTaskItems : ContentPage
    {
        PatrolTaskItemViewModel viewModel;
        UserMenu CurrUserMenu;
        bool isFirstLoad = true;
        public FrmPatrolTaskItems()
        {
            InitializeComponent();
            viewModel = new PatrolTaskItemViewModel();
            BindingContext = viewModel;
        }
        /// <summary>
        /// Binds the caller's view model instead of creating one, so paging advances that shared
        /// instance.
        /// </summary>
        public FrmPatrolTaskItems(UserMenu menu, PatrolTaskItemViewModel _viewModel)
        {
            isFirstLoad = true;
            CurrUserMenu = menu;
            InitializeComponent();
            BindingContext = viewModel = _viewModel;

        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Only the menu constructor sets CurrUserMenu, so the parameterless form skips this.
            if (CurrUserMenu != null)
            {
                AppData.IsAllowClose = false;

                if (isFirstLoad)
                {
                    isFirstLoad = false;
                }
            }
        }

        void TrlListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
        }
        private async void BtnMore(object sender, EventArgs e)
        {
            // Repeated taps during a load return here before page is incremented, so each accepted
            // tap advances exactly one page.
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            viewModel.page++;

            await AppData.ShowWaitForm(null);
            // The continuation runs on the UI context even if loading faults, so the wait form
            // closes and IsBusy resets; Unwrap makes the await include it.
            await viewModel.BindHistDataDetail().ContinueWith(async a =>
            {
                await AppData.CloseWaitForm();
                IsBusy = false;
            }, TaskScheduler.FromCurrentSynchronizationContext()).Unwrap();
        }
    }
}
