/*
 * Shows a paged order list for label printing and opens a detail page for a chosen order. On first
 * appearance with a menu, settings keyed by the menu's function ID are copied into the shared view
 * model, then the first page of orders is fetched. Refresh, scan and confirm reset the page index
 * to 0 before reloading, while the more button advances it. The page's IsBusy flag keeps loads and
 * navigations from overlapping.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using JALRANO.Core;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json.Linq;
using JALRANO.Core.Popup.Pages;
using JALRANO.Core.Popup.Services;

namespace JALRANO.LabelPrint
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmOrderLabelMaster : ContentPage
    {
        /// <summary>
        /// Created only by the menu constructor; the parameterless constructor leaves it null.
        /// </summary>
        public OrderMasterDetailViewModel viewModel;
        public UserMenu CurrUserMenu;
        public FrmOrderLabelMaster()
        {
            InitializeComponent();
        }
        /// <summary>
        /// The view model is created after InitializeComponent and then set as the binding context,
        /// so bindings resolve against it.
        /// </summary>
        public FrmOrderLabelMaster(UserMenu menu)
        {
            this.CurrUserMenu = menu;
            InitializeComponent();
            viewModel = new OrderMasterDetailViewModel();
            this.BindingContext = viewModel;
        }
        /// <summary>
        /// Cleared on the first appearance that has a menu, so coming back from the detail page
        /// does not reload or re-read settings.
        /// </summary>
        public bool isFirstLoad = true;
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
                    // IsBusy is cleared before loadData because loadData returns at once while
                    // IsBusy is true.
                    IsBusy = true;
                    await LoadSetting();
                    IsBusy = false;
                    await loadData();
                }
            }
        }
        /// <summary>
        /// Each row of the "Table" array names a view model field in FuncType and gives its Value.
        /// Unknown FuncType values are ignored, and a later row with the same FuncType overwrites
        /// an earlier one. A null or empty result, or one with no Table, only shows a message and
        /// leaves the fields unchanged.
        /// </summary>
        public virtual async Task LoadSetting()
        {
            JObject jsetting = await PluginLib.Utility.GetFrmAllSetting(CurrUserMenu.Func_ID);
            if (jsetting != null && jsetting.Count > 0 && jsetting.ContainsKey("Table"))
            {
                foreach (JToken row in PluginLib.Utility.ToArray(jsetting["Table"]))
                {
                    switch (row["FuncType"].ToString())
                    {
                        case "MoveCode":
                            // Unlike the cases below, this one reads Value directly instead of
                            // passing an empty-string fallback to ConvertHelper.
                            viewModel.Functype = row.Value<string>("Value");
                            break;
                        case "FormatCode":
                            viewModel.formatCode = ConvertHelper.ConvertTo<string>(row["Value"], "");
                            break;
                        case "PrintType":
                            viewModel.printtype = ConvertHelper.ConvertTo<string>(row["Value"], "");
                            break;
                        case "ReportID":
                            viewModel.ReportID = ConvertHelper.ConvertTo<string>(row["Value"], "");
                            break;
                        case "Setting":
                            viewModel.Setting = ConvertHelper.ConvertTo<string>(row["Value"], "");
                            break;
                    }
                }
            }
            else
            {
                await AppData.ShowMsg("异常提示", "参数加载失败了！");
            }
        }
		public async void ListView_RefreshingAsync(object sender, EventArgs e)
        {
            ListView v = sender as ListView;
            if (v != null)
            {
                // A pull-to-refresh always starts again from page 0.
                viewModel.Pageidx = 0;
                await loadData().ContinueWith(a =>
                {
                    // The continuation may run off the UI thread, so EndRefresh is sent back to
                    // the main thread.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        v.EndRefresh();
                    }
                    );
                });
            }
        }
        public virtual async Task loadData()
        {
            if (IsBusy) return;
            IsBusy = true;
            await AppData.ShowWaitForm();
            // The continuation is scheduled on the captured synchronization context so the wait
            // form is closed and IsBusy is cleared on the UI thread.
            await viewModel.GetOrderList().ContinueWith(async a =>
            {
                await AppData.CloseWaitForm();
                IsBusy = false;
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }
        public async void BtnMore(object sender, EventArgs e)
        {
            if (IsBusy) return;
            // The incremented index stays on the view model, so a press on page 0 leaves 1 for the
            // next GetOrderList call.
            viewModel.Pageidx++;
            await loadData();
        }
        public async void Scan_Clicked(object sender, EventArgs e)
        {
            FrmScan frmScan = new FrmScan();
            // A scan result becomes the search Number and the list restarts at page 0.
            frmScan.OnScaned += new FrmScan.OnEventHandler(async result =>
            {
                viewModel.Number = result;
                viewModel.Pageidx = 0;
                await loadData();
            });
            await PopupNavigation.Instance.PushAsync(frmScan,true);
            
        }
        /// <summary>
        /// Reloads from page 0 with the filter values already on the view model.
        /// </summary>
        public async void OkConfirm_Clicked(object sender, EventArgs e)
        {
            viewModel.Pageidx = 0;
            await loadData();
        }
        public  async void  Button_Clicked(System.Object sender, System.EventArgs e)
        {
            if (IsBusy) return;
            IsBusy = true;
            Button iBH = sender as Button;
            if (iBH != null)
            {
                // The row's order comes from the button's CommandParameter. The detail page
                // receives the same view model instance, and its title is this page's title
                // followed by the text returned for "Detail".
                OrderMasterDetail dPM = iBH.CommandParameter as OrderMasterDetail;
                if (dPM!=null)
                {
                    FrmOrderLabelDetail frmRcvDetailLabelList = new FrmOrderLabelDetail(CurrUserMenu, dPM, viewModel);
                    frmRcvDetailLabelList.Title = $"{this.Title}{ await AppData.session.GetMsg("Detail")}";
                    await Navigation.PushAsync(frmRcvDetailLabelList);
                }
            }
            // Cleared only after PushAsync completes, so a second tap cannot open another detail
            // page meanwhile.
            IsBusy = false;
        }
        public async void orderList_ItemSelected(System.Object sender, Xamarin.Forms.ItemTappedEventArgs e)
        {
            if (IsBusy) return;
            IsBusy = true;
            // Does the same as Button_Clicked, but takes the order from the tapped item.
            OrderMasterDetail dPM = e.Item as OrderMasterDetail;
            if (dPM != null)
            {
                FrmOrderLabelDetail frmRcvDetailLabelList = new FrmOrderLabelDetail(CurrUserMenu, dPM, viewModel);
                frmRcvDetailLabelList.Title =$"{Title}{ await AppData.session.GetMsg("Detail")}";
                await Navigation.PushAsync(frmRcvDetailLabelList);
            }
            IsBusy = false;
        }
    }
}
