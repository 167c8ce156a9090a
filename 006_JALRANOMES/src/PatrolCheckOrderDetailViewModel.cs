/*
 * A view model for a patrol inspection screen. It loads dispatch order and execution order
 * headers, turns a scanned product identifier into a list of inspection items, records each item's
 * value and result through stored procedures, and saves per-item notes. Every query goes through
 * AppData.session.GetData, which returns a JObject keyed by result-set name ("Table", "Table1").
 * BindRow copies header rows into scatterOrder and executiveOrder, and BindItemData rebuilds
 * potrolCheckDetailListItems from check rows. The public methods take no data parameters. They
 * read and write shared state in currPatrolCheckOrderDetail, patrolCheckOrder and scatterOrder,
 * and they report failures through ShowListItemsMsg, IsShowEmptyListItems or a timed message box
 * rather than by throwing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using JALRANO.Core;
using JALRANO.MES;
using JALRANO.Utility;
using Newtonsoft.Json.Linq;
using JALRANO.MRO;
namespace JALRANO.MES
{
    /// <summary>
    /// Holds the headers, the scanned item and the bound item list for one patrol order, plus the
    /// flags that show or hide parts of the page.
    /// </summary>
    public class PatrolCheckOrderDetailViewModel : BaseViewModel<PatrolCheckOrderDetail>
    {
        /// <summary>
    /// 巡检工单
    /// </summary>
        public PatrolCheckOrder patrolCheckOrder { get; set; }
        /// <summary>
        /// 派工单
        /// </summary>
        public ScatterOrder scatterOrder { get; set; }
        /// <summary>
        /// Filled by BindRow from the second result set ("Table1") of GetScatter or
        /// LoadCheckingScatter.
        /// </summary>
        public ExecutiveOrder executiveOrder { get; set; }
        //当前位置Rule
        public string strRule;
        /// <summary>
        /// Set from the IsBeginDate column of a successful ScanCheckValue. When it is true, that
        /// call also copies the returned BeginDate into currPatrolCheckOrderDetail.
        /// </summary>
        public bool IsBeginDate;
        /// <summary>
        /// Cleared at the start of every ScanPID and set again from the IsEndDate column of a
        /// successful ScanCheckValue.
        /// </summary>
        public bool IsEndDate;
        /// <summary>
        /// 序列工位编码
        /// </summary>
        public string workStation;
        /// <summary>
        /// 设备编码
        /// </summary>
        public string deviceCode;
        /// <summary>
        /// 明细项目
        /// </summary>
        public PatrolCheckOrderDetail currPatrolCheckOrderDetail { get; set; }

        public string CheckGroupType = "";
        public string CheckType = "";
        /// <summary>
        /// 检查明细
        /// </summary>
        public ObservableCollection<PatrolCheckOrderDetail> potrolCheckDetailListItems { get; set; }


        /// <summary>
        /// 显示进站
        /// </summary>
        bool isshoweo;
        /// <summary>
        /// 显示出站
        /// </summary>
        bool isshowro;
        /// <summary>
        /// 显示是否靠带
        /// </summary>
        bool isshowcd;
        /// <summary>
        /// 是否显示扫描内容
        /// </summary>
        bool isshowscantext;
        /// <summary>
        /// Raw scanner input. ScanPID overwrites it with the value that has strRule removed.
        /// </summary>
        string scantext;
        string scanbtntitle;
        string nextbtntitle;
        private bool _isShowEmptyListItems;
        private string _showListItemsMsg;
        /// <summary>
        /// 下一步
        /// </summary>
        public string NextBtnTitle { get { return nextbtntitle; } set { SetProperty(ref nextbtntitle, value); } }
        /// <summary>
        /// Also written by the IsShowRO setter, which switches it between two fixed captions.
        /// </summary>
        public string ScanBtnTitle { get { return scanbtntitle; } set { SetProperty(ref scanbtntitle, value); } }
        public string ScanText { get { return scantext; } set { SetProperty(ref scantext, value); } }
        public bool IsShowScanText { get { return isshowscantext; } set { SetProperty(ref isshowscantext, value); } }
        public bool IsShowEO { get { return isshoweo; } set { SetProperty(ref isshoweo, value); } }
        /// <summary>
        /// The new value is stored first, then the side effects run. True makes IsShowEO visible
        /// and picks the first caption; false hides IsShowEO and picks the other caption.
        /// </summary>
        public bool IsShowRO { get { return isshowro; } set { SetProperty(ref isshowro, value); if (isshowro) { IsShowEO = true; ScanBtnTitle = "产品标识"; } else { IsShowEO = false; ScanBtnTitle = "工序工票单号"; } } }
        /// <summary>
        /// The scan text box is always shown as the opposite of this flag.
        /// </summary>
        public bool IsShowCD { get { return isshowcd; } set { SetProperty(ref isshowcd, value); if (isshowcd) { IsShowScanText = false; } else { IsShowScanText = true; } } }

        /// <summary>
        /// 是否显示空数据
        /// </summary>
        public bool IsShowEmptyListItems
        {
            get { return _isShowEmptyListItems; }
            set { SetProperty(ref _isShowEmptyListItems, value); }
        }
        /// <summary>
        /// 组件白色背景上显示的文本（可以基于服务器端返回的消息设置为大号字体）
        /// </summary>
        public string ShowListItemsMsg
        {
            get { return _showListItemsMsg; }
            set { SetProperty(ref _showListItemsMsg, value); }
        }
        bool isshowok;
        bool isshowng;
        bool isshowhis;
        public bool IsShowOK { get { return isshowok; } set { SetProperty(ref isshowok, value); } }
        public bool IsShowNG { get { return isshowng; } set { SetProperty(ref isshowng, value); } }
        /// <summary>
        /// In the shown code, only ScanPID sets this flag: true when the server reports an existing
        /// check order, false otherwise.
        /// </summary>
        public bool IsShowHis { get { return isshowhis; } set { SetProperty(ref isshowhis, value); } }

        /// <summary>
        /// Creates empty objects so bindings, and queries that read Number or ID, never meet a null
        /// reference before the first load.
        /// </summary>
        public PatrolCheckOrderDetailViewModel()
        {
            this.potrolCheckDetailListItems = new ObservableCollection<PatrolCheckOrderDetail>();
            this.patrolCheckOrder = new PatrolCheckOrder();
            this.scatterOrder = new ScatterOrder();
            this.executiveOrder = new ExecutiveOrder();
            this.currPatrolCheckOrderDetail = new PatrolCheckOrderDetail();
        }
        /// <summary>
        /// 获取派工单相关数据
        /// </summary>
        /// <returns></returns>
        public async Task GetScatter()
        {
            // The caller must set scatterOrder.Number before calling. One batch holds two SELECT
            // statements, so the result carries "Table" for the dispatch order and "Table1" for
            // its execution order.
            try {
                Dictionary<string, object> dic = new Dictionary<string, object>();
                dic.Add("Number", scatterOrder.Number);
                // The execution order is found through the ExecutiveOrderID of the dispatch-order
                // rows with the same Number. The nolock hint reads without waiting for shared
                // locks.
                var sql = string.Format(@"select * from VW_MES_ScatterOrder so where so.Number = @Number;select wo.* from VW_MES_ExecutiveOrder wo with(nolock) where wo.ID in (select ExecutiveOrderID from MES_ScatterOrder so where so.Number = @Number);");
                var sqlvalue =await AppData.session.GetData(sql, dic);
                // BindRow returns void, so it cannot be awaited. Its copying loops have no await,
                // so the header fields are filled before this line returns. Only the empty-result
                // branch awaits a message lookup.
                BindRow(sqlvalue);
                }
            catch (Exception ex)
            {
                // Query failures only set the message text here; IsShowEmptyListItems is left
                // unchanged.
                ShowListItemsMsg = ex.Message;
            }
        }

        /// <summary>
        /// 实例化巡检工单新绑定巡检工单明细
        /// </summary>
        /// <returns></returns>
        public async Task LoadCheckingScatter() {
            // A blank patrolCheckOrder.ID is replaced by Guid.Empty, so the parameter is always a
            // GUID string.
            try {
                Dictionary<string, object> dic = new Dictionary<string, object>();
                dic.Add("ID", string.IsNullOrWhiteSpace(patrolCheckOrder.ID) ? Guid.Empty.ToString() : patrolCheckOrder.ID);
                // Both statements reach their orders through the patrol order's detail rows,
                // looked up by MID. If several dispatch orders match, BindRow keeps the values of
                // the last row.
                var sql = string.Format(@"select * from VW_MES_ScatterOrder where ID in (select ScatterOrderID from MES_PatrolOrderDetail where MID = @ID);select * from VW_MES_ExecutiveOrder where ID in (select ExecutiveOrderID from VW_MES_PatrolOrderDetail where MID = @ID)");
                var sqlvalue = await AppData.session.GetData(sql, dic);

                BindRow(sqlvalue);
            } catch (Exception ex) {
                ShowListItemsMsg = ex.Message;
            }
        }

        /// <summary>
        /// Returns true only when the server reports an existing check order (one result set with
        /// Msg "ExistCheckOrder") or returns two result sets. A blank scan returns false at once,
        /// with no message and no state change.
        /// </summary>
        public async Task<bool> ScanPID()
        {
            bool isError = true;
            if (string.IsNullOrWhiteSpace(ScanText)) {
                return !isError;            
            }

            
            // Reset before any lookup, so a leftover end flag from the previous product never
            // carries over to this scan.
            IsEndDate= false;
            // Every occurrence of strRule is removed, not only a prefix. For example, strRule "AB"
            // and scan "AB12AB" give "12". A blank strRule leaves the scan unchanged.
            ScanText = string.IsNullOrWhiteSpace(strRule) ? ScanText : ScanText.Replace(strRule, "");
            currPatrolCheckOrderDetail.PID = ScanText;

            // Default message key, used when the procedure returns no result set.
            var msgs = "数据异常";

            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("WorkStation", workStation ?? "");
            dic.Add("PatrolOrderNumber", patrolCheckOrder.Number ?? "");
            dic.Add("ScatterOrderNumber", scatterOrder.Number ?? "");
            dic.Add("PID", ScanText ?? "");
            dic.Add("UserID", Common.ConvertTo<string>(AppData.session.CurrentUser.UserID, ""));
            string sql2 = @"exec [dbo].[SP_MES_PatrolOrderDetailPID] @WorkStation,@PatrolOrderNumber,@ScatterOrderNumber,@PID,@UserID";

            // The number of keys in the returned JObject equals the number of result sets, and
            // that count selects the branch below.
            var sqlvalue2 = await AppData.session.GetData(sql2, dic);
            if (sqlvalue2 != null && sqlvalue2.Count > 0)
            {
                // A single result set carries one status row with States, Msg and, optionally, the
                // running quantities.
                if (sqlvalue2.Count == 1)
                {
                    var rows = sqlvalue2["Table"].ToArray();
                    if (rows.Length > 0) {
                        var row = rows.FirstOrDefault();
                        // States defaults to 1 when missing. Only the value 2 copies the check, OK
                        // and NG quantities and the order status.
                        int stat = Common.ConvertTo<int>(row["States"], 1);
                        msgs = Common.ConvertTo<string>(row["Msg"]);
                        if (stat == 2) {
                            currPatrolCheckOrderDetail.CheckQty = Common.ConvertTo<string>(row["CheckQty"], "");
                            currPatrolCheckOrderDetail.OKQty = Common.ConvertTo<decimal>(row["OKQty"], 0);
                            currPatrolCheckOrderDetail.NGQty = Common.ConvertTo<decimal>(row["NGQty"], 0);
                            patrolCheckOrder.PatrolOrderStatus = Common.ConvertTo<string>(row["CheckStatus"], "");
                        }
                        // An existing check order means success. The returned ID becomes the key
                        // for loading its check items, and BeginDate falls back to
                        // DateTime.MinValue.
                        if (msgs == "ExistCheckOrder") {
                            isError = false;
                            currPatrolCheckOrderDetail.PatrolOrderDetailPID_ID = Common.ConvertTo<string>(row["ID"], "");
                            currPatrolCheckOrderDetail.BeginDate = Common.ConvertTo<DateTime>(row["BeginDate"],DateTime.MinValue);
                            await BindDataDetailPIDCheck();
                            IsShowHis = true;//检查结果
                        } else {
                            // Any other message is treated as an error. Rebinding with the empty
                            // GUID replaces the previous product's items with the rows whose MID
                            // is that GUID.
                            isError = true;
                            currPatrolCheckOrderDetail.PatrolOrderDetailPID_ID = Guid.Empty.ToString();
                            await BindDataDetailPIDCheck();
                            IsShowHis = false;
                        }
                    } else {
                        // A result set with no rows falls back to the NotExistCheckRule message
                        // key.
                        msgs = "NotExistCheckRule";
                    }
                }
                else if(sqlvalue2.Count == 2)
                {
                    // isError is cleared before the rows are inspected, so this branch returns
                    // true and shows no message, even when it later sets msgs to
                    // NotExistCheckRule.
                    isError = false;
                    var rows = sqlvalue2["Table"].ToArray();
                    if (rows.Length > 0) {
                        var row = rows.FirstOrDefault();
                        msgs = Common.ConvertTo<string>(row["Msg"]);

                        // The second result set ("Table1") holds the new or current PID record:
                        // its ID, its quantities and the order status. These are stored before the
                        // items are reloaded.
                        var rows2 = sqlvalue2["Table1"].ToArray();
                        if (rows2.Length > 0) {
                            var row2 = rows2.FirstOrDefault();
                            currPatrolCheckOrderDetail.CheckQty = Common.ConvertTo<string>(row2["CheckQty"], "");
                            currPatrolCheckOrderDetail.OKQty = Common.ConvertTo<decimal>(row2["OKQty"], 0);
                            currPatrolCheckOrderDetail.NGQty = Common.ConvertTo<decimal>(row2["NGQty"], 0);
                            currPatrolCheckOrderDetail.PatrolOrderDetailPID_ID = Common.ConvertTo<string>(row2["ID"], "");
                            patrolCheckOrder.PatrolOrderStatus = Common.ConvertTo<string>(row2["CheckStatus"], "");
                            await BindDataDetailPIDCheck();
                        }
                        else {
                            msgs = "NotExistCheckRule";
                        }
                    } else {
                        msgs = "NotExistCheckRule";
                    }
                }
            }
            // msgs is passed as a key to GetMsg, which returns a format string. Its {0}
            // placeholder is filled with the scanned PID.
            if (isError)
            {
                var showmsg =await AppData.session.GetMsg(msgs);
                await AppData.ShowMsg("系统提醒", string.Format(showmsg, currPatrolCheckOrderDetail.PID), true,1500);
            }
            return !isError;
        }
        /// <summary>
        /// 绑定检查规则内容
        /// </summary>
        /// <returns></returns>
        public async Task BindDataDetailPIDCheck()
        {
            // Loads the check items of the current PID record, skipping deleted ones and sorting
            // by Sort. isBindPID is false, so every item takes its PID and quantities from
            // currPatrolCheckOrderDetail.
            try
            {
                string sql = @"select * from VW_MES_PatrolOrderDetailPIDCheck where MID=@MID and IsDelete =0 order by Sort";
                Dictionary<string, object> dic = new Dictionary<string, object>();
                // A blank record ID becomes Guid.Empty, so the query still runs with a GUID-shaped
                // parameter.
                dic.Add("MID", string.IsNullOrWhiteSpace(currPatrolCheckOrderDetail.PatrolOrderDetailPID_ID) ? Guid.Empty.ToString() : currPatrolCheckOrderDetail.PatrolOrderDetailPID_ID);
                await BindItemData(sql,false, dic);
            }
            catch(Exception ex)
            {
                IsShowEmptyListItems = true;
                ShowListItemsMsg = ex.Message;
            }
        }

        /// <summary>
        /// Shared by the item query and the history query. isBindPID chooses whether PID and
        /// quantity columns are read from each row or copied from the current detail.
        /// </summary>
        async Task BindItemData(string sql,bool isBindPID, Dictionary<string, object> dic)
        {
            var sqlvalue = await AppData.session.GetData(sql, dic);
            // An empty or missing "Table" leaves the existing list untouched and shows the
            // NotContext message instead.
            if (sqlvalue != null && sqlvalue.Count > 0 && sqlvalue.ContainsKey("Table"))
            {
                try
                {
                    // The list is cleared only after a usable result arrives. An exception partway
                    // through the loop leaves only the rows added before it.
                    potrolCheckDetailListItems.Clear();
                    foreach (var rows in sqlvalue["Table"].ToArray())
                    {
                        PatrolCheckOrderDetail cs = new PatrolCheckOrderDetail();
                        cs.PatrolOrderDetailPIDCheck_ID = Common.ConvertTo<string>(rows["ID"], string.Empty);
                        cs.PatrolOrderDetailPID_ID = Common.ConvertTo<string>(rows["MID"], string.Empty);
                        cs.Sort = Common.ConvertTo<int>(rows["Sort"], 0);
                        cs.DetailDesc = Common.ConvertTo<string>(rows["DetailDesc"], string.Empty);
                        cs.RuleType = Common.ConvertTo<string>(rows["RuleType"], string.Empty);
                        // BeginDate and EndDate use the converter's default, with no explicit
                        // fallback as the other columns have.
                        cs.BeginDate = Common.ConvertTo<DateTime>(rows["BeginDate"]);
                        cs.EndDate = Common.ConvertTo<DateTime>(rows["EndDate"]);
                        cs.CheckValue = Common.ConvertTo<string>(rows["CheckValue"], string.Empty);
                        cs.CheckResult = Common.ConvertTo<bool>(rows["CheckResult"], false);
                        // History rows come from a join that carries each row's own PID and
                        // counts. The detail query has no such columns, so the values are copied
                        // from the current scan.
                        if (isBindPID)
                        {
                            cs.PID = Common.ConvertTo<string>(rows["PID"], string.Empty);
                            cs.CheckQty = Common.ConvertTo<string>(rows["CheckQty"], string.Empty);
                            cs.OKQty = Common.ConvertTo<decimal>(rows["OKQty"], 0);
                            cs.NGQty = Common.ConvertTo<decimal>(rows["NGQty"], 0);
                        }
                        else {
                            cs.PID = currPatrolCheckOrderDetail.PID;
                            cs.CheckQty = currPatrolCheckOrderDetail.CheckQty;
                            cs.OKQty = currPatrolCheckOrderDetail.OKQty;
                            cs.NGQty = currPatrolCheckOrderDetail.NGQty;
                        }
                        // The remaining columns describe how the value is judged: lower and upper
                        // limits, a match string, the input type and method, and preset
                        // parameters. ScanCheckValue and GetInterfaceVal read these later through
                        // currPatrolCheckOrderDetail.
                        cs.PartTarckMethodVal = Common.ConvertTo<string>(rows["PartTarckMethodVal"], string.Empty);
                        cs.TLLimit = Common.ConvertTo<decimal>(rows["TLLimit"], 0);
                        cs.TULimit = Common.ConvertTo<decimal>(rows["TULimit"], 0);
                        cs.MatchingString = Common.ConvertTo<string>(rows["MatchingString"], string.Empty);
                        cs.Note = Common.ConvertTo<string>(rows["Note"], string.Empty);
                        cs.InputType = Common.ConvertTo<string>(rows["InputType"], string.Empty);
                        cs.Unit = Common.ConvertTo<string>(rows["Unit"], string.Empty);
                        cs.InputMethod = Common.ConvertTo<string>(rows["InputMethod"], string.Empty);
                        cs.PresetParameter = Common.ConvertTo<string>(rows["PresetParameter"], string.Empty);
                        potrolCheckDetailListItems.Add(cs);
                    }
                }catch(Exception ex)
                {
                    IsShowEmptyListItems = true;
                    ShowListItemsMsg = ex.Message;
                }
            }
            else
            {
                // The message text is looked up by the key "NotContext" rather than being fixed
                // here.
                IsShowEmptyListItems = true;
                ShowListItemsMsg = await AppData.session.GetMsg("NotContext");
            }
        }

        //获取检查结果信息
        public async Task BindHistDataDetail() {
            // Loads every check item of every PID record under this patrol order. Ordering by
            // dispatch number, PID, record and Sort keeps each product's items together and in
            // their defined sequence.
            try {
                string sql = @"select i.*,p.PID,p.ScatterOrderNumber,p.CheckQty,p.OKQty,p.NGQty from VW_MES_PatrolOrderDetailPIDCheck i inner join VW_MES_PatrolOrderDetailPID p on i.MID = p.ID where p.PatrolOrderID=@PatrolOrderID order by ScatterOrderNumber, p.PID,MID,i.Sort";
                Dictionary<string, object> dic = new Dictionary<string, object>();
                // A blank patrol order ID becomes Guid.Empty, as in the other loaders.
                dic.Add("PatrolOrderID", string.IsNullOrWhiteSpace(patrolCheckOrder.ID) ? Guid.Empty.ToString() : patrolCheckOrder.ID);
                await BindItemData(sql, true, dic);
            } catch (Exception ex) {
                IsShowEmptyListItems = true;
                ShowListItemsMsg = ex.Message;
            }
        }

        /// <summary>
        /// Judges the entered value locally, then sends the value and the verdict to a stored
        /// procedure. One result set means the server rejected it; two result sets mean it was
        /// accepted and the current detail's counts were updated.
        /// </summary>
        public async Task<bool> ScanCheckValue()
        {
            // Uses the current item's rule type, value, lower and upper limits and match string.
            // The verdict is computed before any server call.
            bool CheckOK = await Utility.Utility.IsCheckValue(currPatrolCheckOrderDetail.RuleType, currPatrolCheckOrderDetail.CheckValue, currPatrolCheckOrderDetail.TLLimit, currPatrolCheckOrderDetail.TULimit, 0, currPatrolCheckOrderDetail.MatchingString,"");
            bool isError = true;
            var msgs = "数据异常";
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("CheckID", currPatrolCheckOrderDetail.PatrolOrderDetailPIDCheck_ID ?? "");
            dic.Add("CheckValue", currPatrolCheckOrderDetail.CheckValue ?? "");
            dic.Add("PartTarckMethodVal", currPatrolCheckOrderDetail.PartTarckMethodVal ?? "");
            // bool.ToString sends the verdict as "True" or "False".
            dic.Add("CheckResult", CheckOK.ToString());
            dic.Add("UserID", Common.ConvertTo<string>(AppData.session.CurrentUser.UserID, ""));
            string sql = @"exec [dbo].[SP_MES_PatrolOrderDetailPIDCheck] @CheckID,@CheckValue,@PartTarckMethodVal,@CheckResult,@UserID";
            var sqlvalue =await  AppData.session.GetData(sql, dic);
            if (sqlvalue != null && sqlvalue.Count > 0)
            {
                // Rejection path: the message template gets the entered value as {0}, the server's
                // Value as {1} and States as {2}.
                if (sqlvalue.Count == 1) {
                    var rows = sqlvalue["Table"].ToArray();
                    if (rows.Length > 0) {
                        var row = rows.FirstOrDefault();
                        int stat = Common.ConvertTo<int>(row["States"], 0);
                        string val = Common.ConvertTo<string>(row["Value"]);
                        string msgKey = Common.ConvertTo<string>(row["Msg"]);
                        string msg = await AppData.session.GetMsg(msgKey);
                        msgs = string.Format(msg, currPatrolCheckOrderDetail.CheckValue, val, stat);
                    }
                }
                else if (sqlvalue.Count == 2)
                {
                    var rows = sqlvalue["Table"].ToArray();
                    if (rows.Length > 0) {
                        var row = rows.FirstOrDefault();
                        isError = false;
                        string ms = Common.ConvertTo<string>(row["Msg"]);
                        string msg = await AppData.session.GetMsg(ms);
                        // This message is built but, since isError is now false, it is not
                        // displayed.
                        msgs = string.Format(msg, currPatrolCheckOrderDetail.CheckValue);
                        currPatrolCheckOrderDetail.CheckQty = Common.ConvertTo<string>(row["CheckQty"], "");
                        currPatrolCheckOrderDetail.OKQty = Common.ConvertTo<decimal>(row["OKQty"], 0);
                        currPatrolCheckOrderDetail.NGQty = Common.ConvertTo<decimal>(row["NGQty"], 0);
                        patrolCheckOrder.PatrolOrderStatus = Common.ConvertTo<string>(row["CheckStatus"], "");
                        // BeginDate is overwritten only when the server says the start time was
                        // just set.
                        IsBeginDate = Common.ConvertTo<bool>(row["IsBeginDate"], false);
                        if (IsBeginDate) {
                            currPatrolCheckOrderDetail.BeginDate = Common.ConvertTo<DateTime>(row["BeginDate"], DateTime.MinValue);
                        }
                        IsEndDate = Common.ConvertTo<bool>(row["IsEndDate"], false);
                    }
                }
            }
            // Only errors are shown. A shown message is the already formatted text, not a key.
            if (isError)
            {
                await AppData.ShowMsg("系统提醒", msgs, true, 1500);
            }
            return !isError;
        }
        /// <summary>
        /// 读取接口值
        /// </summary>
        /// <returns></returns>
        public async Task<string> GetInterfaceVal()
        {
            // Builds a call string "MUYAMES..CheckRuleMethod.." + InputMethod + "(args)" and runs
            // it through PageHelper.InvokeMethod. The result is converted to a string, with an
            // empty fallback.
            string CheckValue = "";
            string InputMethod = Common.ConvertTo<string>(currPatrolCheckOrderDetail.InputMethod, "");
            var presetParameter = Common.ConvertTo<string>(currPatrolCheckOrderDetail.PresetParameter,"");
            var Unit = Common.ConvertTo<string>(currPatrolCheckOrderDetail.Unit,"");
            string parameterString = "";
            // CheckValue must be non-null on every branch, because .ToString().Trim() is called on
            // it. For example, InputMethod "GetIntervalTime", CheckValue " 5 ", record ID "r1" and
            // Unit "min" give "(5,r1,min)".
            switch (InputMethod) {
                case "GetIntervalTime":
                    parameterString = "(" + currPatrolCheckOrderDetail.CheckValue.ToString().Trim() + "," + Common.ConvertTo<string>(currPatrolCheckOrderDetail.PatrolOrderDetailPID_ID, Guid.Empty.ToString()) + "," + Unit + ")";
                    break;
                case "GetDevicePID":
                case "GetDeviceZXPID":
                    // Both device methods share one argument order: PID, trimmed value,
                    // deviceCode, then the dispatch order ID, with a Guid.Empty fallback.
                    parameterString = "(" + Common.ConvertTo<string>(currPatrolCheckOrderDetail.PID, "") + "," +currPatrolCheckOrderDetail.CheckValue.ToString().Trim() + ","+ deviceCode+ "," + Common.ConvertTo<string>(scatterOrder.ID, Guid.Empty.ToString()) + ")";
                    break;
                default:
                    // Other methods get only the trimmed value, or the value plus PresetParameter
                    // when that is non-empty. For example, "(7)" or "(7,p)".
                    parameterString = presetParameter == "" ? ("(" + currPatrolCheckOrderDetail.CheckValue.ToString().Trim() + ")") : ("(" + currPatrolCheckOrderDetail.CheckValue.ToString().Trim() +"," + presetParameter + ")");
                    break;
            }

            (object resultVal, string _) = await PageHelper.InvokeMethod("MUYAMES..CheckRuleMethod.." + InputMethod + parameterString);
            // The second element of the returned tuple is discarded, so only the result value is
            // used.
            CheckValue = Common.ConvertTo<string>(resultVal, "") ;
            // The wait form is closed after the invoked method returns, just before the value is
            // handed back.
            await AppData.CloseWaitForm();
            return CheckValue;
        }
        /// <summary>
        /// 绑定值
        /// </summary>
        /// <param name="sqlvalue"></param>
        private async void BindRow(JObject sqlvalue)
        {
            // Requires a non-empty result that contains "Table". Otherwise the empty-list message
            // is shown and both headers keep their earlier values.
            if (sqlvalue != null && sqlvalue.Count > 0&&sqlvalue.ContainsKey("Table"))
            {
                    try
                    {
                        // Each row overwrites the same scatterOrder fields, so several rows leave
                        // the last row's values, and zero rows leave the object unchanged.
                        foreach (var rows in sqlvalue["Table"].ToArray())
                        {
                            scatterOrder.ID = Common.ConvertTo<string>(rows["ID"], string.Empty);
                            scatterOrder.Number = Common.ConvertTo<string>(rows["Number"], string.Empty);
                            scatterOrder.ScatterOrderStatus = Common.ConvertTo<string>(rows["ScatterOrderStatus"], string.Empty);
                            scatterOrder.PartCode = Common.ConvertTo<string>(rows["PartCode"], string.Empty);
                            scatterOrder.PartName = Common.ConvertTo<string>(rows["PartName"], string.Empty);
                            scatterOrder.SiteCode = Common.ConvertTo<string>(rows["SiteCode"], string.Empty);
                            scatterOrder.SiteName = Common.ConvertTo<string>(rows["SiteName"], string.Empty);
                            scatterOrder.PartSpec = Common.ConvertTo<string>(rows["PartSpec"], string.Empty);
                            scatterOrder.WorkStationCode = Common.ConvertTo<string>(rows["WorkStationCode"], string.Empty);
                            scatterOrder.WorkStationName = Common.ConvertTo<string>(rows["WorkStationName"], string.Empty);
                            scatterOrder.CreateDate = Common.ConvertTo<DateTime>(rows["CreateDate"]);
                            scatterOrder.StartDate = Common.ConvertTo<DateTime>(rows["StartDate"]);
                            scatterOrder.PlanEndDate = Common.ConvertTo<DateTime>(rows["PlanEndDate"]);
                            scatterOrder.EndDate = Common.ConvertTo<DateTime>(rows["EndDate"]);
                            scatterOrder.ProcessStep = Common.ConvertTo<string>(rows["ProcessStep"], string.Empty);
                            scatterOrder.ProcessStepDescription = Common.ConvertTo<string>(rows["ProcessStepDescription"], string.Empty);
                            scatterOrder.ProcessStepCode = Common.ConvertTo<string>(rows["ProcessStepCode"], string.Empty);
                            scatterOrder.ProcessStepName = Common.ConvertTo<string>(rows["ProcessStepName"], string.Empty);
                            scatterOrder.ProcessType = Common.ConvertTo<string>(rows["ProcessType"], string.Empty);
                            scatterOrder.ProcessTypeName = Common.ConvertTo<string>(rows["ProcessTypeName"], string.Empty);
                            scatterOrder.Qty = Common.ConvertTo<decimal>(rows["Qty"], 0);
                            scatterOrder.OKQty = Common.ConvertTo<decimal>(rows["OKQty"], 0);
                            scatterOrder.NGQty = Common.ConvertTo<decimal>(rows["NGQty"], 0);
                            // BUserCode is read from the SecurityStaffCode column.
                            scatterOrder.BUserCode = Common.ConvertTo<string>(rows["SecurityStaffCode"], string.Empty);
                            scatterOrder.DeviceCode = Common.ConvertTo<string>(rows["DeviceCode"], string.Empty);
                            scatterOrder.DeviceName = Common.ConvertTo<string>(rows["DeviceName"], string.Empty);
                            scatterOrder.ShiftGroup = Common.ConvertTo<string>(rows["ShiftGroup"], string.Empty);
                            scatterOrder.ShiftGroupName = Common.ConvertTo<string>(rows["ShiftGroupName"], string.Empty);
                        }
                        // If the result has no "Table1", this indexer yields null and ToArray
                        // throws. The catch below turns that into the empty-list message, after
                        // scatterOrder has already been updated.
                        foreach (var rows in sqlvalue["Table1"].ToArray())
                        {
                            executiveOrder.ID = Common.ConvertTo<string>(rows["ID"], string.Empty);
                            executiveOrder.Number = Common.ConvertTo<string>(rows["Number"], "");
                            executiveOrder.SiteCode = Common.ConvertTo<string>(rows["SiteCode"], "");
                            executiveOrder.SiteName = Common.ConvertTo<string>(rows["SiteName"], "");
                            executiveOrder.ExecutiveOrderStatus = Common.ConvertTo<string>(rows["ExecutiveOrderStatus"], "");
                            // CreateDate comes from the PIDCreateDate column, not from a
                            // CreateDate column.
                            executiveOrder.CreateDate = Common.ConvertTo<DateTime>(rows["PIDCreateDate"], DateTime.MinValue);
                            executiveOrder.PlanProduceLineCode = Common.ConvertTo<string>(rows["PlanProduceLineCode"], "");
                            executiveOrder.PlanProduceLineName = Common.ConvertTo<string>(rows["PlanProduceLineName"], "");
                            executiveOrder.PartCode = Common.ConvertTo<string>(rows["PartCode"], "");
                            executiveOrder.PartName = Common.ConvertTo<string>(rows["PartName"], "");
                            executiveOrder.PartSpec = Common.ConvertTo<string>(rows["PartSpec"], "");
                            executiveOrder.BeginDate = Common.ConvertTo<DateTime>(rows["BeginDate"], DateTime.MinValue);
                            executiveOrder.Qty = Common.ConvertTo<decimal>(rows["Qty"], 0);
                            executiveOrder.PrintQty = Common.ConvertTo<decimal>(rows["PrintQty"], 0);
                            executiveOrder.EndDate = Common.ConvertTo<DateTime>(rows["EndDate"], DateTime.MinValue);
                        }
                    }
                    catch(Exception ex)
                    {
                        // Partial copies stay in place. Only the flag and the message record the
                        // failure.
                        IsShowEmptyListItems = true;
                        ShowListItemsMsg = ex.Message;
                    }
            }
            else
            {
                IsShowEmptyListItems = true;
                ShowListItemsMsg = await AppData.session.GetMsg("NotContext");
            }
        }
        /// <summary>
        /// 保存明细备注
        /// </summary>
        /// <returns></returns>
        public async Task<bool> SaveNote()
        {
            // Updates only the Note of the check item identified by PatrolOrderDetailPIDCheck_ID.
            // Success is judged by DoSQL reporting at least one affected row.
            bool isError = true;
            var msgs = "保存明细备注异常";
            Dictionary<string, object> dic = new Dictionary<string, object>();
            // A null ID is sent as "", which matches no row. The update then reports 0 and the
            // error message is shown.
            dic.Add("ID", currPatrolCheckOrderDetail.PatrolOrderDetailPIDCheck_ID ?? "");
            dic.Add("Note", currPatrolCheckOrderDetail.Note ?? "");
            string sql = @"UpDate MES_PatrolOrderDetailPIDCheck set Note=@Note where ID=@ID";
            var sqlvalue = await AppData.session.DoSQL(sql, dic);
            // The result of DoSQL is converted to int with 0 as the fallback. Any positive count
            // counts as saved.
            if (Common.ConvertTo<int>(sqlvalue, 0) > 0)
            {
                isError = false;
            }
            if (isError)
            {
                await AppData.ShowMsg("系统提醒", msgs, true, 1500);
            }
            return !isError;
        }
    }
}
