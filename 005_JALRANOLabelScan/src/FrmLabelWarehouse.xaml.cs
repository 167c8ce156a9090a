/*
 * Lists the stock-status labels held in one warehouse, optionally narrowed to one part, 30 rows
 * per page, and shows the summed quantity of every matching label. The warehouse code in S1 comes
 * from the scan popup or a site-limited picker, and the part code in S2 comes from a picker. OK
 * reloads from the first page, More appends the next page to the same bound collection, and
 * tapping a row opens that label's FrmLabel page.
 */
using JALRANO.Core;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.LabelScan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmLabelWarehouse : ContentPage
    {
        private UserMenu CurrUserMenu;

        private GridModel ItemContent;

        /// <summary>
        /// Lets the toolbar be built only once, so coming back from the detail page does not add a
        /// second scan button.
        /// </summary>
        private bool isFirstLoad;

        /// <summary>
        /// Zero-based page number passed to GetData1; OK sets it to 0 and More adds 1.
        /// </summary>
        private int pageindex;

        private int pagesize;

        /// <summary>
        /// Bound to listView in both constructors, so rows added or cleared here show up without
        /// rebinding.
        /// </summary>
        private ObservableCollection<Label> drs;

        public FrmLabelWarehouse()
        {
            isFirstLoad = true;
            pagesize = 30;
            drs = new ObservableCollection<Label>();
            InitializeComponent();
            listView.ItemsSource = drs;
            base.BindingContext = (ItemContent = new GridModel());
        }

        public FrmLabelWarehouse(UserMenu userMenu)
        {
            isFirstLoad = true;
            pagesize = 30;
            drs = new ObservableCollection<Label>();
            CurrUserMenu = userMenu;
            InitializeComponent();
            listView.ItemsSource = drs;
            base.BindingContext = (ItemContent = new GridModel());
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Set on every appearance, not just the first, so returning from another page sets it
            // again.
            AppData.IsAllowClose = false;
            if (isFirstLoad)
            {
                isFirstLoad = false;
                ItemContent.B1 = true;
                ItemContent.B2 = true;
                await InitFrm();
            }
        }

        private async System.Threading.Tasks.Task InitFrm()
        {
            ToolbarItem toolbarItem = new ToolbarItem();
            toolbarItem.Clicked += btnScan_ClickedAsync;
            base.ToolbarItems.Add(toolbarItem);
            await PageLanguage.InitBarButton(toolbarItem, "scanlable", "");
        }

        /// <summary>
        /// With isRefsh false the list is replaced by the new page; with isRefsh true (More) the
        /// page is appended and an empty result leaves the existing rows and total as they are.
        /// </summary>
        private async System.Threading.Tasks.Task Loaddata(string strwh, string strPartCode, bool isRefsh = false)
        {
            Exception ex = null;
            if (string.IsNullOrWhiteSpace(strwh))
            {
                // With no warehouse chosen, nothing is queried and the wait form is never opened.
                return;
            }
            await AppData.ShowWaitForm(null);
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("@WH_Code", strwh);
            // The same FROM/WHERE text feeds both the paged row query and the sum query, so the
            // total covers every matching label, not only the rows on screen.
            string sql = " from [dbo].[VB_Label] where WH_Code = @WH_Code and LabelStatus_Code in (select Code from VW_LabelStatus where IsStocked = 1)";
            if (!string.IsNullOrWhiteSpace(strPartCode))
            {
                sql += " and Part_Code = @Part_Code";
                parameters.Add("@Part_Code", strPartCode);
            }
            JToken[] sqlvalue = await AppData.session.GetData1("select *" + sql, "", "Code", pageindex, pagesize, parameters);
            if (sqlvalue != null && sqlvalue.Length != 0)
            {
                int num = 0;
                try
                {
                    // Runs only when the current page has rows, so S3 is recomputed on each
                    // successful load; an all-empty first load sets it to "0" instead.
                    object obj = await AppData.session.GetValue("select sum(Qty) Qty" + sql, parameters);
                    if (!isRefsh && drs.Count > 0)
                    {
                        drs.Clear();
                    }
                    JToken[] array = sqlvalue;
                    foreach (JToken row in array)
                    {
                        Label item = LabelViewModel.BindRows(row);
                        drs.Add(item);
                    }
                    if (obj != null)
                    {
                        ItemContent.S3 = ConvertHelper.ConvertToString(obj, "f2");
                    }
                    // A full page suggests more rows: 30 returned shows More, 12 hides it. If the
                    // last page holds exactly 30 rows, the next More returns nothing and the
                    // button stays hidden.
                    listViewMore.IsVisible = sqlvalue.Length == pagesize;
                }
                catch (Exception ex3)
                {
                    ex = ex3;
                    num = 1;
                }
                // Any error while summing or binding rows is shown briefly after the try block;
                // rows already added stay in the list.
                if (num == 1)
                {
                    Exception ex4 = ex;
                    await AppData.ShowMsg("ex", ex4.Message, true, 1500);
                }
            }
            else if (!isRefsh)
            {
                drs.Clear();
                listViewMore.IsVisible = false;
                ItemContent.S3 = "0";
                await AppData.ShowMsg("NotContent", "暂时没有数据", false, 1500);
            }
            await AppData.CloseWaitForm();
        }

        private async void btnScan_ClickedAsync(object sender, EventArgs e)
        {
            // Stops repeated taps from opening several scan popups while one is being pushed.
            if (base.IsBusy)
            {
                return;
            }
            base.IsBusy = true;
            FrmScan frmScan = new FrmScan();
            frmScan.OnScaned += delegate(string result)
            {
                // A scan fills the warehouse field, the same field the warehouse picker sets.
                ItemContent.S1 = result;
            };
            await Core.Popup.Services.PopupNavigation.Instance.PushAsync(frmScan, true);
            base.IsBusy = false;
        }

        private async void txtWH_Clicked(object sender, EventArgs e)
        {
            // Only warehouses of the signed-in user's site are offered; the current S1 value is
            // passed so the picker can start from it.
            string strsql = string.Format("select Code S1,Name S2 from WH with(nolock) where Site_ID = '{0}'", AppData.session.CurrentUser.Site_ID);
            FrmGetList frmGetList = new FrmGetList(strsql, "S1", new string[1]
            {
                "S1"
            }, ItemContent.S1);
            frmGetList.OnSelected += delegate(object value)
            {
                GridModel gridModel = value as GridModel;
                if (gridModel != null)
                {
                    // The picked row's S1 column holds the warehouse Code.
                    ItemContent.S1 = gridModel.S1;
                }
            };
            await Core.Popup.Services.PopupNavigation.Instance.PushAsync(frmGetList, true);
        }

        private async void txtPT_Clicked(object sender, EventArgs e)
        {
            // Only enabled parts of the user's site are listed; the picked row's S1 column holds
            // Part_Code, which goes into S2.
            string strsql = "select Part_Code S1,Part_Name S2 from VW_PartSite with(nolock) where IsEnable = 1 and Site_ID = '" + AppData.session.CurrentUser.Site_ID + "'";
            FrmGetList frmGetList = new FrmGetList(strsql, "S1", new string[1]
            {
                "S1"
            }, ItemContent.S2);
            frmGetList.OnSelected += delegate(object value)
            {
                GridModel gridModel = value as GridModel;
                if (gridModel != null)
                {
                    ItemContent.S2 = gridModel.S1;
                }
            };
            await Core.Popup.Services.PopupNavigation.Instance.PushAsync(frmGetList, true);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        private async void txtOK_Clicked(object sender, EventArgs e)
        {
            // A new search always restarts from the first page and, with isRefsh false, replaces
            // the current rows.
            pageindex = 0;
            await Loaddata(ItemContent.S1, ItemContent.S2);
        }

        private async void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            Label label = e.Item as Label;
            if (label != null)
            {
                FrmLabel frmLabel = new FrmLabel(CurrUserMenu, label.Code);
                string word = await AppData.session.GetWord("Detail");
                // The detail title is this page's title followed by the localized word looked up
                // for "Detail".
                frmLabel.Title = string.Format("{0}{1}", base.Title, word);
                await base.Navigation.PushAsync(frmLabel);
                ((ListView)sender).SelectedItem = null;
            }
        }

        private async void BtnMore_Clicked(object sender, EventArgs e)
        {
            // Hidden before loading so a second tap cannot request the same page twice; Loaddata
            // shows it again if the new page is full.
            listViewMore.IsVisible = false;
            pageindex += 1;
            await Loaddata(ItemContent.S1, ItemContent.S2, true);
        }
    }
}
