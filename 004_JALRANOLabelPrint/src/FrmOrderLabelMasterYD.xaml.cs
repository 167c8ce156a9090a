/*
 * Lists orders through OrderMasterDetailViewModel and opens a label-printing detail page for a
 * chosen order. On first appearance with a menu, it loads that menu's plugin settings into the
 * view model and then fetches the order list. Refresh, scan and confirm reset the page index to
 * zero before reloading, while the more button advances it. The page's IsBusy flag serialises
 * these actions: loadData returns at once while it is set, so a reload asked for during another is
 * dropped.
 */
#pragma warning disable CS1591

namespace JALRANO.LabelPrint {
    using System;
    using System.Linq;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using System.Threading.Tasks;
    using JALRANO.PluginLib;
    using JALRANO.Core;
    using Newtonsoft.Json.Linq;
    using JALRANO.Core.Popup.Services;
    using JALRANO.Core.Popup.Pages;


    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmOrderLabelMasterYD : ContentPage {
        public OrderMasterDetailViewModel viewModel;
        public UserMenu CurrUserMenu;//菜单

        /// <summary>
        /// Keeps settings and the first list load to the first appearance, so returning from the
        /// detail page does not reload.
        /// </summary>
        public bool isFirstLoad = true;


        /// <summary>
        /// Creates no view model or binding context and leaves the menu null, so OnAppearing loads
        /// nothing.
        /// </summary>
        public FrmOrderLabelMasterYD() {
            InitializeComponent();
        }

        public FrmOrderLabelMasterYD(UserMenu menu) {
            CurrUserMenu = menu;
            InitializeComponent();
            viewModel = new OrderMasterDetailViewModel();

            BindingContext = viewModel;
        }

        protected override async void OnAppearing() {
            base.OnAppearing();
            if (CurrUserMenu != null) {
                 AppData.IsAllowClose = false;
                 if (isFirstLoad) {
                    isFirstLoad = false;
                    if (IsBusy){ return; }
                    IsBusy = true;

                    //获取页面设置
                    await LoadSetting();
                    // Cleared before loadData because loadData returns early while IsBusy is set;
                    // otherwise the first list load would be skipped.
                    IsBusy = false;
                    await loadData();
                 }
            }
        }

        public virtual async Task LoadSetting() {
            //载入插件配置信息
            JObject jobj = await Utility.GetFrmAllSetting(CurrUserMenu.Func_ID);
            // Settings arrive as a "Table" array of rows with FuncType and Value; unknown FuncType
            // values are ignored, and on a missing table the view model keeps its current values.
            if (jobj != null && jobj.Count > 0 && jobj.ContainsKey("Table")) {
                foreach (JToken jtok in Utility.ToArray(jobj["Table"])) {
                    switch (jtok["FuncType"].ToString()) {
                        case "MoveCode"://作业代码
                            // Unlike the other keys, this value is read without a fallback to an
                            // empty string.
                            viewModel.Functype = jtok.Value<string>("Value");
                            break;
                        case "FormatCode"://格式代码
                            viewModel.formatCode = ConvertHelper.ConvertTo<string>(jtok["Value"], "");
                            break;
                        case "PrintType":
                            viewModel.printtype = ConvertHelper.ConvertTo<string>(jtok["Value"], "");
                            break;
                        case "ReportID": //ReportID
                            viewModel.ReportID = ConvertHelper.ConvertTo<string>(jtok["Value"], "");
                            break;
                        case "Setting":
                            viewModel.Setting = ConvertHelper.ConvertTo<string>(jtok["Value"], "");
                            break;
                    }
                }
            } else {
                await AppData.ShowMsg("异常提示", "参数加载失败了！");
            }
        }

        // 下拉刷新
        public async void ListView_RefreshingAsync(object sender, EventArgs e) {
            if (sender is ListView listView) {
                viewModel.Pageidx = 0;
                await loadData().ContinueWith(a => {
                    // The continuation is not tied to the UI context, so EndRefresh is sent to the
                    // main thread.
                    Device.BeginInvokeOnMainThread(() => {
                        listView.EndRefresh();
                    });
                });
            }
        }

        public virtual async Task loadData() {
            if (IsBusy) return;
            IsBusy = true;
            await AppData.ShowWaitForm();
            //加载服务端表格数据
            await viewModel.GetOrderList().ContinueWith(async (a) => {
                await AppData.CloseWaitForm();
                IsBusy = false;
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        public async void BtnMore(object sender, EventArgs e) {
            // Checked before the increment so the page index does not advance when the load would
            // be skipped.
            if (IsBusy) return;
            viewModel.Pageidx++;
            await loadData();
        }

        public async void Scan_Clicked(object sender, EventArgs e) {
            //发起扫描条码
            FrmScan frm = new FrmScan();
            frm.OnScaned += async delegate (string result) {
                // The scanned text becomes the search number and the list restarts at page zero.
                viewModel.Number = result;
                viewModel.Pageidx = 0;
                await loadData();
            };
            await PopupNavigation.Instance.PushAsync(frm);
        }

        public async void OkConfirm_Clicked(object sender, EventArgs e) {
            viewModel.Pageidx = 0;
            await loadData();
        }

        public async void Button_Clicked(object sender, EventArgs e) {
            if (IsBusy) return;
            // Blocks a second tap from pushing another detail page until this push completes.
            IsBusy = true;
            Button btn = sender as Button;
            if (btn != null) {
                // The button's CommandParameter carries its row's order; the detail page shares
                // this page's view model.
                if (btn.CommandParameter is OrderMasterDetail oLabelMasterYD) {
                    //弹出打印标签框
                    var vDetailPage = new FrmOrderLabelDetail(CurrUserMenu, oLabelMasterYD, viewModel);
                    // The title is this page's title followed by the localized "Detail" message.
                    vDetailPage.Title = string.Format("{0}{1}", Title, await AppData.session.GetMsg("Detail"));
                    await Navigation.PushAsync(vDetailPage);
                }
            }
            IsBusy = false;
        }

        public async void orderList_ItemSelected(object sender, ItemTappedEventArgs e) {
            if (IsBusy) return;
            IsBusy = true;
            // Same path as the row button, but taken when a list item is tapped.
            if (e.Item is OrderMasterDetail oLabelMasterYD) {
                //弹出打印标签框
                var vDetailPage = new FrmOrderLabelDetail(CurrUserMenu, oLabelMasterYD, viewModel);
                vDetailPage.Title = string.Format("{0}{1}", Title, await AppData.session.GetMsg("Detail"));
                await Navigation.PushAsync(vDetailPage);
            }
            IsBusy = false;
        }
    }
}
#pragma warning restore CS1591
