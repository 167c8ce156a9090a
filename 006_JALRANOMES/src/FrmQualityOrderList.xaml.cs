/*
 * Shows a paged list of quality orders through a QualityOrderViewModel, which is the page's
 * binding context and is created only by the constructor that takes a menu. On its first
 * appearance with a menu, the page loads two list-box lookups and then page 0. Pull-to-refresh,
 * scanning and the confirm button reset pageindex to 0 before calling loadData, and the more
 * button advances it by one. IsBusy gates loading and both row buttons, which open the detail or
 * rework page for the QualityOrder bound to the tapped button.
 */
using JALRANO.Core;
using JALRANO.Core.Popup.Pages;
using JALRANO.Core.Popup.Services;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.MES
{
    /// <summary>
    /// 工序质检列表
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmQualityOrderList : ContentPage
    {
        public FrmQualityOrderList()
        {
            InitializeComponent();
        }
        public FrmQualityOrderList(UserMenu menu)
        {
            CurrUserMenu = menu;
            InitializeComponent();
            _viewModel = new QualityOrderViewModel();

            this.BindingContext = _viewModel;
        }

        private QualityOrderViewModel _viewModel;
        UserMenu CurrUserMenu = null;
        /// <summary>
        /// Limits the lookups and the initial load to the first appearance, so coming back from a
        /// pushed edit page does not reload the list.
        /// </summary>
        bool isFirstLoad = true;
        /// <summary>
        /// Zero-based page number passed to GetScatterQualityList; after two taps on the more
        /// button it is 2.
        /// </summary>
        int pageindex = 0;

        protected async override void OnAppearing()
        {
            base.OnAppearing();
            if (CurrUserMenu != null)
            {
                AppData.IsAllowClose = false;
                if (isFirstLoad == true)
                {
                    isFirstLoad = false;
                    // Both lookups are awaited in turn, so they finish before the list is
                    // requested.
                    await AppData.session.GetListBox("MES_ScatterOrderStatus");
                    await AppData.session.GetListBox("MES_QualityOrderStatus");
                    await loadData();
                }
            }
        }

        async void ListView_RefreshingAsync(object sender, EventArgs e)
        {
            var listView = sender as ListView;
            if (listView != null)
            {
                pageindex = 0;
                // The continuation runs on the default scheduler, so EndRefresh is posted to the
                // main thread. It runs even when loadData returned early because it was busy, so
                // the spinner still stops.
                await loadData().ContinueWith(a =>
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        listView.EndRefresh();
                    });
                });
            }
        }


        private async Task loadData()
        {
            // IsBusy is the page's one re-entry guard, shared with the row buttons. A refresh or
            // scan that arrives mid-load is dropped, and its pageindex change stays
            // as set.
            if (this.IsBusy == true)
            {
                return;
            }
            this.IsBusy = true;
            await AppData.ShowWaitForm();

            // Runs on the UI context and also after a faulted load, so the wait form closes and
            // IsBusy is cleared either way.
            await _viewModel.GetScatterQualityList(pageindex).ContinueWith(async a =>
            {
                await AppData.CloseWaitForm();
                this.IsBusy = false;
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        async void BtnMore(object sender, EventArgs e)
        {
            // Checked before incrementing, so a tap during a load does not skip a page.
            if (IsBusy) return;
            pageindex++;
            await loadData();
        }

        async void Button_Clicked(object sender, EventArgs e)
        {
            if (this.IsBusy == true)
            {
                return;
            }
            // Held across the navigation push, so a double tap cannot push the page twice.
            this.IsBusy = true;
            var btn = sender as Button;
            if (btn != null)
            {
                var order = btn.CommandParameter as QualityOrder;
                if (order != null)
                {
                    var page = new FrmQualityOrderEdit(this.CurrUserMenu, order);
                    var lang = await AppData.session.GetMsg("Detail");
                    // For example, a list titled "X" gives "X" followed by the localized "Detail"
                    // text.
                    page.Title = string.Format("{0}{1}", this.Title, lang);

                    await this.Navigation.PushAsync(page);
                }
            }

            this.IsBusy = false;
        }

        async void RemoveButton_Clicked(object sender, EventArgs e)
        {
            if (this.IsBusy == true)
            {
                return;
            }
            this.IsBusy = true;

            var btn = sender as Button;
            if (btn != null)
            {
                var order = btn.CommandParameter as QualityOrder;
                if (order != null)
                {
                    var page = new FrmQualityOrderReworkEdit(this.CurrUserMenu, order);
                    // The rework page takes the tapped button's text as its title.
                    page.Title = btn.Text;
                    await this.Navigation.PushAsync(page);
                }
            }

            this.IsBusy = false;
        }


        async void Scan_Clicked(object sender, EventArgs e)
        {
            var wbs = new FrmScan();
            // Each tap creates a new scanner popup. Its result becomes the view model's Number
            // filter, and the list reloads from the first page.
            wbs.OnScaned += async result =>
            {
                pageindex = 0;
                _viewModel.Number = result;

                await loadData();
            };

            await PopupNavigation.Instance.PushAsync(wbs, true);
        }

        async void OkConfirm_Clicked(object sender, EventArgs e)
        {
            pageindex = 0;
            await loadData();
        }
    }
}
