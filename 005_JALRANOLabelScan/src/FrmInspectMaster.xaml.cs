/*
 * Shows quality-inspection records for the current site and user in a list, loaded by one SQL
 * query through AppData.session.GetData into an observable collection bound to listView. On its
 * first appearance the page loads the "InspectPass" list box and the records. The open list
 * (isLoadOpen true) shows only unpassed rows and gets a toolbar button that opens a second copy of
 * this page with isLoadOpen false, showing all records. Tapping a row or the create handler opens
 * FrmInspectDetail with the row and the shared collection, while a row button removes the row and
 * hands it to FrmInspectDetail.ExecValue. Each handler uses IsBusy to ignore new input while its
 * awaited work is still running.
 */
using JALRANO.Core;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.LabelScan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmInspectMaster : ContentPage
    {
        /// <summary>
        /// True adds the IS Pass = 0 filter and the history toolbar button; false lists every
        /// record. It is also copied into B1 of every row built.
        /// </summary>
        public bool isLoadOpen = true;
        string strSite;
        /// <summary>
        /// The same collection instance is given to every FrmInspectDetail opened from this page,
        /// and every reload clears and refills it in place.
        /// </summary>
        ObservableCollection<GridModel> drs = new ObservableCollection<GridModel>();
        UserMenu CurrUserMenu;
        /// <summary>
        /// OnAppearing runs again when a pushed page is popped, so this flag limits InitFrm to the
        /// first time: the toolbar button is added once and returning does not reload on its own.
        /// </summary>
        bool isFirstLoad = true;
        /// <summary>
        /// Set at the start of each handler and cleared at its end, so a second tap while an await
        /// is pending returns at once.
        /// </summary>
        private bool IsBusy;

        /// <summary>
        /// This constructor leaves CurrUserMenu null, and that null is passed on to any detail or
        /// history page opened from here.
        /// </summary>
        public FrmInspectMaster()
        {
            InitializeComponent();
            listView.ItemsSource = drs;
        }

        public FrmInspectMaster(UserMenu userMenu)
        {
            CurrUserMenu = userMenu;
            InitializeComponent();//添加界面
            listView.ItemsSource = drs;//设置ListView绑定的数据
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Set on every appearance, not only the first.
            AppData.IsAllowClose = false;
            if (isFirstLoad)
            {
                isFirstLoad = false;
                InitFrm();
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        /// <summary>
        /// Runs as async void from OnAppearing, so the page is already shown while the list box and
        /// the data are still loading.
        /// </summary>
        async void InitFrm()
        {

            if (isLoadOpen)
            {
                var tbList = new ToolbarItem();
                tbList.Clicked += TbList_ClickedAsync;
                ToolbarItems.Add(tbList);

                await AppData.session.GetListBox("InspectPass");
                await tbList.InitBarButton("alldata");//更新标题多语言
                await Loaddata();
            }
            else
            {
                await AppData.session.GetListBox("InspectPass");//取质检状态
                await Loaddata();
            }
        }

        /// <summary>
        /// Reads SiteCode before each full load; pull-to-refresh calls ExecuteGetItemsCommand
        /// directly and reuses the strSite read here.
        /// </summary>
        async System.Threading.Tasks.Task Loaddata()
        {
            strSite = await AppData.session.GetUserSetting("SiteCode");//查看定义参数
            await ExecuteGetItemsCommand();//初始化列表数据
        }

        //数据加载方法
        public async System.Threading.Tasks.Task ExecuteGetItemsCommand()
        {

            // Limits records to the chosen site and to parts for which the current user has
            // ValidInspect = 1; {0} and {1} are filled on the next line.
            string strValue = @"select Insp.*,p.PartType from VW_QCS_InspectMaster Insp 
                                            with(nolock) inner join MDC_Site S on Insp.CompanyCode=s.CompanyCode
                                            inner join MDC_Part p on Insp.PartCode = p.partCode
                                            inner join MDC_PartValid pv on Insp.PartCode = pv.partCode and Insp.CompanyCode = pv.SiteCode
                                            where s.SiteCode = '{0}' and pv.UserID='{1}' and pv.ValidInspect=1";
            // Single quotes are doubled so each value stays inside its quoted literal, e.g. A'B
            // becomes A''B; a null value formats as an empty string.
            strValue = string.Format(strValue, strSite?.Replace("'", "''"), AppData.session.CurrentUser.Code?.Replace("'", "''"));

            if (isLoadOpen == true)
            {
                // Appended after the where clause, so only this open-list mode narrows the rows to
                // those not yet passed.
                strValue += string.Format(" and IsPass = 0");
            }

            JObject data = await AppData.session.GetData(strValue, null);

            // A null or empty result clears the list and shows the no-data message instead.
            if (data != null && data.Count > 0)
            {
                //把记录绑定到控件上进行呈现
                try
                {
                    // If the result has no "Table" entry, the exception is caught below and only
                    // its message is shown.
                    JToken[] rs = data["Table"].ToArray();
                    if (rs.Length > 0)
                    {
                        // The old rows are cleared only once the new result is known to have rows.
                        if (drs.Count > 0)//控件上已经绑定有数据，则先清空
                        {
                            drs.Clear();
                        }
                        // Text fields come from string interpolation or from ConvertHelper with an
                        // empty-string default; CreateDate and UpdateDate become D1 and D2,
                        // InspectQty and LATQty become the floats I1 and I2.
                        foreach (JToken jItem in rs)
                        {
                            //实习化数据表格
                            var item = new GridModel()
                            {
                                S1 = $"{jItem["ID"]}",
                                S2 = $"{jItem["TraceMasterID"]}",
                                S3 = $"{jItem["Number"]}",
                                S4 = $"{jItem["IsPass"]}",
                                S5 = ConvertHelper.ConvertTo<string>(jItem["CreateUser"], string.Empty),
                                S6 = ConvertHelper.ConvertTo<string>(jItem["UpdateUser"], string.Empty),
                                S7 = $"{jItem["PartCode"]}",
                                S8 = $"{jItem["Version"]}",
                                S9 = $"{jItem["CompanyCode"]}",
                                S10 = ConvertHelper.ConvertTo<string>(jItem["Remark"], string.Empty),
                                S11 = ConvertHelper.ConvertTo<string>(jItem["Lot"], string.Empty),
                                S12 = ConvertHelper.ConvertTo<string>(jItem["Ref"], string.Empty),
                                S13 = ConvertHelper.ConvertTo<string>(jItem["Status"], string.Empty),
                                S14 = ConvertHelper.ConvertTo<string>(jItem["ProduceLineCode"], string.Empty),
                                S15 = ConvertHelper.ConvertTo<string>(jItem["ShiftCode"], string.Empty),
                                S16 = ConvertHelper.ConvertTo<string>(jItem["LabelID"], string.Empty),//copy LabelID
                                S17 = ConvertHelper.ConvertTo<string>(jItem["PID"], string.Empty),
                                S18 = ConvertHelper.ConvertTo<string>(jItem["SupplierCode"], string.Empty),
                                S19 = ConvertHelper.ConvertTo<string>(jItem["InspectPass"], string.Empty),//copy inspectpass
                                D1 = ConvertHelper.ConvertTo<DateTime>(jItem["CreateDate"]),
                                D2 = ConvertHelper.ConvertTo<DateTime>(jItem["UpdateDate"]),
                                I1 = ConvertHelper.ConvertTo<float>(jItem["InspectQty"]),
                                I2 = ConvertHelper.ConvertTo<float>(jItem["LATQty"]),
                                B1 = isLoadOpen,
                                B2 = ConvertHelper.ConvertTo<bool>(jItem["IsPass"], false)
                            };
                            // B3 is always the inverse of B2, e.g. IsPass true gives B2 true and
                            // B3 false.
                            item.B3 = !item.B2;
                            drs.Add(item);
                        }
                    }
                    else
                    {
                        drs.Clear();
                        //错误提示
                        await AppData.ShowMsg("NotContent", "暂时没有数据，你可以点击右上角按钮创建信息！", false, 1500);
                    }
                }
                catch (Exception ex)
                {
                    //错误提示
                    await AppData.ShowMsg("ex", ex.Message, true, 1500);
                }
            }
            else
            {
                drs.Clear();
                //错误提示
                await AppData.ShowMsg("NotContent", "暂时没有数据，你可以点击右上角按钮创建信息！", false, 1500);
            }
        }

        /// <summary>
        /// Opens the detail page with a new empty GridModel plus the shared collection; the title
        /// adds the translated "New" word to its fixed prefix.
        /// </summary>
        async void TbCreate_ClickedAsync(object sender, EventArgs e)
        {
            if (IsBusy)//异步状态下别执行其他操作
                return;
            IsBusy = true;

            //界面新建
            await AppData.ShowWaitForm();
            GridModel item = new GridModel();
            FrmInspectDetail frmInspect = new FrmInspectDetail(CurrUserMenu, item, drs);
            frmInspect.Title = $"质检单{await AppData.session.GetWord("New")}";
            await Navigation.PushAsync(frmInspect);
            await AppData.CloseWaitForm();

            IsBusy = false;
        }

        private async void ListView_RefreshingAsync(object sender, EventArgs e)
        {
            if (IsBusy)//异步状态下别执行其他操作
                return;
            IsBusy = true;

            // Reloads with the current isLoadOpen filter, then EndRefresh stops the
            // pull-to-refresh indicator.
            await ExecuteGetItemsCommand();
            //显示加载进度条
            this.listView.EndRefresh();

            IsBusy = false;
        }
        private async void Button_Clicked(object sender, EventArgs e)
        {
            if (IsBusy)
                return;
            IsBusy = true;

            // The row button carries its GridModel in CommandParameter.
            Button myview = sender as Button;
            if (myview != null)
            {
                GridModel item = myview.CommandParameter as GridModel;
                if (item != null)
                {
                    // The row leaves the list before ExecValue(2, item) is awaited, so it
                    // disappears at once whatever that call then does.
                    drs.Remove(item);
                    await FrmInspectDetail.ExecValue(2, item);//调用Excute执行操作
                }
            }

            IsBusy = false;
        }

        //行单击调用详细查看
        private async void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // A tap event with no item is ignored before IsBusy is touched.
            if (e.Item == null)
                return;
            if (IsBusy)//异步状态下别执行其他操作
                return;
            IsBusy = true;
            //界面新建
            await AppData.ShowWaitForm();
            var item = (GridModel)e.Item;
            FrmInspectDetail frmInspect = new FrmInspectDetail(CurrUserMenu, item, drs);
            frmInspect.Title = $"质检单{await AppData.session.GetWord("Detail")}";
            await Navigation.PushAsync(frmInspect);
            await AppData.CloseWaitForm();
            //取消选择
            ((ListView)sender).SelectedItem = null;

            IsBusy = false;
        }

        async void TbList_ClickedAsync(object sender, EventArgs e)
        {
            if (IsBusy)
                return;
            IsBusy = true;

            await AppData.ShowWaitForm();
            // isLoadOpen is set in the initializer, after the constructor but before OnAppearing
            // runs InitFrm, so the new page loads all records and adds no toolbar button.
            var frmList = new FrmInspectMaster(CurrUserMenu) { Title = "质检历史列表", isLoadOpen = false };
            await Navigation.PushAsync(frmList);
            await AppData.CloseWaitForm();

            IsBusy = false;
        }

    }
}
