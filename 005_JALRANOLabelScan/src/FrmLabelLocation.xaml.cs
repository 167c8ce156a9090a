/*
 * Shows the stocked labels kept at one location for the current user's site, ten rows per page. A
 * location code arrives from the text box's OK button, the scan popup or the location picker
 * popup. Each of these resets pageindex to zero and goes through StartLoadData to Loaddata.
 * Loaddata fills drs, which is bound to listView, and the summary fields S2 and S3, and shows the
 * "more" button when a full page came back; that button appends the next page instead of replacing
 * the list. Tapping a row opens FrmLabel for that label's code.
 */
using JALRANO.Core;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.LabelScan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmLabelLocation : ContentPage
    {
        private UserMenu CurrUserMenu;
        private GridModel ItemContent;
        /// <summary>
        /// Guards the one-time setup in OnAppearing, so the toolbar button is added only once even
        /// though the page reappears after returning from FrmLabel.
        /// </summary>
        private Boolean isFirstLoad = true;
        /// <summary>
        /// Zero-based page number passed to GetData1; pagesize also decides whether another page
        /// may exist.
        /// </summary>
        int pageindex = 0;
        int pagesize = 10;
        /// <summary>
        /// Item source of listView, so clearing or adding here updates the list directly.
        /// </summary>
        ObservableCollection<Label> drs = new ObservableCollection<Label>();
        public FrmLabelLocation()
        {
            InitializeComponent();
            listView.ItemsSource = drs;
            // S1 holds the location code, S2 the total quantity with unit, and S3 the label count.
            this.BindingContext = ItemContent = new GridModel();
        }
        
        public FrmLabelLocation(UserMenu userMenu)
        {
            this.CurrUserMenu = userMenu;
            InitializeComponent();
            listView.ItemsSource = drs;
            this.BindingContext = ItemContent = new GridModel();
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            AppData.IsAllowClose = false;    //不允许关闭页面
            if (isFirstLoad)
            {
                isFirstLoad = false;
                ItemContent.B1 = true;
                ItemContent.B2 = false;
                ItemContent.S1 = "";
                this.txtLocation.Focus();
                await InitFrm();
            }
            else
            {
                this.txtLocation.Focus();
            }
           
        }
        /// <summary>
        /// 初始化界面
        /// </summary>
        private async Task InitFrm()
        {
            // Opens the scan popup; its caption comes from PageLanguage under the "scanlable" key.
            ToolbarItem saveButton = new ToolbarItem();
            saveButton.Clicked += btnScan_ClickedAsync;
            this.ToolbarItems.Add(saveButton);
            await PageLanguage.InitBarButton(saveButton, "scanlable", "");
        }
       
        /// <summary>
        /// 加载数据
        /// </summary>
        /// <param name="strlocation"></param>
        /// <param name="isRefsh"></param>
        private async Task Loaddata(string strlocation,Boolean isRefsh=false)
        {
            // An empty code returns before the wait form opens, so the current list and totals
            // stay as they are.
            if (strlocation.Length==0)
            {
                return;
            }
            // The value returned by GetLocNo replaces the typed or scanned text for the query.
            strlocation = PluginLib.TkBar.GetLocNo(strlocation);
            await AppData.ShowWaitForm(null);
            // One filter clause is shared by the page query and the summary query so both cover
            // the same rows; single quotes are doubled inside the literal.
            string form = $" from [dbo].[VB_Label] where Loc_Code = '{strlocation?.Replace("'", "''")}' and LabelStatus_Code in (select Code from VW_LabelStatus where IsStocked = 1) and Site_ID='{AppData.session.CurrentUser.Site_ID}'";
            JToken[] sqlvalue = await AppData.session.GetData1("select * " +  form , "", "Code", pageindex, pagesize, null);
            if (sqlvalue != null && sqlvalue.Length > 0)
            {
                
                try
                {
                    // Sums over every matching row, not just this page: with 23 labels the list
                    // shows 10 rows while CountQty is 23.
                    var dt2 = await AppData.session.GetData1("select sum(Qty) Qty,Count(1) AS CountQty,Max(UM) UM " + form, null);
                    //修改时需要先清除数据集合
                    if (!isRefsh)
                    {
                        drs.Clear();
                    }
                    foreach (JToken dt in sqlvalue)
                    {
                        var model = LabelViewModel.BindRows(dt);
                        drs.Add(model);
                    }

                    if (dt2!=null && dt2.Length>0)
                    {
                        ItemContent.S2 = ConvertHelper.ConvertToString(dt2[0]["Qty"], "f2") + "  " + ConvertHelper.ConvertToString(dt2[0]["UM"], "");
                        ItemContent.S3 = ConvertHelper.ConvertToString(dt2[0]["CountQty"], "f2");
                    }

                    // With 23 labels, pages return 10, 10 and 3 rows, and the button hides after
                    // the third. With exactly 20, it stays visible after page 2, and the next tap
                    // returns nothing and falls into the isRefsh branch, which hides it.
                    if (sqlvalue.Length == pagesize)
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
                    // Only errors from the summary query or row binding land here; the wait form
                    // is still closed below.
                    await AppData.ShowMsg("ex", ex.Message,true,1500);
                }
            }
            else if (isRefsh)
            {
                listViewMore.IsVisible = false;
            }
            else
            {
                // A new search with no hits clears the previous location's rows and zeroes both
                // totals.
                drs.Clear();
                listViewMore.IsVisible = false;
                await AppData.ShowMsg("NotContent", "暂时没有数据", false, 1500);
                ItemContent.S2 = "0";
                ItemContent.S3 = "0";
            }
            // Focus returns to the text box, ready for the next scan.
            this.txtLocation.Focus();
            await AppData.CloseWaitForm();
        }
        private async void btnScan_ClickedAsync(object sender, EventArgs e)
        {
            // Stops quick repeated taps from pushing several scan popups; the flag clears once
            // PushAsync returns.
            if (this.IsBusy)
            {
                return;
            }
            this.IsBusy = true;
            FrmScan pupop = new FrmScan();
            // Replacing S1 also updates the bound text box before the load starts.
            pupop.OnScaned += async (result) =>
            {
                this.pageindex = 0;
                this.ItemContent.S1 = result;
                await StartLoadData();
            };
            await JALRANO.Core.Popup.Services.PopupNavigation.Instance.PushAsync(pupop, true);
            this.IsBusy = false;
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }
        private async void txtOK_Clicked(object sender, EventArgs e)
        {
            this.pageindex = 0;
            await StartLoadData();
        }
        /// <summary>
        /// 按储位加载数据
        /// </summary>
        private async Task StartLoadData()
        {
            this.pageindex = 0;
            if (this.ItemContent.S1 !="")
            {
                await Loaddata(this.ItemContent.S1);
            }

        }

        /// <summary>
        /// 加载更多
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void BtnMore_Clicked(object sender, EventArgs e)
        {
            // Moves to the next page and loads it with isRefsh true, so its rows are appended
            // rather than replacing the list.
            pageindex += 1;
            await Loaddata(this.ItemContent.S1,true);
        }

        private async void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            Label model = e.Item as Label;
            if (model != null)
            {
                // The detail page receives the label's Code, and its title is this page's title
                // followed by the localized "Detail" word.
                FrmLabel frmLabel = new FrmLabel(this.CurrUserMenu, model.Code);
                //传值
                frmLabel.Title = $"{this.Title}{await AppData.session.GetWord("Detail")}";
                await this.Navigation.PushAsync(frmLabel);
                ((ListView)sender).SelectedItem = null;//当前的
            }

        }

        /// <summary>
        /// 打开储位框
        /// </summary>
        private async void BtnLocation_Clicked(object sender, EventArgs e)
        {
            // Lists the locations returned by FN_GetLoc for the user's code, limited to the user's
            // site. The columns are aliased S1 to S4 to match GridModel, and the current S1 is
            // also handed to the picker.
            string sql = $"select Code S1,Name S2,WH_Code S3,WH_Name S4 from FN_GetLoc('{AppData.session.CurrentUser.Code?.Replace("'", "''")}') where Site_Code='{AppData.session.CurrentUser.Site_Code?.Replace("'", "''")}'";
            string[] keys = { "S1" };
            FrmGetList pupop = new FrmGetList(sql, "S1", keys, ItemContent.S1);
            pupop.OnSelected += async (value) =>
            {
                // Only GridModel selections are used; their S1 becomes the new location code.
                if (value is GridModel model)
                {
                    this.pageindex = 0;
                    this.ItemContent.S1 = model.S1;
                    await StartLoadData();
                }
            };
            await JALRANO.Core.Popup.Services.PopupNavigation.Instance.PushAsync(pupop, true);
        }
    }
}
