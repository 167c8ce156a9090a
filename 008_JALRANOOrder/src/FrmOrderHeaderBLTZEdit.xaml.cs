/*
 * Edits one order header and its detail lines, with rules taken from the supplied view model. On
 * the first appearance, a new header gets a default site, dates from the server clock and the
 * status "Save". An existing header instead has its source-order input locked and its detail lines
 * loaded. Pickers open FrmGetList popups and copy the chosen row's S1/S2/S3 columns into Model,
 * which is the BindingContext, so the fields update through binding. Save checks the header,
 * builds one SQL script covering the header, its OTHeader row and every detail line, and sends it
 * in a single DoSQL call. The page's IsBusy flag stops handlers from overlapping.
 */
using JALRANO.Core;
using JALRANO.Core.Popup.Pages;
using JALRANO.Core.Popup.Services;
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
	public partial class FrmOrderHeaderBLTZEdit : ContentPage
	{
        /// <summary>
        /// Supplies the order rules read throughout the page: HeaderReasonCode, ReasonCode,
        /// ValidREF, ReqType, OrderType_ID and OrderType_Code. The detail page receives the same
        /// values.
        /// </summary>
        private OrderHeaderViewModel viewModel;
        /// <summary>
        /// The header being edited, bound to the page. Detail pages are given this same instance,
        /// and Save writes every entry of its OrderDetailListItems.
        /// </summary>
        private OrderHeader Model;
        private UserMenu CurrUserMenu;
        /// <summary>
        /// OnAppearing also runs again when the page reappears after a pushed detail page. This
        /// flag keeps the defaults and the detail load to the first appearance, so later
        /// appearances don't overwrite edits.
        /// </summary>
        bool isFirstLoad = true;
        /// <summary>
        /// Only builds the XAML. CurrUserMenu stays null, so OnAppearing does no loading for a page
        /// made this way.
        /// </summary>
        public FrmOrderHeaderBLTZEdit()
        {
            InitializeComponent();
        }
        public FrmOrderHeaderBLTZEdit(UserMenu menu,OrderHeaderViewModel vm, OrderHeader oh)
        {
            viewModel = vm;
            CurrUserMenu = menu;
            InitializeComponent();
            Model = oh;
            this.BindingContext = Model;
            // The list-box key joins the reason code and the language with '$'. For example,
            // HeaderReasonCode "HR" and language "EN" give "HR$EN", in which the header's Type
            // code is looked up to get its display name.
            Model.TypeName = AppData.session.GetListBoxValue($"{viewModel.HeaderReasonCode}${AppData.Language}", Model.Type, null);
            // The header reason field is shown only when the view model has a header reason code.
            // Save requires Model.Type under the same condition.
            Model.IsReasonVisiable = !string.IsNullOrWhiteSpace(viewModel.HeaderReasonCode);
            // ValidREF "0" means no source order is used. The order number is hidden, Save skips
            // the source-order check, and the location picker lists every location of the site.
            if (viewModel.ValidREF == "0")
            {
                OrderNumber.IsVisible = false;
            }
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (CurrUserMenu != null)
            {
                // Cleared on every appearance, not just the first.
                AppData.IsAllowClose = false;
                if (isFirstLoad)
                {
                    isFirstLoad = false;
                    if (Model.IsNew)
                    {
                        // The site is set first because the location picker and both source-order
                        // queries filter on Model.Site_ID.
                        await SetDefaultSite();
                        Model.OrderType_ID = viewModel.OrderType_ID;
                        // Dates come from the server time, not the device clock. ODDate and
                        // ReqDate take the date part, ODTime and ReqDateTime take the time of day,
                        // and DueDate and EffDate take the full moment. ExpDate is one year later,
                        // so a server time of 10:30 on a day gives an ExpDate of 10:30 on the same
                        // day next year.
                        var dateTime = await AppData.session.GetServerTime();
                        Model.ODDate = dateTime.Date;
                        Model.ODTime = dateTime.DateTimeToTimeSpan();
                        Model.DueDate = dateTime;
                        Model.ReqDate = dateTime.Date;
                        Model.ReqDateTime = dateTime.DateTimeToTimeSpan();
                        Model.EffDate = dateTime;
                        Model.ExpDate = dateTime.AddYears(1);
                        // Status code plus the display name shown with it; SelStatus writes the
                        // same pair.
                        Model.Status = "Save";
                        Model.StatusName = "保存";
                    }
                    else
                    {
                        // A saved header keeps its source order. The input and the picker button
                        // are locked, just as Save does after a successful insert.
                        txtLinkOrder_Number.IsReadOnly = true;
                        btnLinkOrder.IsEnabled = false;
                        await loadDataDetail();
                    }
                }
            }
        }
        /// <summary>
        /// Returns at once if IsBusy is set. Otherwise it shows the wait form and awaits
        /// Model.GetOrderDetailList, which pages by Model.Pageidx. The continuation runs on the UI
        /// synchronization context: it rebinds DetailList, closes the wait form and clears IsBusy.
        /// Unwrap makes the outer await wait for that async continuation to finish, not just to
        /// start.
        /// </summary>
        private async Task loadDataDetail()
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            await AppData.ShowWaitForm(null);
            await Model.GetOrderDetailList().ContinueWith(async a =>
            {
                Device.BeginInvokeOnMainThread(() => { DetailList.ItemsSource = Model.OrderDetailListItems; });
                await AppData.CloseWaitForm();
                IsBusy = false;
            }, TaskScheduler.FromCurrentSynchronizationContext()).Unwrap();
        }
        /// <summary>
        /// Picks the user's site for the current domain and company. Sorting by IsDefault desc puts
        /// a default site first, or else any enabled site. If there are no rows, or the result is
        /// null, the site stays as it was.
        /// </summary>
        public async Task SetDefaultSite()
        {
            Dictionary<string, object> paramsDic = new Dictionary<string, object>()
            {
                {"User_ID", AppData.session.CurrentUser.ID },
                {"Domain_Code", AppData.Domain },
                {"Company_Code", AppData.session.CurrentUser.Company_Code }
            };
            string strsql = "select Site_ID,Site_Code from VW_UserSite where User_ID = @User_ID and Domain_Code = @Domain_Code and Company_Code = @Company_Code and IsEnable = 1 order by IsDefault desc";
            JObject jo = await AppData.session.GetData(strsql, paramsDic);
            if (jo != null && jo["Table"] != null)
            {
                var joItemset = jo["Table"].ToArray();
                if (joItemset.Length > 0)
                {
                    Model.Site_ID = joItemset[0].Value<string>("Site_ID");
                    Model.Site_Code = joItemset[0].Value<string>("Site_Code");
                }
            }
        }
        /// <summary>
        /// Pull-to-refresh only resets Model.Pageidx to 0 and ends the refresh indicator at once.
        /// </summary>
        private void DetailListView_RefreshingAsync(object sender, EventArgs e)
        {
            var lv = sender as ListView;
            if (lv != null)
            {
                Model.Pageidx = 0;
                lv.EndRefresh();
            }

        }
        /// <summary>
        /// Pressing Enter in the source-order box resolves the typed number in the same way as a
        /// popup selection.
        /// </summary>
        private async void TxtLinkOrder_Completed(object sender, EventArgs e)
        {
            await ExecReqNumber();
        }
        /// <summary>
        /// Lists work orders of type ReqType at the current site. A row is listed only when its
        /// number belongs to an order whose detail lines are referenced by PKDetail rows under
        /// picking headers of order type PT+. S1 is the number, S2 the production line code and
        /// name, and S3 the header ID.
        /// </summary>
        private async void BtnLinkOrder_Clicked(object sender, EventArgs e)
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            // When the setting converts to "1", closed orders are filtered out with isclose=0. A
            // missing value converts to "", and any value other than "1" lists all orders.
            string order = ConvertHelper.ConvertTo(await AppData.session.GetSetting("IsOrderHeaderClosed"),"");
            string strsql = $"select oh.Number S1,Concat(ProductionLine_Code,' ',ProductionLine_Name) S2,OrderHeader_ID S3 from VW_WOHeader oh " +
                $" inner join " +
                $" (select  distinct oh.Number WO_Number " +
                $"  from OrderDetail wod with(nolock) " +
                $"  inner join PKDetail pkd with(nolock) on  pkd.WODetail_ID = wod.ID " +
                $"  inner join PKHeader pkh with(nolock) on pkd.PKHeader_ID=pkh.ID " +
                $"  inner join OrderHeader pkoh with(nolock) on pkh.Orderheader_ID = pkoh.ID " +
                $"  left join OrderHeader oh on oh.id= wod.OrderHeader_ID " +
                $"  where pkoh.OrderType_ID=(select ID from OrderType where code='PT+') ) as pt " +
                $" on pt.WO_Number=oh.Number where Site_ID='{Model.Site_ID}' and OrderType_Code='{viewModel.ReqType}'and IsEnable=1";
            if (order =="1")
            {
                strsql += $" and isclose=0";
            }
            // S1 and S2 are the columns the popup filters on; rows are sorted by S2 descending.
            string[] strfilter = { "S1", "S2" };
            FrmGetList getData = new FrmGetList(strsql, "S2 desc", strfilter);
            // Runs when the user picks a row. After setting the ID and number, it calls
            // ExecReqNumber to fill the location and clear the detail lines.
            getData.OnSelected += new FrmGetList.OnEventHandler(async value =>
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
            });
            // IsBusy is cleared once the popup has been pushed, so the guard covers opening the
            // popup, not the selection.
            await PopupNavigation.Instance.PushAsync(getData, true);
            IsBusy = false;
        }
        /// <summary>
        /// Lists the user's enabled sites for the current company and domain, with default sites
        /// first through the "S4 desc" sort. The choice sets the site ID, code and name.
        /// </summary>
        private async void BtnSite_Clicked(object sender, EventArgs e)
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            string strsql = $"select Site_Code S1,Site_Name S2,Site_ID S3,IsDefault S4 from VW_UserSite where User_ID = '{AppData.session.CurrentUser.ID}' and Company_Code = '{AppData.session.CurrentUser.Company_Code}' and Domain_Code = '{AppData.Domain}' and IsEnable = 1";
            string[] strfilter = { "S1", "S2"};
            FrmGetList getData = new FrmGetList(strsql, "S4 desc", strfilter);
            getData.OnSelected += new FrmGetList.OnEventHandler(value =>
            {
                GridModel model = value as GridModel;
                if (model != null)
                {
                    Model.Site_ID = model.S3;
                    Model.Site_Code = model.S1;
                    Model.Site_Name = model.S2;
                }
            });
            await PopupNavigation.Instance.PushAsync(getData, true);
            IsBusy = false;
        }
        /// <summary>
        /// Location picker for the current site, sorted by code. Only locations of type JCXB are
        /// listed unless ValidREF is "0".
        /// </summary>
        private async void BtnLoc_Clicked(object sender, EventArgs e)
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            string strsql = $@"select Code S1,[Name] S2,ID S3 from VW_loc where Site_ID='{Model.Site_ID}' and LocType_Code='JCXB'";
            if (viewModel.ValidREF == "0")
            {
                strsql = $@"select Code S1,[Name] S2,ID S3 from VW_loc where Site_ID='{Model.Site_ID}'";
            }
            string[] strfilter = { "S1", "S2" };
            FrmGetList getData = new FrmGetList(strsql, "S1", strfilter);
            getData.OnSelected += new FrmGetList.OnEventHandler(value =>
            {
                GridModel model = value as GridModel;
                if (model != null)
                {
                    Model.Loc_ID = model.S3;
                    Model.Loc_Code = model.S1;
                    Model.Loc_Name = model.S2;
                }
            });
            await PopupNavigation.Instance.PushAsync(getData, true);
            IsBusy = false;
        }
        /// <summary>
        /// SelStatus is async void and returns at its first await. IsBusy is therefore set and
        /// cleared before the status sheet is shown.
        /// </summary>
        private  void BtnStatus_Clicked(object sender, EventArgs e)
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            SelStatus();
            IsBusy = false;
        }
        /// <summary>
        /// Loads the three allowed statuses in IsDefault, then Sort order. Repeated codes are
        /// skipped, so the first name for each code is kept. The action sheet shows names, and the
        /// chosen name is mapped back to its code with FirstOrDefault; if two codes share a name,
        /// the first matching entry wins.
        /// </summary>
        async void SelStatus()
        {
            string strsql = $"select Code,Name from VW_Code where CodeGroup_Code='OrderStatus' and Code in('Released','Close','Save') and IsEnable = 1 order by IsDefault desc,Sort";
            JObject jo = await AppData.session.GetData(strsql, null);
            if (jo != null && jo["Table"] != null)
            {
                Dictionary<string, string> dicStr = new Dictionary<string, string>();
                List<string> lst = new List<string>();
                string kk = "";
                string name = "";
                foreach (var item in jo["Table"].ToArray())
                {
                    kk = item.Value<string>("Code");
                    name = item.Value<string>("Name");
                    if (!dicStr.Keys.Contains(kk))
                    {
                        dicStr.Add(kk, name);
                        lst.Add(name);
                    }
                }
                // The cancel text is passed as the cancel button and checked again below. A cancel
                // or a blank result leaves the status unchanged.
                string str = await DisplayActionSheet("选择状态", "取消", "", lst.ToArray());
                if (str != "取消" && !string.IsNullOrWhiteSpace(str))
                {
                    var item = dicStr.FirstOrDefault(q => q.Value == str).Key;
                    Model.Status = item;
                    Model.StatusName = str;
                }
            }
        }
        /// <summary>
        /// Only a ToolbarItem sender opens the page. It creates an OrderDetail marked IsNew and
        /// opens the detail page on the same header. The title is this page's title followed by the
        /// localized word for "Detail".
        /// </summary>
        private async void tbNew_Clicked(object sender, EventArgs e)
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            if (sender is ToolbarItem)
            {
                var newModel = new OrderDetail();
                newModel.IsNew = true;
                var FrmDetail = new FrmOrderHeaderBLTZDetailEdit(CurrUserMenu, Model, newModel, viewModel.ReasonCode,viewModel.ValidREF,viewModel.OrderType_Code);
                string obj = await AppData.session.GetWord("Detail");
                FrmDetail.Title = $"{Title}{obj}";
                await Navigation.PushAsync(FrmDetail);
            }
            IsBusy = false;
        }
        /// <summary>
        /// The row's OrderDetail arrives as the button's CommandParameter. It is marked not new and
        /// updated before the detail page opens on it.
        /// </summary>
        private async void btnOpen_Clicked(object sender, EventArgs e)
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            var par = sender as Button;
            if (par != null)
            {
                var model= par.CommandParameter as OrderDetail;
                if (model != null)
                {
                    model.IsNew = false;
                    model.IsUpdate = true;
                    var FrmDetail = new FrmOrderHeaderBLTZDetailEdit(CurrUserMenu, Model, model, viewModel.ReasonCode, viewModel.ValidREF, viewModel.OrderType_Code);
                    string obj = await AppData.session.GetWord("Detail");
                    FrmDetail.Title =$"{Title}{obj}";
                    await Navigation.PushAsync(FrmDetail);
                }
            }
            IsBusy = false;
        }
        /// <summary>
        /// Deletes the line in the database by its ID, without waiting for a header Save. The list
        /// entry is removed only when DoSQL reports more than zero rows affected. A cancelled
        /// confirmation also closes the wait form and clears IsBusy.
        /// </summary>
        private async void btnDelete_Clicked(object sender, EventArgs e)
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            var par = sender as Button;
            if (par != null)
            {
                object rr = par.CommandParameter;
                OrderDetail OD = rr as OrderDetail;
                if (OD != null)
                {
                    if (!await DisplayAlert("系统提示", "确定删除吗？.", "确定删除", "取消"))
                    {
                        await AppData.CloseWaitForm();
                        IsBusy = false;
                        return;
                    }
                    string strsql = "delete OrderDetail where ID=@ID;";
                    Dictionary<string, object> paramsDic = new Dictionary<string, object>()
                    {
                        {"ID", OD.ID }
                    };
                    if (await AppData.session.DoSQL(strsql, paramsDic) > 0)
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
            IsBusy = false;
        }
        /// <summary>
        /// The checks run in this order and stop at the first failure with a message: order type
        /// code, site code, source order ID (only when ValidREF is "1"), header reason (only when
        /// HeaderReasonCode is set), and the Type of every detail line (only when ReasonCode is
        /// set).
        /// </summary>
        private async void Save_Clicked(object sender, EventArgs e)
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            if (string.IsNullOrWhiteSpace(viewModel.OrderType_Code))
            {
                await AppData.ShowMsg("系统提示", $"单据类型[{Model.Site_Code}]无效", true, 1500);
                IsBusy = false;
                return;
            }
            if (string.IsNullOrWhiteSpace(Model.Site_Code))
            {
                await AppData.ShowMsg("系统提示", $"地点[{Model.Site_Code}]无效", true, 1500);
                IsBusy = false;
                return;
            }
            if (string.IsNullOrWhiteSpace(Model.LinkOrder_ID) && viewModel.ValidREF == "1")
            {
                await AppData.ShowMsg("系统提示", $"来源单据[{Model.LinkOrder_Number}]无效", true, 1500);
                IsBusy = false;
                return;
            }
            if (!string.IsNullOrWhiteSpace(viewModel.HeaderReasonCode) && string.IsNullOrWhiteSpace(Model.Type))
            {
                await AppData.ShowMsg("系统提示", $"原因代码不能为空", true, 1500);
                IsBusy = false;
                return;
            }
            if (!string.IsNullOrWhiteSpace(viewModel.ReasonCode))
            {
                foreach (var item in Model.OrderDetailListItems)
                {
                    if (string.IsNullOrWhiteSpace(item.Type))
                    {
                        await AppData.ShowMsg("系统提示", $"{item.Part_Code}原因代码不能为空", true, 1500);
                        IsBusy = false;
                        return;
                    }
                }
            }
            if (Model.IsNew)
            {
                // A new header gets a fresh GUID and a number from GetNextID, using the menu's
                // code rule with SiteCode and ID as parameters. IsNew is cleared only after a
                // successful save, so each retry asks for a new ID and number.
                Model.ID = System.Guid.NewGuid().ToString();
                Dictionary<string, object> paramsDic = new Dictionary<string, object>();
                paramsDic.Add("SiteCode", Model.Site_Code);
                paramsDic.Add("ID", Model.ID);
                Model.Number = await AppData.session.GetNextID(CurrUserMenu.CodeRules_ID, paramsDic);
            }
            Model.UpdateUser = AppData.session.CurrentUser.Code;
            StringBuilder strb = new StringBuilder();
            // dTmp is the fallback value passed to ConvertTo for Loc_ID and LinkOrder_ID below.
            var d = Guid.Empty;
            string dTmp = d.ToString();
            Dictionary<string, object> sqlParams = new Dictionary<string, object>();
            // Every value, dates included, is passed as a string made by Convert.ToString.
            sqlParams.Add("ID", Convert.ToString(Model.ID));
            sqlParams.Add("Site_ID", Convert.ToString(Model.Site_ID));
            sqlParams.Add("OrderDate", Convert.ToString(Model.OrderDate));
            sqlParams.Add("ReqDate", Convert.ToString(Model.ReqDate));
            sqlParams.Add("Status", Convert.ToString(Model.Status));
            sqlParams.Add("Remark", Convert.ToString(Model.Remark));
            sqlParams.Add("Loc_ID", Convert.ToString(Model.Loc_ID.ConvertTo<string>(dTmp)));
            sqlParams.Add("UpdateUser", Convert.ToString(Model.UpdateUser));
            sqlParams.Add("LinkOrder_ID", Convert.ToString(Model.LinkOrder_ID.ConvertTo<string>(dTmp)));
            sqlParams.Add("Type", Convert.ToString(Model.Type));
            // Only an insert writes OrderType_ID, Number, DueDate, EffDate and ExpDate, and it
            // sets IsEnable to 1 and IsClose to 0. The update leaves those columns as they are.
            if (Model.IsNew)
            {
                sqlParams.Add("OrderType_ID", Convert.ToString(Model.OrderType_ID));
                sqlParams.Add("Number", Convert.ToString(Model.Number));
                sqlParams.Add("DueDate", Convert.ToString(Model.DueDate));
                sqlParams.Add("EffDate", Convert.ToString(Model.EffDate));
                sqlParams.Add("ExpDate", Convert.ToString(Model.ExpDate));
                strb.AppendLine($"insert into OrderHeader(ID,OrderType_ID,Number,Site_ID,OrderDate,DueDate,ReqDate,EffDate,ExpDate,Status,Remark,IsEnable,Loc_ID,IsClose, UpdateTime, UpdateUser,LinkOrder_ID)" +
                    $" values(@ID, @OrderType_ID,@Number, @Site_ID,@OrderDate, @DueDate, @ReqDate, @EffDate, @ExpDate,@Status,@Remark,1,@Loc_ID,0,getdate(),@UpdateUser,@LinkOrder_ID);");
            }
            else
            {
                strb.AppendLine($"update OrderHeader set Site_ID=@Site_ID,OrderDate=@OrderDate" +
                              $",ReqDate=@ReqDate"+
                $",Loc_ID=@Loc_ID,Status=@Status,Remark=@Remark,UpdateTime=getdate(),[UpdateUser]=@UpdateUser,LinkOrder_ID=@LinkOrder_ID" +
                              $" where ID=@ID;");
            }
            // Keeps one OTHeader row per header to hold its Type. An existing row has its Type
            // updated; otherwise a row is inserted with newid().
            strb.AppendLine("merge OTHeader ot using (select @ID ID,@Type Type) u on ot.OrderHeader_ID = u.ID when matched then update set Type = u.Type when not matched then insert(ID, OrderHeader_ID, Type, Remark, IsEnable, UpdateTime, UpdateUser) values(newid(), u.ID, u.Type, '', 1, getdate(),@UpdateUser);");
            // Each line gets its own parameter prefix, D0_, D1_ and so on, so all lines share one
            // dictionary without clashing keys. The third line, for example, uses @D2_Qty, and
            // every line points to its header through the shared @ID.
            int idx = 0;
            foreach (var od in Model.OrderDetailListItems)
            {
                string p = $"D{idx}_";
                idx++;
                sqlParams.Add(p + "ID", Convert.ToString(od.ID));
                sqlParams.Add(p + "Part_ID", Convert.ToString(od.Part_ID));
                sqlParams.Add(p + "UM", Convert.ToString(od.UM));
                sqlParams.Add(p + "Qty", Convert.ToString(od.Qty));
                sqlParams.Add(p + "Remark", Convert.ToString(od.Remark));
                sqlParams.Add(p + "Type", Convert.ToString(od.Type));
                sqlParams.Add(p + "Line", Convert.ToString(od.Line));
                sqlParams.Add(p + "DueDate", Convert.ToString(od.DueDate));
                sqlParams.Add(p + "ReqDate", Convert.ToString(od.ReqDate));
                sqlParams.Add(p + "Seq", Convert.ToString(od.Seq));
                string insertDetail = $"insert into OrderDetail(ID,OrderHeader_ID,Line,Part_ID,UM,Qty,DueDate,ReqDate,Remark,IsEnable,UpdateTime,UpdateUser,Seq,Type)" +
                                $" values(@{p}ID,@ID,@{p}Line,@{p}Part_ID,@{p}UM,@{p}Qty,@{p}DueDate,@{p}ReqDate,@{p}Remark,1,getdate(),@UpdateUser,@{p}Seq,@{p}Type);";
                // Lines of a new header, and new lines, are inserted. Other lines are updated, and
                // then inserted if no row with their ID exists, so a line missing from the table
                // is still written.
                if (Model.IsNew || od.IsNew)
                {
                    strb.AppendLine(insertDetail);
                }
                else {
                    strb.AppendLine($"update OrderDetail set Part_ID=@{p}Part_ID,UM=@{p}UM,Qty=@{p}Qty,[UpdateTime]=getdate(),[UpdateUser]=@UpdateUser,[Remark]=@{p}Remark,[Type]=@{p}Type" +
                                $" where ID=@{p}ID;");
                    strb.AppendLine($"if not exists (select 1 from OrderDetail where ID=@{p}ID) " + insertDetail);
                };
            }
            string strsql = strb.ToString();
            // The whole script goes in one DoSQL call, and success means more than zero rows
            // affected. On success the header and its lines are marked not new, so the next Save
            // takes the update path, and the source order is locked.
            if (await AppData.session.DoSQL(strsql, sqlParams) > 0)
            {
                Model.IsNew = false;
                foreach (var od in Model.OrderDetailListItems) od.IsNew = false;
                Model.IsEdit = true;
                txtLinkOrder_Number.IsReadOnly = true;
                btnLinkOrder.IsEnabled = false;
                await AppData.ShowMsg("系统提示", "保存成功", false, 1500);
            }
            else
            {
                // The generated number is discarded; while IsNew is still true, the next attempt
                // requests a new one.
                Model.Number = "";
                await AppData.ShowMsg("系统提示", "保存失败", true, 1500);
            }
            IsBusy = false;
        }
        /// <summary>
        /// Loads the next page of detail lines. The IsBusy check comes first, so the page index
        /// isn't advanced while a load is running.
        /// </summary>
        private async void BtnMore(object sender, EventArgs e)
        {
            if (IsBusy)
            {
                return;
            }
            Model.Pageidx++;
            await loadDataDetail();
        }
        /// <summary>
        /// Header reason selection is handled by the view model, which is given the bound header.
        /// </summary>
        private void BtnType_Clicked(object sender, EventArgs e)
        {
            viewModel.ShowHeaderReasonCode(Model);
        }
        /// <summary>
        /// Looks up Model.LinkOrder_Number among enabled work orders of type ReqType at the current
        /// site. On a match it takes the ID and number from the database, then looks for a location
        /// through the plan group mapped to the order's bin. If that query returns no rows, it uses
        /// the work order's own location. The detail lines are cleared in both cases. With no match
        /// it shows a message and clears the source-order, location and detail fields. A null
        /// result changes nothing.
        /// </summary>
        public async Task ExecReqNumber()
        {
            Dictionary<string, object> paramsDic = new Dictionary<string, object>()
            {
                {"Site_ID",Model.Site_ID },
                {"OrderType_Code",viewModel.ReqType },
                {"Number",Model.LinkOrder_Number}
            };
            string strsql = $"select OrderHeader_ID,Number,Site_ID,Site_Code,Site_Name,Loc_ID,Loc_Code,Loc_Name from VW_WOHeader where Site_ID=@Site_ID and OrderType_Code=@OrderType_Code and Number=@Number and IsEnable=1 ";
            JObject jo = await AppData.session.GetData(strsql, paramsDic);
            if (jo != null && jo["Table"] != null)
            {
                var joItemset = jo["Table"].ToArray();
                if (joItemset.Length > 0)
                {
                    Model.LinkOrder_ID = joItemset[0].Value<string>("OrderHeader_ID");
                    Model.LinkOrder_Number = joItemset[0].Value<string>("Number");
                    Dictionary<string, object> locParams = new Dictionary<string, object>()
                    {
                        {"Number", Convert.ToString(Model.LinkOrder_Number) }
                    };
                    string str = $" select  pgb.PlanGroup_ID,pg.Loc_ID,l.ID,l.Code Loc_Code,l.Name Loc_Name from OrderHeader oh with(nolock) left join PlanGroupBin pgb with(nolock) on oh.Loc_ID=pgb.Bin_ID "+
                       $" left join PlanGroup pg with(nolock) on pg.ID=pgb.PlanGroup_ID left join loc l on l.ID=pg.Loc_ID "+
                       $" where isnull(pg.Site_ID,oh.Site_ID)=oh.Site_ID and oh.Number in (@Number)"+
                       $" group by  pgb.PlanGroup_ID,pg.Loc_ID,l.ID,l.Code,l.Name";
                    JObject locData = await AppData.session.GetData( str, locParams);
                    if (locData != null && locData["Table"] != null)
                    {
                        var locTable = locData["Table"].ToArray();
                        if (locTable.Length > 0)
                        {
                            Model.Loc_ID = locTable[0].Value<string>("Loc_ID");
                            Model.Loc_Code = locTable[0].Value<string>("Loc_Code");
                            Model.Loc_Name = locTable[0].Value<string>("Loc_Name");
                        }
                        else {
                            Model.Loc_ID = joItemset[0].Value<string>("Loc_ID");
                            Model.Loc_Code = joItemset[0].Value<string>("Loc_Code");
                            Model.Loc_Name = joItemset[0].Value<string>("Loc_Name");
                        }
                    }
                    // The existing detail lines are dropped whenever a source order is resolved.
                    Model.OrderDetailListItems.Clear();
                }
                else
                {
                    await AppData.ShowMsg("系统提示", $"来源单据无效", true, 1500);
                    Model.LinkOrder_ID = "";
                    Model.LinkOrder_Number = "";
                    Model.Loc_ID = "";
                    Model.Loc_Code = "";
                    Model.Loc_Name = "";
                    Model.OrderDetailListItems.Clear();
                    return;
                }
            }
        }

    }
}
