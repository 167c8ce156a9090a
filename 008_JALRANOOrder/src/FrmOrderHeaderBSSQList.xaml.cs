/*
 * Shows a pageable list of order headers that can be filtered and opened for editing, working
 * through a shared OrderHeaderViewModel that both the list and the edit pages receive. On first
 * appearance it loads the form's settings (order type code, its ID looked up by SQL, and ReqType)
 * into the view model, then loads the list; later appearances only reload. Every reload goes
 * through loadData, which uses the page's IsBusy flag as a guard so overlapping loads are dropped
 * rather than queued. Refresh, scan and confirm reset Pageidx to 0 before reloading, while the
 * more button advances it.
 */
using System;
using System.Data;
using System.Threading.Tasks;
using JALRANO.Core;
using JALRANO.Core.Popup.Pages;
using JALRANO.Core.Popup.Services;
using JALRANO.PluginLib;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.Order
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class FrmOrderHeaderBSSQList : ContentPage
    {
        OrderHeaderViewModel viewModel;
        UserMenu CurrUserMenu;
        bool isFirstLoad = true;
        /// <summary>
        /// Leaves viewModel and CurrUserMenu null, so OnAppearing does no loading for a page built
        /// this way.
        /// </summary>
        public FrmOrderHeaderBSSQList()
        {
            InitializeComponent();
        }

        public FrmOrderHeaderBSSQList(UserMenu menu)
        {
            CurrUserMenu = menu;

            InitializeComponent();
            viewModel = new OrderHeaderViewModel();
            this.BindingContext = viewModel;
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();
            if (CurrUserMenu != null)
            {
                AppData.IsAllowClose = false;
                // Settings are read only once per page instance; later appearances just reload the
                // list.
                if (isFirstLoad)
                {
                    isFirstLoad = false;
                    if (this.IsBusy)
                        return;
                    await AppData.session.GetListBox("OrderStatus", null);
                    //载入系统参数
                    this.IsBusy = true;
                    // IsBusy is held during LoadSetting and cleared before loadData, because
                    // loadData returns at once while IsBusy is true.
                    await LoadSetting();
                    {
                        this.IsBusy = false;
                        await loadData();
                    }

                }
                else
                {
                    await loadData();
                }
            }
        }

        async Task LoadSetting()
        {

            var dsSetting = await PluginLib.Utility.GetFrmAllSetting(CurrUserMenu.Func_ID);

            if (dsSetting != null && dsSetting.Count > 0)
            {
                // Each row's FuncType picks what it sets; rows of any other FuncType are ignored.
                var tb = PluginLib.Utility.ToArray(dsSetting["Table"]);
                foreach (var item in tb)
                {
                    switch (item["FuncType"].ToString())
                    {
                        case "Setting":

                            viewModel.OrderType_Code = ConvertHelper.ConvertTo<string>(item["Value"], "");
                            // Doubles single quotes so the code can sit inside the quoted SQL
                            // literal, e.g. A'B becomes A''B.
                            string safeCode = (viewModel.OrderType_Code ?? "").Replace("'", "''");
                            string strSql1 = $"select ID,Code,Name from OrderType where Code='{safeCode}'";
                            var re1 = await AppData.session.GetData(strSql1);
                            if (re1 != null && re1["Table"] != null)
                            {
                                var tb1 = PluginLib.Utility.ToArray(re1["Table"]);
                                // If no OrderType row matches the code, OrderType_ID keeps its
                                // previous value.
                                if (tb1.Length > 0)
                                    viewModel.OrderType_ID = tb1[0].Value<string>("ID");
                            }
                            break;
                        case "ReqType":
                            viewModel.ReqType = ConvertHelper.ConvertTo<string>(item["Value"], "");
                            break;
                    }

                }
            }
            else
            {
                // Loading still goes on after this message, using whatever view model values are
                // already set.
                await AppData.ShowMsg("异常提示", $"参数加载失败了！", true, 1500);
            }
        }

        private async void ListView_RefreshingAsync(object sender, EventArgs e)
        {
            ListView listView = sender as ListView;
            if (listView != null)
            {
                // A pull-to-refresh always restarts from the first page.
                viewModel.Pageidx = 0;
                // This continuation has no scheduler, so EndRefresh is marshalled back to the main
                // thread explicitly.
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
            if (this.IsBusy)
                return;
            this.IsBusy = true;
            await AppData.ShowWaitForm();
            // The continuation runs whether the fetch succeeds or fails, so the wait form is
            // closed and IsBusy cleared in both cases; it runs on the UI context, and Unwrap makes
            // the await wait for the inner async close as well.
            await viewModel.GetOrderHeaderList().ContinueWith(async a =>
            {
                await AppData.CloseWaitForm();
                this.IsBusy = false;
            }, TaskScheduler.FromCurrentSynchronizationContext()).Unwrap();



        }

        private async void BtnMore(object sender, EventArgs e)
        {
            if (this.IsBusy)
                return;
            // Moves to the next page; the list refresh and loadData's IsBusy guard are shared with
            // every other reload path.
            viewModel.Pageidx++;
            await loadData();
        }

        private async void tbNew_Clicked(object sender, EventArgs e)
        {
            if (this.IsBusy)
                return;
            // IsBusy stays set until PushAsync returns, so repeated taps during navigation are
            // ignored.
            this.IsBusy = true;
            // Only a toolbar item opens a blank order; any other sender just toggles IsBusy.
            if (sender is ToolbarItem)
            {
                OrderHeader orderHeader = new OrderHeader();
                orderHeader.IsNew = true;
                FrmOrderHeaderBLTZEdit fEdit = new FrmOrderHeaderBLTZEdit(CurrUserMenu, viewModel, orderHeader);
                var title = await AppData.session.GetMsg("Detail");
                fEdit.Title = string.Format("{0}{1}", this.Title, title);
                await Navigation.PushAsync(fEdit);

            }
            this.IsBusy = false;
        }

        private async void btnOpen_Clicked(object sender, EventArgs e)
        {
            if (this.IsBusy)
                return;
            this.IsBusy = true;
            var btn = sender as Button;
            if (btn != null)
            {
                // The row's order header comes from the button's CommandParameter; a missing one
                // opens nothing.
                var orderHeader = btn.CommandParameter as OrderHeader;


                if (orderHeader != null)
                {
                    orderHeader.IsNew = false;
                    FrmOrderHeaderBLTZEdit editPage = new FrmOrderHeaderBLTZEdit(CurrUserMenu, viewModel, orderHeader);
                    var title = await AppData.session.GetMsg("Detail");
                    editPage.Title = string.Format("{0}{1}", this.Title, title);
                    await Navigation.PushAsync(editPage);
                }

            }
            this.IsBusy = false;

        }

        private void D_Disappearing(object sender, EventArgs e)
        {
            // Starts a reload without awaiting it; if a load is already running, loadData returns
            // without doing anything.
            Task.Run(async () =>
            {
                await loadData();
            });
        }

        private async void Scan_Clicked(object sender, EventArgs e)
        {

            var frmScan = new FrmScan();
            frmScan.OnScaned += async (result) =>
            {
                // A scanned result becomes the Number filter and the list restarts from the first
                // page.
                viewModel.Pageidx = 0;
                viewModel.Number = result;
                await loadData();
            };
            await PopupNavigation.Instance.PushAsync(frmScan, true);
        }

        private async void OkConfirm_Clicked(object sender, EventArgs e)
        {
            // Reloads from the first page with whatever filters are currently bound to the view
            // model.
            viewModel.Pageidx = 0;
            await loadData();
        }
    }
}
