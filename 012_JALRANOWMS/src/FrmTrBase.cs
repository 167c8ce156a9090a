/*
 * Serves as the shared base of the label scanning pages. On first appearance it loads the menu's
 * settings into tranModel and the setting fields, then raises OnLoaded. Scanner input arrives
 * through AppData.OnPageScaned while the page is visible and goes to the label or location entry.
 * A document must be open, created by CreateTRM or resumed by LoadTRM, before labels are taken.
 * Validlable, Submit and Cancel get their SQL from the pages, and LoadNotComplete and
 * ValidlableSucess are hooks the pages fill in.
 */
using JALRANO.Core;
using JALRANO.Utility;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace JALRANO.WMS
{
    /// <summary>
    /// 标签交易扫描基础页面: the base of FrmInPallet, FrmOutPallet, FrmTrQ and FrmSplitMerge. It loads the menu's settings
    /// (SYS_FuncD), creates or resumes the document (WMS_TranMaster), sends each scanned label through Validlable, and
    /// holds the handlers the pages' XAML names. The pages override the server calls.
    /// </summary>
    public class FrmTrBase : ContentPage
    {
        /// <summary>
        /// Raised once, on the main thread, after the first settings load ends, even when that load
        /// failed or stopped early.
        /// </summary>
        public event Action<bool> OnLoaded;

        public const string msgHistTitle = "历史";
        public const string msgSubmitTitle = "提交";
        public const string msgCancelTitle = "取消";
        public const string msgLocationTitle = "储位";
        public const string msgNotCloseTitle = "未结";
        public const string msgQtyTitle = "数量";
        public const string msgReqTitle = "验证单号";
        public const string msgRemark = "备注";
        public const string msgLabelTitle = "标签";
        public const string msgSiteCode = "未设默认地点";
        public const string msgInvMove = "未设置移动代码";
        public const string msgNotRule = "未找到单据规则！";
        public const string msgCancelNbr = "单据已经取消，可继续操作！";
        public const string msgSubmited = "提交成功完成，可继续操作！";
        public const string msgScanLabelRet = "品号:{0}\r\n品名:{1}\r\n批号:{2}\r\n数量:{3}";
        public const string msgNotMessage = "未返回任何信息";
        public const string msgErrorMessage = "操作失败,验证通过,未发生任何移动";
        public const string msgNotLocation = "储位无效，检查自己储位权限！";
        /// <summary>
        /// In delete mode the labels scanned next are sent with the delete flag, until the delete
        /// button is pressed again or the document is reset.
        /// </summary>
        public bool isDelete = false;
        /// <summary>
        /// These flags and strings are read from the menu settings in Loaddata. Pages that derive
        /// from this class use them to choose their SQL and printing path.
        /// </summary>
        public bool isCSUpdLabel = false;
        public bool isCheckLot = false;
        public bool isCheckLoc = false;
        public string msg = "";
        public string PKMfunctype = "";
        public string strSetting = "";
        public UserMenu CurrUserMenu;
        public TranDet tranModel;
        bool isFirstLoad = true;
        /// <summary>
        /// lastLabelID is the label last taken without the delete flag. ExecQty sends it again with
        /// a new quantity.
        /// </summary>
        string lastLabelID = "";

        public FrmTrBase()
        {
            // tranModel is also the page's binding context, so every change to it shows in the
            // XAML bindings.
            BindingContext = tranModel = new TranDet();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // AppData.IsAllowClose is set false every time the page appears.
            AppData.IsAllowClose = false;
            // The scanner handler is added on each appearance and removed in OnDisappearing, so
            // only the visible page receives scans, and only once per scan.
            AppData.OnPageScaned += AppData_OnPageScaned;
            if (isFirstLoad)
            {
                isFirstLoad = false;
                // Loaddata runs only on the first appearance. Returning from a pushed page keeps
                // the loaded settings and the open document.
                Loaddata().ContinueWith(a => Device.BeginInvokeOnMainThread(() => OnLoaded?.Invoke(true)));
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            AppData.OnPageScaned -= AppData_OnPageScaned;
        }

        private bool AppData_OnPageScaned(string value)
        {
            // The scan event may come off the main thread, so the value is handed to the UI
            // thread. Returning true reports the scan as handled.
            Device.BeginInvokeOnMainThread(() => SetScanMsg(value));
            return true;
        }

        protected static string SqlText(object value)
        {
            // A null value stays null. Otherwise each single quote is doubled so it stays inside a
            // quoted literal.
            return Convert.ToString(value)?.Replace("'", "''");
        }

        #region 按钮事件
        public async void BTNNumber_Clicked(object sender, EventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(tranModel.Number))
            {
                // Both history buttons open FrmLabelHist with an extra filter clause: one for this
                // document's number, one for the current user's records.
                await ShowHist(string.Format("and Number = '{0}'", SqlText(tranModel.Number)), tranModel.Number);
            }
        }

        public async void btnHist_Clicked(object sender, EventArgs e)
        {
            await ShowHist(string.Format("and CreateUser = '{0}'", SqlText(AppData.session.CurrentUser.UserID)), msgHistTitle);
        }

        private async Task ShowHist(string filters, string title)
        {
            var frm = new FrmLabelHist(CurrUserMenu) { Filters = filters, Title = string.Format("{0}{1}", Title, title) };
            await Navigation.PushAsync(frm);
        }

        public void BTNRemark_Clicked(object sender, EventArgs e)
        {
            tranModel.RemarkIsEnabled = !tranModel.RemarkIsEnabled;
        }

        /// <summary>
        /// 备注随未结单据保存
        /// </summary>
        public async void TxtRemark_Changed(object sender, TextChangedEventArgs e)
        {
            // Each keystroke writes the remark to the server, and only while the document is Open.
            // With no document open, the text stays on the page.
            if (!string.IsNullOrWhiteSpace(tranModel.Number))
            {
                await AppData.session.DoSQL("update WMS_TranMaster set Remark = @Remark where Number = @Number and FuncType = @FuncType and Status = 'Open'",
                    new Dictionary<string, object> { { "@Remark", e.NewTextValue ?? "" }, { "@Number", tranModel.Number }, { "@FuncType", tranModel.FuncType } });
            }
        }

        /// <summary>
        /// 未结单据: the user's open documents of this move type; the one chosen is resumed.
        /// </summary>
        public async void BtnMore_Clicked(object sender, EventArgs e)
        {
            // Lists only this user's open documents of the menu's move type. The number chosen is
            // resumed through LoadTRM.
            string sql = string.Format("select Number S1,CreateDate S2,Remark S3 from WMS_TranMaster where FuncType = '{0}' and Status = 'Open' and CreateUser = '{1}'",
                SqlText(tranModel.FuncType), SqlText(AppData.session.CurrentUser.UserID));
            await Choose(sql, null, async row => await LoadTRM(row.S1));
        }

        /// <summary>
        /// A list to choose from (FrmGetList, filtered by <paramref name="current"/>); the row chosen goes to <paramref name="chosen"/>.
        /// </summary>
        private async Task Choose(string sql, string current, Func<GridModel, Task> chosen)
        {
            var frm = new FrmGetList(sql, "S1", new[] { "S1" }, current);
            frm.OnSelected += async (object value) =>
            {
                // Only a GridModel selection is passed on. Any other value from the list is
                // ignored.
                if (value is GridModel gm)
                {
                    await chosen(gm);
                }
            };
            await Core.Popup.Services.PopupNavigation.Instance.PushAsync(frm, true);
        }

        public async void BTNLabelID_Completed(object sender, EventArgs e)
        {
            // Focus goes back to the label entry after each label, so the next scan can go
            // straight in.
            await ExecLabel();
            (sender as Entry)?.Focus();
        }

        /// <summary>
        /// 删除模式: the next labels scanned are taken out of the document, until the button is pressed again.
        /// </summary>
        public void BTNDeleteLabel_Clicked(object sender, EventArgs e)
        {
            // The entry turns red in delete mode. Leaving the mode clears the message and restores
            // the colour.
            isDelete = !isDelete;
            tranModel.LabelIDColor = isDelete ? Color.IndianRed : Color.Default;
            SetMsg(isDelete ? "删除模式：扫描的标签将从单据中删除" : "");
        }

        public async void TxtQty_Completed(object sender, EventArgs e)
        {
            await ExecQty();
        }

        public void BTNUpdateQty_Clicked(object sender, EventArgs e)
        {
            tranModel.QtyIsEnabled = !tranModel.QtyIsEnabled;
        }

        public async void SaveItem_Clicked(object sender, EventArgs e)
        {
            // IsBusy keeps a second tap from starting another submit or cancel while one is
            // running.
            if (IsBusy) return;
            IsBusy = true;
            await Submit("");
            IsBusy = false;
        }

        public async void CancelItem_Clicked(object sender, EventArgs e)
        {
            if (IsBusy) return;
            IsBusy = true;
            await Cancel("");
            IsBusy = false;
        }

        public void Entry_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Focuses an entry as soon as it becomes enabled, so input moves to whichever field
            // the flow opens next.
            if (e.PropertyName == "IsEnabled" && sender is Entry entry && entry.IsEnabled)
            {
                entry.Focus();
            }
        }

        public async void TxtReq_Completed(object sender, EventArgs e)
        {
            await ExecReq();
        }

        /// <summary>
        /// 选择要货单: the open picking plans.
        /// </summary>
        public async void BtnReq_Clicked(object sender, EventArgs e)
        {
            // Once the document is tied to a plan, ExecReq disables the entry and this button does
            // nothing.
            if (!tranModel.ReqIsEnabled) return;
            await Choose("select Number S1,PartName S2,Ref S3 from VW_PGM_PlanMaster where PlanStatus = '1' and IsDelete = 0", tranModel.Req, async row =>
            {
                tranModel.Req = row.S1;
                await ExecReq();
            });
        }

        public async void BtnLocation_Clicked(object sender, EventArgs e)
        {
            // Only locations the user has rights to are listed. The one chosen is checked again by
            // ExecLocation.
            string sql = string.Format("select l.LocationCode S1,l.LocationName S2,WarehouseCode S3 from MDC_Location l inner join MDC_LocationValid lv on l.LocationCode = lv.LocationCode where UserID = '{0}'",
                SqlText(AppData.session.CurrentUser.UserID));
            await Choose(sql, tranModel.ToLocation, async row =>
            {
                tranModel.ToLocation = row.S1;
                await ExecLocation();
            });
        }

        public async void TxtToLocation_Completed(object sender, EventArgs e)
        {
            await ExecLocation();
        }
        #endregion

        #region 公用方法
        /// <summary>
        /// 扫描条码: the hardware scanner's text goes to the entry that is open (label, else location).
        /// </summary>
        public virtual async void SetScanMsg(string value)
        {
            // Label input has priority. Scanned text becomes a location only while the label entry
            // is closed and the location entry is open. Otherwise it is ignored.
            if (string.IsNullOrWhiteSpace(value)) return;
            if (tranModel.LabelIDIsEnabled)
            {
                tranModel.LabelID = value;
                await ExecLabel();
            }
            else if (tranModel.ToLocationIsEnabled)
            {
                tranModel.ToLocation = value;
                await ExecLocation();
            }
        }

        public virtual void SetMsg(string msg, bool isError = false)
        {
            tranModel.Msg = msg;
            tranModel.MsgColor = isError ? Color.IndianRed : Color.Black;
        }

        public void SetBox()
        {
            // The box count shows only when positive: 3 shows "3", and 0 shows an empty caption.
            tranModel.QtyBoxTitle = tranModel.QtyBox > 0 ? tranModel.QtyBox.ToString() : "";
        }

        /// <summary>
        /// The message of a procedure's first row: its Msg code's text, formatted with the document number and its Value.
        /// </summary>
        public async Task<string> SetDataMsg(JObject dsresult)
        {
            // A missing first row gives msgNotMessage instead of a server text.
            var row = dsresult?["Table"]?.FirstOrDefault();
            if (row == null)
                return msgNotMessage;
            string m = await AppData.session.GetMsg(Common.ConvertTo(row["Msg"], ""));
            // The server text for the Msg code is formatted with {0} as the document number and
            // {1} as the row's Value. For example, "{0}:{1}" with TR01 and 5 gives "TR01:5".
            return string.Format(m, tranModel.Number, Common.ConvertTo(row["Value"], ""));
        }

        /// <summary>
        /// 加载未完成单据后执行 (also after a label is deleted: the document as the server now holds it)
        /// </summary>
        public virtual void LoadNotComplete(JToken token)
        {
        }

        /// <summary>
        /// 校验条码成功执行事件
        /// </summary>
        public virtual void ValidlableSucess(JToken currrow)
        {
        }

        public async Task ExecLabel()
        {
            // A null label becomes "", which Validlable then skips as empty.
            await Validlable("", tranModel.LabelID ?? "", isDelete, PKMfunctype, tranModel.Req, 0, tranModel.IsFIFO);
        }

        /// <summary>
        /// 更改数量: the label scanned last is sent again with the quantity entered.
        /// </summary>
        public virtual async Task ExecQty()
        {
            // Nothing is sent without a positive quantity and a label taken earlier. After a
            // change the quantity entry closes again.
            if (tranModel.Qty <= 0 || string.IsNullOrWhiteSpace(lastLabelID))
                return;
            await Validlable("", lastLabelID, false, PKMfunctype, tranModel.Req, tranModel.Qty, tranModel.IsFIFO);
            tranModel.QtyIsEnabled = false;
        }

        /// <summary>
        /// 校验条码: runs the page's scan procedure; its first row says whether the label was taken (States 1) and
        /// carries the label's part, lot, quantity and the document's box count. A deleted label is no last label to change.
        /// </summary>
        public virtual async Task Validlable(string sql, string labelid, bool isdel, string PKMfunctype, string strreq, decimal qty, bool isfifo)
        {
            // An empty sql makes this base body return at once. ExecLabel and ExecQty pass an
            // empty sql, so a scan is processed only through a call that supplies the query.
            if (string.IsNullOrWhiteSpace(sql) || labelid.Length == 0)
                return;
            tranModel.ScanMsg = labelid;
            try
            {
                var dsresult = await AppData.session.GetData(sql);
                var row = dsresult?["Table"]?.FirstOrDefault();
                if (row == null)
                {
                    SetMsg(msgNotMessage, true);
                    return;
                }
                // The message text is read first so that it can be shown either as the error or as
                // the success line.
                string m = await SetDataMsg(dsresult);
                // Any States other than 1, or none at all, rejects the label. The page state stays
                // as it was, apart from the cleared entry.
                if (Common.ConvertTo(row["States"], 0) != 1)
                {
                    SetMsg(m, true);
                    return;
                }
                // A deleted label cannot be the one whose quantity is changed next, so lastLabelID
                // is emptied.
                lastLabelID = isdel ? "" : labelid;
                tranModel.PartCode = Common.ConvertTo(row["PartCode"], "");
                tranModel.LabelQty = Common.ConvertTo(row["TranQty"], 0m);
                tranModel.QtyBox = Common.ConvertTo(row["QtyBox"], 0);
                tranModel.ScanMsg = string.Format(msgScanLabelRet, tranModel.PartCode, row["PartName"], row["Lot"], tranModel.LabelQty);
                SetBox();
                SetMsg(m);
                // A delete makes the page reload the document through LoadNotComplete. A label
                // taken goes to ValidlableSucess.
                if (isdel)
                    LoadNotComplete(row);
                else
                    ValidlableSucess(row);
            }
            catch (Exception ex)
            {
                SetMsg(ex.Message, true);
            }
            finally
            {
                // The label entry is cleared in every case, including errors, so the next scan
                // starts blank.
                tranModel.LabelID = "";
            }
        }

        /// <summary>
        /// 取消单据
        /// </summary>
        public virtual async Task Cancel(string sql)
        {
            // Only a document that is open and still taking labels can be cancelled.
            if (!tranModel.LabelIDIsEnabled || string.IsNullOrEmpty(tranModel.Number))
                return;
            // The first button, "确定" (confirm), returns true. "点错了" (tapped by mistake) leaves
            // without doing anything.
            if (!await DisplayAlert("Error", "确定要取消当前单据，取消后需要重新扫描标签？", "确定", "点错了"))
                return;
            await AppData.ShowWaitForm();
            try
            {
                // At least one affected row counts as cancelled. No rows gives the error message
                // together with the document number.
                if (await AppData.session.DoSQL(sql) > 0)
                {
                    Reset();
                    SetMsg(msgCancelNbr);
                }
                else
                {
                    msg = msgErrorMessage + tranModel.Number;
                    SetMsg(msg, true);
                }
            }
            catch (Exception ex)
            {
                SetMsg(ex.Message, true);
            }
            await AppData.CloseWaitForm();
        }

        /// <summary>
        /// 提交单据: the procedure answers no table when the document is done, else the row of its message.
        /// </summary>
        public virtual async Task Submit(string sql)
        {
            if (!tranModel.LabelIDIsEnabled || string.IsNullOrEmpty(tranModel.Number))
                return;
            await AppData.ShowWaitForm();
            try
            {
                var result = await AppData.session.GetData(sql);
                // Any returned table is the message row of a refusal. A null or empty answer
                // resets the page as submitted.
                if (result != null && result.Count > 0)
                {
                    SetMsg(await SetDataMsg(result), true);
                }
                else
                {
                    Reset();
                    SetMsg(msgSubmited);
                }
            }
            catch (Exception ex)
            {
                SetMsg(ex.Message, true);
            }
            await AppData.CloseWaitForm();
        }

        /// <summary>
        /// After a cancel or submit the page starts again: the label entry stays closed until the next document is open.
        /// </summary>
        private void Reset()
        {
            tranModel.Remark = "";
            tranModel.Number = "";
            tranModel.Req = "";
            tranModel.TLabel = "";
            tranModel.QtyBox = 0;
            tranModel.ToLocationIsEnabled = false;
            // The label and location entries both close, so scans are ignored until a document is
            // created or resumed.
            tranModel.LabelIDIsEnabled = false;
            tranModel.QtyIsEnabled = false;
            tranModel.SubmitIsVisiabled = false;
            SetBox();
            isDelete = false;
            tranModel.LabelIDColor = Color.Default;
        }
        #endregion

        #region 服务器通讯
        /// <summary>
        /// 加载参数: the menu's settings, the user's site and default location, the captions.
        /// </summary>
        private async Task Loaddata()
        {
            // Each settings row sets one field, chosen by its FuncType name. Unknown names are
            // ignored, and for a repeated name the last row wins.
            JObject table = await Utility.Utility.GetFrmAllFuncD(CurrUserMenu.FuncID);
            if (table == null || !table.ContainsKey("Table"))
            {
                await AppData.ShowMsg("异常提示", "参数加载失败了！");
                return;
            }
            foreach (JToken item in table["Table"].ToArray())
            {
                switch (item["FuncType"].ToString())
                {
                    case "MoveCode": tranModel.FuncType = Common.ConvertTo(item["Value"], ""); break;
                    case "FIFO": tranModel.IsFIFO = Common.GetBool(item["Value"]); break;
                    case "ValidREF": tranModel.ReqIsVisiabled = Common.GetBool(item["Value"]); break;
                    case "EnableLocation": tranModel.ToLocationIsEdit = Common.GetBool(item["Value"]); break;
                    case "IsEditQty": tranModel.QtyIsVisiabled = Common.GetBool(item["Value"]); break;
                    case "PKMInvMove": PKMfunctype = Common.ConvertTo(item["Value"], ""); break;
                    case "Setting": strSetting = Common.ConvertTo(item["Value"], ""); break;
                    case "IsCSUpdLabel": isCSUpdLabel = Common.GetBool(item["Value"]); break;
                    case "IsCheckLot": isCheckLot = Common.GetBool(item["Value"]); break;
                    case "IsCheckLoc": isCheckLoc = Common.GetBool(item["Value"]); break;
                }
            }
            // The site always comes from the user's settings. The default location is used only
            // when the page does not let the location be edited.
            tranModel.ToSiteCode = await AppData.session.GetUserSetting("SiteCode");
            if (!tranModel.ToLocationIsEdit)
                tranModel.ToLocation = await AppData.session.GetUserSetting("LocationCode");
            // FuncType is never left null, because it goes into later SQL text and parameters.
            tranModel.FuncType = tranModel.FuncType ?? "";
            tranModel.LabelIDTitle = msgLabelTitle;
            tranModel.QtyTitle = msgQtyTitle;
            tranModel.RemarkTitle = msgRemark;
            tranModel.ToLocationTitle = msgLocationTitle;
            tranModel.ReqTitle = msgReqTitle;
            tranModel.HistTitle = msgHistTitle;
            tranModel.CancelTitle = msgCancelTitle;
            tranModel.SubmitTitle = msgSubmitTitle;
            tranModel.NotCloseNbrTitle = msgNotCloseTitle;
            // The page starts with no document open, so the first label or requisition creates one
            // or the user resumes one.
            tranModel.Number = "";
            tranModel.Remark = "";
            tranModel.LabelID = "";
        }

        /// <summary>
        /// 继续未结单据
        /// </summary>
        public async Task<bool> LoadTRM(string number)
        {
            // QtyBox is the number of labels already on the document, and TLabel is its highest
            // PalletCode.
            var ds = await AppData.session.GetData("select Number,Remark,Location,Req,(select count(*) from WMS_TranLabel tl where tl.Number = tm.Number and tl.FuncType = tm.FuncType) QtyBox," +
                "(select max(PalletCode) from WMS_TranLabel tl where tl.Number = tm.Number and tl.FuncType = tm.FuncType) TLabel from WMS_TranMaster tm where Number = @Number and FuncType = @FuncType and Status = 'Open'",
                new Dictionary<string, object> { { "@Number", number }, { "@FuncType", tranModel.FuncType } });
            var row = ds?["Table"]?.FirstOrDefault();
            // Returns false when no Open document of this number and move type exists. The page is
            // then left unchanged.
            if (row == null)
                return false;
            tranModel.Number = Common.ConvertTo(row["Number"], "");
            tranModel.Remark = Common.ConvertTo(row["Remark"], "");
            tranModel.Req = Common.ConvertTo(row["Req"], "");
            tranModel.TLabel = Common.ConvertTo(row["TLabel"], "");
            // The stored location replaces the current one only when it is editable. Otherwise the
            // user's default stays.
            if (tranModel.ToLocationIsEdit)
                tranModel.ToLocation = Common.ConvertTo(row["Location"], "");
            tranModel.QtyBox = Common.ConvertTo(row["QtyBox"], 0);
            SetBox();
            // Resuming opens the label entry and shows submit, then lets the page reload its own
            // lines through LoadNotComplete.
            tranModel.LabelIDIsEnabled = true;
            tranModel.SubmitIsVisiabled = true;
            SetMsg("");
            LoadNotComplete(row);
            return true;
        }

        /// <summary>
        /// 创建单据: the number comes from the menu's code rule.
        /// </summary>
        public async Task<bool> CreateTRM()
        {
            // The checks run in order and stop at the first failure: site, move type, requisition
            // when shown, and location when editable.
            if (string.IsNullOrWhiteSpace(tranModel.ToSiteCode))
            {
                SetMsg(msgSiteCode, true);
                return false;
            }
            if (string.IsNullOrWhiteSpace(tranModel.FuncType))
            {
                SetMsg(msgInvMove, true);
                return false;
            }
            if (tranModel.ReqIsVisiabled && string.IsNullOrWhiteSpace(tranModel.Req))
            {
                SetMsg(msgReqTitle + "不能为空", true);
                return false;
            }
            if (tranModel.ToLocationIsEdit && string.IsNullOrWhiteSpace(tranModel.ToLocation))
            {
                SetMsg(msgLocationTitle + "不能为空", true);
                // A missing location closes the label entry and opens the location entry, so the
                // next scan fills the location.
                tranModel.LabelIDIsEnabled = false;
                tranModel.ToLocationIsEnabled = true;
                return false;
            }
            // The next number comes from the menu's code rule, given the move type and user. An
            // empty answer means no rule.
            string number = await AppData.session.GetNextID(CurrUserMenu, new Dictionary<string, object> { { "FuncType", tranModel.FuncType }, { "CreateUser", AppData.session.CurrentUser.UserID } });
            if (string.IsNullOrWhiteSpace(number))
            {
                SetMsg(msgNotRule, true);
                return false;
            }
            var para = new Dictionary<string, object> { { "@Number", number }, { "@FuncType", tranModel.FuncType }, { "@SiteCode", tranModel.ToSiteCode },
                { "@Location", tranModel.ToLocation ?? "" }, { "@Remark", tranModel.Remark ?? "" }, { "@Req", tranModel.Req ?? "" }, { "@UserID", AppData.session.CurrentUser.UserID } };
            // The new document is inserted as Open. Only when a row is written does the page take
            // its number and open the label entry.
            if (await AppData.session.DoSQL("insert into WMS_TranMaster(Number,FuncType,SiteCode,Location,Remark,Req,Status,CreateUser,CreateDate) values(@Number,@FuncType,@SiteCode,@Location,@Remark,@Req,'Open',@UserID,getdate())", para) > 0)
            {
                tranModel.Number = number;
                tranModel.LabelIDIsEnabled = true;
                return true;
            }
            SetMsg(msgErrorMessage, true);
            return false;
        }

        private async Task ExecReq()
        {
            if (string.IsNullOrWhiteSpace(tranModel.Req))
            {
                SetMsg(msgReqTitle + "不能为空", true);
                return;
            }
            // A requisition with no document open first creates one. If creation fails, the
            // requisition entry stays open.
            if (string.IsNullOrWhiteSpace(tranModel.Number) && !await CreateTRM())
                return;
            // After that, the requisition and target label entries close and submit is shown.
            tranModel.ReqIsEnabled = false;
            tranModel.TLabelIsEnabled = false;
            tranModel.SubmitIsVisiabled = true;
        }

        /// <summary>
        /// 目的储位: a location of the user's site that the user may use; the open document moves there.
        /// </summary>
        private async Task ExecLocation()
        {
            // The location code is taken from the scanned text by TkBar.GetLocNo. It must be at
            // the user's site and allowed for the user, or the entry is cleared with an error.
            string location = TkBar.GetLocNo(tranModel.ToLocation);
            var name = await AppData.session.GetValue("select l.LocationName from MDC_Location l inner join MDC_LocationValid lv on l.LocationCode = lv.LocationCode where l.LocationCode = @Location and l.SiteCode = @SiteCode and lv.UserID = @UserID",
                new Dictionary<string, object> { { "@Location", location }, { "@SiteCode", tranModel.ToSiteCode }, { "@UserID", AppData.session.CurrentUser.UserID } });
            if (string.IsNullOrWhiteSpace(Common.ConvertTo(name, "")))
            {
                SetMsg(location + msgNotLocation, true);
                tranModel.ToLocation = "";
                return;
            }
            tranModel.ToLocation = location;
            tranModel.ToLocationName = Common.ConvertTo(name, "");
            tranModel.ToLocationIsEnabled = false;
            tranModel.LabelIDIsEnabled = true;
            // An open document takes the new location at once. With no document open, it is used
            // when CreateTRM inserts one.
            if (!string.IsNullOrWhiteSpace(tranModel.Number))
                await AppData.session.DoSQL("update WMS_TranMaster set Location = @Location where Number = @Number and FuncType = @FuncType",
                    new Dictionary<string, object> { { "@Location", location }, { "@Number", tranModel.Number }, { "@FuncType", tranModel.FuncType } });
            SetMsg(msgLocationTitle + ":" + location + " " + tranModel.ToLocationName);
        }
        #endregion
    }
}
