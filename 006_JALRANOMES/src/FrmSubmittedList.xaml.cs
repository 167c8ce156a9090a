/*
 * Shows a list of scatter orders through a ScatterOrderViewModel that is bound as the page's
 * context. On first appearance it loads a status list box and sets up the history button, then
 * calls loadData. Pull-to-refresh, the more and confirm buttons, and scan results all call
 * loadData as well. loadData reads the menu function's settings and then fetches either the wait
 * list or the regular list, using IsBusy and a wait form as a guard. Tapping a row or its button
 * opens an edit page, and the history button opens a history page.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JALRANO.Core;
using Newtonsoft.Json.Linq;
using JALRANO.Utility;
using JALRANO.Core.Popup.Services;

namespace JALRANO.MES
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmSubmittedList : ContentPage
    {
        private ScatterOrderViewModel _viewModel;
        private Core.UserMenu CurrUserMenu;
        private bool isFirstLoad = true;
        /// <summary>
        /// Holds the Value of the last "Setting" row in the function details; a non-empty value
        /// makes loadData pick the wait list. It is never cleared, so a value from an earlier load
        /// stays if later data has no such row.
        /// </summary>
        private string IsLoadWait = "";
        /// <summary>
        /// Leaves CurrUserMenu and _viewModel null, so OnAppearing returns before loading anything.
        /// </summary>
        public FrmSubmittedList()
        {
            InitializeComponent();
        }

        public FrmSubmittedList(Core.UserMenu menu)
        {
            CurrUserMenu = menu;
            InitializeComponent();

            _viewModel = new ScatterOrderViewModel();
            BindingContext = _viewModel;
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();
            if (CurrUserMenu == null) return;
            AppData.IsAllowClose = false;
            // Loading runs only on the first appearance, so returning from a pushed page does not
            // reload the list.
            if (isFirstLoad)
            {
                isFirstLoad = false;
                await AppData.session.GetListBox("MES_ScatterOrderStatus");
                await PageLanguage.InitBarButton(btnHist, "more", "");
                await loadData().ContinueWith(
                    a =>{
                        IsBusy = false;
                    });
            }
        }

        private async void ListView_RefreshingAsync(object sender, System.EventArgs e)
        {
            ListView listView = sender as ListView;
            if (listView == null) return;
            // The continuation may run off the UI thread, so EndRefresh is sent back to the main
            // thread.
            await loadData().ContinueWith(
                a => {
                    Device.BeginInvokeOnMainThread(() => {
                        listView.EndRefresh();
                    });
                });
        }

        private async Task loadData()
        {
            // The settings are fetched again on every call, before the busy check, so concurrent
            // calls all fetch them but only one goes on to load a list.
            var data = await Utility.Utility.GetFrmAllFuncD(CurrUserMenu.FuncID);
            if (data != null && data.Count > 0 && data.ContainsKey("Table"))
            {
                foreach (var item in data["Table"].ToArray())
                {
                    if (item["FuncType"].ToString() == "Setting")
                    {
                        IsLoadWait = item.Value<string>("Value");
                    }
                }
            }
            if (IsBusy) return;
            IsBusy = true;
            await AppData.ShowWaitForm(null);
            // For example, with IsLoadWait "1" and Number null or "", the wait list loads; once a
            // scan has set Number, the regular list loads instead.
            if (IsLoadWait != "" && Common.ConvertTo<string>(_viewModel.Number,"") == "")
            {
                // The continuation is an async lambda, so this await finishes when the lambda
                // reaches its first await, which can be before the wait form is closed and IsBusy
                // is cleared.
                await _viewModel.GetScatterWaitList().ContinueWith(
                    async a => {
                        await AppData.CloseWaitForm();
                        IsBusy = false;
                    });
            }
            else
            {
                await _viewModel.GetScatterList(false).ContinueWith(
                    async a =>
                    {
                        await AppData.CloseWaitForm();
                        IsBusy = false;
                    });
            }
        }

        private async void BtnMore(object sender, System.EventArgs e)
        {
            await loadData();
        }

        private async void Button_Clicked(object sender, System.EventArgs e)
        {
            // IsBusy keeps repeated taps from pushing several detail pages.
            if (IsBusy) return;
            IsBusy = true;
            Button obj = sender as Button;
            if (obj != null)
            {
                ScatterOrder item = obj.CommandParameter as ScatterOrder;
                if (item != null)
                {
                    FrmLaunchEdit newtask = new FrmLaunchEdit(CurrUserMenu, item);
                    string str = await AppData.session.GetMsg("Detail");
                    // The detail page title is this page's title followed by the localized
                    // "Detail" message.
                    newtask.Title = string.Format("{0}{1}", Title, str);
                    await Navigation.PushAsync(newtask);
                }
            }
            IsBusy = false;
        }

        private async void Scan_Clicked(object sender, EventArgs e)
        {
            FrmScan page = new FrmScan();
            page.OnScaned += async (result) =>
            {
                // Setting Number sends loadData down the regular-list branch.
                _viewModel.Number = result;
                await loadData();
            };
            await PopupNavigation.Instance.PushAsync(page, true);
        }

        private async void OkConfirm_Clicked(object sender, EventArgs e)
        {
            await loadData();
        }

        private async void btnHist_Clicked(object sender, EventArgs e)
        {
            if (IsBusy) return;
            IsBusy = true;
            FrmSubmittedHist newtask = new FrmSubmittedHist(CurrUserMenu);
            string str = await AppData.session.GetMsg("Hist");
            newtask.Title = string.Format("{0}{1}", Title, str);
            await Navigation.PushAsync(newtask);
            IsBusy = false;
        }

        /// <summary>
        /// Does the same as Button_Clicked, but takes the order from the tapped item.
        /// </summary>
        private async void scatterList_ItemSelected(object sender, ItemTappedEventArgs e)
        {
            if (IsBusy) return;
            IsBusy = true;
            ScatterOrder item = e.Item as ScatterOrder;
            if (item != null)
            {
                FrmLaunchEdit newtask = new FrmLaunchEdit(CurrUserMenu, item);
                string str = await AppData.session.GetMsg("Detail");
                newtask.Title = string.Format("{0}{1}", Title, str); 
                await Navigation.PushAsync(newtask);
            }
            IsBusy = false;
        }
    }
}
