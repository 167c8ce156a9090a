/*
 * Xamarin.Forms page that lists executive orders for label printing and opens an edit page for the
 * chosen order. On its first appearance with a menu, it loads a status list box and the menu's
 * function parameters, then fetches the order list through the view model. Refresh, scan and
 * confirm reset the page index to 0, "more" advances it, and every path reloads through loadData.
 * The page's IsBusy flag is shared by all handlers, so only one load or navigation runs at a time.
 * The parameterless constructor leaves viewModel and CurrUserMenu null, and OnAppearing then does
 * nothing.
 */
using JALRANO.Core;
using JALRANO.Utility;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.WMS
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmLabelExecutiveOrderList : ContentPage
    {
        private LabelEOPrintDetailViewModel viewModel;
        private UserMenu CurrUserMenu;
        /// <summary>
        /// Keeps settings and the first data load to a single run, so they are not repeated when
        /// the page reappears after returning from the edit page.
        /// </summary>
        private bool isFirstLoad = true;
        public FrmLabelExecutiveOrderList()
        {
            InitializeComponent();
        }
        public FrmLabelExecutiveOrderList(UserMenu menu)
        {
            CurrUserMenu = menu;
            InitializeComponent();
            viewModel = new LabelEOPrintDetailViewModel();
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
                    isFirstLoad = false;
                    if (this.IsBusy)
                    {
                        return;
                    }
                    await AppData.session.GetListBox("MES_ExecutiveOrderStatus");
                    // IsBusy is set only after GetListBox completes, and it covers the LoadSetting
                    // call.
                    this.IsBusy = true;
                    //预先加载参数
                    await LoadSetting().ContinueWith(async (a) =>
                    {
                        // IsBusy must be cleared here first, because loadData returns immediately
                        // while IsBusy is true.
                        IsBusy = false;
                        await loadData();
                    }, System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());

                }
            }
        }
        //预先加载参数
        private async System.Threading.Tasks.Task LoadSetting()
        {
            // Only rows with FuncType "MoveCode" are used. If several match, the last row's Value
            // is kept as Functype.
            JObject funcParams = await Utility.Utility.GetFrmAllFuncD(CurrUserMenu.FuncID);
            if (funcParams != null && funcParams.Count > 0 && funcParams.ContainsKey("Table"))
            {
                foreach (JToken item in funcParams["Table"].ToArray())//功能参数
                {

                    if (item["FuncType"].ToString() == "MoveCode")//获取MoveCode
                    {
                        viewModel.Functype = item.Value<string>("Value");
                    }

                }
            }
            else
            {
                // Shown when the parameters are null, empty or have no "Table". Functype stays
                // unset, but the list still loads afterwards.
                await AppData.ShowMsg("异常提示", "参数加载失败了！");
            }

        }
        /// <summary>
        /// 下拉加入
        /// </summary>  
        private async void ListView_RefreshingAsync(object sender, EventArgs e)
        {
            ListView listView = sender as ListView;
            if (listView != null)
            {
                // A pull-down refresh always restarts from the first page.
                viewModel.Pageidx = 0;
                await loadData().ContinueWith(a =>
                {//异步下拉关闭

                    // This continuation has no scheduler, so EndRefresh is marshalled to the main
                    // thread. The spinner stops even if loadData returned early because the page
                    // was busy.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        listView.EndRefresh();
                    });
                });
            }
        }
        private async System.Threading.Tasks.Task loadData()
        {
            if (this.IsBusy)
            {
                return;
            }
            this.IsBusy = true;
            await AppData.ShowWaitForm(null);
            // ContinueWith runs whether GetOrderList succeeds or faults, so the wait form closes
            // and IsBusy is cleared in either case, on the UI context.
            await viewModel.GetOrderList().ContinueWith(async (a) =>
            {
                await AppData.CloseWaitForm();
                this.IsBusy = false;
            }, System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());
        }
        /// <summary>
        /// 加载更多
        /// </summary>  
        private async void BtnMore(object sender, EventArgs e)
        {
            // Pageidx is incremented before the load, so the next page is requested.
            viewModel.Pageidx++;
            await loadData();
        }
        //扫条码
        private async void Scan_Clicked(object sender, EventArgs e)
        {
            FrmScan page = new FrmScan();
            page.OnScaned += async (result) =>
            {
                // The scanned text becomes the search number, and the search restarts at page 0.
                viewModel.Number = result;
                viewModel.Pageidx = 0;
                //输入框始结果
                await loadData();
            };
            await Core.Popup.Services.PopupNavigation.Instance.PushAsync(page);
        }
        private async void OkConfirm_Clicked(object sender, EventArgs e)
        {
            viewModel.Pageidx = 0;
            await loadData();
        }
        //打印
        private async void Button_Clicked(object sender, EventArgs e)
        {
            // Guards against repeated taps while a load or navigation is in progress.
            if (this.IsBusy)
            {
                return;
            }
            this.IsBusy = true;
            Button _btn = sender as Button;
            if (_btn != null)
            {
                LabelEOPrintDetail _item = _btn.CommandParameter as LabelEOPrintDetail;
                if (_item != null)
                {
                    // The same edit page is opened from the print button and from an item tap. It
                    // receives the Functype read by LoadSetting.
                    FrmLabelExecutiveOrderEdit _frm = new FrmLabelExecutiveOrderEdit(CurrUserMenu, _item, viewModel.Functype);
                    string detail = await AppData.session.GetMsg("Detail");
                    // The title is this page's title followed by the session's "Detail" message.
                    _frm.Title = string.Format("{0}{1}", this.Title, detail);
                    await this.Navigation.PushAsync(_frm);
                }
            }
            // Cleared once PushAsync completes, so taps are accepted again when the user returns.
            this.IsBusy = false;
        }
        //执行详情跳转
        private async void orderList_ItemSelected(object sender, ItemTappedEventArgs e)
        {
            if (this.IsBusy)
            {
                return;
            }
            this.IsBusy = true;
            LabelEOPrintDetail _item = e.Item as LabelEOPrintDetail;
            if (_item != null)
            {
                FrmLabelExecutiveOrderEdit _frm = new FrmLabelExecutiveOrderEdit(CurrUserMenu, _item, viewModel.Functype);
                string detail = await AppData.session.GetMsg("Detail");
                _frm.Title = string.Format("{0}{1}", this.Title, detail);

                await this.Navigation.PushAsync(_frm);
            }
            this.IsBusy = false;
        }
    }
}
