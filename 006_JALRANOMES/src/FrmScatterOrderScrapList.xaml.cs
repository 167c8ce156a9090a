/*
 * A Xamarin.Forms page that shows a list of ScatterOrderScrap records through a
 * ScatterOrderScrapViewModel set as its BindingContext. Every reload goes through loadData, which
 * uses the page's IsBusy flag as a guard, shows a wait form, asks the view model to fetch the
 * list, and then closes the wait form. Pull-to-refresh, the more and confirm buttons and a scan
 * result all reload this way, and a scan first stores the scanned text on the view model. The add
 * and row buttons push FrmScatterOrderScrapEdit with a new or an existing record.
 */
using JALRANO.Core;
using JALRANO.MES;
using JALRANO.Utility;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.MES
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmScatterOrderScrapList : ContentPage
    {
        ScatterOrderScrapViewModel _viewModel;
        private UserMenu CurrUserMenu { get; set; }
        /// <summary>
        /// Sets neither CurrUserMenu nor _viewModel, so OnAppearing loads nothing for a page built
        /// this way.
        /// </summary>
        public FrmScatterOrderScrapList()
        {
            InitializeComponent();
        }
        public FrmScatterOrderScrapList(UserMenu menu)
        {
            this.CurrUserMenu = menu;
            InitializeComponent();

            _viewModel = new ScatterOrderScrapViewModel();
            this.BindingContext = _viewModel;
        }

        private bool isFirstLoad = true;
        protected async override void OnAppearing()
        {
            base.OnAppearing();

            if (this.CurrUserMenu != null)
            {
                // Runs on every appearance with a menu, while the awaited steps below run only on
                // the first.
                AppData.IsAllowClose = false;

                if (isFirstLoad)
                {
                    isFirstLoad = false;
                    // Awaited before the first load, so this call finishes before the list is
                    // fetched.
                    await AppData.session.GetListBox("MES_ScatterOrderStatus");
                    await loadData();
                }
            }
        }

        private async void ListView_RefreshingAsync(object sender, EventArgs e)
        {
            var listView = sender as ListView;

            if (listView != null)
            {
                await loadData().ContinueWith(t =>
                {
                    // The continuation can run off the UI thread, so EndRefresh is sent back to
                    // the main thread.
                    Device.BeginInvokeOnMainThread(() => listView.EndRefresh());
                });
            }
        }

        private async Task loadData()
        {
            // A call made while a load is running returns at once without fetching.
            if (IsBusy) return;
            IsBusy = true;

            await AppData.ShowWaitForm(null);
            // ContinueWith runs for any outcome of the fetch, so the wait form is closed and
            // IsBusy is cleared even if the fetch fails.
            await _viewModel.GetScatterOrderScrapList().ContinueWith(async t =>
            {
                await AppData.CloseWaitForm();
                IsBusy = false;
            });
        }

        private async void BtnMore(object sender, EventArgs e)
        {
            await loadData();
        }
        /// <summary>
        /// 操作按钮的响应
        /// </summary>
        private async void Button_Clicked(object sender, EventArgs e)
        {
            if (IsBusy) return;
            IsBusy = true;

            var btn = sender as Button;
            if (btn != null)
            {
                // IsNew marks the record as new for the edit page.
                var scatterOrderScrap = new ScatterOrderScrap();
                scatterOrderScrap.IsNew = true;

                var frmEdit = new FrmScatterOrderScrapEdit(CurrUserMenu, scatterOrderScrap);
                frmEdit.Title = btn.Text;
                await Navigation.PushAsync(frmEdit);
            }

            IsBusy = false;
        }

        private async void RemoveButton_Clicked(object sender, EventArgs e)
        {
            if (IsBusy) return;
            IsBusy = true;

            var btn = sender as Button;

            if (btn != null)
            {
                // Only a ScatterOrderScrap in CommandParameter opens the edit page; any other
                // value opens nothing.
                var scatterOrderScrap = btn.CommandParameter as ScatterOrderScrap;

                if (scatterOrderScrap != null)
                {
                    var frmEdit = new FrmScatterOrderScrapEdit(CurrUserMenu, scatterOrderScrap);
                    frmEdit.Title = btn.Text;
                    await Navigation.PushAsync(frmEdit);
                }
            }

            IsBusy = false;
        }

        private async void Scan_Clicked(object sender, EventArgs e)
        {
            var frm = new FrmScan();
            frm.OnScaned += async (result) =>
            {
                // The scanned text is stored on the view model before the reload, so the fetch
                // runs with it.
                _viewModel.Number = result;
                await loadData();
            };
            await JALRANO.Core.Popup.Services.PopupNavigation.Instance.PushAsync(frm, true);
        }

        private async void OkConfirm_Clicked(object sender, EventArgs e)
        {
            await loadData();
        }
    }
}
