/*
 * Shows a paged order list for label production and opens an edit page for the chosen order. On
 * its first appearance the page loads a status list, then the menu's function settings, then the
 * first page of orders. Paging, pull-to-refresh, scan and confirm all change the view model's page
 * index or number filter before calling loadData. The page's IsBusy flag is shared by every
 * handler, so loads and navigations that start while another is running are dropped. The MoveCode
 * setting read at start is handed to each edit page.
 */
using JALRANO.WMS;
using JALRANO.Core;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JALRANO.Utility;
using Newtonsoft.Json.Linq;
using System.Linq;
using Xamarin.Forms.Internals;
using JALRANO.Core.Popup.Pages;
using JALRANO.Core.Popup.Services;

namespace JALRANO.WMS
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmLabelProduceList : ContentPage
    {
        /// <summary>
        /// Cleared on first appearance, so coming back from an edit page does not reload settings
        /// or orders.
        /// </summary>
        private bool isFirstLoad = true;
        OrderMasterDetailViewModel viewModel;
        private UserMenu CurrUserMenu;
        public FrmLabelProduceList()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Only this constructor creates the view model; with the parameterless one CurrUserMenu
        /// stays null and OnAppearing does nothing.
        /// </summary>
        public FrmLabelProduceList(UserMenu menu)
        {
            CurrUserMenu = menu;
            InitializeComponent();
            viewModel = new OrderMasterDetailViewModel();
            BindingContext = viewModel;
        }
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            if (CurrUserMenu != null)
            {
                AppData.IsAllowClose = false;
                if (this.isFirstLoad)
                {
                    this.isFirstLoad = false;
                    if (this.IsBusy) return;

                    await AppData.session.GetListBox("WMS_LineStatus");

                    // Set true while settings load, then cleared in the continuation before
                    // loadData, because loadData returns at once while IsBusy is true.
                    this.IsBusy = true;
                    await LoadSetting().ContinueWith(async a =>
                    {
                        this.IsBusy = false;
                        await loadData();
                    }, TaskScheduler.FromCurrentSynchronizationContext());
                }
            }
        }

        /// <summary>
        /// Reads the menu's function rows and keeps the Value of the row whose FuncType is
        /// MoveCode, the last one if several match.
        /// </summary>
        private async Task LoadSetting()
        {
            JObject keyvalues = await Utility.Utility.GetFrmAllFuncD(CurrUserMenu.FuncID);
            if (keyvalues != null && keyvalues.Count > 0 && keyvalues.ContainsKey("Table"))
            {
                foreach (JToken items in keyvalues["Table"].ToArray())
                {
                    if (items["FuncType"].ToString() == "MoveCode")
                    {
                        viewModel.Functype = items.Value<string>("Value");
                    }
                }
            }
            else
            {
                // Functype is left unset here, yet OnAppearing's continuation still runs and loads
                // orders.
                await AppData.ShowMsg("异常提示", "参数加载失败了！", true, 1500);
                return;
            }

        }

        private async void ListView_RefreshingAsync(object sender, EventArgs e)
        {
            ListView listview = sender as ListView;
            if (listview != null)
            {
                // Pulling to refresh always restarts from the first page.
                this.viewModel.Pageidx = 0;

                await loadData().ContinueWith(a =>
                {
                    // This continuation has no scheduler argument, so it may run off the UI
                    // thread; EndRefresh is posted to the main thread.
                    Device.BeginInvokeOnMainThread(() =>
                   {
                       listview.EndRefresh();

                   });
                });

            }
        }
        private async Task loadData()
        {
            if (this.IsBusy) return;

            this.IsBusy = true;
            await AppData.ShowWaitForm(null);
            await viewModel.GetOrderList().ContinueWith(async a =>
            {
                await AppData.CloseWaitForm();
                this.IsBusy = false;
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }
        private async void BtnMore(object sender, EventArgs e)
        {
            // A tap while a load is running is ignored before the index is raised, so the index
            // does not move on.
            if (this.IsBusy) return;
            viewModel.Pageidx++;
            await loadData();
        }

        private async void Scan_Clicked(object sender, EventArgs e)
        {
            FrmScan scan = new FrmScan();
            scan.OnScaned += new FrmScan.OnEventHandler(async result =>
            {
                // The scanned text becomes the number filter and the list restarts at page zero.
                this.viewModel.Number = result;
                this.viewModel.Pageidx = 0;
                await this.loadData();
            });
            await PopupNavigation.Instance.PushAsync(scan, true);
        }

        private async void OkConfirm_Clicked(object sender, EventArgs e)
        {
            // Pageidx is reset even if loadData then returns early because another load is
            // running.
            this.viewModel.Pageidx = 0;
            await this.loadData();
        }

        private async void Button_Clicked(object sender, EventArgs e)
        {
            // Blocks a second tap from pushing a second edit page while the first push is in
            // progress.
            if (this.IsBusy) return;
            this.IsBusy = true;
            Button btn = sender as Button;
            if (btn != null)
            {
                OrderMasterDetail orderItemModel = btn.CommandParameter as OrderMasterDetail;
                if (orderItemModel != null)
                {
                    FrmLabelProduceEdit productEdit = new FrmLabelProduceEdit(this.CurrUserMenu, orderItemModel, this.viewModel.Functype);
                    string detail = await AppData.session.GetMsg("Detail");
                    // The edit page's title is this page's title followed by the session's Detail
                    // message.
                    productEdit.Title = string.Format("{0}{1}", this.Title, detail);
                    await this.Navigation.PushAsync(productEdit);
                }
            }
            // Cleared whether or not a page was pushed, so a button without an order does not
            // leave the page locked.
            this.IsBusy = false;
        }

        /// <summary>
        /// Does the same as Button_Clicked, but takes the order from the tapped list item.
        /// </summary>
        private async void orderList_ItemSelected(object sender, ItemTappedEventArgs e)
        {
            if (this.IsBusy) return;
            this.IsBusy = true;
            OrderMasterDetail orderItemModel = e.Item as OrderMasterDetail;
            if (orderItemModel != null)
            {
                FrmLabelProduceEdit productEdit = new FrmLabelProduceEdit(this.CurrUserMenu, orderItemModel, this.viewModel.Functype);
                string detail = await AppData.session.GetMsg("Detail");
                productEdit.Title = string.Format("{0}{1}", this.Title, detail);
                await this.Navigation.PushAsync(productEdit);
            }
            this.IsBusy = false;
        }
    }
}
