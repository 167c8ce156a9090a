/*
 * Shows the labels held at one storage location, with their total SNP. A location code arrives by
 * one of three paths: the toolbar scan popup, the OK button acting on the entered code, or a
 * picker listing the locations valid for the current user. Every path ends in Loaddata. Loaddata
 * runs two queries over the same filter, refills drs in place for the list, and writes the summed
 * SNP into ItemContent.S2. ItemContent is the page's binding context and carries the location code
 * in S1. Tapping a row opens FrmLabel for that row's label ID.
 */
using JALRANO.Core;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace JALRANO.WMS
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmLabelLocation : ContentPage
    {
        /// <summary>
        /// Passed on to FrmLabel when a row is tapped; it stays null when the page is built with
        /// the parameterless constructor.
        /// </summary>
        UserMenu CurrUserMenu;
        GridModel ItemContent;
        /// <summary>
        /// OnAppearing runs every time the page is shown, including after returning from FrmLabel,
        /// so this flag keeps the toolbar button from being added again and keeps the fields from
        /// being reset.
        /// </summary>
        bool isFirstLoad = true;
        /// <summary>
        /// The ListView's source is this same collection for the page's lifetime; loads clear and
        /// refill it rather than replacing it, so the list sees the changes.
        /// </summary>
        ObservableCollection<GridModel> drs = new ObservableCollection<GridModel>();
        public FrmLabelLocation()
        {
            InitializeComponent();
            this.listView.ItemsSource = drs;
            this.BindingContext = ItemContent = new GridModel();
        }
        public FrmLabelLocation(UserMenu userMenu)
        {
            CurrUserMenu = userMenu;
            InitializeComponent();
            this.listView.ItemsSource = drs;
            this.BindingContext = ItemContent = new GridModel();
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Unlike the block below, this runs on every appearance, not only the first.
            AppData.IsAllowClose = false;
            if (isFirstLoad)
            {
                isFirstLoad = false;
                ItemContent.B1 = true;
                ItemContent.B2 = false;
                // Starting with an empty code makes StartLoadData do nothing until a code is
                // entered or picked.
                ItemContent.S1 = "";
                await InitFrm();
            }
        }
        async Task InitFrm()
        {
            ToolbarItem btnScan = new ToolbarItem();
            btnScan.Clicked += btnScan_ClickedAsync;
            ToolbarItems.Add(btnScan);
            await AppData.session.GetListBox("LabelStatus");
            await PageLanguage.InitBarButton(btnScan, "scanlable", "");
        }
        async Task Loaddata(string strlocation)
        {
            // An empty code returns before the wait form opens, so no matching close is needed.
            if (strlocation.Length == 0)
            {
                return;
            }
            // The scanned or typed text is normalised by GetLocNo, then single quotes are doubled
            // before it goes into the SQL text.
            strlocation = Utility.TkBar.GetLocNo(strlocation);
            await AppData.ShowWaitForm();
            // One FROM/WHERE tail is shared by both queries, so the row list and the total cover
            // the same labels. It keeps labels at the location whose status is a LabelStatus
            // list-box entry whose Parameter is an inventory status with IsStock = 1.
            string sql = string.Format(" from [dbo].[VW_WMS_Label] where LocationCode = '{0}' and LabelStatus in " +
                "(select ListBoxDetailCode from SYS_ListBoxDetail where ListBoxDetailID = 'LabelStatus' and Parameter in " +
                "(select InventoryStatusCode from MDC_InventoryStatus where IsStock = 1))", strlocation?.Replace("'", "''"));
            JObject sqlvalue = await AppData.session.GetData("select *" + sql, null);
            JObject sumQty = await AppData.session.GetData("select sum(SNP) SNP" + sql, null);
            if (sqlvalue != null && sqlvalue.Count > 0)
            {
                try
                {
                    // Rows come back under the "Table" key of the result object.
                    JToken[] rows = sqlvalue["Table"].ToArray();
                    if (rows != null && rows.Length > 0)
                    {
                        if (drs.Count > 0)
                        {
                            drs.Clear();
                        }
                        foreach (JToken dt in rows)
                        {
                            // Text columns go through string interpolation, so a null column
                            // becomes an empty string. The rest use ConvertTo with the defaults
                            // given.
                            var item = new GridModel
                            {
                                S1 = $"{dt["LabelID"]}",
                                S2 = $"{dt["SiteCode"]}",
                                S3 = $"{dt["LocationCode"]}",
                                S4 = $"{dt["PartCode"]}",
                                S5 = $"{dt["SupplierCode"]}",
                                S6 = $"{dt["PurcOrderCode"]}",
                                S7 = $"{dt["PlanOrderCode"]}",
                                S8 = $"{dt["PalletCode"]}",
                                S9 = $"{dt["ProduceLineCode"]}",
                                S10 = $"{dt["LabelType"]}",
                                S11 = $"{dt["LabelSource"]}",
                                S12 = $"{dt["LabelStatus"]}",
                                S13 = $"{dt["Lot"]}",
                                S14 = $"{dt["Ref"]}",
                                S15 = Common.ConvertTo<string>(dt["CreateUser"], string.Empty),
                                S16 = Common.ConvertTo<string>(dt["UpdateUser"], string.Empty),
                                S17 = Common.ConvertTo<string>(dt["UM"], string.Empty),
                                S18 = Common.ConvertTo<string>(dt["SiteName"], string.Empty),
                                S19 = Common.ConvertTo<string>(dt["PartName"], string.Empty),
                                S20 = Common.ConvertTo<string>(dt["PartPicture"], string.Empty),
                                D1 = Common.ConvertTo<DateTime>(dt["CreateDate"]),
                                D2 = Common.ConvertTo<DateTime>(dt["UpdateDate"]),
                                I1 = Common.ConvertTo<float>(dt["SNP"],0),
                                B1 = Common.ConvertTo<bool>(dt["IsLock"],false),
                            };
                            drs.Add(item);
                        }
                    }
                    else
                    {
                        drs.Clear();
                        await AppData.ShowMsg("NotContent", "暂时没有数据", false, 1500);
                    }
                }
                catch (Exception ex)
                {
                    // The exception message is shown, and execution continues to the total and to
                    // closing the wait form.
                    await AppData.ShowMsg("ex", ex.Message, true, 1500);
                }
            }
            else
            {
                drs.Clear();
                await AppData.ShowMsg("NotContent", "暂时没有数据", false, 1500);
            }

            // The total is read separately from the row list. If it returns nothing, S2 keeps the
            // previous location's value.
            if (sumQty != null && sumQty.Count > 0)
            {
                JToken[] rows = sumQty["Table"].ToArray();
                if (rows != null && rows.Length > 0)
                {
                    // The first row's summed SNP is formatted with the f2 pattern.
                    ItemContent.S2 = Common.ConvertToString(rows[0]["SNP"], "f2");
                }
            }
            await AppData.CloseWaitForm();

        }
        async void btnScan_ClickedAsync(object sender, EventArgs e)
        {
            // Blocks a second popup while one is being pushed. IsBusy is cleared once PushAsync
            // returns, not when the scan completes.
            if (IsBusy)
            {
                return;
            }
            /* Set the IsBusy property to true. */
            IsBusy = true;

            FrmScan frmSan = new FrmScan();

            frmSan.OnScaned += async (result) =>
            {
                // Loaddata changes drs and bound properties, so the scan result is handled on the
                // main thread.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await Loaddata(result);
                });
            };
            await Core.Popup.Services.PopupNavigation.Instance.PushAsync(frmSan, true);

            IsBusy = false;
            return;
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        private void txtOK_Clicked(object sender, EventArgs e)
        {
            StartLoadData();
        }
        async void StartLoadData()
        {
            // An empty code is ignored here. StartLoadData is async void, so callers do not wait
            // for the load.
            if (ItemContent.S1 != "")
            {
                await Loaddata(ItemContent.S1);
            }
        }

        private async void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var model = e.Item as GridModel;
            if (model != null)
            {
                FrmLabel sc = new FrmLabel(CurrUserMenu, model.S1);
                sc.Title = string.Format("{0}{1}", this.Title, await AppData.session.GetMsg("Detail"));
                // The selection is cleared after navigation so the same row can be tapped again.
                await this.Navigation.PushAsync(sc);
                ((ListView)sender).SelectedItem = null;
            }
        }

        private async void BtnLocation_Clicked(object sender, EventArgs e)
        {
            List<string> KeyList = new List<string>();
            KeyList.Add("S1");

            // Lists the locations linked to the current user in MDC_LocationValid, aliased S1–S3
            // to fit GridModel. S1 is the key column, and the current code is passed as the
            // initial value.
            string sql = string.Format("select l.LocationCode S1,l.LocationName S2,WarehouseCode S3 from MDC_Location l inner join MDC_LocationValid lv with(nolock) on l.LocationCode = lv.LocationCode where UserID = '{0}'", $"{AppData.session.CurrentUser.UserID}".Replace("'", "''"));
            FrmGetList frm = new FrmGetList(sql, "S1", KeyList.ToArray(), ItemContent.S1);
            frm.OnSelected += (object value) =>
            {
                GridModel model = value as GridModel;
                if (model != null)
                {
                    // Picking a location sets the code and loads its labels at once.
                    ItemContent.S1 = model.S1;
                    StartLoadData();
                }
            };
            await Core.Popup.Services.PopupNavigation.Instance.PushAsync(frm, true);
        }
    }
}
