/*
 * Looks up the labels packed under one pack label code and shows them in a paged list, with the
 * total quantity and label count. A code can come from the scan popup, the pick-list popup or the
 * OK button. Each path stores the code in ItemContent.S1, resets pageindex and calls
 * StartLoadData, which loads the first page through Loaddata. The more button raises pageindex and
 * calls Loaddata in append mode, so pageindex and drs are state shared by all these handlers.
 * Tapping a row opens FrmLabel for that label's code.
 */
using JALRANO.Core;
using JALRANO.Core.Popup.Pages;
using JALRANO.Core.Popup.Services;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.LabelScan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmPackLabels : ContentPage
    {
       
      #region 页面对象
        /// <summary>
        /// Lets OnAppearing run the one-time setup, including adding the toolbar button, only on
        /// the first appearance; later appearances, such as returning from FrmLabel, only refocus
        /// the input.
        /// </summary>
        bool isFirstLoad = true;
        UserMenu CurrUserMenu;
        GridModel ItemContent;
      
        /// <summary>
        /// pageindex is zero-based and is reset to 0 for every new code; pagesize is both the row
        /// count requested per query and the threshold for showing the more button.
        /// </summary>
        int pageindex = 0;
        int pagesize = 10;
        #endregion
        #region 数据源
        /// <summary>
        /// Bound once as the list source, so each load changes its contents instead of replacing
        /// it.
        /// </summary>
        private readonly ObservableCollection<Label> drs;
        #endregion
        #region 页面初始化操作
        public FrmPackLabels()
        {
            drs = new ObservableCollection<Label>();
            InitializeComponent();
            this.listView.ItemsSource = drs;
            this.BindingContext = ItemContent = new GridModel();
        }
        public FrmPackLabels(UserMenu userMenu)
        {
            drs = new ObservableCollection<Label>();
            // Kept only to hand on to FrmLabel when a row is tapped.
            this.CurrUserMenu = userMenu;
            InitializeComponent();
            this.listView.ItemsSource = drs;
            this.BindingContext = ItemContent = new GridModel();
        }
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            AppData.IsAllowClose = false;
            if (isFirstLoad)
            {
                isFirstLoad = false;
                ItemContent.B1 = true;
                ItemContent.B2 = false;
                ItemContent.S1 = "";
                txtPackLabel.Focus();
                await InitFrm();
            }
            else
            {
                txtPackLabel.Focus();
            }
        }
        /// <summary>
        /// Adds one toolbar item that opens the scan popup; its text is set by PageLanguage under
        /// the key "scanlable".
        /// </summary>
        private async Task InitFrm()
        {
            var item1 = new ToolbarItem();
            item1.Clicked += btnScan_ClickedAsync;
            this.ToolbarItems.Add(item1);
            await PageLanguage.InitBarButton(item1, "scanlable", "");
        }
        #endregion
        #region 数据绑定
        /// <summary>
        /// With isRefsh false the list is replaced by the first page; with isRefsh true the page at
        /// pageindex is appended to the rows already shown.
        /// </summary>
        async Task Loaddata(string packlabel,bool isRefsh=false)
        { 
            if (packlabel.Length == 0) return;
          
            await AppData.ShowWaitForm();
            //查询sql
            string sql = string.Format(" from [dbo].[VB_Label] t inner join VW_PackLabels pk on t.ID=pk.Label_ID where PackLabel_Code = '{0}' and Site_ID='{1}'",
                                            packlabel.Replace("'", "''"), AppData.session.CurrentUser.Site_ID);
            // The same FROM/WHERE text feeds this paged query and the totals query below, so the
            // totals cover every label of the pack, not only the loaded pages.
            JToken[] jlabel =await AppData.session.GetData1("select t.* "+ sql,
                                                     "", "Code", pageindex, pagesize);
            if (jlabel != null && jlabel.Length > 0)
            {
                try
                {
                    var jsumqty = await AppData.session.GetData1("select sum(t.Qty) Qty,Count(1) AS CountQty,Max(UM) UM " + sql);
                    // The list is cleared only after rows have arrived, and never in append mode.
                    if (!isRefsh) drs.Clear();
                    foreach (JToken dt in jlabel)
                    {
                        Label label = LabelViewModel.BindRows(dt);
                        drs.Add(label);
                    }
                    if (jsumqty != null && jsumqty.Length > 0)
                    {
                        ItemContent.S2 = ConvertHelper.ConvertToString(jsumqty[0]["Qty"], "f2") + "  " + ConvertHelper.ConvertToString(jsumqty[0]["UM"], "");
                        ItemContent.S3 = ConvertHelper.ConvertToString(jsumqty[0]["CountQty"], "f2");
                    }
                   
                    // With pagesize 10, a page of 10 rows shows the more button and a page of 7
                    // hides it; a full last page still shows it, and the next click then finds no
                    // rows and only hides the button.
                    if (jlabel.Length == pagesize) listViewMore.IsVisible = true;
                    else listViewMore.IsVisible = false;

                }
                catch (Exception ex)
                {
                    await AppData.ShowMsg("ex", ex.Message,true,1500);
                }
            }
            else if (isRefsh) listViewMore.IsVisible = false;
            else
            {
                // A new search with no match empties the list and zeroes the totals, while an
                // empty extra page leaves both unchanged.
                drs.Clear();
                listViewMore.IsVisible = false;
                await AppData.ShowMsg("NotContent", "暂时没有数据",false,1500);
                ItemContent.S2 ="0" ;
                ItemContent.S3 = "0";
            }
            txtPackLabel.Focus();
            await AppData.CloseWaitForm();
        }
        #endregion
        #region 事件
        private async void btnScan_ClickedAsync(object sender, EventArgs e)
        {
            // Stops a second scan popup from opening; the flag clears when PushAsync returns, not
            // when the popup closes.
            if (IsBusy == true) return;
            IsBusy = true;

            var m = new FrmScan();
            m.OnScaned += async (string result) =>
            {
                pageindex = 0;
                ItemContent.S1 = result;
                await StartLoadData();
            };
            await PopupNavigation.Instance.PushAsync(m);
            IsBusy = false;
        }
       
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }
        private async void  txtOK_Clicked(object sender, EventArgs e)
        {
            pageindex = 0;
            await StartLoadData();
        }
        #endregion
        async Task StartLoadData()
        {
            pageindex = 0;
            // An empty code triggers no query.
            if(ItemContent.S1 != "")
            {
                await Loaddata(ItemContent.S1, false);
            }
        }
        private async void BtnMore_Clicked(object sender, EventArgs e)
        {
            // pageindex is raised before loading and stays raised even when the page comes back
            // empty.
            pageindex=pageindex+1;
            await Loaddata(ItemContent.S1, true);
        }

        private async void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {

            if (e.Item is Label label)
            {
                FrmLabel frm = new FrmLabel(CurrUserMenu, label.Code);
             
                string txtdetail = await AppData.session.GetWord("Detail");
                frm.Title = string.Format("{0}{1}", this.Title,txtdetail);
                await Navigation.PushAsync(frm);
                ((ListView)sender).SelectedItem = null;
            }
        }

        private async void BtnPackLabel_Clicked(object sender, EventArgs e)
        {
            // The handler reads the chosen row as a GridModel and uses its S1 as the new pack
            // label code.
            string sql = string.Format("select Code S1,Name S2 from VW_Packlabel");
            string[] cols = new string[] { "S1" };
            var m = new FrmGetList(sql, "S1", cols, ItemContent.S1);
            m.OnSelected += async (object value) =>
            {
                GridModel s = value as GridModel;
                if (s != null)
                {
                    pageindex = 0;                
                    ItemContent.S1 = s.S1;
                    await StartLoadData();
                }
              
            };
            await PopupNavigation.Instance.PushAsync(m);
        }
    }
}
