/*
 * Lists order headers page by page and opens an edit page for a new or tapped header. On its first
 * appearance the page reads this menu's form settings into the shared view model, then loads the
 * list; later appearances only reload the list. Every load goes through loadData, which the page's
 * IsBusy flag guards, so a load started while another is running is dropped. Refresh, scan and
 * confirm set Pageidx back to 0, while the more button raises it. The edit page gets the same view
 * model, so its settings and filters carry over.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using JALRANO.Core;
using JALRANO.PluginLib;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace JALRANO.Order
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmOrderHeaderBLTZList : ContentPage
    {
        OrderHeaderViewModel viewModel;

        JALRANO.Core.UserMenu CurrUserMenu;
        /// <summary>
        /// With this constructor viewModel and CurrUserMenu stay null, and OnAppearing does no
        /// loading.
        /// </summary>
        public FrmOrderHeaderBLTZList()
        {
            InitializeComponent();
        }
        public FrmOrderHeaderBLTZList(JALRANO.Core.UserMenu menu)
        {
            CurrUserMenu = menu;
            InitializeComponent();
            viewModel = new OrderHeaderViewModel();
            this.BindingContext = viewModel;
        }
        /// <summary>
        /// Set back to true when loading settings throws, so the next appearance tries again.
        /// </summary>
        bool isFirstLoad = true;
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (CurrUserMenu != null)
            {
                AppData.IsAllowClose = false;
                if (isFirstLoad)
                {
                    isFirstLoad = false;
                    if (IsBusy) return;
                    await AppData.session.GetListBox("OrderStatus");
                    IsBusy = true;
                    try
                    {
                        await LoadSetting();
                    }
                    catch (Exception ex)
                    {
                        isFirstLoad = true;
                        IsBusy = false;
                        await AppData.ShowMsg("异常提示", ex.Message, true, 1500);
                        return;
                    }
                    // IsBusy has to be cleared first, because loadData returns at once while it is
                    // set.
                    IsBusy = false;
                    await loadData();
                }
                else
                {
                    await loadData();
                }
            }
        }
        private async Task LoadSetting()
        {
            // Each settings row gives a FuncType and a Value, and the Value is read as a string
            // that falls back to "" when it cannot be converted.
            var dt = await Utility.GetFrmAllSetting(CurrUserMenu.Func_ID);
            if (dt != null && dt.Count > 0)
            {
                JToken[] settings = dt["Table"].ToArray();

                foreach (var v in settings)
                {
                    string FuncType = v["FuncType"].ToString();
                    var Type = ConvertHelper.ConvertTo<string>(v["Value"], "");
                    switch (FuncType)
                    {
                        // The type code is stored, then looked up to get its ID. Only the first
                        // matching row's ID is used, and with no match OrderType_ID keeps its old
                        // value.
                        case "Setting":
                            viewModel.OrderType_Code = Type;
                            //获取ID
                            string sql = "select ID,Code,Name from OrderType where Code='" + viewModel.OrderType_Code?.Replace("'", "''") + "'";
                            // Single quotes in the code are doubled before it is put into the SQL
                            // literal, so a code like A'B is sent as 'A''B'.
                            var dt2 = await AppData.session.GetData(sql);
                            if (dt2 != null && dt2["Table"] != null)
                            {
                                JToken[] orderTypes = dt2["Table"].ToArray();
                                if (orderTypes.Length > 0)
                                {
                                    viewModel.OrderType_ID = orderTypes[0].Value<string>("ID");
                                }
                            }
                            break;
                        case "ReqType":
                            viewModel.ReqType = Type;
                            break;
                        case "ValidREF":
                            viewModel.ValidREF = Type;
                            break;
                        case "ReasonCode":
                            viewModel.ReasonCode = Type;
                            // The configured value is also used as the name of the list box to
                            // fetch.
                            await AppData.session.GetListBox(viewModel.ReasonCode);
                            break;
                        case "HeaderReasonCode":
                            viewModel.HeaderReasonCode = Type;
                            await AppData.session.GetListBox(viewModel.HeaderReasonCode);
                            break;
                        default:
                            break;
                    }
                }
            }
            else
            {
                // A null or empty result only shows a message and does not throw, so isFirstLoad
                // stays false and the settings are not asked for again.
                await AppData.ShowMsg("异常提示", $"参数加载失败了！", true, 1500);
            }
        }

        private async void ListView_RefreshingAsync(object sender, EventArgs e)
        {
            ListView lv = sender as ListView;
            if (lv != null)
            {
                viewModel.Pageidx = 0;
                // EndRefresh is sent to the main thread because the ContinueWith continuation may
                // run off the UI thread.
                await loadData().ContinueWith(a => Device.BeginInvokeOnMainThread(() => lv.EndRefresh()));
            }
        }
        async Task loadData()
        {
            if (IsBusy) { return; };
            IsBusy = true;
            await AppData.ShowWaitForm();
            // The continuation runs on the UI synchronization context, and Unwrap makes loadData
            // wait for its inner async work. It runs even when GetOrderHeaderList faults, so the
            // wait form is closed and IsBusy is cleared, but the fault is not passed on to the
            // caller.
            await viewModel.GetOrderHeaderList().ContinueWith(async a =>
            {
                await AppData.CloseWaitForm();
                IsBusy = false;
            }, TaskScheduler.FromCurrentSynchronizationContext()).Unwrap();
        }
        
        private async void BtnMore(object sender, EventArgs e)
        {
            if (IsBusy) return;
            // The index is raised before loading, so a list showing page 0 asks for page 1.
            viewModel.Pageidx++;
            await loadData();
        }
        private async void tbNew_Clicked(object sender, EventArgs e)
        {
            if (IsBusy) return;
            IsBusy = true;
            var l = sender as ToolbarItem;
            if (l != null)
            {
                OrderHeader orderHeader = new OrderHeader();
                orderHeader.IsClose = false;
                orderHeader.IsNew = true;
                // The new header is marked IsNew and not closed, and the edit page shares this
                // page's view model.
                FrmOrderHeaderBLTZEdit PL = new FrmOrderHeaderBLTZEdit(CurrUserMenu, viewModel, orderHeader);
                string detail = await AppData.session.GetWord("Detail");
                PL.Title = $"{Title}{detail}";
                await Navigation.PushAsync(PL);
            }
            IsBusy = false;
        }
        /// <summary>
        /// Starts a reload on a pool thread without waiting for it to finish.
        /// </summary>
        private void D_Disappearing(object sender, EventArgs e)
        {
            Task.Run(async () =>
            {
                await loadData();
            });
        }
        private async void Scan_Clicked(object sender, EventArgs e)
        {

            JALRANO.Core.FrmScan pl = new JALRANO.Core.FrmScan();
            // The scanned text becomes the Number filter, and the list starts again from page 0.
            pl.OnScaned += async result =>
            {
                viewModel.Pageidx = 0;
                viewModel.Number = result;
                await loadData();
            };
            await JALRANO.Core.Popup.Services.PopupNavigation.Instance.PushAsync(pl, true);
        }
        private async void OkConfirm_Clicked(object sender, EventArgs e)
        {
            viewModel.Pageidx = 0;
            await loadData();
        }
        private async void qualityList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (IsBusy) { return; }
            IsBusy = true;
            var d = e.Item as OrderHeader;
            if (d != null)
            {
                // The tapped header object itself is passed on, marked as not new. The selection
                // is cleared after navigation so the same row can be tapped again.
                d.IsNew = false;
                FrmOrderHeaderBLTZEdit PL = new FrmOrderHeaderBLTZEdit(CurrUserMenu, viewModel, d);
                string detail = await AppData.session.GetWord("Detail");
                PL.Title = $"{Title}{detail}";
                await Navigation.PushAsync(PL);
                (sender as ListView).SelectedItem = null;
            }
            IsBusy = false;
        }
    }
}
