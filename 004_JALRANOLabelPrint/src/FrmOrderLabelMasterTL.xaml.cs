/*
 * Shows a paged list of order masters for label printing and opens a detail page for a chosen
 * order. When first shown with a menu, the page reads that menu's form settings into a shared view
 * model and then loads the first page of the list. Refresh, scan, OK and the more button change
 * the view model's page index or search number and reload. The page's IsBusy flag keeps loads and
 * navigation from overlapping, so a tap that comes in while one is running is dropped. Each detail
 * page it opens is given the same view model instance.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JALRANO.Core;
using Newtonsoft.Json.Linq;
using JALRANO.PluginLib;

namespace JALRANO.LabelPrint
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmOrderLabelMasterTL : ContentPage
    {
        OrderMasterDetailTLViewModel viewModel;
        UserMenu CurrUserMenu;
        /// <summary>
        /// Leaves the menu and view model unset, and OnAppearing then loads nothing because it
        /// needs a menu.
        /// </summary>
        public FrmOrderLabelMasterTL()
        {
            InitializeComponent();
        }
        public FrmOrderLabelMasterTL(UserMenu menu)
        {
            this.CurrUserMenu = menu;
            InitializeComponent();

            viewModel = new OrderMasterDetailTLViewModel();
            BindingContext = viewModel;
        }
        /// <summary>
        /// Makes the settings and the first page load once for each page instance, not each time
        /// the page reappears after a detail page is closed.
        /// </summary>
        private bool isFirstLoad = true;
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            if (CurrUserMenu != null)
            {
                AppData.IsAllowClose = false;
                if (isFirstLoad)
                {
                    isFirstLoad = false;
                    if (IsBusy) return;
                    IsBusy = true;
                    // IsBusy is cleared before loadData, because loadData returns at
                    // once while IsBusy is set and the first page would never load.
                    await LoadSetting();
                    IsBusy = false;
                    await loadData();
                }
            }
        }

        private async Task LoadSetting()
        {
            // Each row of the Table array carries a FuncType and a Value, and rows with any other
            // FuncType are skipped. If a FuncType repeats, the last row wins: rows PrintType=A
            // then PrintType=B leave printtype as B.
            JObject obj = await Utility.GetFrmAllSetting(CurrUserMenu.Func_ID);
            // A null, empty or Table-less result shows an error message and leaves the view model
            // settings as they were. The caller still goes on to load the list.
            if (obj != null && obj.Count > 0 && obj.ContainsKey("Table"))
            {
                var paraObj = Utility.ToArray(obj["Table"]);
                foreach (var jt in paraObj)
                {
                    switch (jt["FuncType"].ToString())
                    {
                        case "MoveCode":
                            viewModel.Functype = jt.Value<string>("Value");
                            break;

                        case "FormatCode":
                            viewModel.formatCode = ConvertHelper.ConvertTo<string>(jt["Value"]);
                            break;
                        case "PrintType":
                            viewModel.printtype = ConvertHelper.ConvertTo<string>(jt["Value"]);
                            break;
                        case "ReportID":
                            viewModel.ReportID = ConvertHelper.ConvertTo<string>(jt["Value"]);
                            break;
                        case "Setting":
                            viewModel.Setting = ConvertHelper.ConvertTo<string>(jt["Value"]);
                            break;
                        default: break;
                    }
                }
            }
            else
            {
                await AppData.ShowMsg("异常提示", "参数加载失败了！");
            }
        }

        async void ListView_RefreshingAsync(object sender, EventArgs e)
        {
            ListView refreshView = sender as ListView;
            if (refreshView != null)
            {

                // Pulling to refresh restarts at page 0. The continuation ends the refresh
                // indicator on the main thread whether the load finished, failed or returned early
                // because another load held IsBusy.
                viewModel.Pageidx = 0;
                await loadData().ContinueWith(a =>
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        refreshView.EndRefresh();
                    });
                });
            }
        }

        async Task loadData()
        {
            // Returns at once while another load or navigation holds IsBusy, so requests do not
            // overlap.
            if (IsBusy) return;
            IsBusy = true;
            await AppData.ShowWaitForm();
            // The continuation runs on the UI synchronization context. After GetOrderList
            // completes, including when it fails, it closes the wait form and clears IsBusy.
            await viewModel.GetOrderList().ContinueWith(async a =>
            {
                await AppData.CloseWaitForm();
                IsBusy = false;
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        async void BtnMore(object sender, EventArgs e)
        {
            // A tap while a load is running is dropped, so no page is skipped.
            if (IsBusy) return;
            viewModel.Pageidx++;
            await loadData();
        }

        /// <summary>
        /// 扫码
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        async void Scan_Clicked(object sender, EventArgs e)
        {
            FrmScan frm = new FrmScan();
            frm.OnScaned += async (s) =>
            {
                // A scanned code becomes the search number, and the list restarts at page 0.
                viewModel.Number = s;
                viewModel.Pageidx = 0;
                await loadData();
            };
            await Core.Popup.Services.PopupNavigation.Instance.PushAsync(frm, true);
        }

        /// <summary>
        /// OK键
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        async void OkConfirm_Clicked(object sender, EventArgs e)
        {
            // Reloads from page 0 using the view model's current filter values.
            viewModel.Pageidx = 0;
            await loadData();
        }
        async void Button_Clicked(object sender, EventArgs e)
        {
            // IsBusy stops a second tap from pushing another detail page while this one is still
            // opening.
            if (IsBusy) return;
            IsBusy = true;
            var button = sender as Button;
            if (button != null)
            {
                OrderMasterDetailTL item = button.CommandParameter as OrderMasterDetailTL;
                if (item != null)
                {
                    // The detail page gets the same view model, so it sees the settings read in
                    // LoadSetting. Its title is this page's title followed by the session's Detail
                    // message.
                    FrmOrderLabelDetailTL newPage = new FrmOrderLabelDetailTL(CurrUserMenu, item, viewModel);
                    string detail = await AppData.session.GetMsg("Detail");
                    newPage.Title = $"{Title}{detail}";
                    await Navigation.PushAsync(newPage);
                }
            }
            IsBusy = false;
        }
        async void orderList_ItemSelected(object sender, ItemTappedEventArgs e)
        {
            if (IsBusy) return;
            IsBusy = true;
            // A tapped item that is not an OrderMasterDetailTL opens nothing, but IsBusy is still
            // cleared afterwards.
            OrderMasterDetailTL item = e.Item as OrderMasterDetailTL;
            if (item != null)
            {
                FrmOrderLabelDetailTL newPage = new FrmOrderLabelDetailTL(CurrUserMenu, item, viewModel);
                string detail = await AppData.session.GetMsg("Detail");
                newPage.Title = $"{Title}{detail}";
                await Navigation.PushAsync(newPage);
            }
            IsBusy = false;
        }
    }
}
