/*
 * Shows a page for creating or editing one order header and its detail lines, which are stored in
 * the OrderHeader, OTHeader and OrderDetail tables. On first appearance a new header gets a
 * default site, server-time dates and a status, while an existing header has its site and
 * source-order fields locked and its lines loaded. Choosing a source order through ExecReqNumber
 * fills the location and clears the lines, and Entry_Completed rebuilds the lines from the source
 * order and the header quantity. Save_Clicked checks the header and lines and writes them all in
 * one SQL batch. Handlers share the page's IsBusy flag so that two actions cannot overlap.
 */
using JALRANO.Core;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.Order
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmOrderHeaderFLDJEdit : ContentPage
    {
        /// <summary>
        /// Holds the configuration codes for the page: order type, request type, header and line
        /// reason code groups and the reference rule.
        /// </summary>
        private OrderHeaderViewModel viewModel;
        /// <summary>
        /// Header bound to the page; every handler reads and writes it, and its
        /// OrderDetailListItems collection holds the detail lines.
        /// </summary>
        private OrderHeader Model;
        /// <summary>
        /// Working line shared by the loop in Entry_Completed; it points at whichever line the
        /// current result row updates.
        /// </summary>
        private OrderDetail ModelOrerDetail;
        /// <summary>
        /// OnAppearing runs again each time a pushed detail page is popped, so this flag limits the
        /// setup to the first appearance.
        /// </summary>
        private bool isFirstLoad = true;
        /// <summary>
        /// The menu entry that opened the page; when it is null, OnAppearing does no setup, and
        /// Save_Clicked reads its CodeRules_ID to number a new header.
        /// </summary>
        private JALRANO.Core.UserMenu CurrUserMenu;

        public FrmOrderHeaderFLDJEdit()
        {
            InitializeComponent();
        }

        public FrmOrderHeaderFLDJEdit(JALRANO.Core.UserMenu menu, OrderHeaderViewModel vm, OrderHeader oh)
        {
            viewModel = vm;
            CurrUserMenu = menu;

            InitializeComponent();
            Model = oh;
            // Looks up the header reason's display name in a list box keyed by reason group and
            // language; for group "R" and language "en" the key is "R$en".
            Model.TypeName = AppData.session.GetListBoxValue(string.Format("{0}${1}", viewModel.HeaderReasonCode, AppData.Language), Model.Type, null);
            // The reason field is shown only when the view model has a header reason code group.
            Model.IsReasonVisiable = !string.IsNullOrWhiteSpace(viewModel.HeaderReasonCode);
            this.BindingContext = Model;
        }

        /// <summary>
        /// Runs its setup only on the first appearance and only when the page was built with a
        /// menu.
        /// </summary>
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            if (this.CurrUserMenu != null)
            {
                // Stops the app from closing while this page is open.
                AppData.IsAllowClose = false;
                if (isFirstLoad)
                {
                    isFirstLoad = false;
                    if (Model.IsNew) //初始化数据
                    {
                        // The default site is set before the other fields, so that a new header
                        // starts with the user's preferred site.
                        await SetDefaultSite();
                        Model.OrderType_ID = viewModel.OrderType_ID;
                        // Dates come from the server clock instead of the device clock, so every
                        // device stamps the same time.
                        DateTime dtNow = await AppData.session.GetServerTime();
                        Model.ODDate = dtNow.Date;
                        Model.ODTime = ConvertHelper.DateTimeToTimeSpan(dtNow);
                        DateTime curDay = dtNow.Date;
                        Model.DueDate = curDay;
                        Model.RqDate = dtNow.Date;
                        Model.ReqDateTime = ConvertHelper.DateTimeToTimeSpan(dtNow);
                        Model.EffDate = curDay;
                        // A new header is valid for one year from the server date.
                        Model.ExpDate = curDay.AddYears(1);
                        Model.Status = "Released";
                        Model.StatusName = "已发布";
                    }
                    else
                    {
                        //有输入项不能再编辑
                        this.txtSite_Code.IsReadOnly = true;
                        this.btnSite.IsEnabled = false;
                        this.txtLinkOrder_Number.IsReadOnly = true;
                        this.btnLinkOrder.IsEnabled = false;
                        //获取关联单据
                        await ExecReqNumber_Update();

                        await loadDataDetail();
                    }

                }
            }

        }

        /// <summary>
        /// Shows the wait form while the header loads its lines, then closes it and clears IsBusy
        /// on the UI thread. The continuation runs whether the load succeeded or failed, and Unwrap
        /// makes the await wait for the async continuation as well.
        /// </summary>
        private async Task loadDataDetail()
        {
            if (this.IsBusy) return;
            this.IsBusy = true;
            await AppData.ShowWaitForm();
            await Model.GetOrderDetailList().ContinueWith(async (a) =>
            {
                await AppData.CloseWaitForm();
                this.IsBusy = false;
            }, TaskScheduler.FromCurrentSynchronizationContext()).Unwrap();
        }

        /// <summary>
        /// Sets the header's site to the first enabled site of the current user in the current
        /// domain and company. Sorting by IsDefault descending puts the default site first, and
        /// when there are no rows the site stays as it was.
        /// </summary>
        public async Task SetDefaultSite()
        {
            Dictionary<string, object> dicpara = new Dictionary<string, object>();
            dicpara.Add("User_ID", ConvertHelper.ConvertTo<string>(AppData.session.CurrentUser.ID, ""));
            dicpara.Add("Domain_Code", ConvertHelper.ConvertTo<string>(AppData.Domain, ""));
            dicpara.Add("Company_Code", ConvertHelper.ConvertTo<string>(AppData.session.CurrentUser.Company_Code, ""));
            string sql = "select Site_ID,Site_Code from VW_UserSite where User_ID = @User_ID and Domain_Code = @Domain_Code" +
                " and Company_Code = @Company_Code and IsEnable = 1 order by IsDefault desc";
            JObject res = await AppData.session.GetData(sql, dicpara);
            if (res != null)
            {
                if (res["Table"] != null)
                {
                    var dsSite = res["Table"].ToArray();
                    if (dsSite.Length > 0)
                    {
                        Model.Site_ID = dsSite[0].Value<string>("Site_ID");
                        Model.Site_Code = dsSite[0].Value<string>("Site_Code");
                    }
                }
            }
        }

        /// <summary>
        /// Pulling to refresh sets the page index back to 0 and ends the refresh spinner; it does
        /// not reload the lines.
        /// </summary>
        private void DetailListView_RefreshingAsync(Object sender, EventArgs e)
        {
            ListView mListView = sender as ListView;
            if (mListView != null)
            {
                Model.Pageidx = 0;
                mListView.EndRefresh();
            }
        }

        /// <summary>
        /// Typing a source-order number and pressing Enter checks it the same way as picking it
        /// from the list.
        /// </summary>
        private async void TxtLinkOrder_Completed(object sender, EventArgs e)
        {
            await ExecReqNumber();
        }
        /// <summary>
        /// Opens a list of orders of the request type at the current site that are numbers of work
        /// orders whose lines are referenced by picking details under orders of type 'PT+'. S1 is
        /// the number, S2 the line code and name, and S3 the header ID.
        /// </summary>
        private async void BtnLinkOrder_Clicked(object sender, EventArgs e)
        {
            if (this.IsBusy) return;
            this.IsBusy = true;
            string isClosed = ConvertHelper.ConvertTo<string>(await AppData.session.GetSetting("IsOrderHeaderClosed"), "");
            string strSQL = "select oh.Number S1,Concat(ProductionLine_Code,' ',ProductionLine_Name) S2,OrderHeader_ID S3 from VW_WOHeader oh " +
                            " inner join " +
                            " (select  distinct oh.Number WO_Number  " +
                                 "  from OrderDetail wod with(nolock) " +
                                 "  inner join PKDetail pkd with(nolock) on  pkd.WODetail_ID = wod.ID  " +
                                 "  inner join PKHeader pkh with(nolock) on pkd.PKHeader_ID=pkh.ID  " +
                                 "  inner join OrderHeader pkoh with(nolock) on pkh.Orderheader_ID = pkoh.ID " +
                                 "  left join OrderHeader oh on oh.id= wod.OrderHeader_ID  " +
                                 "  where pkoh.OrderType_ID=(select ID from OrderType where code='PT+') ) as pt " +
                             " on pt.WO_Number=oh.Number where Site_ID='" + SqlLiteral(Model.Site_ID) + "' and OrderType_Code='" + SqlLiteral(viewModel.ReqType) + "'and IsEnable=1";
            // When the IsOrderHeaderClosed setting is "1", closed orders are left out of the list.
            if (isClosed == "1")
                strSQL += " and isclose=0";
            string[] sKey2 = new string[] { "S1", "S2" };
            FrmGetList frmLink = new FrmGetList(strSQL, "S2 desc", sKey2);
            // After a pick, ExecReqNumber checks the number again and sets the location, which
            // also clears any lines already entered.
            frmLink.OnSelected += async (value) =>
            {
                GridModel model = value as GridModel;
                if (model != null)
                {
                    Model.LinkOrder_ID = model.S3;
                    Model.LinkOrder_Number = model.S1;
                    if (!string.IsNullOrEmpty(Model.LinkOrder_Number))
                    {
                        await ExecReqNumber();
                    }
                }
            };
            await JALRANO.Core.Popup.Services.PopupNavigation.Instance.PushAsync(frmLink, true);
            this.IsBusy = false;
        }
        /// <summary>
        /// Lists the user's enabled sites in the current company and domain; S4 is IsDefault, so
        /// sorting by "S4 desc" shows the default site first.
        /// </summary>
        private async void BtnSite_Clicked(object sender, EventArgs e)
        {
            if (this.IsBusy) return;
            this.IsBusy = true;
            string strSQL = "select Site_Code S1,Site_Name S2,Site_ID S3,IsDefault S4 from VW_UserSite where User_ID = '" + SqlLiteral(AppData.session.CurrentUser.ID) + "' and Company_Code = '" +
                SqlLiteral(AppData.session.CurrentUser.Company_Code) + "' and Domain_Code = '" + SqlLiteral(AppData.Domain) + "' and IsEnable = 1";
            string[] sKey2 = new string[] { "S1", "S2" };
            FrmGetList frmLocation = new FrmGetList(strSQL, "S4 desc", sKey2);
            frmLocation.OnSelected += (value) =>
            {
                GridModel model = value as GridModel;
                if (model != null)
                {
                    Model.Site_ID = model.S3;
                    Model.Site_Code = model.S1;
                    Model.Site_Name = model.S2;
                }
            };
            await JALRANO.Core.Popup.Services.PopupNavigation.Instance.PushAsync(frmLocation, true);
            this.IsBusy = false;
        }
        /// <summary>
        /// Lists locations of type 'JCXB' at the header's current site; with no site chosen, the
        /// filter compares against an empty string.
        /// </summary>
        private async void BtnLoc_Clicked(object sender, EventArgs e)
        {
            if (this.IsBusy) return;
            this.IsBusy = true;
            string strSQL = "select Code S1,[Name] S2,ID S3 from VW_loc where Site_ID='" + SqlLiteral(this.Model.Site_ID) + "' and LocType_Code='JCXB'";
            var sKey2 = new string[] { "S1", "S2" };
            FrmGetList frmLocation = new FrmGetList(strSQL, "S1", sKey2);
            frmLocation.OnSelected += (value) =>
            {
                GridModel model = value as GridModel;
                if (model != null)
                {
                    Model.Loc_ID = model.S3;
                    Model.Loc_Code = model.S1;
                    Model.Loc_Name = model.S2;
                }
            };
            await JALRANO.Core.Popup.Services.PopupNavigation.Instance.PushAsync(frmLocation, true);
            this.IsBusy = false;
        }
        private void BtnStatus_Clicked(object sender, EventArgs e)
        {
            if (this.IsBusy) return;
            this.IsBusy = true;
            SelStatus();
            this.IsBusy = false;

        }
        /// <summary>
        /// Offers the Released, Close and Save statuses from the OrderStatus code group in an
        /// action sheet, ordered with the default first and then by Sort.
        /// </summary>
        private async void SelStatus()
        {
            string sql = "select Code,Name from VW_Code where CodeGroup_Code='OrderStatus' and Code in('Released','Close','Save') and IsEnable = 1 order by IsDefault desc,Sort";
            JObject res = await AppData.session.GetData(sql);
            if (res != null)
            {
                if (res["Table"] != null)
                {
                    Dictionary<string, string> dicStr = new Dictionary<string, string>();
                    List<string> ActionSheetStr = new List<string>();
                    string Code = "";
                    string Name = "";

                    foreach (var Code2 in res["Table"].ToArray())
                    {
                        Code = Code2.Value<string>("Code");
                        Name = Code2.Value<string>("Name");
                        // Keeps only the first row for each code, so the sheet shows each status
                        // once.
                        if (!dicStr.Keys.Contains(Code))
                        {
                            dicStr.Add(Code, Name);
                            ActionSheetStr.Add(Name);
                        }
                    }

                    string m = await DisplayActionSheet("选择状态", "取消", "", ActionSheetStr.ToArray());
                    // Pressing cancel or closing the sheet without a choice leaves the status
                    // unchanged.
                    if (m != "取消" && !(string.IsNullOrWhiteSpace(m)))
                    {

                        // The sheet returns a display name, which is mapped back to its code; if
                        // two codes share a name, the first one added wins.
                        string Number = dicStr.FirstOrDefault(q => q.Value == m).Key;

                        Model.Status = Number;
                        Model.StatusName = m;
                    }
                }
            }
        }
        /// <summary>
        /// Opens the line editor with a new, empty line and the view model's reason, reference and
        /// order type settings; only the toolbar item triggers it.
        /// </summary>
        private async void tbNew_Clicked(object sender, EventArgs e)
        {
            if (this.IsBusy) return;
            this.IsBusy = true;
            if (sender is ToolbarItem)
            {
                OrderDetail OD = new OrderDetail();
                OD.IsNew = true;
                FrmOrderHeaderBLTZDetailEdit f = new FrmOrderHeaderBLTZDetailEdit(this.CurrUserMenu, Model, OD,
                    viewModel.ReasonCode, viewModel.ValidREF, viewModel.OrderType_Code);

                // The detail page title is this page's title followed by the localised "Detail"
                // message.
                string Message = await AppData.session.GetMsg("Detail");

                f.Title = string.Format("{0}{1}", Title, Message);
                await Navigation.PushAsync(f);
            }
            this.IsBusy = false;
        }

        /// <summary>
        /// The row's button carries its line in CommandParameter; the line is marked as an update
        /// before it opens in the same editor used for new lines.
        /// </summary>
        private async void btnOpen_Clicked(object sender, EventArgs e)
        {
            if (this.IsBusy) return;
            this.IsBusy = true;
            Button btn = sender as Button;
            OrderDetail OD = null;
            if (btn != null)
            {
                object cp = btn.CommandParameter;
                OD = cp as OrderDetail;
                if (OD != null)
                {
                    OD.IsNew = false;
                    OD.IsUpdate = true;
                    FrmOrderHeaderBLTZDetailEdit f = new FrmOrderHeaderBLTZDetailEdit(this.CurrUserMenu, Model, OD,
                           viewModel.ReasonCode, viewModel.ValidREF, viewModel.OrderType_Code);


                    string Message = await AppData.session.GetMsg("Detail");

                    f.Title = string.Format("{0}{1}", Title, Message);
                    await Navigation.PushAsync(f);
                }
            }
            this.IsBusy = false;
        }

        /// <summary>
        /// Asks for confirmation and then removes one line.
        /// </summary>
        private async void btnDelete_Clicked(object sender, EventArgs e)
        {
            if (this.IsBusy) return;
            this.IsBusy = true;
            Button btn = sender as Button;
            OrderDetail OD = null;
            if (btn != null)
            {
                object cp = btn.CommandParameter;
                OD = cp as OrderDetail;
                if (OD != null)
                {
                    if (!await DisplayAlert("系统提示", "确定删除吗？.", "确定删除", "取消"))
                    {
                        await AppData.CloseWaitForm();
                        this.IsBusy = false;
                        return;
                    }

                    // A header that has not been saved has no lines in the database, so the line
                    // only leaves the local list.
                    if (this.Model.IsNew)
                    {
                        this.Model.OrderDetailListItems.Remove(OD);
                        await AppData.ShowMsg("系统提示", "操作成功", false, 1500);
                    }
                    else
                    {
                        Dictionary<string, object> dicpara = new Dictionary<string, object>();
                        dicpara.Add("ID", ConvertHelper.ConvertTo<string>(OD.ID, ""));
                        string strsql = "delete OrderDetail where ID=@ID;";
                        // For a saved header the row is deleted by ID, and it leaves the list only
                        // when the database reports a deleted row.
                        int an = await AppData.session.DoSQL(strsql, dicpara);
                        if (an > 0)
                        {
                            Model.OrderDetailListItems.Remove(OD);
                            await AppData.ShowMsg("系统提示", "操作成功", false, 1500);
                        }
                        else
                        {
                            Model.Number = "";
                            await AppData.ShowMsg("系统提示", "操作失败", true, 1500);
                        }
                    }
                }
            }
            this.IsBusy = false;
        }

        /// <summary>
        /// Checks the header and lines, then inserts or updates the header, its OTHeader reason row
        /// and every line in a single DoSQL batch.
        /// </summary>
        private async void Save_Clicked(object sender, EventArgs e)
        {
            if (this.IsBusy) return;
            this.IsBusy = true;

            // Checks run in a fixed order (order type, site, source order, header reason, line
            // reasons), and the first failure shows a message and stops the save.
            if (string.IsNullOrWhiteSpace(viewModel.OrderType_Code))
            {
                await AppData.ShowMsg("系统提示", "单据类型[" + Model.Site_Code + "]无效", true, 1500);
                this.IsBusy = false;
                return;
            }
            if (string.IsNullOrWhiteSpace(Model.Site_Code))
            {
                await AppData.ShowMsg("系统提示", "地点[" + Model.Site_Code + "]无效", true, 1500);
                this.IsBusy = false;
                return;
            }
            if (string.IsNullOrWhiteSpace(Model.LinkOrder_ID))
            {
                await AppData.ShowMsg("系统提示", "来源单据[" + Model.LinkOrder_Number + "]无效", true, 1500);
                this.IsBusy = false;
                return;
            }

            // A header reason is required only when the view model sets a header reason code
            // group.
            if (!string.IsNullOrWhiteSpace(viewModel.HeaderReasonCode))
            {
                if (string.IsNullOrWhiteSpace(Model.Type))
                {
                    await AppData.ShowMsg("系统提示", "原因代码不能为空", true, 1500);
                    this.IsBusy = false;
                    return;
                }
            }

            // Likewise, each line needs a reason only when a line reason code group is set; the
            // message names the first line that fails.
            if (!string.IsNullOrWhiteSpace(viewModel.ReasonCode))
            {
                foreach (OrderDetail tmpOD in this.Model.OrderDetailListItems)
                {
                    if (string.IsNullOrWhiteSpace(tmpOD.Type))
                    {
                        await AppData.ShowMsg("系统提示", tmpOD.Part_Code + "原因代码不能为空", true, 1500);
                        this.IsBusy = false;
                        return;
                    }
                }
            }
            if (Model.IsNew)
            {
                // The new ID is set before numbering because GetNextID receives it together with
                // the site code.
                Model.ID = Guid.NewGuid().ToString();
                Dictionary<string, object> dicNR = new Dictionary<string, object>();
                dicNR.Add("SiteCode", Model.Site_Code);
                dicNR.Add("ID", Model.ID);
                Model.Number = await AppData.session.GetNextID(this.CurrUserMenu.CodeRules_ID, dicNR);
            }
            Model.UpdateUser = AppData.session.CurrentUser.Code;

            StringBuilder strSQL = new StringBuilder();
            string emptyId = Guid.Empty.ToString();
            Dictionary<string, object> dicSQL = new Dictionary<string, object>();
            dicSQL.Add("ID", ConvertHelper.ConvertTo<string>(Model.ID, ""));
            dicSQL.Add("OrderType_ID", ConvertHelper.ConvertTo<string>(Model.OrderType_ID, ""));
            dicSQL.Add("Number", ConvertHelper.ConvertTo<string>(Model.Number, ""));
            dicSQL.Add("Site_ID", ConvertHelper.ConvertTo<string>(Model.Site_ID, ""));
            dicSQL.Add("OrderDate", ConvertHelper.ConvertTo<string>(Model.OrderDate, ""));
            dicSQL.Add("DueDate", ConvertHelper.ConvertTo<string>(Model.DueDate, ""));
            dicSQL.Add("ReqDate", ConvertHelper.ConvertTo<string>(Model.ReqDate, ""));
            dicSQL.Add("EffDate", ConvertHelper.ConvertTo<string>(Model.EffDate, ""));
            dicSQL.Add("ExpDate", ConvertHelper.ConvertTo<string>(Model.ExpDate, ""));
            dicSQL.Add("Status", ConvertHelper.ConvertTo<string>(Model.Status, ""));
            dicSQL.Add("Remark", ConvertHelper.ConvertTo<string>(Model.Remark, ""));
            // A missing location or source order is saved as the all-zero GUID string, not as an
            // empty string.
            dicSQL.Add("Loc_ID", ConvertHelper.ConvertTo<string>(Model.Loc_ID, emptyId));
            dicSQL.Add("UpdateUser", ConvertHelper.ConvertTo<string>(Model.UpdateUser, ""));
            dicSQL.Add("LinkOrder_ID", ConvertHelper.ConvertTo<string>(Model.LinkOrder_ID, emptyId));
            dicSQL.Add("Type", ConvertHelper.ConvertTo<string>(Model.Type, ""));
            if (Model.IsNew)
            {
                strSQL.AppendLine("insert into OrderHeader(ID,OrderType_ID,Number,Site_ID,OrderDate,DueDate,ReqDate,EffDate,ExpDate,Status,Remark,IsEnable,Loc_ID,IsClose, UpdateTime, UpdateUser,LinkOrder_ID)" +
                      " values(@ID, @OrderType_ID, @Number, @Site_ID, @OrderDate, @DueDate, @ReqDate, @EffDate, @ExpDate, @Status, @Remark, 1, @Loc_ID, 0, getdate(), @UpdateUser, @LinkOrder_ID);");
            }
            else
            {
                // An update leaves OrderType_ID, Number, DueDate, EffDate and ExpDate as they were
                // first inserted.
                strSQL.AppendLine("update OrderHeader set Site_ID=@Site_ID,OrderDate=@OrderDate, ReqDate=@ReqDate,Loc_ID=@Loc_ID,Status=@Status,Remark=@Remark," +
                    "UpdateTime=getdate(),[UpdateUser]=@UpdateUser,LinkOrder_ID=@LinkOrder_ID where ID=@ID;");
            }

            // Keeps one OTHeader row per header holding the header reason: it updates Type if the
            // row exists and inserts it otherwise.
            strSQL.AppendLine("merge OTHeader ot using (select @ID ID,@Type Type) u on ot.OrderHeader_ID = u.ID when matched then update set Type = u.Type " +
                 " when not matched then insert(ID, OrderHeader_ID, Type, Remark, IsEnable, UpdateTime, UpdateUser) values(newid(), u.ID, u.Type, '', 1, getdate(), @UpdateUser);");

            int idx = 0;
            foreach (OrderDetail od in this.Model.OrderDetailListItems)
            {
                // Each line gets its own parameter prefix (od0_, od1_, …) so every line's values
                // can share one dictionary and one batch.
                string p = "od" + idx + "_";
                dicSQL.Add(p + "ID", ConvertHelper.ConvertTo<string>(od.ID, ""));
                dicSQL.Add(p + "Line", ConvertHelper.ConvertTo<string>(od.Line, ""));
                dicSQL.Add(p + "Part_ID", ConvertHelper.ConvertTo<string>(od.Part_ID, ""));
                dicSQL.Add(p + "UM", ConvertHelper.ConvertTo<string>(od.UM, ""));
                dicSQL.Add(p + "Qty", ConvertHelper.ConvertTo<string>(od.Qty, ""));
                dicSQL.Add(p + "DueDate", ConvertHelper.ConvertTo<string>(od.DueDate, ""));
                dicSQL.Add(p + "ReqDate", ConvertHelper.ConvertTo<string>(od.ReqDate, ""));
                dicSQL.Add(p + "Remark", ConvertHelper.ConvertTo<string>(od.Remark, ""));
                dicSQL.Add(p + "Seq", ConvertHelper.ConvertTo<string>(od.Seq, ""));
                dicSQL.Add(p + "Type", ConvertHelper.ConvertTo<string>(od.Type, ""));
                string insertDetail = "insert into OrderDetail(ID,OrderHeader_ID,Line,Part_ID,UM,Qty,DueDate,ReqDate,Remark,IsEnable,UpdateTime,UpdateUser,Seq,Type)" +
                     " values(@" + p + "ID,@ID,@" + p + "Line,@" + p + "Part_ID,@" + p + "UM,@" + p + "Qty,@" + p + "DueDate,@" + p + "ReqDate,@" + p + "Remark" +
                     ",1,getdate(),@UpdateUser,@" + p + "Seq,@" + p + "Type);";
                // All lines of a new header are plain inserts.
                if (Model.IsNew)
                {
                    strSQL.AppendLine(insertDetail);
                }
                else
                {
                    // For a saved header each line is updated by ID and then inserted if no row
                    // has that ID, so lines added since the last save are created. The update
                    // leaves Line, DueDate, ReqDate and Seq unchanged.
                    strSQL.AppendLine("update OrderDetail set Part_ID=@" + p + "Part_ID,UM=@" + p + "UM,Qty=@" + p + "Qty,[UpdateTime]=getdate(),[UpdateUser]=@UpdateUser,[Remark]=@" + p + "Remark,[Type]=@" + p + "Type" +
                                  " where ID=@" + p + "ID;");
                    strSQL.AppendLine("if not exists (select 1 from OrderDetail where ID=@" + p + "ID) " + insertDetail);
                }
                idx++;
            }
            string sql = strSQL.ToString();
            int an = await AppData.session.DoSQL(sql, dicSQL);
            // Success is judged by the total row count of the whole batch being above zero.
            if (an > 0)
            {
                // After the first successful save the page switches to edit mode and locks the
                // site and source order, just as OnAppearing does for an existing header.
                Model.IsNew = false;
                Model.IsEdit = true;
                this.txtSite_Code.IsReadOnly = true;
                this.btnSite.IsEnabled = false;
                this.txtLinkOrder_Number.IsReadOnly = true;
                this.btnLinkOrder.IsEnabled = false;
                await AppData.ShowMsg("系统提示", "保存成功", false, 1500);
            }
            else
            {
                // The header stays new after a failure, so the next save makes a fresh ID and
                // number.
                Model.Number = "";
                await AppData.ShowMsg("系统提示", "保存失败", true, 1500);
            }
            this.IsBusy = false;
        }

        /// <summary>
        /// Advances Pageidx and reloads the lines; the busy check comes first, so the index does
        /// not move while a load is running.
        /// </summary>
        private async void BtnMore(object sender, EventArgs e)
        {
            if (this.IsBusy) return;
            this.Model.Pageidx++;
            await loadDataDetail();
        }

        //关联单号
        public async Task ExecReqNumber()
        {
            Dictionary<string, object> dicpara = new Dictionary<string, object>() { { "Site_ID", Model.Site_ID },
                { "OrderType_Code", viewModel.ReqType}, {"Number", Model.LinkOrder_Number } };
            string sqlScan = "select OrderHeader_ID,Number,Site_ID,Site_Code,Site_Name,Loc_ID,Loc_Code,Loc_Name from VW_WOHeader where Site_ID=@Site_ID and OrderType_Code=@OrderType_Code and Number=@Number and IsEnable=1 ";
            JObject res = await AppData.session.GetData(sqlScan, dicpara);
            if (res != null)
            {
                if (res["Table"] != null)
                {
                    var dsOrder = res["Table"].ToArray();
                    if (dsOrder.Length > 0)
                    {
                        //获取来源单据信息
                        Model.LinkOrder_ID = dsOrder[0].Value<string>("OrderHeader_ID");
                        Model.LinkOrder_Number = dsOrder[0].Value<string>("Number");
                        Dictionary<string, object> dicLink = new Dictionary<string, object>();
                        dicLink.Add("LinkOrder_Number", ConvertHelper.ConvertTo<string>(Model.LinkOrder_Number, ""));
                        // Finds the plan-group location of the source order's bin and the part on
                        // its 'WO' line; the site condition keeps rows with no plan group or a
                        // plan group at the order's own site.
                        string strsql = " select  pgb.PlanGroup_ID,pg.Loc_ID,l.ID,l.Code Loc_Code,l.Name Loc_Name,p.code Part_Code from OrderHeader oh with(nolock) " +
                                        "  left join PlanGroupBin pgb with(nolock) on oh.Loc_ID=pgb.Bin_ID " +
                                        "  left join PlanGroup pg with(nolock) on pg.ID=pgb.PlanGroup_ID " +
                                        "  left join loc l on l.ID=pg.Loc_ID  " +
                                        "  left join OrderDetail od with(nolock) on oh.ID=od.OrderHeader_ID and od.Type='WO' " +
                                        "  left join part p on p.ID = od.Part_ID " +
                                        " where isnull(pg.Site_ID,oh.Site_ID)=oh.Site_ID and oh.Number in (@LinkOrder_Number) " +
                                        " group by  pgb.PlanGroup_ID,pg.Loc_ID,l.ID,l.Code,l.Name,p.Code";
                        JObject resdata = await AppData.session.GetData(strsql, dicLink);
                        if (resdata != null)
                        {
                            if (resdata["Table"] != null)
                            {
                                var rows = resdata["Table"].ToArray();
                                // The first row found sets WOPart and the location, even when its
                                // left-joined location columns are null.
                                if (rows.Length > 0)
                                {
                                    //优先使用WO的库位
                                    Model.WOPart = rows[0].Value<string>("Part_Code");
                                    Model.Loc_ID = rows[0].Value<string>("Loc_ID");
                                    Model.Loc_Code = rows[0].Value<string>("Loc_Code");
                                    Model.Loc_Name = rows[0].Value<string>("Loc_Name");
                                }
                                else
                                {
                                    // If the second query returns no rows, the location is taken
                                    // from the source order's own header.
                                    Model.WOPart = "";
                                    //最后使用Header的库位
                                    Model.Loc_ID = dsOrder[0].Value<string>("Loc_ID");
                                    Model.Loc_Code = dsOrder[0].Value<string>("Loc_Code");
                                    Model.Loc_Name = dsOrder[0].Value<string>("Loc_Name");
                                }
                            }
                        }
                        // Lines from the earlier source order no longer match, so they are dropped
                        // once a valid order is found.
                        this.Model.OrderDetailListItems.Clear();
                    }
                    else
                    {
                        await AppData.ShowMsg("系统提示", "来源单据无效", true, 1500);
                        Model.LinkOrder_ID = "";
                        Model.LinkOrder_Number = "";
                        Model.Loc_ID = "";
                        Model.Loc_Code = "";
                        Model.Loc_Name = "";
                        Model.WOPart = "";

                        this.Model.OrderDetailListItems.Clear();
                        return;
                    }
                }
            }
        }
        /// <summary>
        /// Sets WOPart from the part code of the source order's first 'WO' line, and leaves it as
        /// it was when there is none.
        /// </summary>
        public async Task ExecReqNumber_Update()
        {
            Dictionary<string, object> dicpara = new Dictionary<string, object>();
            dicpara.Add("LinkOrder_ID", ConvertHelper.ConvertTo<string>(Model.LinkOrder_ID, ""));

            string strsql = " select Part_Code from VW_OrderDetail with(nolock) where OrderHeader_ID = @LinkOrder_ID and Type = 'WO'  ";
            JObject resdata = await AppData.session.GetData(strsql, dicpara);
            if (resdata != null)
            {
                if (resdata["Table"] != null)
                {
                    var rows = resdata["Table"].ToArray();
                    if (rows.Length > 0)
                    {
                        Model.WOPart = rows[0].Value<string>("Part_Code");
                    }
                }
            }
        }
        /// <summary>
        /// Rebuilds the lines from FN_GetWBPart_Qty, called with the source order ID and the header
        /// quantity. A row whose Part_ID is already in the list only updates that line's quantity;
        /// any other row adds a new line.
        /// </summary>
        private async void Entry_Completed(object sender, EventArgs e)
        {
            Dictionary<string, object> dicpara = new Dictionary<string, object>();
            dicpara.Add("LinkOrder_ID", ConvertHelper.ConvertTo<string>(Model.LinkOrder_ID, ""));
            dicpara.Add("Qty", ConvertHelper.ConvertTo<string>(Model.Qty, ""));
            string strsql = "select  OrderHeader_ID ,Part_ID,Part_Code,Part_Name ,Qty ,Line ,UM ,Remark ,Type " +
                " from  [dbo].[FN_GetWBPart_Qty](@LinkOrder_ID,@Qty) ";
            JObject resdata = await AppData.session.GetData(strsql, dicpara);
            if (resdata != null)
            {
                if (resdata["Table"] != null)
                {
                    var dssite = resdata["Table"].ToArray();
                    if (dssite.Length > 0)
                    {
                        foreach (JToken dr in dssite)
                        {
                            string Part_ID = ConvertHelper.ConvertTo<string>(dr["Part_ID"], "");
                            var res = Model.OrderDetailListItems.Where(x => x.Part_ID == Part_ID);
                            if (res.Count() > 0)
                            {
                                // If the result repeats a part, later rows overwrite the same
                                // line's quantity, so the last row wins.
                                ModelOrerDetail = res.First();
                            }
                            else
                            {
                                ModelOrerDetail = new OrderDetail();
                                ModelOrerDetail.ID = Guid.NewGuid().ToString();
                                // A new line's OrderHeader_ID comes from the function result, but
                                // Save_Clicked inserts every line under the header's own @ID.
                                ModelOrerDetail.OrderHeader_ID = ConvertHelper.ConvertTo<string>(dr["OrderHeader_ID"], "");
                                ModelOrerDetail.Part_ID = ConvertHelper.ConvertTo<string>(dr["Part_ID"], "");
                                ModelOrerDetail.UM = ConvertHelper.ConvertTo<string>(dr["UM"], "");
                                ModelOrerDetail.Remark = ConvertHelper.ConvertTo<string>(dr["Remark"], "");
                                ModelOrerDetail.Type = ConvertHelper.ConvertTo<string>(dr["Type"], "");
                                ModelOrerDetail.Part_Code = ConvertHelper.ConvertTo<string>(dr["Part_Code"], "");
                                ModelOrerDetail.Part_Name = ConvertHelper.ConvertTo<string>(dr["Part_Name"], "");
                                if (Model.OrderDetailListItems.Count == 0)
                                {
                                    ModelOrerDetail.Line = 1;
                                }
                                else
                                {
                                    ModelOrerDetail.Line = Model.OrderDetailListItems.ToList().OrderByDescending(a => a.Line).First().Line + 1;
                                }
                                Model.OrderDetailListItems.Add(ModelOrerDetail);
                            }
                            // The quantity passes through double into decimal; a missing value
                            // gives 0.
                            ModelOrerDetail.Qty = (decimal)ConvertHelper.ConvertTo<double>(dr["Qty"], 0d);
                        }
                    }
                }
            }
        }

        private void BtnType_Clicked(object sender, EventArgs e)
        {
            // Hands the header to the view model, which shows its reason code choice.
            viewModel.ShowHeaderReasonCode(Model);
        }

        /// <summary>
        /// Doubles every single quote so a value can sit inside a quoted SQL literal; for example,
        /// "a'b" becomes "a''b", and null becomes an empty string.
        /// </summary>
        private static string SqlLiteral(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }
    }
}
