/*
 * Lists order records for a menu function, opens a detail page for a chosen order, and loads its
 * data through a shared OrderMasterDetailODViewModel bound as the page's context. On first
 * appearance the page reads the function's settings into the view model and then loads the list.
 * Refresh, scan and confirm reset the page index to 0 and reload, and "more" moves the index
 * forward by one. IsBusy is the single guard that every loading and navigation handler checks, so
 * only one of them runs at a time.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JALRANO.Core;
using Newtonsoft.Json.Linq;
using JALRANO.PluginLib;
namespace JALRANO.LabelPrint
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmOrderLabelODMaster : ContentPage
    {
        public OrderMasterDetailODViewModel viewModel;
        public JALRANO.Core.UserMenu CurrUserMenu;
        /// <summary>
        /// Makes settings and the first list load run once per page instance, so returning from the
        /// detail page does not reload.
        /// </summary>
        public bool isFirstLoad=true;
        public FrmOrderLabelODMaster()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Only this constructor creates the view model and binding context; with the parameterless
        /// one, CurrUserMenu stays null and OnAppearing skips all loading.
        /// </summary>
        public FrmOrderLabelODMaster(JALRANO.Core.UserMenu menu)
        {
            this.CurrUserMenu = menu;
            InitializeComponent();
            this.viewModel = new OrderMasterDetailODViewModel();
            this.BindingContext = viewModel;
        }
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            if (this.CurrUserMenu != null)
            {
                AppData.IsAllowClose = false;
                if (isFirstLoad)
                {
                    isFirstLoad = false;
                    if (this.IsBusy == true) return;
                    this.IsBusy = true;
                    try
                    {
                        await LoadSetting();
                    }
                    finally
                    {
                        // IsBusy must be cleared here before loadData, because loadData returns at
                        // once while IsBusy is true and the first list load would be skipped.
                        this.IsBusy = false;
                    }
                    await loadData();
                }

            }
        }
        /// <summary>
        /// 加载其他参数
        /// </summary>
        async System.Threading.Tasks.Task LoadSetting()
        {
            // Settings are fetched by the menu's Func_ID; each row of "Table" has a FuncType and a
            // Value, and rows with any other FuncType are ignored.
            Newtonsoft.Json.Linq.JObject result = await JALRANO.PluginLib.Utility.GetFrmAllSetting(CurrUserMenu.Func_ID);
            if (result != null && result.Count > 0 && result.ContainsKey("Table"))
            {
                foreach (JToken row in PluginLib.Utility.ToArray(result["Table"]))
                {
                    string _FuncType = row["FuncType"].ToString();
                    switch (_FuncType)
                    {
                        case "MoveCode":
                            // MoveCode is read directly with Value<string>, while the other keys
                            // go through ConvertTo with an empty-string default.
                            viewModel.Functype = row.Value<string>("Value");
                            break;
                        case "FormatCode":
                            viewModel.formatCode = row["Value"].ConvertTo<string>("");
                            break;
                        case "PrintType":
                            viewModel.printtype = row["Value"].ConvertTo<string>("");
                            break;
                        case "ReportID":
                            viewModel.ReportID = row["Value"].ConvertTo<string>("");
                            break;
                        case "Setting":
                            viewModel.Setting = row["Value"].ConvertTo<string>("");
                            break;
                        default:
                            break;
                    }
                }
            }
            else
            {
                // Reached when the result is null, empty or has no "Table"; OnAppearing still goes
                // on to load the list afterwards.
                await AppData.ShowMsg("异常提示", "参数加载失败了！", true, 1500);
            }
        }
        async void ListView_RefreshingAsync(object sender, EventArgs e)
        {
            ListView lst = sender as ListView;
            if (lst != null)
            {
                viewModel.Pageidx = 0;
                // EndRefresh runs in a continuation, so it is sent to the main thread; it also
                // runs when loadData returned early because the page was busy.
                await loadData().ContinueWith((a) =>
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        lst.EndRefresh();
                    });
                });
            }
        }
        async System.Threading.Tasks.Task loadData()
        {
            if (this.IsBusy == true) return;
            this.IsBusy = true;
            await AppData.ShowWaitForm();
            // The continuation runs whether GetOrderList succeeds or fails, on the captured UI
            // context, so the wait form is closed and IsBusy cleared on that thread in both cases.
            await viewModel.GetOrderList().
                ContinueWith(async (a) =>
                {
                    await AppData.CloseWaitForm();
                    this.IsBusy = false;
                }, TaskScheduler.FromCurrentSynchronizationContext());
        }
        async void BtnMore(object sender, EventArgs e)
        {
            if (this.IsBusy == true) return;
            // The index rises by one before loading, e.g. from 0 to 1 after the first page.
            viewModel.Pageidx += 1;
            await loadData();
        }
        async void Scan_Clicked(object sender, EventArgs e)
        {
            FrmScan frm = new FrmScan();
            frm.OnScaned += async (string result) =>
            {
                // The scanned text becomes the view model's Number filter, and the list restarts
                // from page 0.
                viewModel.Number = result;
                viewModel.Pageidx = 0;
                await loadData();
            };
            await JALRANO.Core.Popup.Services.PopupNavigation.Instance.PushAsync(frm);
        }
        async void OkConfirm_Clicked(object sender, EventArgs e)
        {
            viewModel.Pageidx = 0;
            await loadData();
        }
        async void Button_Clicked(object sender, EventArgs e)
        {
            if (this.IsBusy == true) return;
            this.IsBusy = true;
            Button btn = sender as Button;
            if (btn != null)
            {
                OrderMasterDetail item = btn.CommandParameter as OrderMasterDetail;
                if (item != null)
                {
                    // The detail page receives this same view model, so the settings loaded here
                    // are available to it.
                    FrmOrderLabelDetail frm = new FrmOrderLabelDetail(CurrUserMenu,item, viewModel);
                    // The title is this page's title followed by the session's localized "Detail"
                    // text.
                    frm.Title = string.Format("{0}{1}", this.Title, await AppData.session.GetMsg("Detail"));
                    await this.Navigation.PushAsync(frm);
                }
            }
            // IsBusy is cleared once PushAsync returns, not when the detail page closes.
            this.IsBusy = false;
        }
        async void orderList_ItemSelected(System.Object sender, ItemTappedEventArgs e)
        {
            if (this.IsBusy == true) return;
            this.IsBusy = true;
            // Same flow as Button_Clicked, but the order comes from the tapped list row instead of
            // a button's CommandParameter.
            OrderMasterDetail listItem = e.Item as OrderMasterDetail;
            if (listItem != null)
            {

                FrmOrderLabelDetail frm = new FrmOrderLabelDetail(CurrUserMenu,listItem, viewModel);
                frm.Title = string.Format("{0}{1}", this.Title, await AppData.session.GetMsg("Detail"));
                await this.Navigation.PushAsync(frm);

            }
            this.IsBusy = false;
        }
    }
}
