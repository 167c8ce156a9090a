/*
 * Runs the completed-product PID check screen for one QCS check order, with all queries going
 * through AppData.session. GetScatter loads the order header into qcsCheckOrder. ScanPID sends a
 * scanned PID to a stored procedure and records the PID-check record ID in checkorderdetail.
 * BindDataDetailPIDCheck then lists that record's check items in potrolCheckDetailListItems, and
 * BindHistDataDetail lists the whole order's history there instead. ScanCheckValue submits a value
 * for the current item and SaveNote stores its note. The steps depend on that order, because each
 * one reads IDs and counts that the one before it wrote into qcsCheckOrder and checkorderdetail.
 */
using JALRANO.Core;
using JALRANO.Utility;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace JALRANO.MES

{
    /// <summary>
    /// View model that a page binds to; the scalar properties raise change notification through
    /// SetProperty from BaseViewModel, while the public fields and the order objects do not.
    /// </summary>
    public class PSCheckOrderDetailViewModel : BaseViewModel<PSCheckOrderDetail>
    {
        /// <summary>
        /// Prefix or marker text that ScanPID strips from the scanned code before using it; left
        /// blank, the scan is used unchanged.
        /// </summary>
        public string strRule;
        /// <summary>
        /// Set from the stored procedure result in ScanCheckValue; when true,
        /// qcsCheckOrder.BeginDate is replaced by the returned value.
        /// </summary>
        public bool IsBeginDate = false;
        /// <summary>
        /// Reset to false at the start of ScanPID for each new PID, then set from the
        /// ScanCheckValue result.
        /// </summary>
        public bool IsEndDate = false;
        /// <summary>
        /// ScanPID refuses to run while workStation is null or empty; deviceCode is sent only to
        /// the GetDevicePID and GetDeviceZXPID rule methods in GetInterfaceVal.
        /// </summary>
        public string workStation, deviceCode;

        /// <summary>
        /// Header of the check order, filled by BindRow; its ID keys GetScatter and
        /// BindHistDataDetail, and its Number is the CheckOrderID sent by ScanPID.
        /// </summary>
        public QCSCheckOrder qcsCheckOrder { get; set; }
        /// <summary>
        /// Only its ID is read here, as the fourth argument of the device rule methods, with the
        /// empty GUID used when it is blank.
        /// </summary>
        public ScatterOrder scatterOrder { get; set; }
        public ExecutiveOrder executiveOrder { get; set; }
        /// <summary>
        /// Holds the scanned PID and the check item being worked on. Within this class, ScanPID
        /// writes PID, CheckDate, CheckOrderPID_ID, CheckStatus and CheckResult. The item fields
        /// that ScanCheckValue, GetInterfaceVal and SaveNote read, such as
        /// CheckOrderDetailPIDCheck_ID, RuleType, CheckValue, the limits, InputMethod and Note, are
        /// never assigned here and must be filled before those calls.
        /// </summary>
        public PSCheckOrderDetail checkorderdetail { get; set; }
        /// <summary>
        /// Item list shown on screen; BindItemData clears it and refills it on each successful
        /// load.
        /// </summary>
        public ObservableCollection<PSCheckOrderDetail> potrolCheckDetailListItems { get; set; }


        private bool isshoweo, isshowro, isshowcd, isshowscantext;
        private string scantext, scanbtntitle, nextbtntitle;

        public string CheckGroupType = "";
        public string CheckType = "";

        /// <summary>
        /// Creates every object up front so the bindings and the ID checks elsewhere never see null
        /// before the first load.
        /// </summary>
        public PSCheckOrderDetailViewModel()
        {
            potrolCheckDetailListItems = new ObservableCollection<PSCheckOrderDetail>();
            qcsCheckOrder = new QCSCheckOrder();
            scatterOrder = new ScatterOrder();
            executiveOrder = new ExecutiveOrder();
            checkorderdetail = new PSCheckOrderDetail();
        }

        public string NextBtnTitle
        {
            get { return nextbtntitle; }
            set { SetProperty(ref nextbtntitle, value); }
        }

        public string ScanBtnTitle
        {
            get { return scanbtntitle; }
            set { SetProperty(ref scanbtntitle, value); }
        }

        public string ScanText
        {
            get { return scantext; }
            set { SetProperty(ref scantext, value); }
        }

        public bool IsShowScanText
        {
            get { return isshowscantext; }
            set { SetProperty(ref isshowscantext, value); }
        }

        public bool IsShowEO
        {
            get { return isshoweo; }
            set { SetProperty(ref isshoweo, value); }
        }

        public bool IsShowRO
        {
            get { return isshowro; }
            // Turning this on also shows the EO area and sets the scan button title; turning it
            // off leaves both of those as they were.
            set
            {
                SetProperty(ref isshowro, value);
                if (isshowro)
                {
                    IsShowEO = true;
                    ScanBtnTitle = "产品标识";
                }
            }
        }

        public bool IsShowCD
        {
            get { return isshowcd; }
            set
            {
                // Keeps the scan text box visible exactly when the CD area is hidden, so setting
                // this to false shows the scan box again.
                SetProperty(ref isshowcd, value);
                if (isshowcd)
                {
                    IsShowScanText = false;
                }
                else IsShowScanText = true;
            }
        }

        private bool _isShowEmptyListItems;

        /// <summary>
        /// Only ever set to true in this class, on load failures or empty results; anything that
        /// hides the empty-list message has to reset it.
        /// </summary>
        public bool IsShowEmptyListItems
        {
            get { return _isShowEmptyListItems; }
            set { SetProperty(ref _isShowEmptyListItems, value); }
        }

        private string _showListItemsMsg;

        /// <summary>
        /// Carries the exception text or the localized NotContext message whenever a load fails.
        /// </summary>
        public string ShowListItemsMsg
        {
            get { return _showListItemsMsg; }
            set { SetProperty(ref _showListItemsMsg, value); }
        }

        #region OK/NG/查看
        private bool isshowok, isshowng, isshowhis;

        public bool IsShowOK
        {
            get { return isshowok; }
            set { SetProperty(ref isshowok, value); }
        }
        public bool IsShowNG
        {
            get { return isshowng; }
            set { SetProperty(ref isshowng, value); }
        }

        public bool IsShowHis
        {
            get { return isshowhis; }
            set { SetProperty(ref isshowhis, value); }
        }
        #endregion

        /// <summary>
        /// 获取检验单
        /// </summary>
        /// <returns></returns>
        public async Task GetScatter()
        {
            // Runs the query as a parameter and falls back to the empty GUID when the ID is blank.
            // The query still runs, and an empty result reaches BindRow, which reports NotContext.
            try
            {
                var p = new Dictionary<string, object>()
                {
                    {"ID", string.IsNullOrWhiteSpace(qcsCheckOrder.ID)? Guid.Empty.ToString():qcsCheckOrder.ID }
                };
                var sql = $"select * from VW_QCS_CheckOrder_CompletePS where ID = @ID;";
                var sqlvalue = await AppData.session.GetData(sql, p);

                // BindRow copies the returned row or rows into qcsCheckOrder; if the query throws,
                // only ShowListItemsMsg is set.
                BindRow(sqlvalue);
            }
            catch (Exception ex)
            {
                ShowListItemsMsg = ex.Message;
            }
        }

        #region PID
        /// <summary>
        /// 扫描PID
        /// </summary>
        /// <returns></returns>
        public async Task<bool> ScanPID()
        {
            // Returns true on success. isError starts as true, so every early return gives false.
            bool isError = true;
            if (string.IsNullOrWhiteSpace(ScanText))
            {
                return !isError;
            }
            if (string.IsNullOrEmpty(workStation))
            {
                var ss = await AppData.session.GetMsg("NotExistsWorkStation");
                await AppData.ShowMsg("系统提醒", ss, true, 1500);
                return !isError;
            }
            IsEndDate = false;
            // Strips every occurrence of strRule, so with strRule "P:" a scan of "P:12345" becomes
            // "12345", and that text is also written back to ScanText.
            ScanText = string.IsNullOrWhiteSpace(strRule) ? ScanText : ScanText.Replace(strRule, "");
            checkorderdetail.PID = ScanText;
            // Takes the check time from the server clock rather than the device clock.
            checkorderdetail.CheckDate = await AppData.session.GetServerTime();
            // Used as a message key for GetMsg when the procedure returns nothing usable.
            var msgs = "数据异常";
            var p = new Dictionary<string, object>()
                {
                    {"CheckOrderID", qcsCheckOrder.Number},
                    {"ConsumePID", ScanText},
                    {"UserID", AppData.session.CurrentUser.UserID},
                };
            var sql = "exec [dbo].[SP_QCS_CheckOrderPID_CompletePS] @CheckOrderID,@ConsumePID,@UserID";

            // The result is a JObject keyed by table name. One table means the procedure answered
            // with a status row; two tables means a check standard exists and Table1 carries the
            // PID-check record.
            var sqlvalue = await AppData.session.GetData(sql, p);
            if (sqlvalue != null && sqlvalue.Count > 0)
            {
                if (sqlvalue.Count == 1)
                {
                    var tables = sqlvalue["Table"].ToArray();
                    if (tables.Length > 0)
                    {
                        var row = tables.FirstOrDefault();
                        // States defaults to 1 when the column is missing; only a value of 2
                        // copies the refreshed quantities and status into the order and the
                        // detail.
                        int States = Common.ConvertTo<int>(row["States"], 1);
                        msgs = Common.ConvertTo<string>(row["Msg"]);
                        if (States == 2)
                        {
                            qcsCheckOrder.CheckOrderQty = Common.ConvertTo(row["CheckOrderQty"], "");
                            qcsCheckOrder.OKQty = Common.ConvertTo<decimal>(row["OKQty"]);
                            qcsCheckOrder.NGQty = Common.ConvertTo<decimal>(row["NGQty"]);
                            checkorderdetail.CheckStatus = Common.ConvertTo(row["CheckStatus"], "");
                            checkorderdetail.CheckResult = Common.ConvertTo(row["CheckResult"], false);
                        }
                        // ExistCheckOrder is the single success reply in the one-table case: the
                        // existing record ID and begin date are kept and its items are loaded.
                        if (msgs == "ExistCheckOrder")
                        {
                            isError = false;
                            checkorderdetail.CheckOrderPID_ID = Common.ConvertTo(row["ID"], "");
                            qcsCheckOrder.BeginDate = Common.ConvertTo(row["BeginDate"], DateTime.MinValue);
                            await BindDataDetailPIDCheck();//更新明细
                            IsShowHis = true;
                        }
                        else//生成新的PIDCheck
                        {
                            // Any other message is an error, but the record ID is still reset to
                            // the empty GUID and the items reloaded, so the list is no longer
                            // keyed to the previous PID's record.
                            isError = true;
                            checkorderdetail.CheckOrderPID_ID = Guid.Empty.ToString();
                            await BindDataDetailPIDCheck();//更新明细标记
                            IsShowHis = false;
                        }
                    }
                    else msgs = "NotExistCheckRule";//无法执行
                }
                else if (sqlvalue.Count == 2)//成品有生成检验标准
                {
                    // The two-table reply counts as success even when its message is shown
                    // nowhere; the counts and the record ID come from Table1, not from Table.
                    isError = false;
                    var tables = sqlvalue["Table"].ToArray();
                    if (tables.Length > 0)
                    {
                        var row = tables.FirstOrDefault();
                        msgs = Common.ConvertTo<string>(row["Msg"]);

                        var tables1 = sqlvalue["Table1"].ToArray();
                        if (tables1.Length > 0)
                        {
                            var row1 = tables1.FirstOrDefault();
                            qcsCheckOrder.CheckOrderQty = Common.ConvertTo(row1["CheckOrderQty"], "");
                            qcsCheckOrder.OKQty = Common.ConvertTo<decimal>(row1["OKQty"]);
                            qcsCheckOrder.NGQty = Common.ConvertTo<decimal>(row1["NGQty"]);
                            checkorderdetail.CheckOrderPID_ID = Common.ConvertTo(row1["ID"], "");
                            checkorderdetail.CheckStatus = Common.ConvertTo(row1["CheckStatus"], "");
                            checkorderdetail.CheckResult = Common.ConvertTo(row1["CheckResult"], false);
                            // Reloads the items for the record ID just taken from Table1.
                            await BindDataDetailPIDCheck();//更新明细标记
                        }
                        else
                        {
                            msgs = "NotExistCheckRule";
                        }
                    }
                    else msgs = "NotExistCheckRule";//无法执行
                }
            }
            // msgs is a message key; the localized text is formatted with the PID as {0}, so a
            // template like "{0} not found" shows the scanned code.
            if (isError)
            {
                var msg = await AppData.session.GetMsg(msgs);
                await AppData.ShowMsg("系统提醒", string.Format(msg, checkorderdetail.PID), true, 1500);
            }
            return !isError;
        }

        /// <summary>
        /// 加工装配检验明细生成PID检验
        /// </summary>
        /// <returns></returns>
        public async Task BindDataDetailPIDCheck()
        {
            // Lists the check items of the current PID-check record, sorted by Sort and skipping
            // rows marked deleted.
            try
            {
                var sqlstr = @"select * from VW_MES_PatrolOrderDetailPIDCheck 
where MID='{0}' and IsDelete =0 order by Sort";//生成
                // The record ID is formatted straight into the query text, with the empty GUID
                // used when it is blank.
                var sql = string.Format(sqlstr, string.IsNullOrWhiteSpace(checkorderdetail.CheckOrderPID_ID) ? Guid.Empty.ToString() : checkorderdetail.CheckOrderPID_ID);
                // Passing false makes each item take its PID and quantities from checkorderdetail
                // rather than from the row.
                await BindItemData(sql, false);
            }
            catch (Exception ex)
            {
                IsShowEmptyListItems = true;
                this.ShowListItemsMsg = ex.Message;
            }
        }
        /// <summary>
        /// Rebuilds potrolCheckDetailListItems from the Table of a query result. The list is
        /// cleared only when Table exists, so a missing Table leaves the old items in place and
        /// shows NotContext. A failing row stops the loop, keeps the rows already added and shows
        /// the exception text. isBindPID chooses where PID and the quantities come from: the row
        /// for history views, or the current detail for a single PID.
        /// </summary>
        private async Task BindItemData(string sql, bool isBindPID)
        {
            var sqlvalue = await AppData.session.GetData(sql);
            if (sqlvalue != null && sqlvalue.Count > 0 && sqlvalue.ContainsKey("Table"))
            {
                try
                {
                    potrolCheckDetailListItems.Clear();
                    foreach (var row in sqlvalue["Table"].ToArray())
                    {
                        PSCheckOrderDetail mod = new PSCheckOrderDetail();
                        mod.CheckOrderDetailPIDCheck_ID = Common.ConvertTo(row["ID"], string.Empty);
                        mod.CheckOrderPID_ID = Common.ConvertTo(row["MID"], string.Empty);
                        mod.Sort = Common.ConvertTo(row["Sort"], 0);
                        mod.DetailDesc = Common.ConvertTo(row["DetailDesc"], string.Empty);
                        mod.RuleType = Common.ConvertTo(row["RuleType"], string.Empty);
                        mod.BeginDate = Common.ConvertTo<DateTime>(row["BeginDate"]);
                        mod.EndDate = Common.ConvertTo<DateTime>(row["EndDate"]);
                        mod.CheckValue = Common.ConvertTo(row["CheckValue"], string.Empty);
                        mod.CheckResult = Common.ConvertTo(row["CheckResult"], false);
                        if (isBindPID)
                        {
                            mod.PID = Common.ConvertTo(row["PID"], string.Empty);
                            mod.CheckOrderQty = Common.ConvertTo(row["CheckOrderQty"], string.Empty);
                            // Missing quantities default to 0, and missing limits further down
                            // default to 0 as well.
                            mod.OKQty = Common.ConvertTo(row["OKQty"], 0m);
                            mod.NGQty = Common.ConvertTo(row["NGQty"], 0m);
                        }
                        else
                        {
                            mod.PID = this.checkorderdetail.PID;
                            mod.CheckOrderQty = this.checkorderdetail.CheckOrderQty;
                            mod.OKQty = this.checkorderdetail.OKQty;
                            mod.NGQty = this.checkorderdetail.NGQty;
                        }
                        mod.TLLimit = Common.ConvertTo(row["TLLimit"], 0m);
                        mod.TULimit = Common.ConvertTo(row["TULimit"], 0m);
                        mod.MatchingString = Common.ConvertTo(row["MatchingString"], string.Empty);
                        mod.Note = Common.ConvertTo(row["Note"], string.Empty);
                        mod.InputType = Common.ConvertTo(row["InputType"], string.Empty);
                        mod.Unit = Common.ConvertTo(row["Unit"], string.Empty);
                        mod.InputMethod = Common.ConvertTo(row["InputMethod"], string.Empty);
                        mod.PresetParameter = Common.ConvertTo(row["PresetParameter"], string.Empty);

                        this.potrolCheckDetailListItems.Add(mod);
                    }
                }
                catch (Exception ex)
                {
                    IsShowEmptyListItems = true;
                    this.ShowListItemsMsg = ex.Message;
                }
            }
            else
            {
                IsShowEmptyListItems = true;
                this.ShowListItemsMsg = await AppData.session.GetMsg("NotContext");
            }
        }

        /// <summary>
        /// 检验单历史检验明细
        /// </summary>
        /// <returns></returns>
        public async Task BindHistDataDetail()
        {
            // Lists the check items of every PID on the order, grouped by PID and then by Sort,
            // keyed on the order ID rather than a single PID record.
            try
            {
                var sqlstr = @"select * from VW_QCS_CheckOrderPID_CompletePS_CheckDetail
where MID='{0}' order by PID,Sort";
                var sql = string.Format(sqlstr, string.IsNullOrWhiteSpace(qcsCheckOrder.ID) ? Guid.Empty.ToString() : qcsCheckOrder.ID);
                // Passing true keeps each row's own PID and quantities, since the rows span
                // several PIDs.
                await BindItemData(sql, true);
            }
            catch (Exception ex)
            {
                IsShowEmptyListItems = true;
                this.ShowListItemsMsg = ex.Message;
            }
        }

        /// <summary>
        /// Submits checkorderdetail.CheckValue for the current item and returns true when the
        /// procedure accepts it.
        /// </summary>
        public async Task<bool> ScanCheckValue()
        {
            bool isError = true;
            // Judges the value locally against the rule type, the lower and upper limits and the
            // matching string; the result is sent as the text "True" or "False" in IsForceClick.
            var isClick = await Utility.Utility.IsCheckValue(checkorderdetail.RuleType, checkorderdetail.CheckValue, checkorderdetail.TLLimit, checkorderdetail.TULimit,
                0, checkorderdetail.MatchingString, "");
            var msgs = "数据异常";
            var p = new Dictionary<string, object>()
                {
                    {"CheckOrderID", checkorderdetail.CheckOrderDetailPIDCheck_ID},
                    {"QualityCheckValue", checkorderdetail.CheckValue},
                    {"IsForceClick", isClick.ToString()},
                    {"UserID", AppData.session.CurrentUser.UserID},
                };
            // The third procedure argument is sent as a literal empty string, not as a parameter.
            var sql = "exec [dbo].[SP_QCS_CheckOrderPIDCheck_CompletePS] @CheckOrderID,@QualityCheckValue,'',@IsForceClick,@UserID";

            var sqlvalue = await AppData.session.GetData(sql, p);
            if (sqlvalue != null && sqlvalue.Count > 0)
            {
                // The one-table reply is a rejection. Its message template gets the entered value
                // as {0}, the returned Value as {1} and States as {2}, and it is shown below.
                if (sqlvalue.Count == 1)
                {
                    var tables = sqlvalue["Table"].ToArray();
                    if (tables.Length > 0)
                    {
                        var row = tables.FirstOrDefault();
                        int states = Common.ConvertTo<int>(row["States"]);
                        string val = Common.ConvertTo<string>(row["Value"]);
                        string dmsg = Common.ConvertTo<string>(row["Msg"]);
                        string msg = await AppData.session.GetMsg(dmsg);
                        msgs = string.Format(msg, checkorderdetail.CheckValue, val, states);
                    }
                }
                else if (sqlvalue.Count == 2)
                {
                    var tables = sqlvalue["Table"].ToArray();
                    if (tables.Length > 0)
                    {
                        isError = false;
                        var row = tables.FirstOrDefault();
                        string dmsg = Common.ConvertTo<string>(row["Msg"]);
                        var msg = await AppData.session.GetMsg(dmsg);
                        msgs = string.Format(msg, checkorderdetail.CheckValue);
                        qcsCheckOrder.CheckStatus = Common.ConvertTo(row["MCheckStatus"], "");

                        qcsCheckOrder.CheckOrderQty = Common.ConvertTo(row["CheckOrderQty"], "");
                        qcsCheckOrder.OKQty = Common.ConvertTo<decimal>(row["OKQty"]);
                        qcsCheckOrder.NGQty = Common.ConvertTo<decimal>(row["NGQty"]);
                        IsBeginDate = Common.ConvertTo(row["IsBeginDate"], false);
                        if (IsBeginDate)
                        {
                            // The begin date is overwritten only when the procedure flags it;
                            // otherwise the header keeps the value loaded earlier.
                            qcsCheckOrder.BeginDate = Common.ConvertTo(row["BeginDate"], DateTime.MinValue);
                        }
                        IsEndDate = Common.ConvertTo(row["IsEndDate"], false);
                        checkorderdetail.CheckStatus = Common.ConvertTo(row["CheckStatus"], "");
                        checkorderdetail.CheckResult = Common.ConvertTo(row["CheckResult"], false);
                    }
                }
            }
            if (isError)
            {
                await AppData.ShowMsg("系统提醒", msgs, true, 1500);
            }
            return !isError;
        }
        /// <summary>
        /// Fetches a check value from a named rule method chosen by the item's InputMethod and
        /// returns the method's first result as text, or an empty string.
        /// </summary>
        public async Task<string> GetInterfaceVal()
        {
            string CheckValue = "";
            var methodName = Common.ConvertTo(checkorderdetail.InputMethod, "");
            var presetName = Common.ConvertTo(checkorderdetail.PresetParameter, "");
            var unitName = Common.ConvertTo(checkorderdetail.Unit, "");
            string param = "";
            // GetIntervalTime takes the current value, the PID-check record ID (or the empty GUID)
            // and the unit.
            if (methodName == "GetIntervalTime")
            {
                param = $"({checkorderdetail.CheckValue.ToString().Trim()},{Common.ConvertTo(checkorderdetail.CheckOrderPID_ID, Guid.Empty.ToString())},{unitName})";
            }
            else if (methodName == "GetDevicePID" || methodName == "GetDeviceZXPID")
            {
                // The device methods take the PID, the value, deviceCode and the scatter order ID,
                // in that order.
                param = $"({Common.ConvertTo(checkorderdetail.PID, "")},{checkorderdetail.CheckValue.ToString().Trim()},{deviceCode},{Common.ConvertTo(scatterOrder.ID, Guid.Empty.ToString())})";
            }
            else
            {
                // Other methods take the trimmed value, plus PresetParameter when it is set. For
                // example, a value of " 12 " gives "(12)", or "(12,P)" with preset "P".
                param = presetName == "" ? "(" + checkorderdetail.CheckValue.ToString().Trim() + ")" : "(" + checkorderdetail.CheckValue.ToString().Trim() + "," + presetName + ")";
            }
            // Builds the call text from the method name and the argument list in parentheses, then
            // awaits a tuple result; only Item1 is used.
            var ts = await (Task<(object, string)>)PageHelper.InvokeMethod($"MUYAMES..CheckRuleMethod..{methodName}{param}");
            CheckValue = Common.ConvertTo(ts.Item1, "");
            // Closes the wait form only after the method has returned.
            await AppData.CloseWaitForm();
            return CheckValue;
        }
        #endregion

        /// <summary>
        /// Copies the row fields into qcsCheckOrder. With several rows each one overwrites the
        /// last, so the final row wins. Missing text defaults to empty, missing flags to false and
        /// missing quantities to 0.
        /// </summary>
        private async void BindRow(JObject sqlvalue)
        {
            if (sqlvalue != null && sqlvalue.Count > 0 && sqlvalue.ContainsKey("Table"))
            {
                try
                {
                    foreach (var row in sqlvalue["Table"].ToArray())
                    {
                        qcsCheckOrder.ID = Common.ConvertTo(row["ID"], string.Empty);
                        qcsCheckOrder.Number = Common.ConvertTo(row["Number"], string.Empty);
                        qcsCheckOrder.BeginDate = Common.ConvertTo<DateTime>(row["BeginDate"]);
                        qcsCheckOrder.EndDate = Common.ConvertTo<DateTime>(row["EndDate"]);
                        qcsCheckOrder.CheckStatus = Common.ConvertTo(row["CheckStatus"], string.Empty);
                        qcsCheckOrder.CheckResult = Common.ConvertTo(row["CheckResult"], false);
                        qcsCheckOrder.Remark = Common.ConvertTo(row["Remark"], string.Empty);
                        qcsCheckOrder.Ratio = Common.ConvertTo(row["Ratio"], 0m);
                        qcsCheckOrder.CheckRatio = Common.ConvertTo(row["CheckRatio"], 0m);
                        qcsCheckOrder.CheckOrderID = Common.ConvertTo(row["CheckOrderID"], string.Empty);
                        qcsCheckOrder.CheckRuleInspectionID = Common.ConvertTo(row["CheckRuleInspectionID"], string.Empty);
                        qcsCheckOrder.CheckMethod = Common.ConvertTo(row["CheckMethod"], string.Empty);
                        qcsCheckOrder.PartCode = Common.ConvertTo(row["PartCode"], string.Empty);
                        qcsCheckOrder.PartName = Common.ConvertTo(row["PartName"], string.Empty);
                        qcsCheckOrder.PartType = Common.ConvertTo(row["PartType"], string.Empty);
                        qcsCheckOrder.PartSpec = Common.ConvertTo(row["PartSpec"], string.Empty);
                        qcsCheckOrder.PartPicture = Common.ConvertTo(row["PartPicture"], string.Empty);
                        qcsCheckOrder.CreateUser = Common.ConvertTo(row["CreateUser"], string.Empty);
                        qcsCheckOrder.CreateUserName = Common.ConvertTo(row["CreateUserName"], string.Empty);
                        qcsCheckOrder.CreateDate = Common.ConvertTo<DateTime>(row["CreateDate"]);
                        qcsCheckOrder.UpdateUser = Common.ConvertTo(row["UpdateUser"], string.Empty);
                        qcsCheckOrder.UpdateUserName = Common.ConvertTo(row["UpdateUserName"], string.Empty);
                        qcsCheckOrder.UpdateDate = Common.ConvertTo<DateTime>(row["UpdateDate"]);
                        qcsCheckOrder.SupplierCode = Common.ConvertTo(row["SupplierCode"], string.Empty);
                        qcsCheckOrder.SupplierName = Common.ConvertTo(row["SupplierName"], string.Empty);
                        qcsCheckOrder.Lot = Common.ConvertTo(row["Lot"], string.Empty);
                        qcsCheckOrder.Req = Common.ConvertTo(row["Req"], string.Empty);
                        qcsCheckOrder.PIDQty = Common.ConvertTo(row["PIDQty"], 0);
                        qcsCheckOrder.OKQty = Common.ConvertTo(row["OKQty"], 0m);
                        qcsCheckOrder.NGQty = Common.ConvertTo(row["NGQty"], 0m);
                        qcsCheckOrder.SurplusQty = Common.ConvertTo(row["SurplusQty"], 0m);
                        qcsCheckOrder.LabelDetailQty = Common.ConvertTo(row["LabelDetailQty"], 0m);
                        qcsCheckOrder.CheckOrderQty = Common.ConvertTo(row["CheckOrderQty"], string.Empty);
                        qcsCheckOrder.SiteCode = Common.ConvertTo(row["SiteCode"], string.Empty);
                        qcsCheckOrder.SiteName = Common.ConvertTo(row["SiteName"], string.Empty);
                        qcsCheckOrder.RoutingID = Common.ConvertTo(row["RoutingID"], string.Empty);
                        qcsCheckOrder.RoutingCode = Common.ConvertTo(row["RoutingCode"], string.Empty);
                        qcsCheckOrder.RoutingDetailID = Common.ConvertTo(row["RoutingDetailID"], string.Empty);
                        qcsCheckOrder.ProcessStep = Common.ConvertTo(row["ProcessStep"], string.Empty);
                        qcsCheckOrder.ProcessStepCode = Common.ConvertTo(row["ProcessStepCode"], string.Empty);
                        qcsCheckOrder.ProcessStepName = Common.ConvertTo(row["ProcessStepName"], string.Empty);
                        qcsCheckOrder.ProcessStepDesciption = Common.ConvertTo(row["ProcessStepDesciption"], string.Empty);
                        qcsCheckOrder.ProcessTypeName = Common.ConvertTo(row["ProcessTypeName"], string.Empty);
                        qcsCheckOrder.IsCompletion = Common.ConvertTo(row["IsCompletion"], false);
                        qcsCheckOrder.IsProcessStepCheck = Common.ConvertTo(row["IsProcessStepCheck"], false);
                        qcsCheckOrder.IsAllCompleteFlag = Common.ConvertTo(row["IsAllCompleteFlag"], false);
                        qcsCheckOrder.ScatterOrderID = Common.ConvertTo(row["ScatterOrderID"], string.Empty);
                        qcsCheckOrder.ScatterorderNumber = Common.ConvertTo(row["ScatterorderNumber"], string.Empty);
                        qcsCheckOrder.ScatterOrderQty = Common.ConvertTo(row["ScatterOrderQty"], 0);
                        qcsCheckOrder.ScatterOrderOKQty = Common.ConvertTo(row["ScatterOrderOKQty"], 0);
                        qcsCheckOrder.ScatterOrderNGQty = Common.ConvertTo(row["ScatterOrderNGQty"], 0);
                        qcsCheckOrder.QualityorderID = Common.ConvertTo(row["QualityorderID"], string.Empty);
                        qcsCheckOrder.QualityorderNumber = Common.ConvertTo(row["QualityorderNumber"], string.Empty);
                        qcsCheckOrder.QualityQty = Common.ConvertTo(row["QualityQty"], 0);
                        qcsCheckOrder.NoQualityQty = Common.ConvertTo(row["NoQualityQty"], 0);
                    }
                }
                catch (Exception ex)
                {
                    IsShowEmptyListItems = true;
                    this.ShowListItemsMsg = ex.Message;
                }
            }
            else
            {
                IsShowEmptyListItems = true;
                // A null result, an empty result or one without Table shows the localized
                // NotContext message instead of changing the header.
                this.ShowListItemsMsg = await AppData.session.GetMsg("NotContext");
            }
        }



        /// <summary>
        /// Writes checkorderdetail.Note to the PID-check detail row with the matching ID and
        /// returns true when at least one row changed.
        /// </summary>
        public async Task<bool> SaveNote()
        {
            bool isError = true;
            string msgs = "保存明细备注异常";
            var p = new Dictionary<string, object>()
                {
                    {"Note", checkorderdetail.Note},
                    {"ID", checkorderdetail.CheckOrderDetailPIDCheck_ID},
                };
            var sql = "UpDate MES_PatrolOrderDetailPIDCheck set Note=@Note where ID=@ID";
            // DoSQL's result is read as an affected-row count; a null or non-numeric result
            // becomes 0 and is treated as a failure.
            var flag = Common.ConvertTo(await AppData.session.DoSQL(sql, p), 0);
            if (flag > 0)
            {
                isError = false;
            }
            if (isError)
            {
                // Unlike the other methods, the failure text here is shown as it is, not looked up
                // through GetMsg.
                await AppData.ShowMsg("系统提醒", msgs, true, 1500);
            }
            return !isError;
        }
    }
}
