/*
 * Drives an inspection page: it loads one inspection order header, takes a scanned product
 * identifier, asks the database whether that identifier has an inspection record, lists that
 * record's check items, submits each entered check value, and saves notes on single items. All
 * methods share three objects: qcsCheckOrder holds the header, checkorderdetail holds the scanned
 * identifier and the item being worked on, and potrolCheckDetailListItems is the list the page
 * shows. GetScatter has to run first, because ScanPID sends the header Number and
 * BindHistDataDetail filters by the header ID. ScanPID then sets CheckOrderPID_ID, which
 * BindDataDetailPIDCheck uses to fetch items, while ScanCheckValue and SaveNote use the item ID
 * held in checkorderdetail. Failures go either to ShowListItemsMsg with IsShowEmptyListItems set,
 * or to a popup, and the boolean results tell the caller whether to go on.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using JALRANO.Core;
using JALRANO.Utility;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace JALRANO.MES
{
    /// <summary>
    /// Flags in the properties region switch page sections on and off; the IsShowRO and IsShowCD
    /// setters also change other flags or texts, as noted at those setters.
    /// </summary>
    public class RKCheckOrderDetailViewModel : BaseViewModel<RKCheckOrderDetail>
    {
        #region 属性 --------------------------------
        /// <summary>
        /// 巡检单头
        /// </summary>
        public QCSCheckOrder qcsCheckOrder { get; set; }

        /// <summary>
        /// 母卷工单
        /// </summary>
        public ScatterOrder scatterOrder { get; set; }

        /// <summary>
        /// 成品工单
        /// </summary>
        public ExecutiveOrder executiveOrder { get; set; }

        /// <summary>
        /// 扫描检验对象
        /// </summary>
        public RKCheckOrderDetail checkorderdetail { get; set; }

        /// <summary>
        /// 巡检单头组
        /// </summary>
        public ObservableCollection<RKCheckOrderDetail> potrolCheckDetailListItems { get; set; }

        /// <summary>
        /// 保存按钮
        /// </summary>
        private string nextbtntitle;
        public string NextBtnTitle
        {
            get { return nextbtntitle; }
            set { this.SetProperty(ref nextbtntitle, value); }
        }
        /// <summary>
        /// 扫描按钮
        /// </summary>
        private string scanbtntitle;
        public string ScanBtnTitle
        {
            get { return scanbtntitle; }
            set { this.SetProperty(ref scanbtntitle, value); }
        }
        /// <summary>
        /// PID
        /// </summary>
        private string scantext;
        public string ScanText
        {
            get { return scantext; }
            set { this.SetProperty(ref scantext, value); }
        }
        /// <summary>
        /// 显示PID
        /// </summary>
        private bool isshowscantext;
        public bool IsShowScanText
        {
            get { return isshowscantext; }
            set { this.SetProperty(ref isshowscantext, value); }
        }
        /// <summary>
        /// 显示EO
        /// </summary>
        private bool isshoweo;
        public bool IsShowEO
        {
            get { return isshoweo; }
            set { this.SetProperty(ref isshoweo, value); }
        }
        /// <summary>
        /// 显示RO
        /// </summary>
        private bool isshowro;
        public bool IsShowRO
        {
            get { return isshowro; }
            set
            { 
                this.SetProperty(ref isshowro, value);
                // Turning this on also shows the EO section and relabels the scan button with the
                // product-identifier text. Turning it off changes only this flag, so IsShowEO and
                // ScanBtnTitle keep their last values.
                if(isshowro)
                {
                    this.IsShowEO = true;
                    this.ScanBtnTitle = "产品标识";
                }
            }
        }
        /// <summary>
        /// 显示CD
        /// </summary>
        private bool isshowcd;
        /// <summary>
        /// 显示ck
        /// </summary>
        public bool IsShowCD
        {
            get { return isshowcd; }
            // After every set, IsShowScanText is the opposite of IsShowCD: true hides the
            // scanned-text section and false shows it.
            set { this.SetProperty(ref isshowcd, value);
                if (isshowcd)
                {
                    this.IsShowScanText = false;
                }
                else
                {
                    this.IsShowScanText = true;
                }
            }
        }

        private bool _isShowEmptyListItems;

        public bool IsShowEmptyListItems
        {
            get { return _isShowEmptyListItems; }
            set { SetProperty(ref _isShowEmptyListItems, value); }
        }

        private string _showListItemsMsg;

        public string ShowListItemsMsg
        {
            get { return _showListItemsMsg; }
            set { SetProperty(ref _showListItemsMsg, value); }
        }
        /// <summary>
        /// 显示OK
        /// </summary>
        private bool isshowok;
        public bool IsShowOK
        {
            get { return isshowok; }
            set { this.SetProperty(ref isshowok, value); }
        }
        /// <summary>
        /// 显示NG
        /// </summary>
        private bool isshowng;
        public bool IsShowNG
        {
            get { return isshowng; }
            set { this.SetProperty(ref isshowng, value); }
        }

        /// <summary>
        /// 显示历史纪录
        /// </summary>
        private bool isshowhis;
        /// <summary>
        /// ScanPID sets this to true when the scanned identifier already has an inspection record,
        /// and to false when the procedure reports any other message.
        /// </summary>
        public bool IsShowHis
        {
            get { return isshowhis; }
            set { this.SetProperty(ref isshowhis, value); }
        }
        #endregion

        #region 变量 --------------------------------
        public string CheckGroupType = "";
        public string CheckType = "";        
        /// <summary>
        /// 是否刷新开始日期
        /// </summary>
        public bool IsBeginDate;
        /// <summary>
        /// 是否完成检验
        /// </summary>
        public bool IsEndDate;
        /// <summary>
        /// 截取PID的规则
        /// </summary>
        public string strRule;
        /// <summary>
        /// 站点
        /// </summary>
        public string workStation;
        /// <summary>
        /// 设备编码
        /// </summary>
        public string deviceCode;

        #endregion
        #region 构造函数 --------------------------------
        /// <summary>
        /// The constructor creates empty objects, so every method can read their members without a
        /// null check. Blank IDs are replaced by the Guid.Empty string before they are sent as
        /// query parameters.
        /// </summary>
        public RKCheckOrderDetailViewModel()
        {
            potrolCheckDetailListItems = new ObservableCollection<RKCheckOrderDetail>();
            qcsCheckOrder = new QCSCheckOrder();
            scatterOrder = new ScatterOrder();
            executiveOrder = new ExecutiveOrder();
            checkorderdetail = new RKCheckOrderDetail();
        }
        #endregion
        #region 方法 ------------------------------------
        /// <summary>
        /// 取得工单信息
        /// </summary>
        /// <returns></returns>
        public async Task GetScatter()
        {
            // Loads the header row for qcsCheckOrder.ID from the inspection-order view and copies
            // it into qcsCheckOrder through BindRow. An exception here only sets ShowListItemsMsg
            // and does not reach the caller.
            try
            {
                #region 组织参数
                // A blank header ID is replaced by the Guid.Empty string, so the @ID parameter is
                // always GUID text rather than null or blank.
                Dictionary<string, object> param = new Dictionary<string, object>
                {
                    { "ID", !string.IsNullOrWhiteSpace(qcsCheckOrder.ID) ? qcsCheckOrder.ID : Guid.Empty.ToString() }
                };
                #endregion
                #region 取得工单信息SQL
                // string.Format has no arguments here, so the text is used as it stands; the ID is
                // bound through @ID and is not formatted into the SQL.
                string strSQL = string.Format(@"select * from VW_QCS_CheckOrder_RK where ID = @ID;");
                #endregion
                JObject sqvalue = await AppData.session.GetData(strSQL, param);
                // BindRow is async void and is not awaited. Its copy loop contains no await,
                // though, so qcsCheckOrder is already filled when GetScatter continues. Only its
                // NotContext message lookups can finish later.
                BindRow(sqvalue);
            }
            catch (Exception ex)
            {
                ShowListItemsMsg = ex.Message;
            }
        }
        /// <summary>
        /// 扫描产品标识
        /// </summary>
        /// <returns></returns>
        public async Task<bool> ScanPID()
        {
            // isError starts true and the method returns its negation. Every early return and
            // every reply that matches no success case therefore yields false.
            bool isError = true;
            // An empty scan returns false without showing any message.
            if (string.IsNullOrWhiteSpace(this.ScanText))
            {
                return !isError;
            }
            // The workstation is only checked for presence here; the procedure call below does not
            // send it.
            if (string.IsNullOrEmpty(this.workStation))
            {
                string msg = await AppData.session.GetMsg("NotExistsWorkStation");
                await AppData.ShowMsg("系统提醒", msg, true, 1500);
                return !isError;
            }
            // Clears the completion flag left by the previous identifier; ScanCheckValue sets it
            // again from the procedure's reply.
            this.IsEndDate = false;
            // Every occurrence of strRule is removed, not only a leading one. With strRule "P:"
            // the scan "P:123" becomes "123", and a blank rule leaves the text unchanged. The
            // stripped text is written back to ScanText, so the page shows it too.
            this.ScanText = string.IsNullOrWhiteSpace(strRule) ? ScanText : ScanText.Replace(strRule, "");
            this.checkorderdetail.PID = this.ScanText;
            // The check date is taken from the server clock, not from the device.
            this.checkorderdetail.CheckDate = await AppData.session.GetServerTime();
            // Message key used when the procedure gives no usable reply; GetMsg resolves it before
            // the popup is shown.
            string msgs = "数据异常";

            // Null values are sent as empty strings. Number stays empty until GetScatter has
            // loaded the header.
            Dictionary<string, object> param = new Dictionary<string, object>
            {
                { "Number", this.qcsCheckOrder.Number ?? string.Empty },
                { "PID", this.ScanText ?? string.Empty },
                { "UserID", AppData.session.CurrentUser.UserID ?? string.Empty }
            };
            string strSQL = @"exec [dbo].[SP_QCS_CheckOrderPID_RK] @Number,@PID,@UserID";
            // Each key of the returned JObject is one result set, named Table, Table1 and so on.
            // The number of result sets decides which kind of reply this is.
            JObject olditemvalue = await AppData.session.GetData(strSQL, param);
            if (olditemvalue != null && olditemvalue.Count > 0)
            {
                // One result set holds a status row whose Msg is either ExistCheckOrder or the key
                // of an error message.
                if (olditemvalue.Count == 1)
                {
                    JToken[] rows = olditemvalue["Table"].ToArray();
                    if (rows.Length > 0)
                    {
                        var row = rows.FirstOrDefault();
                        // States defaults to 1 when the column is missing. The value 2 means the
                        // row also carries the current quantities and the identifier's status and
                        // result.
                        int stat = Common.ConvertTo(row["States"], 1);
                        msgs = Common.ConvertTo<string>(row["Msg"]);
                        #region 查询历史记录
                        if (stat == 2)
                        {
                            qcsCheckOrder.CheckOrderQty = Common.ConvertTo(row["CheckOrderQty"], "");
                            qcsCheckOrder.OKQty = Common.ConvertTo(row["OKQty"], 0M);
                            qcsCheckOrder.NGQty = Common.ConvertTo(row["NGQty"], 0M);
                            this.checkorderdetail.CheckStatus = Common.ConvertTo(row["CheckStatus"], "");
                            this.checkorderdetail.CheckResult = Common.ConvertTo(row["CheckResult"], false);
                        }
                        #endregion

                        // Success path: store the record ID and the header start date, then load
                        // that record's check items and show the history section.
                        if (msgs == "ExistCheckOrder")
                        {
                            isError = false;
                            #region 加载检验履历
                            this.checkorderdetail.CheckOrderPID_ID = Common.ConvertTo(row["ID"], "");
                            // BeginDate falls back to DateTime.MinValue when the column is null.
                            this.qcsCheckOrder.BeginDate = Common.ConvertTo(row["BeginDate"], DateTime.MinValue);
                            await this.BindDataDetailPIDCheck();
                            this.IsShowHis = true;
                            #endregion
                        }
                        else
                        {
                            // Any other Msg is an error. CheckOrderPID_ID is set to the Guid.Empty
                            // string, the item list is reloaded with it and the history section is
                            // hidden. The Msg value then becomes the key of the popup text.
                            isError = true;
                            this.checkorderdetail.CheckOrderPID_ID = Guid.Empty.ToString();
                            await BindDataDetailPIDCheck();
                            this.IsShowHis = false;
                        }
                    }
                    else
                    {
                        // An empty status table falls back to NotExistCheckRule as the message
                        // key.
                        msgs = "NotExistCheckRule";
                    }
                }
                else if (olditemvalue.Count == 2)
                {
                    // Two result sets always count as success, whatever Msg says. Table carries
                    // the message, and Table1 carries the record ID, quantities and status.
                    isError = false;
                    JToken[] rows = olditemvalue["Table"].ToArray();
                    if (rows.Length > 0)
                    {
                        var row = rows.FirstOrDefault();
                        msgs = Common.ConvertTo<string>(row["Msg"]);
                        #region 查询检验规则
                        JToken[] rowms = olditemvalue["Table1"].ToArray();
                        if (rowms.Length > 0)
                        {
                            var rowm = rowms.FirstOrDefault();
                            qcsCheckOrder.CheckOrderQty = Common.ConvertTo(rowm["CheckOrderQty"], "");
                            qcsCheckOrder.OKQty = Common.ConvertTo(rowm["OKQty"], 0M);
                            qcsCheckOrder.NGQty = Common.ConvertTo(rowm["NGQty"], 0M);
                            this.checkorderdetail.CheckOrderPID_ID = Common.ConvertTo(rowm["ID"], "");
                            this.checkorderdetail.CheckStatus = Common.ConvertTo(rowm["CheckStatus"], "");
                            this.checkorderdetail.CheckResult = Common.ConvertTo(row["CheckResult"], false);
                            #region 加载检验项目
                            // Items are loaded only when Table1 has a row, because
                            // CheckOrderPID_ID is set from that row just above.
                            await BindDataDetailPIDCheck();
                            #endregion
                        }
                        else
                        {
                            msgs = "NotExistCheckRule";
                        }
                        #endregion
                    }
                    else
                    {
                        msgs = "NotExistCheckRule";
                    }
                }                
            }
            // A null reply, or one with zero or more than two result sets, also reaches this point
            // with the default key.
            if (isError)
            {
                var msg = await AppData.session.GetMsg(msgs);                
                // The looked-up text is formatted with the stripped PID as argument {0}.
                await AppData.ShowMsg("系统提醒",string.Format(msg, this.checkorderdetail.PID) , true,1500);
            }
            return !isError;
        }
        /// <summary>
        /// 设置绑定
        /// </summary>
        /// <returns></returns>
        public async Task BindDataDetailPIDCheck()
        {
            // Fetches the check items of the record in checkorderdetail.CheckOrderPID_ID, leaving
            // out deleted rows and ordering by Sort. BindItemData is told not to read PID columns,
            // so every row shows the scanned identifier.
            try
            {
                #region 组织SQL
                Dictionary<string, object> param = new Dictionary<string, object>
                {
                    { "MID", !string.IsNullOrWhiteSpace(checkorderdetail.CheckOrderPID_ID) ?  checkorderdetail.CheckOrderPID_ID : Guid.Empty.ToString() }
                };
                string strSQL = @"select * from VW_MES_PatrolOrderDetailPIDCheck where MID=@MID and IsDelete =0 order by Sort";
                #endregion
                await BindItemData(strSQL, param, false);
            }
            catch (Exception ex)
            {
                IsShowEmptyListItems = true;
                ShowListItemsMsg = ex.Message;
            }
        }

        /// <summary>
        /// Runs the query and replaces the page list with one RKCheckOrderDetail per row of Table.
        /// isBindPID chooses where each row's PID and quantities come from: true reads them from
        /// the row itself, as the history query supplies them, and false copies them from
        /// checkorderdetail.
        /// </summary>
        private async Task BindItemData(string sql, Dictionary<string, object> param, bool isBindPID)
        {
            JObject sqvalue = await AppData.session.GetData(sql, param);
            // A null or empty reply, or one without Table, leaves the current list untouched and
            // shows the NotContext message instead.
            if (sqvalue != null && sqvalue.Count > 0 && sqvalue.ContainsKey("Table"))
            {
                try
                {
                    // The list is cleared before it is filled, so a Table with no rows leaves it
                    // empty. An exception part way through leaves only the rows added so far.
                    potrolCheckDetailListItems.Clear();
                    foreach (JToken row in sqvalue["Table"].ToArray())
                    {
                        #region 设置巡检单明细检验项目
                        RKCheckOrderDetail detailpidcheck = new RKCheckOrderDetail();
                        detailpidcheck.CheckOrderDetailPIDCheck_ID = Common.ConvertTo(row["ID"], string.Empty);
                        detailpidcheck.CheckOrderPID_ID = Common.ConvertTo(row["MID"], string.Empty);
                        detailpidcheck.Sort = Common.ConvertTo(row["Sort"], 0);
                        detailpidcheck.DetailDesc = Common.ConvertTo(row["DetailDesc"], string.Empty);
                        #region 规则
                        detailpidcheck.RuleType = Common.ConvertTo(row["RuleType"], string.Empty);
                        // Dates use ConvertTo without a default, unlike the string and number
                        // columns.
                        detailpidcheck.BeginDate = Common.ConvertTo<DateTime>(row["BeginDate"]);
                        detailpidcheck.EndDate = Common.ConvertTo<DateTime>(row["EndDate"]);
                        detailpidcheck.CheckValue = Common.ConvertTo(row["CheckValue"], string.Empty);
                        detailpidcheck.CheckResult = Common.ConvertTo(row["CheckResult"], false);
                        #endregion
                        #region 主单
                        if (isBindPID)
                        {
                            detailpidcheck.PID = Common.ConvertTo(row["PID"], string.Empty);
                            detailpidcheck.CheckOrderQty = Common.ConvertTo(row["CheckOrderQty"], string.Empty);
                            detailpidcheck.OKQty = Common.ConvertTo(row["OKQty"], 0M);
                            detailpidcheck.NGQty = Common.ConvertTo(row["NGQty"], 0M);
                        }
                        else
                        {
                            // These values are copied from checkorderdetail instead of being read
                            // from the row, so every item shows the scanned PID.
                            detailpidcheck.PID = this.checkorderdetail.PID;
                            detailpidcheck.CheckOrderQty = this.checkorderdetail.CheckOrderQty;
                            detailpidcheck.OKQty = this.checkorderdetail.OKQty;
                            detailpidcheck.NGQty = this.checkorderdetail.NGQty;
                        }
                        #endregion
                        #region 干扰因素
                        // Tolerance limits default to 0 when the column is null. ScanCheckValue
                        // passes them as the lower and upper bounds of its check.
                        detailpidcheck.TLLimit = Common.ConvertTo(row["TLLimit"], 0M);
                        detailpidcheck.TULimit = Common.ConvertTo(row["TULimit"], 0M);
                        detailpidcheck.MatchingString = Common.ConvertTo(row["MatchingString"], string.Empty);
                        detailpidcheck.Note= Common.ConvertTo(row["Note"], string.Empty);
                        #endregion
                        #region 设备接口
                        // These four columns drive GetInterfaceVal: InputMethod names the method
                        // to invoke, and PresetParameter and Unit become its extra arguments.
                        detailpidcheck.InputType = Common.ConvertTo(row["InputType"], string.Empty);
                        detailpidcheck.Unit = Common.ConvertTo(row["Unit"], string.Empty);
                        detailpidcheck.InputMethod = Common.ConvertTo(row["InputMethod"], string.Empty);
                        detailpidcheck.PresetParameter = Common.ConvertTo(row["PresetParameter"], string.Empty);
                        #endregion
                       potrolCheckDetailListItems.Add(detailpidcheck);
                        #endregion
                    }
                }
                catch (Exception ex)
                {
                    // Errors while reading rows are shown in the list's message area and are not
                    // thrown to the caller.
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
        /// 加载完检项目的历史纪录
        /// </summary>
        /// <returns></returns>
        public async Task BindHistDataDetail()
        {
            // Loads every checked item of every identifier in the header order, sorted by PID and
            // then by Sort. Each row carries its own PID and quantities.
            try
            {
                #region 组织SQL
                Dictionary<string, object> param = new Dictionary<string, object>
                {
                    { "MID", !string.IsNullOrWhiteSpace(qcsCheckOrder.ID) ? qcsCheckOrder.ID : Guid.Empty.ToString() }
                };
                string strSQL = @"select * from VW_QCS_CheckOrderPID_RK_CheckDetail where MID=@MID order by PID,Sort";
                #endregion
                await BindItemData(strSQL, param, true);
            }
            catch (Exception ex)
            {
                IsShowEmptyListItems = true;
                ShowListItemsMsg = ex.Message;
            }
        }
        /// <summary>
        /// 扫描值
        /// </summary>
        /// <returns></returns>
        public async Task<bool> ScanCheckValue()
        {
            // Success depends only on the shape of the procedure's reply, not on the local
            // judgment r.
            bool isError = true;
            // Judges the entered value locally against the item's rule type, lower and upper
            // limits and matching string. The boolean is sent to the procedure as the text True or
            // False.
            bool r = await Utility.Utility.IsCheckValue(this.checkorderdetail.RuleType, this.checkorderdetail.CheckValue, this.checkorderdetail.TLLimit, this.checkorderdetail.TULimit, 0, this.checkorderdetail.MatchingString, "");

            // Fallback popup text for a reply with no usable data. Unlike in ScanPID, this text is
            // shown as it stands and is not looked up.
            string msgs = "数据异常";

            // Param is always sent empty.
            Dictionary<string, object> param = new Dictionary<string, object>
            {
                { "ID", this.checkorderdetail.CheckOrderDetailPIDCheck_ID ?? string.Empty },
                { "CheckValue", this.checkorderdetail.CheckValue ?? string.Empty },
                { "Param", "" },
                { "Result", r.ToString() },
                { "UserID", AppData.session.CurrentUser.UserID ?? string.Empty }
            };
            string strSQL = @"exec [dbo].[SP_QCS_CheckOrderPIDCheck_RK] @ID,@CheckValue,@Param,@Result,@UserID";
            JObject olditemvalue = await AppData.session.GetData(strSQL, param);
            if (olditemvalue != null && olditemvalue.Count > 0)
            {
                if (olditemvalue.Count == 1)
                {
                    // One result set means the value was rejected. The key from Msg is looked up
                    // and formatted with the entered value as {0}, the returned Value as {1} and
                    // States as {2}.
                    JToken[] rows = olditemvalue["Table"].ToArray();
                    if (rows.Length > 0)
                    {
                        var row = rows.FirstOrDefault();
                        int stat = Common.ConvertTo(row["States"], 0);
                        string val = Common.ConvertTo<string>(row["Value"]);
                        var strmsg = Common.ConvertTo<string>(row["Msg"]);
                        var msg = await AppData.session.GetMsg(strmsg);
                        msgs = string.Format(msg, this.checkorderdetail.CheckValue, val, stat);
                    }
                }
                else if (olditemvalue.Count == 2)
                {
                    // Two result sets mean the value was stored. The first row carries the new
                    // header status and quantities, plus the item's own status and result.
                    JToken[] rows = olditemvalue["Table"].ToArray();
                    if (rows.Length > 0)
                    {
                        isError = false;
                        var row = rows.FirstOrDefault();
                        var strmsg = Common.ConvertTo<string>(row["Msg"]);
                        var msg = await AppData.session.GetMsg(strmsg);
                        msgs = string.Format(msg, this.checkorderdetail.CheckValue);
                        #region 检验状态
                        qcsCheckOrder.CheckStatus = Common.ConvertTo(row["MCheckStatus"], "");
                        qcsCheckOrder.CheckOrderQty = Common.ConvertTo(row["CheckOrderQty"], "");
                        qcsCheckOrder.OKQty = Common.ConvertTo(row["OKQty"], 0M);
                        qcsCheckOrder.NGQty = Common.ConvertTo(row["NGQty"], 0M);
                        // The header start date is replaced only when the reply says this value
                        // set the start date.
                        this.IsBeginDate = Common.ConvertTo(row["IsBeginDate"], false);
                        if (this.IsBeginDate)
                        {
                            qcsCheckOrder.BeginDate = Common.ConvertTo(row["BeginDate"], DateTime.MinValue);
                        }
                        // IsEndDate tells the caller whether the whole inspection is finished
                        // after this value.
                        this.IsEndDate = Common.ConvertTo(row["IsEndDate"], false);
                        this.checkorderdetail.CheckStatus = Common.ConvertTo(row["CheckStatus"], "");
                        this.checkorderdetail.CheckResult = Common.ConvertTo(row["CheckResult"], false);
                        #endregion
                    }
                }
            }
            // Only failures show a popup; success returns true without a message.
            if (isError)
            {
                await AppData.ShowMsg("系统提醒", msgs, true,1500);
            }
            return !isError;
        }
        /// <summary>
        /// 设备值传值
        /// </summary>
        /// <returns></returns>
        public async Task<string> GetInterfaceVal()
        {
            // Builds the argument text for the rule method named by the current item's InputMethod
            // and invokes it by name through PageHelper. The returned value is handed back as a
            // string.
            string CheckValue = "";
            string MethodType = Common.ConvertTo(this.checkorderdetail.InputMethod,"");
            string Parameter = Common.ConvertTo(this.checkorderdetail.PresetParameter, "");
            string Unit = Common.ConvertTo(this.checkorderdetail.Unit, "");
            string P1 = "";
            // Arguments are joined with commas as plain text inside parentheses and appended to
            // the method name. For example, GetIntervalTime with CheckValue " 5 ",
            // CheckOrderPID_ID X and Unit min gives
            // MUYAMES..CheckRuleMethod..GetIntervalTime(5,X,min).
            switch (MethodType)
            {                
                // Interval check: the trimmed value, the record ID (the Guid.Empty string when
                // blank) and the unit.
                case "GetIntervalTime":
                    P1 = "(" + this.checkorderdetail.CheckValue.ToString().Trim() + "," + Common.ConvertTo(this.checkorderdetail.CheckOrderPID_ID, Guid.Empty.ToString()) + "," + Unit + ")";
                    break;
                // Both device methods take the scanned PID, the trimmed value, deviceCode and the
                // scatter order ID, in that order.
                case "GetDevicePID":
                case "GetDeviceZXPID":
                    P1 = "(" + Common.ConvertTo(this.checkorderdetail.PID, "") + "," + this.checkorderdetail.CheckValue.ToString().Trim() + "," + this.deviceCode + "," + Common.ConvertTo(this.scatterOrder.ID, Guid.Empty.ToString()) + ")";
                    break;
                // Any other method gets the trimmed value, plus PresetParameter when one is set.
                // Value 10 with parameter 2 gives (10,2); with no parameter it gives (10).
                default:
                    if (Parameter == "")
                        P1 = "(" + this.checkorderdetail.CheckValue.ToString().Trim() + ")";
                    else
                        P1 = "(" + this.checkorderdetail.CheckValue.ToString().Trim() + "," + Parameter + ")";
                    break;
            }

            (object value, string msg) = await PageHelper.InvokeMethod("MUYAMES.." + "CheckRuleMethod" + ".." + MethodType + P1);
            // Only the invoked method's value is converted to the result, with an empty string as
            // the default.
            CheckValue = Common.ConvertTo(value, "");

            // The wait form is closed after the invocation returns normally, before the value is
            // handed back.
            await AppData.CloseWaitForm();
            return CheckValue;
        }

        /// <summary>
        /// 设置行值
        /// </summary>
        /// <param name="sqlvalue"></param>
        private async void BindRow(JObject sqlvalue)
        {
            // Copies every column of the header view into qcsCheckOrder. As an async void method
            // it cannot be awaited, so failures during the copy are handled only by its own catch
            // block.
            if (sqlvalue != null && sqlvalue.Count > 0)
            {
                if (sqlvalue.ContainsKey("Table"))
                {
                    try
                    {
                        // Each row overwrites the same qcsCheckOrder, so if the view returns
                        // several rows the last one wins.
                        foreach (JToken row in sqlvalue["Table"].ToArray())
                        {                          
                            qcsCheckOrder.ID = Common.ConvertTo(row["ID"], string.Empty);
                            qcsCheckOrder.Number = Common.ConvertTo(row["Number"], string.Empty);
                            qcsCheckOrder.BeginDate = Common.ConvertTo<DateTime>(row["BeginDate"]);
                            qcsCheckOrder.EndDate = Common.ConvertTo<DateTime>(row["EndDate"]);
                            qcsCheckOrder.CheckStatus = Common.ConvertTo(row["CheckStatus"], string.Empty);
                            qcsCheckOrder.CheckResult = Common.ConvertTo(row["CheckResult"], false);
                            qcsCheckOrder.Remark = Common.ConvertTo(row["Remark"], string.Empty);
                            qcsCheckOrder.Ratio = Common.ConvertTo(row["Ratio"],0M);
                            qcsCheckOrder.CheckRatio = Common.ConvertTo(row["CheckRatio"], 0M);
                            qcsCheckOrder.CheckOrderID = Common.ConvertTo(row["CheckOrderID"],string.Empty);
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
                            qcsCheckOrder.UpdateUserName = Common.ConvertTo(row["UpdateUserName"], string.Empty); ;
                            qcsCheckOrder.UpdateDate = Common.ConvertTo<DateTime>(row["UpdateDate"]);
                            qcsCheckOrder.SupplierCode = Common.ConvertTo(row["SupplierCode"], string.Empty);
                            qcsCheckOrder.SupplierName = Common.ConvertTo(row["SupplierName"], string.Empty);
                            qcsCheckOrder.Req = Common.ConvertTo(row["Req"], string.Empty);
                            // PIDQty defaults to an integer 0 and the other quantities default to
                            // a decimal 0, while CheckOrderQty is kept as text.
                            qcsCheckOrder.PIDQty = Common.ConvertTo(row["PIDQty"], 0);
                            qcsCheckOrder.OKQty = Common.ConvertTo(row["OKQty"], 0M);
                            qcsCheckOrder.NGQty = Common.ConvertTo(row["NGQty"], 0M);
                            qcsCheckOrder.SurplusQty = Common.ConvertTo(row["SurplusQty"], 0M);
                            qcsCheckOrder.LabelDetailQty = Common.ConvertTo(row["LabelDetailQty"], 0M);
                            qcsCheckOrder.CheckOrderQty = Common.ConvertTo(row["CheckOrderQty"], string.Empty);
                            qcsCheckOrder.SiteCode = Common.ConvertTo(row["SiteCode"], string.Empty);
                            qcsCheckOrder.SiteName = Common.ConvertTo(row["SiteName"], string.Empty);
                            qcsCheckOrder.RoutingID = Common.ConvertTo(row["RoutingID"],string.Empty);
                            qcsCheckOrder.RoutingCode = Common.ConvertTo(row["RoutingCode"], string.Empty);
                            qcsCheckOrder.RoutingDetailID = Common.ConvertTo(row["RoutingDetailID"],string.Empty);
                            qcsCheckOrder.ProcessStep = Common.ConvertTo(row["ProcessStep"], string.Empty);
                            qcsCheckOrder.ProcessStepCode = Common.ConvertTo(row["ProcessStepCode"], string.Empty);
                            qcsCheckOrder.ProcessStepName = Common.ConvertTo(row["ProcessStepName"], string.Empty);
                            qcsCheckOrder.ProcessStepDesciption = Common.ConvertTo(row["ProcessStepDesciption"], string.Empty);
                            qcsCheckOrder.ProcessTypeName = Common.ConvertTo(row["ProcessTypeName"], string.Empty);
                            qcsCheckOrder.IsCompletion = Common.ConvertTo(row["IsCompletion"], false);
                            qcsCheckOrder.IsProcessStepCheck = Common.ConvertTo(row["IsProcessStepCheck"], false);
                            qcsCheckOrder.IsAllCompleteFlag = Common.ConvertTo(row["IsAllCompleteFlag"], false);
                            qcsCheckOrder.ExecutiveOrderNumber = Common.ConvertTo(row["ExecutiveOrderNumber"], string.Empty);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Conversion errors go to the list message area rather than back to
                        // GetScatter.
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
            else
            {
                // A null or empty reply gets the same NotContext message as a reply without Table.
                IsShowEmptyListItems = true;
                ShowListItemsMsg = await AppData.session.GetMsg("NotContext");
            }
        }


        /// <summary>
        /// 保存备注
        /// </summary>
        /// <returns></returns>
        public async Task<bool> SaveNote()
        {
            // Writes checkorderdetail.Note onto the item row whose ID is
            // CheckOrderDetailPIDCheck_ID. Returns true only when the update reports at least one
            // row.
            bool isError = true;
            string msgs = "保存明细备注异常";

            Dictionary<string, object> param = new Dictionary<string, object>
            {
                { "ID", this.checkorderdetail.CheckOrderDetailPIDCheck_ID ?? string.Empty },
                { "Note", this.checkorderdetail.Note ?? string.Empty }
            };
            string strSQL = @"UpDate MES_PatrolOrderDetailPIDCheck set Note=@Note where ID=@ID";
            object o = await AppData.session.DoSQL(strSQL, param);
            // The DoSQL result is converted to an int with 0 as the default, so a result of 0, or
            // one that does not convert, counts as failure.
            if (Common.ConvertTo(o, 0) > 0)
            {
                isError = false;
            }

            // Failure shows the fixed note-saving error text; success shows nothing.
            if (isError)
            {
                await AppData.ShowMsg("系统提醒", msgs, true, 1500);
            }
            return !isError;
        }
        #endregion

    }
}
