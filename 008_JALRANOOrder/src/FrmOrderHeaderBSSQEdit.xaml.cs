/*
 * Drives a mobile page that creates or edits one order header, with its detail lines, against the
 * server database via AppData.session. On first appearance a new order gets a default site, a
 * server-time order date and fixed placeholder dates, while an existing order locks its site and
 * source-order fields and loads its details. Pickers for site, location and source order fill the
 * bound OrderHeader. The status action sheet and the source-order lookup (ExecReqNumber) also
 * write into it. Save_Clicked writes the header and every detail row in one SQL batch, and a
 * success switches later saves to the update path.
 */
using JALRANO.Core;
using JALRANO.Core.Popup.Pages;
using JALRANO.Core.Popup.Services;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.Order
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmOrderHeaderBSSQEdit : ContentPage
    {
        /// <summary>
        /// Supplies the order type ID and code, the source-order type (ReqType) and the codes
        /// passed on to the detail page.
        /// </summary>
        private OrderHeaderViewModel viewModel;
        /// <summary>
        /// The order header bound to the page; every picker, lookup and save reads and writes this
        /// same instance.
        /// </summary>
        private OrderHeader Model;
        private UserMenu CurrUserMenu;
        /// <summary>
        /// Guards the one-time setup in OnAppearing, which runs again each time a pushed detail
        /// page is popped and this page reappears.
        /// </summary>
        private bool isFirstLoad = true;
        /// <summary>
        /// Leaves the menu, view model and model null, so OnAppearing skips all setup for a page
        /// built this way.
        /// </summary>
        public FrmOrderHeaderBSSQEdit()
        {
            InitializeComponent();
        }
        public FrmOrderHeaderBSSQEdit(UserMenu menu, OrderHeaderViewModel vm,
            OrderHeader oh)
        {
            viewModel = vm;
            CurrUserMenu = menu;
            InitializeComponent();
            Model = oh;
            // Model is assigned after InitializeComponent, and the XAML bindings resolve against
            // it once BindingContext is set.
            BindingContext = Model;
        }
        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL literal, e.g.
        /// O'Brien becomes O''Brien; null stays null, which concatenates as an empty literal ''.
        /// </summary>
        private static string SqlText(object value)
        {
            return value == null ? null : value.ToString().Replace("'", "''");
        }
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            if (CurrUserMenu != null)
            {
                AppData.IsAllowClose = false;
                // Flag is cleared before the awaits so a reappearance during loading does not run
                // setup twice.
                if (isFirstLoad)
                {
                    isFirstLoad = false;
                    await AppData.session.GetListBox("OrderStatus");
                    await AppData.session.GetListBox("BLTZReason");
                    if (Model.IsNew)
                    {
                        // Runs before the other defaults so a new order starts with the user's
                        // default site.
                        await SetDefaultSite();

                        Model.OrderType_ID = viewModel.OrderType_ID;
                        // Server time, not device time, sets the order date and time.
                        DateTime dt = await AppData.session.GetServerTime();

                        Model.ODDate = dt.Date;
                        Model.ODTime = ConvertHelper.DateTimeToTimeSpan(dt);

                        // Due, required and effective dates share the 1900-01-01 value; expiry is
                        // one year later, 1901-01-01.
                        DateTime dt2 = Convert.ToDateTime("1900-01-01 00:00:00");
                        Model.DueDate = dt2;
                        Model.ReqDate = dt2;
                        Model.EffDate = dt2;
                        Model.ExpDate = dt2.AddYears(1);

                        Model.Status = "Released";
                        Model.StatusName = "已发布";
                    }
                    else
                    {
                        // Same controls that Save_Clicked locks after the first successful save,
                        // so a saved order keeps the site and source order it was loaded with.
                        txtSite_Code.IsReadOnly = true;
                        btnSite.IsEnabled = false;
                        txtLinkOrder_Number.IsReadOnly = true;
                        btnLinkOrder.IsEnabled = false;
                        await loadDataDetail();
                    }
                }
            }
        }
        /// <summary>
        /// Loads the current detail page under a wait form; returns at once if another operation
        /// holds IsBusy.
        /// </summary>
        private async System.Threading.Tasks.Task loadDataDetail()
        {
            if (IsBusy)
                return;
            IsBusy = true;
            await AppData.ShowWaitForm();
            // The continuation runs on the UI synchronization context, and Unwrap makes the outer
            // await wait for the inner CloseWaitForm too, so IsBusy is cleared only after the form
            // closes, even if the load faults.
            await Model.GetOrderDetailList().ContinueWith(async a =>
            {
                await AppData.CloseWaitForm();
                IsBusy = false;
            }, System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext()).Unwrap();
        }
        /// <summary>
        /// Picks the user's enabled site for the current domain and company, default first; with no
        /// rows the model's site is left unchanged.
        /// </summary>
        public async System.Threading.Tasks.Task SetDefaultSite()
        {
            Dictionary<string, object> dicData = new Dictionary<string, object>() {
                    { "User_ID", AppData.session.CurrentUser.ID },
                    { "Domain_Code", AppData.Domain },
                    { "Company_Code", AppData.session.CurrentUser.Company_Code }
                };
            string strSQL = "select Site_ID,Site_Code from VW_UserSite where User_ID = @User_ID" +
                   " and Domain_Code = @Domain_Code and Company_Code = @Company_Code" +
                   " and IsEnable = 1 order by IsDefault desc";
            JObject jo = await AppData.session.GetData(strSQL, dicData);
            if (jo != null && jo["Table"] != null)
            {
                // Ordering by IsDefault desc makes the first row the default site when one exists.
                JToken[] arrJson = jo["Table"].ToArray();
                if (arrJson.Length > 0)
                {
                    Model.Site_ID = arrJson[0].Value<string>("Site_ID");
                    Model.Site_Code = arrJson[0].Value<string>("Site_Code");
                }
            }
        }
        /// <summary>
        /// Resets paging to the first page and stops the list's refresh indicator.
        /// </summary>
        private void DetailListView_RefreshingAsync(object sender, EventArgs e)
        {
            ListView lv = sender as ListView;
            if (lv != null)
            {

                Model.Pageidx = 0;
                lv.EndRefresh();
            }
        }
        /// <summary>
        /// Typing a source-order number and pressing enter validates it with the same lookup the
        /// picker uses.
        /// </summary>
        private async void TxtLinkOrder_Completed(object sender, EventArgs e)
        {
            await ExecReqNumber();
        }
        private async void BtnLinkOrder_Clicked(object sender, EventArgs e)
        {
            if (IsBusy)
                return;
            IsBusy = true;
            // Offers open, enabled source orders of type ReqType for the current site; S3 carries
            // the order ID, S1 its number.
            string lvSql = "select Number S1,Concat(ProductionLine_Code,' ',ProductionLine_Name) S2,OrderHeader_ID S3 "
                + "from VW_WOHeader where Site_ID='" + SqlText(Model.Site_ID) + "' "
                + "and OrderType_Code='" + SqlText(viewModel.ReqType) + "' and IsClose=0 and IsEnable=1";
            string[] s = new string[] { "S1", "S2" };
            var page = new FrmGetList(lvSql, "S2 desc", s);
            // The selection is checked through ExecReqNumber, which also fills the location and
            // clears the detail list.
            page.OnSelected += async (value) =>
            {
                GridModel gm = value as GridModel;
                if (gm != null)
                {
                    Model.LinkOrder_ID = gm.S3;
                    Model.LinkOrder_Number = gm.S1;
                    if (!string.IsNullOrEmpty(Model.LinkOrder_Number))
                    {
                        await ExecReqNumber();
                    }
                }
            };
            await PopupNavigation.Instance.PushAsync(page, true);
            // IsBusy is cleared once the popup push is awaited; the OnSelected handler applies
            // whatever row is chosen.
            IsBusy = false;
        }
        private async void BtnSite_Clicked(object sender, System.EventArgs e)
        {
            if (IsBusy)
                return;
            IsBusy = true;
            // Lists the user's enabled sites for this company and domain; sorting by S4 desc puts
            // IsDefault rows first.
            string lvSql = "select Site_Code S1,Site_Name S2,Site_ID S3,IsDefault S4 from VW_UserSite where User_ID = '" + SqlText(AppData.session.CurrentUser.ID) +
                "' and Company_Code = '" + SqlText(AppData.session.CurrentUser.Company_Code) +
                "' and Domain_Code = '" + SqlText(AppData.Domain) + "' and IsEnable = 1";
            string[] s = new string[] { "S1", "S2" };
            var page = new FrmGetList(lvSql, "S4 desc", s);
            page.OnSelected += (value) =>
            {
                GridModel gm = value as GridModel;
                if (gm != null)
                {
                    Model.Site_ID = gm.S3;
                    Model.Site_Code = gm.S1;
                    Model.Site_Name = gm.S2;
                }
            };
            await PopupNavigation.Instance.PushAsync(page, true);
            IsBusy = false;
        }
        private async void BtnLoc_Clicked(object sender, System.EventArgs e)
        {
            if (IsBusy)
                return;
            IsBusy = true;
            // Lists locations of the currently chosen site; with no site the quoted value is
            // empty.
            string lvSql = "select Code S1,[Name] S2,ID S3 from VW_loc where Site_ID='" + SqlText(Model.Site_ID) + "'";
            string[] s = new string[] { "S1", "S2" };
            var page = new FrmGetList(lvSql, "S1", s);
            page.OnSelected += (value) =>
            {
                GridModel gm = value as GridModel;
                if (gm != null)
                {
                    Model.Loc_ID = gm.S3;
                    Model.Loc_Code = gm.S1;
                    Model.Loc_Name = gm.S2;
                }
            };
            await PopupNavigation.Instance.PushAsync(page, true);
            IsBusy = false;
        }
        private void BtnStatus_Clicked(object sender, System.EventArgs e)
        {
            if (IsBusy)
                return;
            IsBusy = true;
            SelStatus();
            IsBusy = false;
        }
        /// <summary>
        /// Offers the Released and Close statuses from VW_Code and writes the chosen code and name
        /// into the model.
        /// </summary>
        private async void SelStatus()
        {
            string strSQL = "select Code,Name from VW_Code where CodeGroup_Code='OrderStatus' and Code in('Released','Close') and IsEnable = 1 order by IsDefault desc,Sort";
            JObject jo = await AppData.session.GetData(strSQL);
            if (jo != null && jo["Table"] != null)
            {
                Dictionary<string, string> dicStr = new Dictionary<string, string>();
                List <string> sb = new List<string>();
                string tmpCode = "";
                string tmpName = "";
                foreach (var j in jo["Table"].ToArray())
                {
                    tmpCode =j.Value<string>("Code");
                    tmpName = j.Value<string>("Name");
                    // Keeps only the first row per code, so the action sheet shows each status
                    // once.
                    if (!dicStr.Keys.Contains(tmpCode))
                    {
                        dicStr.Add(tmpCode, tmpName);
                        sb.Add(tmpName);
                    }
                }
                // The cancel label is 取消; a dismissed sheet may return that label or null, and
                // both leave the status unchanged.
                string sName = await DisplayActionSheet("选择状态", "取消", "", sb.ToArray());
                if (sName != "取消" && !string.IsNullOrWhiteSpace(sName))
                {
                    // Maps the chosen name back to its code; if two codes shared a name, the first
                    // one added wins.
                    string sCode = dicStr.FirstOrDefault(q => q.Value == sName).Key;
                    Model.Status = sCode;
                    Model.StatusName = sName;
                }
            }
        }
        private async void tbNew_Clicked(object sender, EventArgs e)
        {
            if (IsBusy)
                return;
            IsBusy = true;
            // Only the toolbar item opens the new-detail page; the detail page receives this
            // page's Model so it can work on the same detail list.
            if (sender is ToolbarItem)
            {
                OrderDetail OD = new OrderDetail();
                OD.IsNew = true;
                FrmOrderHeaderBLTZDetailEdit page = new FrmOrderHeaderBLTZDetailEdit(CurrUserMenu,
                    Model, OD, viewModel.ReasonCode, viewModel.ValidREF, viewModel.OrderType_Code);
                string str = await AppData.session.GetMsg("Detail");
                // The detail page title is this page's title followed by the message text for the
                // Detail key.
                page.Title = string.Format("{0}{1}", Title, str);
                await Navigation.PushAsync(page);
            }
            IsBusy = false;
        }
        private async void btnOpen_Clicked(object sender, EventArgs e)
        {
            if (IsBusy)
                return;
            IsBusy = true;
            Button bt = sender as Button;
            if (bt != null)
            {
                // Each row's button carries its OrderDetail as CommandParameter.
                OrderDetail OD = bt.CommandParameter as OrderDetail;
                if (OD != null)
                {
                    // Marks the row as existing so the detail page edits it instead of adding it.
                    OD.IsNew = false;
                    OD.IsUpdate = true;
                    FrmOrderHeaderBLTZDetailEdit page = new FrmOrderHeaderBLTZDetailEdit(CurrUserMenu,
                       Model, OD, viewModel.ReasonCode, viewModel.ValidREF, viewModel.OrderType_Code);
                    string str = await AppData.session.GetMsg("Detail");
                    page.Title = string.Format("{0}{1}", Title, str);
                    await Navigation.PushAsync(page);
                }
            }
            IsBusy = false;
        }
        private async void btnDelete_Clicked(object sender, EventArgs e)
        {
            if (IsBusy)
                return;
            IsBusy = true;
            Button bt = sender as Button;
            if (bt != null)
            {
                object o = bt.CommandParameter;
                OrderDetail OD = o as OrderDetail;
                if (OD != null)
                {
                    // Nothing is deleted unless the user confirms.
                    if (await DisplayAlert("系统提示", "确定删除吗？.", "确定删除", "取消") == false)
                    {
                        await AppData.CloseWaitForm();
                        IsBusy = false;
                        return;
                    }
                    // The row is deleted in the database at once, independent of Save; the list
                    // item is removed only when at least one row was affected.
                    string SQL = "delete OrderDetail where ID=@ID;";
                    Dictionary<string, object> dicData = new Dictionary<string, object>() {
                        { "ID", OD.ID }
                    };
                    if (await AppData.session.DoSQL(SQL, dicData) > 0)
                    {
                        Model.OrderDetailListItems.Remove(OD);
                        await AppData.ShowMsg("系统提示", "操作成功", false);
                    }
                    else
                    {
                        Model.Number = "";
                        await AppData.ShowMsg("系统提示", "操作失败", true);
                    }
                }
            }
            IsBusy = false;
        }
        private async void Save_Clicked(object sender, EventArgs e)
        {
            if (IsBusy)
                return;
            IsBusy = true;
            // Save requires an order type code, a site and a source order, checked in that order;
            // the first failure stops the save.
            if(string.IsNullOrWhiteSpace(viewModel.OrderType_Code))
            {
                await AppData.ShowMsg("系统提示", "单据类型[" + Model.Site_Code + "]无效", true, 1500);
                IsBusy = false;
                return;
            }
            if (string.IsNullOrWhiteSpace(Model.Site_Code))
            {
                await AppData.ShowMsg("系统提示", "地点[" + Model.Site_Code + "]无效", true, 1500);
                IsBusy = false;
                return;
            }
            if (string.IsNullOrWhiteSpace(Model.LinkOrder_ID))
            {
                await AppData.ShowMsg("系统提示", "来源单据[" + Model.LinkOrder_Number + "]无效",true,1500);
                IsBusy = false;
                return;
            }
            if (Model.IsNew)
            {
                // A new order gets a fresh GUID first, because the number generator receives that
                // ID along with the site code.
                Model.ID = Guid.NewGuid().ToString();
                Dictionary<string, object> dc = new Dictionary<string, object>();
                dc.Add("SiteCode", Model.Site_Code);
                dc.Add("ID", Model.ID);
                Model.Number = await AppData.session.GetNextID(CurrUserMenu.CodeRules_ID, dc);
            }
            Model.UpdateUser = AppData.session.CurrentUser.Code;

            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            string strEmptyGuid = Guid.Empty.ToString();
            Dictionary<string, object> dicSave = new Dictionary<string, object>();

            dicSave.Add("ID", Model.ID ?? "");
            dicSave.Add("Site_ID", Model.Site_ID ?? "");
            dicSave.Add("OrderDate", Model.OrderDate);
            // ConvertHelper.ConvertTo receives the empty-GUID string as its fallback, so a blank
            // location or source order is not sent as a bare value.
            dicSave.Add("Loc_ID", ConvertHelper.ConvertTo<string>(Model.Loc_ID, strEmptyGuid) ?? "");
            dicSave.Add("Status", Model.Status ?? "");
            dicSave.Add("Remark", Model.Remark ?? "");
            dicSave.Add("UpdateUser", Model.UpdateUser ?? "");
            dicSave.Add("LinkOrder_ID", ConvertHelper.ConvertTo<string>(Model.LinkOrder_ID, strEmptyGuid) ?? "");
            if (Model.IsNew)
            {
                dicSave.Add("OrderType_ID", Model.OrderType_ID ?? "");
                dicSave.Add("Number", Model.Number ?? "");
                dicSave.Add("DueDate", Model.DueDate);
                dicSave.Add("ReqDate", Model.ReqDate);
                dicSave.Add("EffDate", Model.EffDate);
                dicSave.Add("ExpDate", Model.ExpDate);
                // Insert sets IsEnable to 1, IsClose to 0 and UpdateTime to the server's
                // getdate().
                sb.AppendLine("insert into OrderHeader(ID,OrderType_ID,Number,Site_ID,OrderDate,DueDate,ReqDate,EffDate,ExpDate,Status,Remark,IsEnable,Loc_ID,IsClose, UpdateTime, UpdateUser,LinkOrder_ID)" +
                        " values(@ID, @OrderType_ID,@Number, @Site_ID,@OrderDate, @DueDate, @ReqDate, @EffDate, @ExpDate,@Status,@Remark,1,@Loc_ID,0,getdate(),@UpdateUser,@LinkOrder_ID);");
            }
            else
            {
                // Update leaves order type, number and the header dates as first saved.
                sb.AppendLine("update OrderHeader set Site_ID=@Site_ID,OrderDate=@OrderDate,Loc_ID=@Loc_ID,Status=@Status,Remark=@Remark,UpdateTime=getdate(),[UpdateUser]=@UpdateUser,LinkOrder_ID=@LinkOrder_ID"
                        + " where ID=@ID;");
            }
            int detIdx = 0;
            foreach (var det in Model.OrderDetailListItems)
            {
                // Each detail gets its own parameter prefix: the first row uses D0_ID, D0_Qty and
                // so on, the second D1_ID, so every row's values can share one dictionary and one
                // batch.
                string p = "D" + detIdx + "_";
                detIdx++;
                dicSave.Add(p + "ID", det.ID ?? "");
                dicSave.Add(p + "Part_ID", det.Part_ID ?? "");
                dicSave.Add(p + "UM", det.UM ?? "");
                dicSave.Add(p + "Qty", det.Qty);
                dicSave.Add(p + "Remark", det.Remark ?? "");
                dicSave.Add(p + "Type", det.Type ?? "");
                dicSave.Add(p + "Line", det.Line);
                dicSave.Add(p + "DueDate", det.DueDate);
                dicSave.Add(p + "ReqDate", det.ReqDate);
                dicSave.Add(p + "Seq", det.Seq);
                string insertDetail = "insert into OrderDetail(ID,OrderHeader_ID,Line,Part_ID,UM,Qty,DueDate,ReqDate,Remark,IsEnable,UpdateTime,UpdateUser,Seq,Type)" +
                           string.Format(" values(@{0}ID,@ID,@{0}Line,@{0}Part_ID,@{0}UM,@{0}Qty,@{0}DueDate,@{0}ReqDate,@{0}Remark,1,getdate(),@UpdateUser,@{0}Seq,@{0}Type);", p);
                if (Model.IsNew)
                {
                    sb.AppendLine(insertDetail);
                }
                else
                {
                    // For an existing order each row is first updated by ID; Line, Seq and the row
                    // dates are not changed on update.
                    sb.AppendLine(string.Format("update OrderDetail set Part_ID=@{0}Part_ID,UM=@{0}UM,Qty=@{0}Qty,[UpdateTime]=getdate(),[UpdateUser]=@UpdateUser,[Remark]=@{0}Remark,[Type]=@{0}Type", p)
                            + " where ID=@" + p + "ID;");
                    // Rows added since the last save match no ID in the update, so this guarded
                    // insert adds them.
                    sb.AppendLine(string.Format("if not exists (select 1 from OrderDetail where ID=@{0}ID) ", p) + insertDetail);
                }
            }
            string sSQL = sb.ToString();
            // The whole header-plus-details batch goes in one DoSQL call; a count above zero
            // counts as success.
            if (await AppData.session.DoSQL(sSQL, dicSave) > 0)
            {
                // Clearing IsNew makes the next Save take the update path instead of inserting the
                // same ID again.
                Model.IsNew = false;
                Model.IsEdit = true;
                txtSite_Code.IsReadOnly = true;
                btnSite.IsEnabled = false;
                txtLinkOrder_Number.IsReadOnly = true;
                btnLinkOrder.IsEnabled = false;
                await AppData.ShowMsg("系统提示", "保存成功", false);
            }
            else
            {
                Model.Number = "";
                await AppData.ShowMsg("系统提示", "保存失败", true);
            }

            IsBusy = false;
        }
        /// <summary>
        /// Advances the page index before loading; loadDataDetail returns at once if a load is
        /// already running.
        /// </summary>
        private async void BtnMore(object sender, EventArgs e)
        {
            //点击加载更多,加载下一页数据;
            if (IsBusy)
                return;
            Model.Pageidx++;
            await loadDataDetail();
        }
        /// <summary>
        /// Looks up an open, enabled source order of type ReqType by site and number; a null
        /// response changes nothing.
        /// </summary>
        public async System.Threading.Tasks.Task ExecReqNumber()
        {
            Dictionary<string, object> dicData = new Dictionary<string, object>() {
                    { "Site_ID", Model.Site_ID},
                    { "OrderType_Code", viewModel.ReqType },
                    { "Number", Model.LinkOrder_Number }
                };
            string strSQL = "select OrderHeader_ID,Number,Site_ID,Site_Code,Site_Name,Loc_ID,Loc_Code,Loc_Name"
        + " from VW_WOHeader where Site_ID=@Site_ID and OrderType_Code=@OrderType_Code and Number=@Number and IsClose=0 and IsEnable=1";
            JObject jo = await AppData.session.GetData(strSQL, dicData);
            if (jo != null && jo["Table"] != null)
            {
                JToken[] arrJson = jo["Table"].ToArray();
                if (arrJson.Length > 0)
                {
                    // A match fills the source order and its location and clears the detail list,
                    // which drops any details gathered for the previous source order.
                    Model.LinkOrder_ID = arrJson[0].Value<string>("OrderHeader_ID");
                    Model.LinkOrder_Number = arrJson[0].Value<string>("Number");
                    Model.Loc_ID = arrJson[0].Value<string>("Loc_ID");
                    Model.Loc_Code = arrJson[0].Value<string>("Loc_Code");
                    Model.Loc_Name = arrJson[0].Value<string>("Loc_Name");
                    Model.OrderDetailListItems.Clear();
                }
                else
                {
                    // No match resets the source order and location to empty and also clears the
                    // detail list.
                    await AppData.ShowMsg("系统提示", "来源单据无效", true);
                    Model.LinkOrder_ID = "";
                    Model.LinkOrder_Number = "";
                    Model.Loc_ID = "";
                    Model.Loc_Code = "";
                    Model.Loc_Name = "";
                    Model.OrderDetailListItems.Clear();
                }
            }
        }
    }
}
