/*
 * Lets the user look up in-stock labels for a part at the current site by typing, picking or
 * scanning a label or part code. Every search goes through GetPartCode, which checks the code with
 * the SP_Scan_PartLabel procedure and, when accepted, passes the returned code to Loaddata.
 * Loaddata fills the bound drs collection one page at a time and shows totals for all matching
 * labels. A new search resets pageindex to 0 and replaces the list, while the "more" button raises
 * pageindex and appends the next page. Tapping a row opens FrmLabel for that label.
 */
using JALRANO.Core;
using JALRANO.Core.Popup.Pages;
using JALRANO.Core.Popup.Services;
using JALRANO.PluginLib;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.LabelScan
{
    /// <summary>
    /// 物料标签查询
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmLabelPart : ContentPage
    {
        /// <summary>
        /// Stays null when the parameterless constructor is used; GetPartCode reads its Func_ID.
        /// </summary>
        private UserMenu CurrUserMenu;
        private GridModel ItemContent = null;
        /// <summary>
        /// Ensures the scan toolbar button is added only on the first appearance.
        /// </summary>
        private bool isFirstLoad;
        /// <summary>
        /// Page number passed to GetData1; set to 0 for every new search and raised by one for each
        /// "more" press.
        /// </summary>
        private int pageindex;
        private int pagesize;
        /// <summary>
        /// Bound as the list's ItemsSource, so Clear and Add here update the list on screen
        /// directly.
        /// </summary>
        private ObservableCollection<Label> drs;
        /// <summary>
        /// 构造
        /// </summary>
        public FrmLabelPart()
        {
            this.isFirstLoad = true;
            this.pagesize = 10;
            this.drs = new ObservableCollection<Label>();
            // Must run before listView is used on the next line, because the XAML creates that
            // control.
            InitializeComponent();
            this.listView.ItemsSource = this.drs;
            BindingContext = this.ItemContent = new GridModel() { };
        }
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="userMenu">功能菜单</param>
        public FrmLabelPart(UserMenu userMenu)
        {
            this.isFirstLoad = true;
            this.pagesize = 10;
            this.drs = new ObservableCollection<Label>();
            this.CurrUserMenu = userMenu;
            InitializeComponent();
            this.listView.ItemsSource = this.drs;
            BindingContext = this.ItemContent = new GridModel() { };
        }

        #region 事件 

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }
        /// <summary>
        /// Later appearances, such as returning from the detail page, only put focus back on the
        /// entry, so the typed code and loaded list stay as they were.
        /// </summary>
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            AppData.IsAllowClose = false;
            if (isFirstLoad)
            {
                isFirstLoad = false;
                ItemContent.B1 = true;
                ItemContent.B2 = true;
                await InitFrm();
            }
            else
            {
                txtCode.Focus();
            }
        }
        private async void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item is Label drow)
            {
                // The detail page is opened for the tapped label's own code, not for the searched
                // part.
                FrmLabel frmLabel = new FrmLabel(this.CurrUserMenu, drow.Code) { };
                string strDetail = await AppData.session.GetWord("Detail");
                frmLabel.Title = this.Title + strDetail;
                await Navigation.PushAsync(frmLabel);
                ((ListView)sender).SelectedItem = null;
            }
        }
        private async void txtOK_Clicked(object sender, EventArgs e)
        {
            this.pageindex = 0;
            await GetPartCode(ItemContent.S1);
        }
        /// <summary>
        /// IsBusy stops a second scanner popup from being pushed while the first push is still
        /// running.
        /// </summary>
        private async void btnScan_ClickedAsync(object sender, EventArgs e)
        {
            if (IsBusy)
                return;
            IsBusy = true;
            FrmScan frm = new FrmScan();
            // Runs once a scan completes; it resets paging and writes the result into the entry
            // before searching, so a later "more" press uses the scanned code.
            frm.OnScaned += async (result) =>
            {
                pageindex = 0;
                ItemContent.S1 = result;
                await GetPartCode(ItemContent.S1);
            };
            await PopupNavigation.Instance.PushAsync(frm, true);
            IsBusy = false;
        }
        private async void txtPT_Clicked(object sender, EventArgs e)
        {
            string sql = $"select Part_Code S1,Part_Name S2 from VW_PartSite with(nolock) where IsEnable = 1 and Site_ID = '{AppData.session.CurrentUser.Site_ID}'";
            var frm = new FrmGetList(sql, "S1", new[] { "S1" }, ItemContent.S1);
            // Choosing a part only fills the entry and does not search. The user still confirms
            // with OK or the entry's completion.
            frm.OnSelected += (object value) =>
            {
                if (value is GridModel g1)
                    ItemContent.S1 = g1.S1;
                txtCode.Focus();
            };
            await PopupNavigation.Instance.PushAsync(frm, true);
        }
        /// <summary>
        /// 加载更多数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void BtnMore_Clicked(object sender, EventArgs e)
        {
            // For example, after a fresh search pageindex is 0, and one press makes it 1 before
            // the call appends that page.
            this.pageindex = ++this.pageindex;
            await GetPartCode(ItemContent.S1, true);
        }
        /// <summary>
        /// 扫描完成事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void ScanEntry_Completed(object sender, EventArgs e)
        {
            if (IsBusy)
                return;
            IsBusy = true;
            // The raw entry text goes through TkBar.GetLabel first, and a blank result means no
            // search runs at all.
            string strcode = TkBar.GetLabel(ItemContent.S1);
            if (!string.IsNullOrWhiteSpace(strcode))
            {
                this.pageindex = 0;
                await GetPartCode(strcode);
            }
            IsBusy = false;
        }
        #endregion

        #region 方法 
        /// <summary>
        /// 初始化界面
        /// </summary>
        /// <returns></returns>
        private async Task InitFrm()
        {
            ToolbarItem btnScan = new ToolbarItem();
            btnScan.Clicked += btnScan_ClickedAsync;
            this.ToolbarItems.Add(btnScan);
            await PageLanguage.InitBarButton(btnScan, "scanlable");
            txtCode.Focus();
        }
        /// <summary>
        /// 加载数据
        /// </summary>
        /// <param name="strPartCode"></param>
        /// <param name="isRefsh">true：追加、false：刷新</param>
        /// <returns></returns>
        private async Task Loaddata(string strPartCode, bool isRefsh = false)
        {
            // A blank code returns before the wait form is shown, so nothing needs to be closed.
            if (string.IsNullOrWhiteSpace(strPartCode))
            {
                return;
            }
            await AppData.ShowWaitForm();
            var pars = new Dictionary<string, object>()
            {
                { "Part_Code", strPartCode },
                { "Site_ID", AppData.session.CurrentUser.Site_ID }
            };
            // The filter matches the part of a label whose code equals the input, or a part with
            // that code, and keeps only labels whose status counts as stocked, at the user's site.
            string sql = @" from [dbo].[VB_Label] where (Part_ID in (select Part_ID from Label with(nolock) where Code = @Part_Code union select ID from Part with(nolock) where Code=@Part_Code)) and LabelStatus_Code in (select Code from VW_LabelStatus where IsStocked = 1) and Site_ID=@Site_ID";
            var sqlvalue = await AppData.session.GetData1("select *" + sql, "", "Part_Code,FIFODate", pageindex, pagesize, pars);
            if (sqlvalue != null && sqlvalue.Length > 0)
            {
                try
                {
                    // Uses the same filter without paging, so the totals cover every matching
                    // label and not only the pages already loaded.
                    var dtSum = await AppData.session.GetData1("select sum(Qty) Qty,Count(1) AS CountQty,Max(UM) UM" + sql, pars);
                    // On a fresh search the old rows are cleared only after new rows have arrived.
                    // In append mode they are kept.
                    if (!isRefsh)
                        this.drs.Clear();
                    foreach (var dt in sqlvalue)
                    {
                        var l = LabelViewModel.BindRows(dt);
                        drs.Add(l);
                    }
                    if (dtSum != null && dtSum.Length > 0)
                    {
                        ItemContent.S2 = dtSum[0]["Qty"].ConvertToString("f2") + "  " + dtSum[0]["UM"].ConvertToString();
                        ItemContent.S3 = dtSum[0]["CountQty"].ConvertToString("f2");
                    }
                    // A full page is taken to mean more rows may follow. For example, with 25
                    // matches the pages return 10, 10 and 5, and the button hides after the third.
                    // With exactly 20 matches it stays visible until an empty third page hides it.
                    if (sqlvalue.Length == this.pagesize)
                    {
                        listViewMore.IsVisible = true;
                    }
                    else
                    {
                        listViewMore.IsVisible = false;
                    }
                }
                catch (Exception ex)
                {
                    // If totals or row binding fail, the list is emptied so that partial results
                    // are not shown.
                    listViewMore.IsVisible = false;
                    drs.Clear();
                    await AppData.ShowMsg("ex", ex.Message, true);
                }
            }
            else if (isRefsh)
            {
                listViewMore.IsVisible = false;
            }
            else
            {
                ItemContent.S2 = "0";
                ItemContent.S3 = "0";
                listViewMore.IsVisible = false;
                drs.Clear();
                await AppData.ShowMsg("NotContent", "暂时没有数据");
            }
            txtCode.Focus();
            await AppData.CloseWaitForm();
        }
        /// <summary>
        /// 校验标签/物料并加载数据
        /// </summary>
        /// <returns></returns>
        private async Task GetPartCode(string strPartCode, bool isRefsh = false)
        {
            if (string.IsNullOrWhiteSpace(strPartCode))
            {
                await AppData.ShowMsg("NotContent", "请输入/扫描标准标签/物料");
                return;
            }
            var unitlst = new Dictionary<string, object>()
            {
                { "Label_Code", strPartCode},
                { "Func_ID", CurrUserMenu.Func_ID},
                { "User_Code", AppData.session.CurrentUser.Code}
            };
            string sqlcheck = @"exec [dbo].[SP_Scan_PartLabel] @Label_Code,@Func_ID, @User_Code;";
            var ds = await AppData.session.GetData(sqlcheck, unitlst);
            if (ds != null && ds["Table"] != null)
            {
                var dr = Utility.ToArray(ds["Table"]);
                if (dr.Length == 0)
                {
                    return;
                }//条码
                // A States of "1" means the code was accepted. Its Value replaces the entry text
                // and becomes the code that is loaded.
                if (dr[0].Value<string>("States") == "1")
                {
                    ItemContent.S1 = dr[0].Value<string>("Value");
                    await Loaddata(ItemContent.S1, isRefsh);
                }
                else
                {
                    // A rejected code clears the list and hides paging. An empty result table, by
                    // contrast, returns without changing anything.
                    listViewMore.IsVisible = false;
                    drs.Clear();
                    await AppData.ShowMsg("NotContent", "请输入/扫描标准标签/物料");
                }
            }
        }
        #endregion
    }
}
