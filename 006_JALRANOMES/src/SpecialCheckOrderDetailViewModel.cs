/*
 * Runs a special-inspection screen. It loads a scatter order and its executive order, checks a
 * scanned product ID against the inspection order through a stored procedure, lists that product's
 * check items, submits each item's check value and saves item notes. The methods share state
 * through qcsCheckOrder, scatterOrder, executiveOrder and checkorderdetail: load and scan steps
 * write into them, and later steps read them. ScanPID must run first, because
 * BindDataDetailPIDCheck copies the PID and quantities it stores into every listed row.
 * ScanCheckValue and SaveNote read item-level fields from checkorderdetail that, in this class,
 * only BindItemData fills, and it fills them on list rows. Failures show up either as a popup or
 * through ShowListItemsMsg and IsShowEmptyListItems.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using JALRANO.Core;
using JALRANO.Utility;

namespace JALRANO.MES
{
    /// <summary>
    /// 专检单明细
    /// </summary>
    public class SpecialCheckOrderDetailViewModel : BaseViewModel<SpecialCheckOrderDetail>
    {
        /// <summary>
        /// 说明：产品标识去掉前面固定字符构造正确扫描数据以方便查询处理
        /// </summary>
        public string strRule;

        /// <summary>
        /// Set by ScanCheckValue from the procedure's IsBeginDate column; when true, that call also
        /// overwrites checkorderdetail.BeginDate.
        /// </summary>
        public bool IsBeginDate;

        /// <summary>
        /// Cleared at the start of every ScanPID that gets past its input checks, and set again by
        /// ScanCheckValue from the IsEndDate column.
        /// </summary>
        public bool IsEndDate;   //明细结束时间
        /// <summary>
        /// 工位
        /// </summary>
        public string workStation;

        /// <summary>
        /// 设备编码
        /// </summary>
        public string deviceCode;

        /// <summary>
        /// 专检单信息
        /// </summary>
        public QCSCheckOrder qcsCheckOrder { get; set; }

        /// <summary>
        /// 分装单信息
        /// </summary>
        public ScatterOrder scatterOrder { get; set; }

        /// <summary>
        /// 工单信息
        /// </summary>
        public ExecutiveOrder executiveOrder { get; set; }

        /// <summary>
        /// 当前选择的专检单明细
        /// </summary>
        public SpecialCheckOrderDetail checkorderdetail { get; set; }

        /// <summary>
        /// 专检单明细
        /// </summary>
        public ObservableCollection<SpecialCheckOrderDetail> potrolCheckDetailListItems { get; set; }

        /// <summary>
        /// 是否显示当前工单额外信息
        /// </summary>
        private bool isshoweo;
        /// <summary>
        /// Also set by the IsShowRO setter, so a later IsShowRO change overrides a value assigned
        /// here.
        /// </summary>
        public bool IsShowEO
        {
            get => isshoweo;
            set => SetProperty(ref isshoweo, value);
        }
        /// <summary>
        /// 是否显示组件工单
        /// </summary>
        private bool isshowro;
        /// <summary>
        /// Turning this on also shows the extra order info and captions the scan button for product
        /// IDs; turning it off hides that info and switches the caption.
        /// </summary>
        public bool IsShowRO
        {
            get => isshowro;
            set
            {
                // The assignments below run on every set, whether or not the value changed,
                // because the result of SetProperty is not checked.
                SetProperty(ref isshowro, value);
                if (isshowro)
                {
                    IsShowEO = true;
                    ScanBtnTitle = "产品标识";
                }
                else
                {
                    IsShowEO = false;
                    ScanBtnTitle = "工序工票单号"; //子工序 工序工票单 工序工票单模式下， “产品标识”涉及到的按钮修改为“工序工票单号”
                }
            }
        }

        /// <summary>
        /// 是否显示是否有检测
        /// </summary>
        private bool isshowcd;
        /// <summary>
        /// The scan text box is always shown as the inverse of this flag, and this setter updates
        /// it on every assignment.
        /// </summary>
        public bool IsShowCD
        {
            get => isshowcd;
            set
            {
                SetProperty(ref isshowcd, value);
                if (isshowcd)
                {
                    IsShowScanText = false;
                }
                else
                {
                    IsShowScanText = true;
                }
            }
        }

        /// <summary>
        /// 说明：显示扫描框
        /// </summary>
        private bool isshowscantext;
        public bool IsShowScanText
        {
            get { return isshowscantext; }
            set { SetProperty(ref isshowscantext, value); }
        }

        /// <summary>
        /// 输入框信息
        /// </summary>
        private string scantext;
        public string ScanText
        {
            get => scantext;
            set => SetProperty(ref scantext, value);
        }

        /// <summary>
        /// Plain public fields rather than SetProperty-backed properties, so changing them raises
        /// no change notification.
        /// </summary>
        public string CheckGroupType = "";
        public string CheckType = "";

        /// <summary>
        /// 扫描按钮标题
        /// </summary>
        private string scanbtntitle;
        public string ScanBtnTitle
        {
            get { return scanbtntitle; }
            set { SetProperty(ref scanbtntitle, value); }

        }

        /// <summary>
        /// 下一步按钮
        /// </summary>
        private string nextbtntitle;
        public string NextBtnTitle
        {
            get { return nextbtntitle; }
            set { SetProperty(ref nextbtntitle, value); }

        }

        /// <summary>
        /// 说明：用于显示没有加载到数据内容是的提示信息
        /// </summary>
        private bool _isShowEmptyListItems;

        /// <summary>
        /// 说明：用于显示没有加载到数据内容
        /// </summary>
        public bool IsShowEmptyListItems
        {
            get { return _isShowEmptyListItems; }
            set { SetProperty(ref _isShowEmptyListItems, value); }
        }


        /// <summary>
        /// 说明：用于显示没有加载到数据内容是的提示信息
        /// </summary>
        private string _showListItemsMsg;

        /// <summary>
        /// 说明：用于显示没有加载到数据内容是的提示信息
        /// （看板或列表上显示的提示信息）
        /// </summary>
        public string ShowListItemsMsg
        {
            get { return _showListItemsMsg; }
            set { SetProperty(ref _showListItemsMsg, value); }
        }


        /// <summary>
        /// 合格按钮是否可见
        /// </summary>
        private bool isshowok;
        public bool IsShowOK
        {
            get { return isshowok; }
            set { SetProperty(ref isshowok, value); }
        }

        /// <summary>
        /// 不合格按钮是否可见
        /// </summary>
        private bool isshowng;
        public bool IsShowNG
        {
            get { return isshowng; }
            set { SetProperty(ref isshowng, value); }
        }

        /// <summary>
        /// 放置Ctrl对应的查看按钮是否可见
        /// </summary>
        private bool isshowhis;
        public bool IsShowHis
        {
            get { return isshowhis; }
            set { SetProperty(ref isshowhis, value); }
        }

        /// <summary>
        /// Creates empty order and detail objects up front so that the load and scan methods can
        /// write their members without null checks. GetScatter reads scatterOrder.Number, so the
        /// caller must set it before that call.
        /// </summary>
        public SpecialCheckOrderDetailViewModel()
        {
            potrolCheckDetailListItems = new ObservableCollection<SpecialCheckOrderDetail>();
            qcsCheckOrder = new QCSCheckOrder();
            scatterOrder = new ScatterOrder();
            executiveOrder = new ExecutiveOrder();
            checkorderdetail = new SpecialCheckOrderDetail();
        }

        /// <summary>
        /// 获取分装单信息
        /// </summary>
        /// <returns></returns>
        public async Task GetScatter()
        {
            try
            {
                // The same @Number parameter feeds both statements in the batch below.
                var dic = new Dictionary<string, object>
                {
                    { "Number", scatterOrder.Number }
                };

                // Two statements in one batch: the first result set arrives as "Table" (the
                // scatter order) and the second as "Table1" (its executive order), which is the
                // shape BindRow reads. string.Format has no arguments here, so it returns the text
                // unchanged.
                var result = string.Format(@"select * from VW_MES_ScatterOrder so where so.Number = @Number" +
                    ";select wo.* from VW_MES_ExecutiveOrder wo with(nolock) where wo.ID in (select ExecutiveOrderID from MES_ScatterOrder so where so.Number = @Number);");

                var sqlvalue = await AppData.session.GetData(result, dic);
                // BindRow is async void and is not awaited, but its field copying runs before its
                // only await. scatterOrder and executiveOrder are therefore filled when this line
                // returns; only the "NotContext" message in the empty case may be set later.
                BindRow(sqlvalue);

            }
            catch (Exception ex)
            {
                // A failed query is reported only through the list message; IsShowEmptyListItems
                // is not set in this handler.
                ShowListItemsMsg = ex.Message;
            }
        }

        /// <summary>
        /// 获取本次不同的分装单
        /// </summary>
        /// <returns></returns>
        public async Task LoadCheckingScatter()
        {
            try
            {
                var dic = new Dictionary<string, object>();
                // A blank ScatterOrderID is sent as Guid.Empty's string, so the query always gets
                // a well-formed parameter.
                dic.Add("ScatterOrderID", string.IsNullOrWhiteSpace(qcsCheckOrder.ScatterOrderID) ? Guid.Empty.ToString() : qcsCheckOrder.ScatterOrderID);

                // Same two-result-set shape as GetScatter, but the scatter order is looked up by
                // its ID instead of its number.
                var result = string.Format(@"select * from VW_MES_ScatterOrder where ID = @ScatterOrderID" +
                    ";select * from VW_MES_ExecutiveOrder where ID in (select ExecutiveOrderID from VW_MES_ScatterOrder where ID = @ScatterOrderID);");

                var sqlvalue = await AppData.session.GetData(result, dic);
                BindRow(sqlvalue);

            }
            catch (Exception ex)
            {
                ShowListItemsMsg = ex.Message;
            }
        }

        /// <summary>
        /// 扫描PID
        /// </summary>
        /// <returns></returns>
        public async Task<bool> ScanPID()
        {
            // The method returns !isError, so every early exit below that leaves isError true
            // returns false.
            var isError = true;
            //扫描框为空，则不使用
            if (string.IsNullOrWhiteSpace(ScanText))
            {
                // A blank scan returns false quietly, with no message.
                return !isError;
            }

            // A workstation must be set before any scan is processed; the popup text is looked up
            // by message key.
            if (string.IsNullOrEmpty(workStation))
            {
                var msg = await AppData.session.GetMsg("NotExistsWorkStation");
                await AppData.ShowMsg("系统提醒", msg, true, 1500);
                return !isError;
            }

            IsEndDate = false;
            // Replace removes every occurrence of strRule, wherever it sits. For example, with
            // strRule "AB" the scan "AB123AB" becomes "123", and that cleaned value is what gets
            // queried and stored.
            this.ScanText = string.IsNullOrWhiteSpace(strRule) ? this.ScanText : this.ScanText.Replace(strRule, "");   //去掉头部和尾部的固定编码不参与数据查询
            // This PID is later formatted into the error popup and copied into every row by
            // BindItemData.
            this.checkorderdetail.PID = ScanText;
            // Message key used when the procedure returns nothing usable.
            var msgs = "数据异常";

            var dic = new Dictionary<string, object>
            {
                { "Number", qcsCheckOrder.Number ?? "" },
                { "PID", ScanText ?? "" },
                { "UserID", $"{AppData.session.CurrentUser.UserID}" }
            };
            // The procedure's reply decides the branch below: one result set carries a status row,
            // while two result sets mean the PID already has a detail record.
            var result = @"exec [dbo].[SP_QCS_CheckOrderPID_Special] @Number,@PID,@UserID";
            var sqlvalue = await AppData.session.GetData(result, dic);
            // When the call returns null, no tables or more than two tables, isError stays true
            // and the default key above is looked up and shown.
            if (sqlvalue != null && sqlvalue.Count > 0)
            {
                if (sqlvalue.Count == 1)
                {
                    var dt = sqlvalue["Table"].ToArray();
                    if (dt.Length > 0)
                    {
                        var row = dt.FirstOrDefault();
                        // A missing States value is treated as 1.
                        var states = row["States"].ConvertTo<int>(1);
                        msgs = row["Msg"].ConvertTo<string>();

                        // A States value of 2 means the status row also carries quantities and the
                        // order's check status, so those are copied.
                        if (states == 2)
                        {
                            checkorderdetail.CheckQty = row["CheckQty"].ConvertTo<string>("");
                            checkorderdetail.OKQty = row["OKQty"].ConvertTo<decimal>(0M);
                            checkorderdetail.NGQty = row["NGQty"].ConvertTo<decimal>(0M);

                            qcsCheckOrder.CheckStatus = row["CheckStatus"].ConvertTo<string>("");
                        }

                        // Only the "ExistCheckOrder" message counts as success in the one-table
                        // case. The row's ID becomes the key for loading check items, and the
                        // history button is shown.
                        if (msgs == "ExistCheckOrder")
                        {
                            isError = false;
                            checkorderdetail.PatrolOrderDetailPID_ID = row["ID"].ConvertTo<string>("");
                            checkorderdetail.BeginDate = row["BeginDate"].ConvertTo<DateTime>(DateTime.MinValue);

                            await BindDataDetailPIDCheck();
                            IsShowHis = true;
                        }
                        else
                        {
                            // For any other message, the item key is set to Guid.Empty's string
                            // before the items are loaded, the history button is hidden, and the
                            // Msg key is shown as a popup with the PID as {0}.
                            isError = true;
                            checkorderdetail.PatrolOrderDetailPID_ID = Guid.Empty.ToString();
                            await BindDataDetailPIDCheck();
                            IsShowHis = false;
                        }

                    }
                    else
                    {
                        // An empty status table is reported as a missing check rule.
                        msgs = "NotExistCheckRule";
                    }
                }
                else if (sqlvalue.Count == 2)
                {
                    // isError is cleared before the tables are inspected, so this branch returns
                    // true and shows no popup, even where it later sets msgs to NotExistCheckRule.
                    isError = false;
                    var sqlvalue1 = sqlvalue["Table"].ToArray();
                    if (sqlvalue1.Length > 0)
                    {
                        var row = sqlvalue1.FirstOrDefault();
                        msgs = row["Msg"].ConvertTo<string>();

                        // The second result set holds the detail record: its quantities, its ID
                        // (the key for loading items) and the order's check status.
                        var sqlvalue2 = sqlvalue["Table1"].ToArray();
                        if (sqlvalue2.Length > 0)
                        {
                            var row1 = sqlvalue2.FirstOrDefault();
                            this.checkorderdetail.CheckQty = row1["CheckQty"].ConvertTo<string>("");
                            this.checkorderdetail.OKQty = row1["OKQty"].ConvertTo<decimal>(0M);
                            this.checkorderdetail.NGQty = row1["NGQty"].ConvertTo<decimal>(0M);
                            this.checkorderdetail.PatrolOrderDetailPID_ID = row1["ID"].ConvertTo<string>("");

                            qcsCheckOrder.CheckStatus = row1["CheckStatus"].ConvertTo<string>("");
                            await BindDataDetailPIDCheck();
                        }
                        else
                        {
                            msgs = "NotExistCheckRule";
                        }


                    }
                    else
                    {
                        msgs = "NotExistCheckRule";
                    }
                }
            }

            if (isError)
            {
                var errmsg = await AppData.session.GetMsg(msgs);
                // The looked-up text is a format template that receives the cleaned PID as {0}.
                await AppData.ShowMsg("系统提醒", string.Format(errmsg, checkorderdetail.PID), true, 1500);
            }

            // True only after an "ExistCheckOrder" reply or a two-table reply.
            return !isError;
        }

        /// <summary>
        /// 绑定PID检测内容
        /// </summary>
        /// <returns></returns>
        public async Task BindDataDetailPIDCheck()
        {
            try
            {
                // Lists only undeleted check items of one PID detail record, in Sort order.
                var sql = @"select * from VW_MES_PatrolOrderDetailPIDCheck where MID=@MID and IsDelete =0 order by Sort";
                var dic = new Dictionary<string, object>
                {
                    { "MID", string.IsNullOrWhiteSpace(checkorderdetail.PatrolOrderDetailPID_ID) ? Guid.Empty.ToString() : checkorderdetail.PatrolOrderDetailPID_ID }
                };

                // isBindPID is false, so every row takes its PID and quantities from
                // checkorderdetail, not from the query.
                await BindItemData(sql, false, dic);
            }
            catch (Exception ex)
            {
                IsShowEmptyListItems = true;
                ShowListItemsMsg = ex.Message;
            }

        }

        /// <summary>
        /// 绑定检测明细数据
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="isBindPID"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        private async Task BindItemData(string sql, bool isBindPID, Dictionary<string, object> param)
        {
            // Shared by the current-item and history loaders; the SQL text and parameters come
            // from the caller.
            var sqlvalue = await AppData.session.GetData(sql, param);

            // With no "Table" in the reply, the existing list is left untouched and only the empty
            // flag and the "NotContext" message are set.
            if (sqlvalue != null && sqlvalue.Count > 0 && sqlvalue.ContainsKey("Table"))
            {
                try
                {
                    // The list is cleared only once data has arrived. If a row fails to convert
                    // mid-loop, the rows added before it stay in the list. Nothing here sets
                    // IsShowEmptyListItems back to false after a successful load.
                    this.potrolCheckDetailListItems.Clear();
                    foreach (var row in sqlvalue["Table"].ToArray())
                    {
                        var detail = new SpecialCheckOrderDetail();
                        // The item's own ID, which ScanCheckValue and SaveNote later send as the
                        // check-item key.
                        detail.PatrolOrderDetailPIDCheck_ID = row["ID"].ConvertTo<string>(string.Empty);
                        detail.PatrolOrderDetailPID_ID = row["MID"].ConvertTo<string>(string.Empty);
                        detail.Sort = row["Sort"].ConvertTo<int>(0);
                        detail.DetailDesc = row["DetailDesc"].ConvertTo<string>(string.Empty);
                        detail.RuleType = row["RuleType"].ConvertTo<string>(string.Empty);
                        detail.BeginDate = row["BeginDate"].ConvertTo<DateTime>();
                        detail.EndDate = row["EndDate"].ConvertTo<DateTime>();
                        detail.CheckValue = row["CheckValue"].ConvertTo<string>(string.Empty);
                        detail.CheckResult = row["CheckResult"].ConvertTo<bool>(false);
                        // History rows carry their own PID and quantities per row, while
                        // current-item rows all repeat the values ScanPID stored.
                        if (isBindPID)
                        {
                            detail.PID = row["PID"].ConvertTo<string>(string.Empty);
                            detail.CheckQty = row["CheckQty"].ConvertTo<string>(string.Empty);
                            detail.OKQty = row["OKQty"].ConvertTo<decimal>(0M);
                            detail.NGQty = row["NGQty"].ConvertTo<decimal>(0M);
                        }
                        else
                        {
                            detail.PID = this.checkorderdetail.PID;
                            detail.CheckQty = this.checkorderdetail.CheckQty;
                            detail.OKQty = this.checkorderdetail.OKQty;
                            detail.NGQty = this.checkorderdetail.NGQty;
                        }
                        detail.PartTarckMethodVal = row["PartTarckMethodVal"].ConvertTo<string>(string.Empty);
                        detail.TLLimit = row["TLLimit"].ConvertTo<decimal>(0M);
                        detail.TULimit = row["TULimit"].ConvertTo<decimal>(0M);
                        detail.MatchingString = row["MatchingString"].ConvertTo<string>(string.Empty);
                        detail.Note = row["Note"].ConvertTo<string>(string.Empty);
                        detail.InputType = row["InputType"].ConvertTo<string>(string.Empty);
                        detail.Unit = row["Unit"].ConvertTo<string>(string.Empty);
                        detail.InputMethod = row["InputMethod"].ConvertTo<string>(string.Empty);
                        detail.PresetParameter = row["PresetParameter"].ConvertTo<string>(string.Empty);

                        this.potrolCheckDetailListItems.Add(detail);
                    }
                }
                catch (Exception ex)
                {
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
        /// 绑定查询出来的历史检测明细项目
        /// </summary>
        /// <returns></returns>
        public async Task BindHistDataDetail()
        {
            try
            {
                // History covers every PID of the inspection order, grouped by PID and then by
                // item Sort.
                var sql = @"select * from VW_QCS_CheckOrderPID_Special_CheckDetail where MID=@MID order by PID,Sort";
                var dic = new Dictionary<string, object>
                {
                    { "MID", string.IsNullOrWhiteSpace(qcsCheckOrder.ID) ? Guid.Empty.ToString() : qcsCheckOrder.ID }
                };

                // isBindPID is true so each history row keeps its own PID and quantities.
                await BindItemData(sql, true, dic);
            }
            catch (Exception ex)
            {
                IsShowEmptyListItems = true;
                ShowListItemsMsg = ex.Message;
            }
        }

        /// <summary>
        /// 扫描值是否符合要求
        /// </summary>
        /// <returns></returns>
        public async Task<bool> ScanCheckValue()
        {
            var isError = true;
            // The value is first checked locally against the item's rule type, limits and matching
            // string. The result goes to the procedure as text in the IsCheck parameter, alongside
            // the raw value.
            var isCheck = await Utility.Utility.IsCheckValue(checkorderdetail.RuleType, checkorderdetail.CheckValue, checkorderdetail.TLLimit, checkorderdetail.TULimit, 0, checkorderdetail.MatchingString, "");
            var msgs = "数据异常";

            var dic = new Dictionary<string, object>
            {
                { "CheckID", checkorderdetail.PatrolOrderDetailPIDCheck_ID ?? "" },
                { "CheckValue", checkorderdetail.CheckValue ?? "" },
                { "PartTarckMethodVal", checkorderdetail.PartTarckMethodVal ?? "" },
                { "IsCheck", isCheck.ToString() },
                { "UserID", $"{AppData.session.CurrentUser.UserID}" }
            };
            var result = @"exec [dbo].[SP_QCS_CheckOrderPIDCheck_Special] @CheckID,@CheckValue,@PartTarckMethodVal,@IsCheck,@UserID";
            var sqlvalue = await AppData.session.GetData(result, dic);
            // The procedure replies with one result set for a rejected value and two for an
            // accepted one.
            if (sqlvalue != null && sqlvalue.Count > 0)
            {
                if (sqlvalue.Count == 1)
                {
                    var dt = sqlvalue["Table"].ToArray();
                    if (dt.Length > 0)
                    {
                        var row = dt.FirstOrDefault();
                        // A missing States value is treated as 0.
                        var stat = row["States"].ConvertTo<int>(0);
                        var val = row["Value"].ConvertTo<string>();
                        msgs = row["Msg"].ConvertTo<string>();
                        var errmsg = await AppData.session.GetMsg(msgs);
                        // The rejection template receives the entered value as {0}, the
                        // procedure's Value as {1} and the States code as {2}; isError stays true,
                        // so it is shown below.
                        msgs = string.Format(errmsg, checkorderdetail.CheckValue, val, stat);
                    }
                }
                else if (sqlvalue.Count == 2)
                {
                    // Only the first result set is read on acceptance.
                    var dt = sqlvalue["Table"].ToArray();
                    if (dt.Length > 0)
                    {
                        isError = false;

                        var row = dt.FirstOrDefault();
                        msgs = row["Msg"].ConvertTo<string>();
                        var errmsg = await AppData.session.GetMsg(msgs);
                        // The formatted success text is built but never shown, because isError is
                        // already false.
                        msgs = string.Format(errmsg, checkorderdetail.CheckValue);

                        this.checkorderdetail.CheckQty = row["CheckQty"].ConvertTo<string>("");
                        this.checkorderdetail.OKQty = row["OKQty"].ConvertTo<decimal>(0M);
                        this.checkorderdetail.NGQty = row["NGQty"].ConvertTo<decimal>(0M);

                        qcsCheckOrder.CheckStatus = row["CheckStatus"].ConvertTo<string>("");
                        IsBeginDate = row["IsBeginDate"].ConvertTo<bool>(false);
                        // BeginDate is overwritten only when the procedure flags it, so an earlier
                        // start time otherwise survives.
                        if (this.IsBeginDate)
                            this.checkorderdetail.BeginDate = row["BeginDate"].ConvertTo<DateTime>(DateTime.MinValue);
                        this.IsEndDate = row["IsEndDate"].ConvertTo<bool>(false);
                    }
                }
            }

            if (isError)
            {
                // For a null or empty reply the default text is shown as it stands, without a
                // GetMsg lookup.
                await AppData.ShowMsg("系统提醒", msgs, true, 1500);
            }

            return !isError;
        }

        /// <summary>
        /// 获取接口数据
        /// </summary>
        /// <returns></returns>
        public async Task<string> GetInterfaceVal()
        {
            var CheckValue = "";

            string InputMethod = checkorderdetail.InputMethod.ConvertTo<string>("");
            string PresetParameter = checkorderdetail.PresetParameter.ConvertTo<string>("");
            string Unit = checkorderdetail.Unit.ConvertTo<string>("");
            string cscheckvalue = "";
            // Builds a parenthesised argument list whose shape depends on InputMethod. For
            // example, in the default case a CheckValue of " 12.5 " with PresetParameter "mm"
            // gives "(12.5,mm)", or "(12.5)" when no preset is set.
            switch (InputMethod)
            {
                case "GetIntervalTime":
                    // Arguments: the trimmed value, the PID detail record ID and the unit.
                    cscheckvalue = "(" + checkorderdetail.CheckValue.ToString().Trim() + "," + checkorderdetail.PatrolOrderDetailPID_ID.ConvertTo<string>(Guid.Empty.ToString()) + "," + Unit + ")";
                    break;
                case "GetDevicePID":
                    // Both device methods get the same arguments: PID, trimmed value, the
                    // deviceCode field and the scatter order ID.
                    cscheckvalue = "(" + checkorderdetail.PID.ConvertTo<string>("") + "," + checkorderdetail.CheckValue.ToString().Trim() + "," + deviceCode + "," + scatterOrder.ID.ConvertTo<string>(Guid.Empty.ToString()) + ")";
                    break;
                case "GetDeviceZXPID":
                    cscheckvalue = "(" + checkorderdetail.PID.ConvertTo<string>("") + "," + checkorderdetail.CheckValue.ToString().Trim() + "," + deviceCode + "," + scatterOrder.ID.ConvertTo<string>(Guid.Empty.ToString()) + ")";
                    break;
                default:
                    if (PresetParameter == "")
                        cscheckvalue = "(" + checkorderdetail.CheckValue.ToString().Trim() + ")";
                    else
                        cscheckvalue = "(" + checkorderdetail.CheckValue.ToString().Trim() + "," + PresetParameter + ")";
                    break;
            }
            // The method path, name and argument list are joined into one string for
            // PageHelper.InvokeMethod. The result is cast to Task<(object, string)>, so any other
            // return type makes the cast throw; only Item1 is used.
            var abc = await (Task<(object, string)>)PageHelper.InvokeMethod("MUYAMES..CheckRuleMethod.." + InputMethod + cscheckvalue);
            CheckValue = abc.Item1.ConvertTo<string>("");
            // Reached only when the invocation and cast succeed.
            await AppData.CloseWaitForm();
            return CheckValue;
        }

        /// <summary>
        /// 绑定行
        /// </summary>
        /// <param name="sqlvalue"></param>
        private async void BindRow(Newtonsoft.Json.Linq.JObject sqlvalue)
        {
            // Requires "Table"; "Table1" is then read without a presence check.
            if (sqlvalue != null && sqlvalue.Count > 0 && sqlvalue.ContainsKey("Table"))
            {
                try
                {
                    // Every row overwrites the same scatterOrder, so with several rows the last
                    // one wins; the same holds for executiveOrder below.
                    foreach (var row in sqlvalue["Table"].ToArray())
                    {
                        this.scatterOrder.ID = row["ID"].ConvertTo<string>(string.Empty);
                        this.scatterOrder.Number = row["Number"].ConvertTo<string>(string.Empty);
                        this.scatterOrder.ScatterOrderStatus = row["ScatterOrderStatus"].ConvertTo<string>(string.Empty);
                        this.scatterOrder.PartCode = row["PartCode"].ConvertTo<string>(string.Empty);
                        this.scatterOrder.PartName = row["PartName"].ConvertTo<string>(string.Empty);
                        this.scatterOrder.SiteCode = row["SiteCode"].ConvertTo<string>(string.Empty);
                        this.scatterOrder.SiteName = row["SiteName"].ConvertTo<string>(string.Empty);
                        this.scatterOrder.PartSpec = row["PartSpec"].ConvertTo<string>(string.Empty);
                        this.scatterOrder.WorkStationCode = row["WorkStationCode"].ConvertTo<string>(string.Empty);
                        this.scatterOrder.WorkStationName = row["WorkStationName"].ConvertTo<string>(string.Empty);
                        this.scatterOrder.CreateDate = row["CreateDate"].ConvertTo<DateTime>();
                        this.scatterOrder.StartDate = row["StartDate"].ConvertTo<DateTime>();
                        this.scatterOrder.PlanEndDate = row["PlanEndDate"].ConvertTo<DateTime>();
                        this.scatterOrder.EndDate = row["EndDate"].ConvertTo<DateTime>();
                        this.scatterOrder.ProcessStep = row["ProcessStep"].ConvertTo<string>(string.Empty);
                        this.scatterOrder.ProcessStepDescription = row["ProcessStepDescription"].ConvertTo<string>(string.Empty);
                        this.scatterOrder.ProcessStepCode = row["ProcessStepCode"].ConvertTo<string>(string.Empty);
                        this.scatterOrder.ProcessStepName = row["ProcessStepName"].ConvertTo<string>(string.Empty);
                        this.scatterOrder.ProcessType = row["ProcessType"].ConvertTo<string>(string.Empty);
                        this.scatterOrder.ProcessTypeName = row["ProcessTypeName"].ConvertTo<string>(string.Empty);
                        this.scatterOrder.Qty = row["Qty"].ConvertTo<decimal>(0M);
                        this.scatterOrder.OKQty = row["OKQty"].ConvertTo<decimal>(0M);
                        this.scatterOrder.NGQty = row["NGQty"].ConvertTo<decimal>(0M);
                        // BUserCode is filled from the SecurityStaffCode column.
                        this.scatterOrder.BUserCode = row["SecurityStaffCode"].ConvertTo<string>(string.Empty);
                        this.scatterOrder.DeviceCode = row["DeviceCode"].ConvertTo<string>(string.Empty);
                        this.scatterOrder.DeviceName = row["DeviceName"].ConvertTo<string>(string.Empty);
                        this.scatterOrder.ShiftGroup = row["ShiftGroup"].ConvertTo<string>(string.Empty);
                        this.scatterOrder.ShiftGroupName = row["ShiftGroupName"].ConvertTo<string>(string.Empty);

                    }
                    foreach (var row in sqlvalue["Table1"].ToArray())
                    {
                        this.executiveOrder.ID = row["ID"].ConvertTo<string>(string.Empty);
                        this.executiveOrder.Number = row["Number"].ConvertTo<string>("");
                        this.executiveOrder.SiteCode = row["SiteCode"].ConvertTo<string>("");
                        this.executiveOrder.SiteName = row["SiteName"].ConvertTo<string>("");
                        this.executiveOrder.ExecutiveOrderStatus = row["ExecutiveOrderStatus"].ConvertTo<string>("");
                        // CreateDate is taken from the PIDCreateDate column, not from a CreateDate
                        // column.
                        this.executiveOrder.CreateDate = row["PIDCreateDate"].ConvertTo<DateTime>(DateTime.MinValue);
                        this.executiveOrder.PlanProduceLineCode = row["PlanProduceLineCode"].ConvertTo<string>("");
                        this.executiveOrder.PlanProduceLineName = row["PlanProduceLineName"].ConvertTo<string>("");
                        this.executiveOrder.PartCode = row["PartCode"].ConvertTo<string>("");
                        this.executiveOrder.PartName = row["PartName"].ConvertTo<string>("");
                        this.executiveOrder.PartSpec = row["PartSpec"].ConvertTo<string>("");
                        this.executiveOrder.BeginDate = row["BeginDate"].ConvertTo<DateTime>(DateTime.MinValue);
                        this.executiveOrder.Qty = row["Qty"].ConvertTo<decimal>(0M);
                        this.executiveOrder.PrintQty = row["PrintQty"].ConvertTo<decimal>(0M);
                        this.executiveOrder.EndDate = row["EndDate"].ConvertTo<DateTime>(DateTime.MinValue);
                    }
                }
                catch (Exception ex)
                {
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
        /// 检测备注
        /// </summary>
        /// <returns></returns>
        public async Task<bool> SaveNote()
        {
            var isError = true;
            var msgs = "保存明细备注异常";

            var dic = new Dictionary<string, object>
            {
                { "ID", checkorderdetail.PatrolOrderDetailPIDCheck_ID ?? "" },
                { "Note", checkorderdetail.Note ?? "" }
            };
            // Changes only the Note of the one check item identified by
            // PatrolOrderDetailPIDCheck_ID.
            var result = @"UpDate MES_PatrolOrderDetailPIDCheck set Note=@Note where ID=@ID";
            // The DoSQL result is read as an affected-row count, with 0 when it does not convert.
            var rows = (await AppData.session.DoSQL(result, dic)).ConvertTo<int>(0);
            // Success requires at least one updated row, so an unknown or blank ID shows the fixed
            // error text and returns false.
            if (rows > 0)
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
