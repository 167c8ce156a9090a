/*
 * Shows a list of inspection master records for the current user's site, fetched with a SQL query
 * through AppData.session.GetData and bound to the list view through an ObservableCollection. On
 * its first appearance the page loads the "InspectPass" list box, reads the SiteCode user setting
 * and runs the query. When isLoadOpen is true (the default), only records with IsPass = 0 are
 * shown and a toolbar item is added that pushes a second instance with isLoadOpen false, which
 * lists records without that filter. Tapping a row pushes FrmInspectDetail with the row and the
 * shared collection. A row button removes the row and calls FrmInspectDetail.ExecValue. The IsBusy
 * flag keeps the handlers from overlapping.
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
    public partial class FrmInspectMaster : ContentPage
    { 
        /// <summary>
        /// Rows bound to listView. The same collection instance is passed to each FrmInspectDetail
        /// this page opens.
        /// </summary>
        private ObservableCollection<GridModel> drs = new ObservableCollection<GridModel>();
        private string strSite;
        private UserMenu CurrUserMenu;
        /// <summary>
        /// Makes InitFrm run only on the first OnAppearing, so coming back from a pushed page
        /// neither reloads nor adds a second toolbar item.
        /// </summary>
        private bool isFirstLoad = true;
        public FrmInspectMaster()
        {
            InitializeComponent();
            this.listView.ItemsSource = drs;
        }
        public FrmInspectMaster(UserMenu userMenu)
        {
            CurrUserMenu = userMenu;
            InitializeComponent();
            this.listView.ItemsSource = drs;
        }
        /// <summary>
        /// Set through the object initializer in TbList_ClickedAsync, which runs before
        /// OnAppearing. No constructor reads it.
        /// </summary>
        public bool isLoadOpen = true;

        protected override void OnAppearing()
        {
            base.OnAppearing();

            AppData.IsAllowClose = false;
            if (isFirstLoad)
            {
                isFirstLoad = false;
                this.InitFrm();
            }
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }
        /// <summary>
        /// This field hides the inherited Page.IsBusy property, so it shows no busy indicator. It
        /// only makes the handlers below return while another one is running.
        /// </summary>
        bool IsBusy = false;

        /// <summary>
        /// Both branches load the "InspectPass" list box before the query. Only the open-records
        /// mode adds the toolbar item.
        /// </summary>
        private async void InitFrm()
        {
            if (this.isLoadOpen)
            {
                ToolbarItem tbList = new ToolbarItem();
                tbList.Clicked += TbList_ClickedAsync;
                this.ToolbarItems.Add(tbList);

                await AppData.session.GetListBox("InspectPass");

                await PageLanguage.InitBarButton(tbList, "alldata", "");
                await Loaddata();
            }
            else
            {
                await AppData.session.GetListBox("InspectPass");
                await Loaddata();
            }
        }

        private async Task Loaddata()
        {
            // The site is read again on each load. If it is null, an empty string is bound as
            // @SiteCode.
            strSite = await AppData.session.GetUserSetting("SiteCode");
            //刷新
            await this.ExecuteGetItemsCommand();
        }


        public async Task ExecuteGetItemsCommand()
        {
            // The joins keep only rows whose company belongs to @SiteCode and whose part is marked
            // ValidInspect = 1 for this user in MDC_PartValid.
            string sql = @"select Insp.*,p.PartType from VW_QCS_InspectMaster Insp with(nolock) inner join MDC_Site S on Insp.CompanyCode=s.CompanyCode inner join MDC_Part p on Insp.PartCode = p.partCode inner join MDC_PartValid pv on Insp.PartCode = pv.partCode and Insp.CompanyCode = pv.SiteCode where s.SiteCode = @SiteCode and pv.UserID=@UserID and pv.ValidInspect=1";
            if (isLoadOpen)
            {
                sql += string.Format(@" and IsPass = 0");
            }
            Dictionary<string, object> pars = new Dictionary<string, object>();
            pars.Add("@SiteCode", this.strSite ?? string.Empty);
            pars.Add("@UserID", string.Format("{0}", AppData.session.CurrentUser.UserID));
            // A null or empty response clears the list and shows the no-content message.
            JObject jd = await AppData.session.GetData(sql, pars);
            if (jd != null && jd.Count > 0)
            {
                try
                {
                    // If the "Table" key is missing, this throws; the catch below shows the
                    // exception message.
                    JToken[] jts = jd["Table"].ToArray();
                    if (jts.Length > 0)
                    {
                        // Clearing before refilling makes a refresh replace the rows instead of
                        // appending to them.
                        if (this.drs.Count > 0) this.drs.Clear();
                        foreach (var jt in jts)
                        {
                            // S4 keeps IsPass as text, and B2 parses it with false as the default.
                            // B1 copies the page mode into each row.
                            GridModel gm = new GridModel()
                            {
                                S1 = string.Format("{0}", jt["ID"]),
                                S2 = string.Format("{0}", jt["TraceMasterID"]),
                                S3 = string.Format("{0}", jt["Number"]),
                                S4 = string.Format("{0}", jt["IsPass"]),
                                S5 = JALRANO.Core.Common.ConvertTo(jt["CreateUser"], string.Empty),
                                S6 = JALRANO.Core.Common.ConvertTo(jt["UpdateUser"], string.Empty),
                                S7 = string.Format("{0}", jt["PartCode"]),
                                S8 = string.Format("{0}", jt["Version"]),
                                S9 = string.Format("{0}", jt["CompanyCode"]),
                                S10 = Common.ConvertTo(jt["Remark"], string.Empty),
                                S11 = Common.ConvertTo(jt["Lot"], string.Empty),
                                S12 = Common.ConvertTo(jt["Ref"], string.Empty),
                                S13 = Common.ConvertTo(jt["Status"], string.Empty),
                                S14 = Common.ConvertTo(jt["ProduceLineCode"], string.Empty),
                                S15 = Common.ConvertTo(jt["ShiftCode"], string.Empty),
                                S16 = Common.ConvertTo(jt["LabelID"], string.Empty),
                                S17 = Common.ConvertTo(jt["PID"], string.Empty),
                                S18 = Common.ConvertTo(jt["SupplierCode"], string.Empty), //s18 供应商
                                S19 = Common.ConvertTo(jt["InspectPass"], string.Empty),
                                D1 = Common.ConvertTo<DateTime>(jt["CreateDate"]),
                                D2 = Common.ConvertTo<DateTime>(jt["UpdateDate"]),
                                I1 = Common.ConvertTo<float>(jt["InspectQty"]),
                                I2 = Common.ConvertTo<float>(jt["LATQty"]),
                                B1 = this.isLoadOpen,
                                B2 = Common.ConvertTo<bool>(jt["IsPass"], false),
                            };
                            // B3 is the negation of B2. For example, IsPass 1 gives B2 true and B3
                            // false.
                            gm.B3 = !gm.B2;
                            this.drs.Add(gm);
                        }
                    }
                    else
                    {
                        this.drs.Clear();
                        await AppData.ShowMsg("NotContent", "暂时没有数据，你可以点击右上角按钮创建信息！", false, 1500);
                    }
                }
                catch (Exception ex)
                {
                    // On an exception the collection is left as it was, so earlier rows stay
                    // visible.
                    await AppData.ShowMsg("ex", ex.Message, true, 1500);
                }
            }
            else
            {
                this.drs.Clear();
                await AppData.ShowMsg("NotContent", "暂时没有数据，你可以点击右上角按钮创建信息！", false, 1500);
            }
        }

        /// <summary>
        /// Opens the detail page with an empty GridModel. The title is "质检单" followed by the
        /// message text for "New".
        /// </summary>
        private async void TbCreate_ClickedAsync(object sender, EventArgs e)
        {
            if (IsBusy) return;
            IsBusy = true;
            //创建
            await AppData.ShowWaitForm();
            GridModel gm = new GridModel();
            FrmInspectDetail Child = new FrmInspectDetail(CurrUserMenu, gm, drs);
            string ss = await AppData.session.GetMsg("New");
            Child.Title = string.Format("质检单{0}", ss);
            await Navigation.PushAsync(Child);
            await AppData.CloseWaitForm();
            IsBusy = false;
        }

        private async void ListView_RefreshingAsync(object sender, EventArgs e)
        {
            if (IsBusy) return;
            IsBusy = true;
            // After the reload, EndRefresh stops the pull-to-refresh indicator.
            await this.ExecuteGetItemsCommand();
            //刷新
            this.listView.EndRefresh();
            IsBusy = false;
        }

        private async void Button_Clicked(object sender, EventArgs e)
        {
            if (IsBusy) return;
            IsBusy = true;
            Button bt = sender as Button;
            if (bt != null)
            {
                GridModel item = bt.CommandParameter as GridModel;
                if (item != null)
                {
                    // The row leaves the visible list before ExecValue is called with the code 2
                    // and the row.
                    this.drs.Remove(item);
                    await FrmInspectDetail.ExecValue(2, item);
                }
            }
            IsBusy = false;
        }

        private async void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null) { return; }
            if (IsBusy) return;
            IsBusy = true;
            await AppData.ShowWaitForm();
            // The tapped item is passed as is, together with the shared collection.
            FrmInspectDetail Child = new FrmInspectDetail(CurrUserMenu, e.Item, drs);
            string ss = await AppData.session.GetMsg("Detail");
            Child.Title = string.Format("质检单{0}", ss);
            await Navigation.PushAsync(Child);
            // After the push, the selection is cleared so the row is not left highlighted.
            await AppData.CloseWaitForm();
            ((ListView)sender).SelectedItem = null;
            IsBusy = false;
        }

        private async void TbList_ClickedAsync(object sender, EventArgs e)
        {
            if (IsBusy) return;
            IsBusy = true;
            await AppData.ShowWaitForm();
            // The history instance has isLoadOpen false. It therefore adds no toolbar item, its
            // query has no IsPass filter, and each row gets B1 false.
            FrmInspectMaster Child = new FrmInspectMaster(CurrUserMenu) { Title = "质检历史列表", isLoadOpen = false };
            await Navigation.PushAsync(Child);
            await AppData.CloseWaitForm();
            IsBusy = false;
        }
    }
}
