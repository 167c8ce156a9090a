/*
 * A Xamarin.Forms page that lists scatter orders through a ScatterOrderViewModel bound as its
 * context, and opens edit or detail pages for a chosen order. Pull-to-refresh, the more button, a
 * scan result and the confirm button all reload through ReloadListAsync. The page's IsBusy flag is
 * shared by reloads and navigation, so a tap made while one is running is ignored. The menu given
 * to the constructor is passed on to each child page.
 */
using System;
using JALRANO.Core;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.MES
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmScatterOrderList : ContentPage
    {
        /// <summary>
        /// Makes the order status list box load only on the first appearance, not each time a child
        /// page is popped.
        /// </summary>
        private bool isFirstLoad = true;
        private ScatterOrderViewModel _viewModel;
        private UserMenu CurrUserMenu;

        public FrmScatterOrderList()
        {
            InitializeComponent();
        }
        public FrmScatterOrderList(UserMenu menu)
        {
            CurrUserMenu = menu;
            InitializeComponent();

            // The view model is created only in this constructor and becomes the binding context.
            _viewModel = new ScatterOrderViewModel();
            this.BindingContext = _viewModel;
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (CurrUserMenu != null)
            {
                AppData.IsAllowClose = false;
                if (isFirstLoad)
                {
                    isFirstLoad = false;
                    await AppData.session.GetListBox("MES_ScatterOrderStatus");
                }
            }
        }
        private async void ListView_RefreshingAsync(object sender, EventArgs e)
        {
            var listView = sender as ListView;
            if (listView != null)
            {
                // The continuation runs whether the reload succeeded or failed, and EndRefresh is
                // posted to the main thread so the refresh spinner always stops.
                await ReloadListAsync().ContinueWith((a) =>
                {
                    // back on original thread
                    Device.BeginInvokeOnMainThread(() => listView.EndRefresh());
                });
            }
        }
        async System.Threading.Tasks.Task ReloadListAsync()
        {
            // A reload already running makes this call return at once, so a second refresh or scan
            // does not fetch the list twice.
            if (this.IsBusy)
                return;
            IsBusy = true;
            await AppData.ShowWaitForm();
            // The continuation runs on the UI context, so the wait form closes and IsBusy resets
            // on the main thread. Because the lambda is async, the outer await finishes when the
            // lambda reaches its first await.
            await _viewModel.GetScatterList(true).ContinueWith(async a =>
            {
                await AppData.CloseWaitForm();
                IsBusy = false;
            }, System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());
        }
        private async void BtnMore(object sender, System.EventArgs e)
        {
            await ReloadListAsync();
        }
        private async void Button_Clicked(object sender, System.EventArgs e)
        {
            if (this.IsBusy)
                return;
            IsBusy = true;
            Button btn = sender as Button;
            if(btn != null)
            {
                ScatterOrder model = btn.CommandParameter as ScatterOrder;
                if (model != null)
                {
                    FrmScatterOrderEdit frm = new FrmScatterOrderEdit(CurrUserMenu, model);
                    // The child title joins this page's title and the button text, so a page
                    // titled "Orders" with a button "Edit" gives "OrdersEdit".
                    frm.Title = string.Format("{0}{1}", Title, btn.Text);
                    await Navigation.PushAsync(frm);
                }
            }
            IsBusy = false;
        }
        private async void Scan_Clicked(object sender, EventArgs e)
        {
            FrmScan frm = new FrmScan();
            frm.OnScaned += async (string result) =>
            {
                // The scanned text becomes the view model's Number before the reload, so the list
                // is fetched for that number.
                _viewModel.Number = result;
                await ReloadListAsync();
            };
            await JALRANO.Core.Popup.Services.PopupNavigation.Instance.PushAsync(frm);
        }

        private async void OkConfirm_Clicked(object sender, EventArgs e)
        {
            await ReloadListAsync();
        }

        private async void ButtonDetail_Clicked(object sender, EventArgs e)
        {
            if (this.IsBusy)
                return;
            IsBusy = true;
            Button btn = sender as Button;
            if (btn != null)
            {
                ScatterOrder model = btn.CommandParameter as ScatterOrder;
                if (model != null)
                {
                    FrmLaunchEdit frm = new FrmLaunchEdit(CurrUserMenu, model);
                    // The suffix is a message looked up by the key "Detail" and not taken from the
                    // button text.
                    var msg = await AppData.session.GetMsg("Detail");
                    frm.Title = string.Format("{0}{1}", Title, msg);
                    await Navigation.PushAsync(frm);
                }
            }
            IsBusy = false;
        }

        /// <summary>
        /// A tapped row opens the same detail page as the detail button.
        /// </summary>
        private async void scatterList_ItemSelected(object sender, ItemTappedEventArgs e)
        {
            if (this.IsBusy)
                return;
            IsBusy = true;
            ScatterOrder model = e.Item as ScatterOrder;
            if (model != null)
            {
                FrmLaunchEdit frm = new FrmLaunchEdit(CurrUserMenu, model);
                var msg = await AppData.session.GetMsg("Detail");
                frm.Title = string.Format("{0}{1}", Title, msg);
                await Navigation.PushAsync(frm);
            }
            IsBusy = false;
        }
    }
}
