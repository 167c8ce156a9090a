/*
 * Lists the in-stock labels for a part code, a page at a time, and shows the total SNP quantity
 * for that part. The user sets the part code in ItemContent.S2 by scanning or picking from a list,
 * then taps OK. txtOK_Clicked resets pageindex and calls Loaddata, which maps each returned row
 * into a GridModel in drs, the list's item source. When a full page comes back, pageindex advances
 * and listViewMore appears, so BtnMore_Clicked can append the next page. Tapping a row opens
 * FrmLabel for that label ID.
 */
using Newtonsoft.Json.Linq;
using JALRANO.Core;
using JALRANO.Core.Popup.Pages;
using JALRANO.Core.Popup.Services;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.WMS
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmLabelPart : ContentPage
    {
        private UserMenu CurrUserMenu;
        /// <summary>
        /// Binding context of the page. S1 holds the chosen warehouse code, S2 the part code or
        /// scanned value used for the query, and S3 the formatted SNP total.
        /// </summary>
        private GridModel ItemContent;
        /// <summary>
        /// Makes the toolbar setup in OnAppearing run only once, even though the page appears again
        /// after returning from FrmLabel.
        /// </summary>
        private bool isFirstLoad = true;
        /// <summary>
        /// Zero-based page to fetch next. Zero means a fresh search that clears drs, and each full
        /// page moves it up by one.
        /// </summary>
        private int pageindex;
        private int pagesize = 30;
        /// <summary>
        /// Rows shown by listView. Pages are appended here instead of replacing the list.
        /// </summary>
        ObservableCollection<GridModel> drs = new ObservableCollection<GridModel>();

        public FrmLabelPart()
        {
            InitializeComponent();
            listView.ItemsSource = drs;
            BindingContext = ItemContent = new GridModel();
        }
        /// <summary>
        /// Keeps the menu so FrmLabel can receive it when a row is tapped.
        /// </summary>
        public FrmLabelPart(UserMenu userMenu)
        {
            CurrUserMenu = userMenu;
            InitializeComponent();
            listView.ItemsSource = drs;
            BindingContext = ItemContent = new GridModel();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Set on every appearance, not only the first.
            AppData.IsAllowClose = false;
            if (isFirstLoad)
            {
                isFirstLoad = false;
                ItemContent.B1 = true;
                ItemContent.B2 = true;
                await InitFrm();
            }
        }
        /// <summary>
        /// Adds the scan toolbar button, wiring its handler before it is added. It then loads the
        /// "LabelStatus" list box and sets the button's text through PageLanguage.
        /// </summary>
        private async Task InitFrm()
        {
            ToolbarItem btnScan = new ToolbarItem();
            btnScan.Clicked += btnScan_ClickedAsync;
            ToolbarItems.Add(btnScan);

            await AppData.session.GetListBox("LabelStatus");
            await PageLanguage.InitBarButton(btnScan, "scanlable");
        }
        private async Task Loaddata(string strPartCode)
        {
            // An empty or whitespace code returns before the wait form opens, so there is nothing
            // to close.
            if (string.IsNullOrWhiteSpace(strPartCode))
            {
                return;
            }
            await AppData.ShowWaitForm(null);
            // Doubles each single quote so the code fits inside the quoted SQL literals below.
            string strCode = strPartCode.Replace("'", "''");
            // Matches rows whose PartCode equals the input, or rows of the part that owns a label
            // whose LabelID equals the input, so either a part code or a label ID can be entered.
            // Only statuses whose list-box Parameter maps to an inventory status with IsStock = 1
            // are kept.
            string sql = $" from [dbo].[VW_WMS_Label] where (PartCode = '{strCode}' or PartCode in (select PartCode from WMS_Label where LabelID = '{strCode}')) and LabelStatus in (select ListBoxDetailCode from SYS_ListBoxDetail where ListBoxDetailID = 'LabelStatus' and Parameter in (select InventoryStatusCode from MDC_InventoryStatus where IsStock = 1))";
            // Fetches one page: the filter, with "LabelID", pageindex and pagesize passed to
            // GetData.
            JObject sqlvalue = await AppData.session.GetData("select *" + sql, "","LabelID", pageindex, pagesize);
            // The sum runs over the same filter with no paging, so S3 shows the total for all
            // matching labels, not just the loaded pages.
            JObject sumQty = await AppData.session.GetData("select sum(SNP) SNP" + sql, null);
            if (sqlvalue != null && sqlvalue.Count > 0)
            {
                try
                {
                    if (sqlvalue["Table"].ToArray().Length > 0)
                    {
                        // Only a fresh search (pageindex 0) clears the list; later pages are
                        // appended.
                        if (pageindex < 1) drs.Clear();
                        foreach (JToken dt in sqlvalue["Table"].ToArray())
                        {
                            GridModel gm = new GridModel()
                            {
                                S1 = string.Format("{0}", dt["LabelID"]),
                                S2 = string.Format("{0}", dt["SiteCode"]),
                                S3 = string.Format("{0}", dt["LocationCode"]),
                                S4 = string.Format("{0}", dt["PartCode"]),
                                S5 = string.Format("{0}", dt["SupplierCode"]),
                                S6 = string.Format("{0}", dt["PurcOrderCode"]),
                                S7 = string.Format("{0}", dt["PlanOrderCode"]),
                                S8 = string.Format("{0}", dt["PalletCode"]),
                                S9 = string.Format("{0}", dt["ProduceLineCode"]),
                                S10 = string.Format("{0}", dt["LabelType"]),
                                S11 = string.Format("{0}", dt["LabelSource"]),
                                S12 = string.Format("{0}", dt["LabelStatus"]),
                                S13 = string.Format("{0}", dt["Lot"]),
                                S14 = string.Format("{0}", dt["Ref"]),
                                S15 = Common.ConvertTo<string>(dt["CreateUser"], string.Empty),
                                S16 = Common.ConvertTo<string>(dt["UpdateUser"], string.Empty),
                                S17 = Common.ConvertTo<string>(dt["UM"], string.Empty),
                                S18 = Common.ConvertTo<string>(dt["LocationName"], string.Empty),
                                S19 = Common.ConvertTo<string>(dt["PartName"], string.Empty),
                                S20 = Common.ConvertTo<string>(dt["WarehouseCode"], string.Empty),
                                S21 = Common.ConvertTo<string>(dt["WarehouseName"], string.Empty),
                                D1 = Common.ConvertTo<DateTime>(dt["CreateDate"]),
                                D2 = Common.ConvertTo<DateTime>(dt["UpdateDate"]),
                                I1 = Common.ConvertTo<float>(dt["SNP"], 0),
                                B1 = Common.ConvertTo<bool>(dt["IsLock"], false),
                            };
                            drs.Add(gm);
                        }
                        // A full page suggests more rows may exist. For example, 30 rows move
                        // pageindex from 0 to 1 and show the More button. If the next call returns
                        // 12 rows, they are appended and the button stays hidden.
                        if (sqlvalue["Table"].ToArray().Length == pagesize)
                        {
                            pageindex += 1;
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                listViewMore.IsVisible = true;
                            });
                        }
                    }
                    else if (pageindex < 1)
                    {
                        // An empty first page clears old results and shows a no-content message.
                        // An empty later page changes nothing.
                        drs.Clear();
                        await AppData.ShowMsg("NotContent", "暂时没有数据");
                    }
                }
                catch (Exception ex)
                {
                    await AppData.ShowMsg("ex", ex.Message, true);
                }
            }
            else
            {
                drs.Clear();
                await AppData.ShowMsg("NotContent", "暂时没有数据");
            }
            if (sumQty != null && sumQty.Count > 0)
            {
                JToken[] qty = sumQty["Table"].ToArray();
                // The sum is formatted with two decimals, e.g. 1234.5 becomes "1234.50".
                if (qty.Length > 0) ItemContent.S3 = Common.ConvertToString(qty[0]["SNP"], "f2");
            }
            await AppData.CloseWaitForm();
        }
        /// <summary>
        /// The scanned text goes into S2 only; the user still has to tap OK to run the search.
        /// </summary>
        private async void btnScan_ClickedAsync(object sender, EventArgs e)
        {
            // IsBusy stops a second tap from opening another scan popup while the first push is in
            // progress.
            if(IsBusy)return;
            IsBusy = true;
            FrmScan frmScan = new FrmScan();
            frmScan.OnScaned += (string result) =>
            {
                ItemContent.S2 = result;
            };
            await PopupNavigation.Instance.PushAsync(frmScan);
            IsBusy = false;
        }
        /// <summary>
        /// Offers only warehouses linked to the current user in MDC_WarehouseValid, and writes the
        /// chosen code into S1.
        /// </summary>
        private async void txtWH_Clicked(object sender, EventArgs e)
        {
            string strSQL = string.Format("select wh.WarehouseCode S1,wh.WarehouseName S2 from MDC_Warehouse wh inner join MDC_WarehouseValid whv on wh.WarehouseCode = whv.WarehouseCode where UserID = '{0}'", AppData.session.CurrentUser.UserID?.Replace("'", "''"));
            string[] copys = { "S1" };
            FrmGetList frmgetlist = new FrmGetList(strSQL, "S1",copys, ItemContent.S1);
            frmgetlist.OnSelected += (object value) =>
            {
                if (value is GridModel gm)
                {
                    ItemContent.S1 = gm.S1;
                }
            };
            await PopupNavigation.Instance.PushAsync(frmgetlist);
        }
        /// <summary>
        /// Lists enabled, non-deleted parts, and writes the chosen PartCode into S2, the field
        /// Loaddata searches on.
        /// </summary>
        private async void txtPT_Clicked(object sender, EventArgs e)
        {
            string strSQL = "select PartCode S1,PartName S2 from MDC_Part with(nolock) where IsDelete = 0 and IsEnable = 1";
            string[] copys = { "S1" };
            FrmGetList frmgetlist = new FrmGetList(strSQL, "S1", copys,ItemContent.S2);
            frmgetlist.OnSelected += (object value) =>
            {
                if (value is GridModel gm)
                {
                    ItemContent.S2 = gm.S1;
                }
            };
            await PopupNavigation.Instance.PushAsync(frmgetlist);
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }
        private async void txtOK_Clicked(object sender, EventArgs e)
        {
            // Resetting to 0 makes Loaddata clear drs and start again from the first page.
            pageindex = 0;
            await Loaddata(ItemContent.S2);
        }

        private async void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            GridModel gm = e.Item as GridModel;
            if (gm != null)
            {

                // S1 of the tapped row holds its LabelID. The detail page's title is this page's
                // title followed by the "Detail" message text. The selection is cleared after the
                // push so the same row can be tapped again.
                FrmLabel frmqcheck = new FrmLabel(CurrUserMenu,  gm.S1);
                string result = await AppData.session.GetMsg("Detail");
                frmqcheck.Title = string.Format("{0}{1}", this.Title, result);
                await Navigation.PushAsync(frmqcheck);
                ((ListView)sender).SelectedItem = null;

            }
        }
        private async void BtnMore_Clicked(object sender, EventArgs e)
        {
            // Hidden before loading. Loaddata shows it again only if this page also comes back
            // full.
            listViewMore.IsVisible = false;
            await Loaddata(ItemContent.S2);
        }
    }
}
