/*
 * Drives an inspection screen for one check order. It loads the order header into qcsCheckOrder,
 * takes a scanned barcode, records per-item check values and notes, and fills
 * potrolCheckDetailListItems with either the barcode's items or the order's full history. Every
 * read and write goes through AppData.session as SQL text or stored-procedure calls, whose results
 * come back as a JObject of tables keyed "Table", "Table1". The expected order of calls is
 * GetScatter first, which sets Number, CheckType and ID; then ScanPID, which sets
 * checkorderdetail.CheckOrderPID_ID and reloads the item list; then ScanCheckValue or SaveNote on
 * the item the caller has copied into checkorderdetail. Failures appear either as a timed message
 * box or as text in ShowListItemsMsg.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using JALRANO.Core;
using Newtonsoft.Json.Linq;
using System.Windows.Input;
using System.Linq;
using Xamarin.Forms;
using JALRANO.MRO;
using Newtonsoft.Json;
using System.Collections.ObjectModel;
using JALRANO.Utility;
using System.Security.Cryptography;

namespace JALRANO.MES
{
    /// <summary>
    /// Bindable state for the screen. qcsCheckOrder is the order header, checkorderdetail is the
    /// barcode and the currently selected item, and potrolCheckDetailListItems holds the rows the
    /// list shows.
    /// </summary>
    public class ShipCheckOrderDetailViewModel : BaseViewModel<ShipCheckOrderDetail>
    {
        /// <summary>
        /// Text removed from every scanned barcode in ScanPID before use; when blank or whitespace,
        /// the scan is used unchanged.
        /// </summary>
        public string strRule;
        /// <summary>
        /// Written by ScanCheckValue from the procedure's IsBeginDate column; when true,
        /// qcsCheckOrder.BeginDate was refreshed from the same row.
        /// </summary>
        public bool IsBeginDate;
        /// <summary>
        /// Written by ScanCheckValue from the IsEndDate column and reset to false at the start of
        /// each ScanPID, so it only ever describes the barcode scanned last.
        /// </summary>
        public bool IsEndDate;
        /// <summary>
        /// ScanPID refuses to run while this is null or empty, showing the NotExistsWorkStation
        /// message and returning false.
        /// </summary>
        public string workStation;
        /// <summary>
        /// Passed as the third argument to the GetDevicePID and GetDeviceZXPID input methods in
        /// GetInterfaceVal.
        /// </summary>
        public string deviceCode;

        #region 属性变更处理

        /// <summary>
        /// Order header: filled by BindRow, then its counts, status and BeginDate are updated by
        /// ScanPID and ScanCheckValue.
        /// </summary>
        public QCSCheckOrder qcsCheckOrder { get; set; }

        /// <summary>
        /// Holds the scanned PID and, once the caller copies a selected row into it, that item's
        /// ID, value, limits and input settings used by ScanCheckValue, GetInterfaceVal and
        /// SaveNote.
        /// </summary>
        public ShipCheckOrderDetail checkorderdetail { get; set; }

        private bool isshoweo;
        private bool isshowro;
        private bool isshowcd;
        private bool isshowscantext;

        private string scantext;
        private string scanbtntitle;
        private string nextbtntitle;
        private bool _isShowEmptyListItems;
        private string _showListItemsMsg;

        private bool isshowok;
        private bool isshowng;

        private bool isshowhis;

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
            set
            {
                SetProperty(ref isshowro, value);
                // The side effects run on every set to true, even when the value was already true,
                // because SetProperty's result is not checked; setting false leaves IsShowEO and
                // ScanBtnTitle untouched.
                if (isshowro)
                {
                    this.IsShowEO = true;
                    this.ScanBtnTitle = "检验标签编码";
                }
            }
        }

        public bool IsShowCD
        {
            get { return isshowcd; }
            set
            {
                // IsShowScanText always ends up as the opposite of this value, so showing this
                // panel hides the scan text box and hiding it shows the box again.
                SetProperty(ref isshowcd, value);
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

        /// <summary>
        /// Only ever set to true in this class, by the load methods when a result has no "Table" or
        /// an exception is caught.
        /// </summary>
        public bool IsShowEmptyListItems
        {
            get { return _isShowEmptyListItems; }
            set { SetProperty(ref _isShowEmptyListItems, value); }
        }

        public string ShowListItemsMsg
        {
            get { return _showListItemsMsg; }
            set { SetProperty(ref _showListItemsMsg, value); }
        }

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

        public string CheckGroupType = "";
        public string CheckType = "";
        public ObservableCollection<ShipCheckOrderDetail> potrolCheckDetailListItems { get; set; }
        /// <summary>
        /// Creates empty instances so the load and scan methods can write into these objects and
        /// the list without null checks before the first query.
        /// </summary>
        public ShipCheckOrderDetailViewModel()
        {
            this.potrolCheckDetailListItems = new ObservableCollection<ShipCheckOrderDetail>();
            this.qcsCheckOrder = new QCSCheckOrder();
            this.checkorderdetail = new ShipCheckOrderDetail();
        }
        #endregion 属性变更处理

        #region 检验明细
        /// <summary>
        /// 获取头部信息
        /// </summary>
        /// <returns></returns>
        public async Task GetScatter()
        {
            // Loads the header row for qcsCheckOrder.ID from VW_QCS_CheckOrder and passes it to
            // BindRow; an exception's text goes to ShowListItemsMsg while IsShowEmptyListItems is
            // left unchanged.
            try
            {
                var sqlary = new Dictionary<string, object>();
                // Interpolating a null ID gives an empty string, so the parameter falls back to
                // Guid.Empty's text instead of being blank.
                sqlary.Add("ID", !String.IsNullOrWhiteSpace($"{qcsCheckOrder.ID}") ? $"{qcsCheckOrder.ID}" : Guid.Empty.ToString());
                var sql = string.Format("select * from VW_QCS_CheckOrder where ID = @ID;");
                var sqlvalue = await AppData.session.GetData(sql, sqlary);
                // BindRow is not awaited, but on the success path it assigns every header field
                // before any await, so the header is complete when GetScatter returns; only the
                // missing-table branch finishes later.
                BindRow(sqlvalue);
            }
            catch (Exception ex)
            {
                this.ShowListItemsMsg = ex.Message;
            }
        }

        /// <summary>
        /// 扫描PID
        /// </summary>
        /// <returns></returns>
        public async Task<bool> ScanPID()
        {
            // iserror starts true and the method returns its negation, so every path that does not
            // clear it returns false.
            bool iserror = true;//错误
            // A blank scan returns false without showing anything.
            if (string.IsNullOrWhiteSpace(ScanText)) return !iserror;
            if (string.IsNullOrEmpty(workStation))
            {
                string workstr = await AppData.session.GetMsg("NotExistsWorkStation");
                await AppData.ShowMsg("系统提醒", workstr, true, 1500);
                return !iserror;
            }
            this.IsEndDate = false;
            // Example: with strRule "X-" and a scan "X-123", the PID becomes "123"; Replace
            // removes every occurrence of strRule, not only a leading one.
            ScanText = (string.IsNullOrWhiteSpace(this.strRule) ? ScanText : ScanText.Replace(this.strRule, ""));
            this.checkorderdetail.PID = ScanText;//条码
            // The check time is taken from the server clock, not the device clock.
            this.checkorderdetail.CheckDate = await AppData.session.GetServerTime();
            var msgs = "数据异常";
            var sqlary = new Dictionary<string, object>();
            sqlary.Add("Number", qcsCheckOrder.Number ?? "");
            sqlary.Add("PID", ScanText ?? "");
            sqlary.Add("CheckType", qcsCheckOrder.CheckType ?? "");
            sqlary.Add("UserID", AppData.session.CurrentUser.UserID ?? "");
            // The procedure decides whether the barcode belongs to this order and which check
            // order it has; the number of tables it returns picks the branch below.
            var sql = "exec [dbo].[SP_QCS_CheckOrderPID] @Number,@PID,@CheckType,@UserID";
            JObject sqlvalue = await AppData.session.GetData(sql, sqlary);
            // One table: it carries States and Msg, and success depends only on Msg being
            // "ExistCheckOrder".
            if (sqlvalue != null && sqlvalue.Count > 0 && sqlvalue.Count == 1)
            {
                JToken[] tables = sqlvalue["Table"].ToArray();
                if (tables.Length != 0)
                {
                    JToken table = tables.FirstOrDefault();
                    // States defaults to 1 when absent, so the count and status fields are
                    // refreshed only when the procedure returns 2 explicitly.
                    int states = Common.ConvertTo<int>(table["States"], 1);
                    msgs = Common.ConvertTo<string>(table["Msg"]);
                    if (states == 2)
                    {
                        this.qcsCheckOrder.CheckOrderQty = Common.ConvertTo<string>(table["CheckOrderQty"], "");//检验次数
                        this.qcsCheckOrder.OKQty = Common.ConvertTo<decimal>(table["OKQty"], 0);//OK次数
                        this.qcsCheckOrder.NGQty = Common.ConvertTo<decimal>(table["NGQty"], 0);//NG次数
                        this.checkorderdetail.CheckStatus = Common.ConvertTo<string>(table["CheckStatus"], "");//检验状态
                        this.checkorderdetail.CheckResult = Common.ConvertTo<bool>(table["CheckResult"], false);//检验：检验结果
                    }
                    if (msgs == "ExistCheckOrder")
                    {
                        iserror = false;
                        this.checkorderdetail.CheckOrderPID_ID = Common.ConvertTo<string>(table["ID"], "");//检验单ID
                        this.qcsCheckOrder.BeginDate = Common.ConvertTo<DateTime>(table["BeginDate"], DateTime.MinValue);//检验开始日期
                        // The reload reads CheckOrderPID_ID assigned just above; swapping these
                        // lines would reload the previous barcode's items.
                        await BindDataDetailPIDCheck();
                        // The history button is shown only for a barcode that already has a check
                        // order.
                        IsShowHis = true;
                    }
                    else
                    {
                        iserror = true;
                        // Resetting the ID before the reload means the item query runs with
                        // Guid.Empty's text rather than the previous barcode's ID.
                        this.checkorderdetail.CheckOrderPID_ID = Guid.Empty.ToString();
                        await BindDataDetailPIDCheck();
                        IsShowHis = false;
                    }
                }
                else
                {
                    // One table with no rows ends with the NotExistCheckRule message.
                    msgs = "NotExistCheckRule";
                }
            }
            else if (sqlvalue != null && sqlvalue.Count > 0 && sqlvalue.Count == 2)
            {
                iserror = false;
                JToken[] tables = sqlvalue["Table"].ToArray();
                if (tables.Length != 0)
                {
                    JToken table = tables.FirstOrDefault();
                    msgs = Common.ConvertTo<string>(table["Msg"]);
                    JToken[] tables1 = sqlvalue["Table1"].ToArray();
                    if (tables1.Length != 0)
                    {
                        JToken table1 = tables1.FirstOrDefault();
                        this.qcsCheckOrder.CheckOrderQty = Common.ConvertTo<string>(table1["CheckOrderQty"], "");//检验次数
                        this.qcsCheckOrder.OKQty = Common.ConvertTo<decimal>(table1["OKQty"], 0);//OK次数
                        this.qcsCheckOrder.NGQty = Common.ConvertTo<decimal>(table1["NGQty"], 0);//NG次数
                        this.checkorderdetail.CheckOrderPID_ID = Common.ConvertTo<string>(table1["ID"], "");//检验单ID
                        this.checkorderdetail.CheckStatus = Common.ConvertTo<string>(table1["CheckStatus"], "");//检验状态
                        // CheckResult is read from the first table, while the other fields on this
                        // path come from Table1.
                        this.checkorderdetail.CheckResult = Common.ConvertTo<bool>(table["CheckResult"], false);//检验：检验结果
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

            // Reached for every remaining error, including a null result or a table count other
            // than one or two: msgs is looked up as a message key and formatted with the scanned
            // PID as {0}.
            if (iserror)
            {
                var msg = await AppData.session.GetMsg(msgs);
                await AppData.ShowMsg("系统提醒", string.Format(msg, this.checkorderdetail.PID), true, 1500);
            }
            return !iserror;
        }

        /// <summary>
        /// 获取明细
        /// </summary>
        /// <returns></returns>
        public async Task BindDataDetailPIDCheck()
        {
            try
            {
                var sqlary = new Dictionary<string, object>();
                // Falls back to Guid.Empty's text when ScanPID has not set a check-order ID.
                sqlary.Add("MID", !String.IsNullOrWhiteSpace(this.checkorderdetail.CheckOrderPID_ID) ? this.checkorderdetail.CheckOrderPID_ID : Guid.Empty.ToString());
                // Only items not marked deleted, in their Sort order.
                var sql = @"select * from VW_MES_PatrolOrderDetailPIDCheck where MID=@MID and IsDelete =0 order by Sort";
                // isBindPID false makes every row take its PID and counts from checkorderdetail
                // instead of from the view.
                await BindItemRows(await AppData.session.GetData(sql, sqlary), false);
            }
            catch (Exception ex)
            {
                IsShowEmptyListItems = true;
                ShowListItemsMsg = ex.Message;
            }
        }

        /// <summary>
        /// 绑定数据明细
        /// </summary>
        /// <returns></returns>
        async Task BindItemData(string sql, bool isBindPID)
        {
            // Runs the SQL without parameters, so any values must already be inside the sql
            // string.
            var sqlvalue = await AppData.session.GetData(sql);
            await BindItemRows(sqlvalue, isBindPID);
        }

        /// <summary>
        /// 绑定数据明细行
        /// </summary>
        /// <returns></returns>
        private async Task BindItemRows(JObject sqlvalue, bool isBindPID)
        {
            // Without a "Table" key the list keeps its old rows and only the empty-list flag and
            // message change.
            if (sqlvalue != null && sqlvalue.Count > 0 && sqlvalue.ContainsKey("Table"))
            {
                try
                {
                    // Clearing first makes the list reflect only this result; if reading a row
                    // throws, the rows added before it stay in the list.
                    this.potrolCheckDetailListItems.Clear();
                    foreach (JToken row in sqlvalue["Table"].ToArray())
                    {
                        ShipCheckOrderDetail wirein = new ShipCheckOrderDetail();
                        wirein.CheckOrderDetailPIDCheck_ID = Common.ConvertTo<string>(row["ID"], string.Empty);//明细ID
                        wirein.CheckOrderPID_ID = Common.ConvertTo<string>(row["MID"], string.Empty);//检验单ID
                        wirein.Sort = Common.ConvertTo<int>(row["Sort"], 0);//序号
                        wirein.DetailDesc = Common.ConvertTo<string>(row["DetailDesc"], string.Empty);//明细描述
                        wirein.RuleType = Common.ConvertTo<string>(row["RuleType"], string.Empty);//规则类型
                        wirein.BeginDate = Common.ConvertTo<DateTime>(row["BeginDate"]);//检验开始日期
                        wirein.EndDate = Common.ConvertTo<DateTime>(row["EndDate"]);//检验结束日期
                        wirein.CheckValue = Common.ConvertTo<string>(row["CheckValue"], string.Empty);//检验：检验值
                        wirein.CheckResult = Common.ConvertTo<bool>(row["CheckResult"], false);//检验：检验结果
                        // History rows span many barcodes, so each keeps its own PID and counts;
                        // for the current barcode all rows share checkorderdetail's values.
                        if (isBindPID)
                        {
                            wirein.PID = Common.ConvertTo<string>(row["PID"], string.Empty);
                            wirein.CheckOrderQty = Common.ConvertTo<string>(row["CheckOrderQty"], string.Empty);
                            wirein.OKQty = Common.ConvertTo<decimal>(row["OKQty"], 0);
                            wirein.NGQty = Common.ConvertTo<decimal>(row["NGQty"], 0);
                        }
                        else
                        {
                            wirein.PID = checkorderdetail.PID;
                            // ScanPID writes its counts to qcsCheckOrder, not to these
                            // checkorderdetail fields, so they hold whatever the caller last put
                            // in checkorderdetail.
                            wirein.CheckOrderQty = this.checkorderdetail.CheckOrderQty;
                            wirein.OKQty = this.checkorderdetail.OKQty;
                            wirein.NGQty = this.checkorderdetail.NGQty;
                        }
                        wirein.TLLimit = Common.ConvertTo<decimal>(row["TLLimit"], 0);//工序=》属性：检验标准下限
                        wirein.TULimit = Common.ConvertTo<decimal>(row["TULimit"], 0);//工序=》属性：检验标准上限
                        wirein.MatchingString = Common.ConvertTo<string>(row["MatchingString"], string.Empty);//工序=》属性：匹配字符串
                        wirein.Note = Common.ConvertTo<string>(row["Note"], string.Empty);//备注
                        wirein.InputType = Common.ConvertTo<string>(row["InputType"], string.Empty);//录入方式
                        wirein.Unit = Common.ConvertTo<string>(row["Unit"], string.Empty);//单位
                        wirein.InputMethod = Common.ConvertTo<string>(row["InputMethod"], string.Empty);//采集方式
                        wirein.PresetParameter = Common.ConvertTo<string>(row["PresetParameter"], string.Empty);

                        // Each Add on the ObservableCollection raises its own change notification,
                        // so the bound list updates row by row.
                        potrolCheckDetailListItems.Add(wirein);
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
                // The empty-list text is looked up by the key "NotContext".
                ShowListItemsMsg = await AppData.session.GetMsg("NotContext");
            }
        }

        /// <summary>
        /// 绑定历史纪录
        /// </summary>
        /// <returns></returns>
        public async Task BindHistDataDetail()
        {
            // Loads every item of every barcode under the order, keyed by qcsCheckOrder.ID, so it
            // depends on GetScatter having filled the header. Sorting by PID and then Sort keeps
            // each barcode's items together, and isBindPID true keeps each row's own PID and
            // counts.
            try
            {
                var sqlary = new Dictionary<string, object>();
                sqlary.Add("MID", !String.IsNullOrWhiteSpace(this.qcsCheckOrder.ID) ? this.qcsCheckOrder.ID : Guid.Empty.ToString());
                var sql = @"select * from VW_QCS_CheckOrderPID_Special_CheckDetail where MID=@MID order by PID,Sort";
                await BindItemRows(await AppData.session.GetData(sql, sqlary), true);
            }
            catch (Exception ex)
            {
                IsShowEmptyListItems = true;
                ShowListItemsMsg = ex.Message;
            }
        }

        /// <summary>
        /// 扫描记录检验项目条码
        /// </summary>
        /// <returns></returns>
        public async Task<bool> ScanCheckValue()
        {
            bool iserror = true;//错误
            //显示条码正确错误
            bool ischeckvalue = await Utility.Utility.IsCheckValue(checkorderdetail.RuleType, checkorderdetail.CheckValue, checkorderdetail.TLLimit, checkorderdetail.TULimit, 0, checkorderdetail.MatchingString);
            var msgs = "数据异常";
            var msg = "";
            var sqlary = new Dictionary<string, object>();
            // The caller must have copied the selected item's ID and entered value into
            // checkorderdetail beforehand; null values are sent as empty strings.
            sqlary.Add("DetailID", this.checkorderdetail.CheckOrderDetailPIDCheck_ID ?? "");
            sqlary.Add("CheckValue", this.checkorderdetail.CheckValue ?? "");
            sqlary.Add("Extra", "");
            sqlary.Add("IsCheckValue", ischeckvalue.ToString());
            sqlary.Add("UserID", AppData.session.CurrentUser.UserID ?? "");
            var sql = "exec [dbo].[SP_QCS_CheckOrderPIDCheck] @DetailID,@CheckValue,@Extra,@IsCheckValue,@UserID";
            JObject sqlvalue = await AppData.session.GetData(sql, sqlary);
            // One table means the value was rejected: the Msg key is looked up and formatted with
            // the entered value as {0}, the returned Value as {1} and States as {2}.
            if (sqlvalue != null && sqlvalue.Count > 0 && sqlvalue.Count == 1)
            {
                JToken[] rows = sqlvalue["Table"].ToArray();
                if (rows.Length != 0)
                {
                    JToken row = rows.FirstOrDefault();
                    int states = Common.ConvertTo<int>(row["States"], 0);
                    string val = Common.ConvertTo<string>(row["Value"]);
                    string msgid = Common.ConvertTo<string>(row["Msg"]);
                    msg = await AppData.session.GetMsg(msgid);
                    msgs = string.Format(msg, this.checkorderdetail.CheckValue, val, states);
                }
            }
            else if (sqlvalue != null && sqlvalue.Count > 0 && sqlvalue.Count == 2)
            {
                JToken[] rows = sqlvalue["Table"].ToArray();
                if (rows.Length != 0)
                {
                    iserror = false;
                    JToken row = rows.FirstOrDefault();
                    string msgid = Common.ConvertTo<string>(row["Msg"]);
                    msg = await AppData.session.GetMsg(msgid);
                    msgs = string.Format(msg, this.checkorderdetail.CheckValue);
                    this.qcsCheckOrder.CheckStatus = Common.ConvertTo<string>(row["MCheckStatus"], "");
                    this.qcsCheckOrder.CheckOrderQty = Common.ConvertTo<string>(row["CheckOrderQty"], "");
                    this.qcsCheckOrder.OKQty = Common.ConvertTo<decimal>(row["OKQty"], 0);
                    this.qcsCheckOrder.NGQty = Common.ConvertTo<decimal>(row["NGQty"], 0);
                    IsBeginDate = Common.ConvertTo<bool>(row["IsBeginDate"], false);
                    if (IsBeginDate)
                        this.qcsCheckOrder.BeginDate = Common.ConvertTo<DateTime>(row["BeginDate"], DateTime.MinValue);
                    IsEndDate = Common.ConvertTo<bool>(row["IsEndDate"], false);
                    this.checkorderdetail.CheckStatus = Common.ConvertTo<string>(row["CheckStatus"], "");
                    this.checkorderdetail.CheckResult = Common.ConvertTo<bool>(row["CheckResult"], false);
                }
            }

            // On failure msgs is shown as it stands. If the result was null, had another table
            // count or had no rows, that is the fixed default text rather than a looked-up
            // message.
            if (iserror)
            {
                await AppData.ShowMsg("系统提醒", msgs, true, 1500);
            }

            return !iserror;
        }

        /// <summary>
        /// 根据接口取值
        /// </summary>
        /// <returns></returns>
        public async Task<string> GetInterfaceVal()
        {
            // Gets a value from an external input method chosen by checkorderdetail.InputMethod
            // and returns its result converted to a string with an empty default.
            string CheckValue = "";
            string InputMethod = Common.ConvertTo<string>(checkorderdetail.InputMethod, "");
            string PresetParameter = Common.ConvertTo<string>(checkorderdetail.PresetParameter, "");
            string Unit = Common.ConvertTo<string>(checkorderdetail.Unit, "");
            string sqlstr = "";
            // Builds the argument list as literal text in parentheses. checkorderdetail.CheckValue
            // must not be null, because ToString and Trim are called on it. Example:
            // GetIntervalTime with value " 12 ", check-order ID "A1" and Unit "S" gives
            // "(12,A1,S)".
            switch (InputMethod)
            {
                case "GetIntervalTime":
                    sqlstr = "(" + checkorderdetail.CheckValue.ToString().Trim() + "," + Common.ConvertTo<string>(this.checkorderdetail.CheckOrderPID_ID, Guid.Empty.ToString()) + "," + Unit + ")";//(Render,zb001,S)
                    break;
                case "GetDevicePID":
                case "GetDeviceZXPID":
                    // Device methods receive the PID, trimmed value, deviceCode and
                    // qcsCheckOrder.ScatterOrderID, in that order, with Guid.Empty's text when the
                    // last one is missing.
                    sqlstr = "(" + Common.ConvertTo<string>(this.checkorderdetail.PID, "") + "," + checkorderdetail.CheckValue.ToString().Trim() + "," + deviceCode + "," + Common.ConvertTo<string>(qcsCheckOrder.ScatterOrderID, Guid.Empty.ToString()) + ")";//(PID,zb001,1,zb010)
                    break;
                default:
                    // Example: value "7" with an empty PresetParameter gives "(7)", and with
                    // PresetParameter "P" gives "(7,P)".
                    sqlstr = PresetParameter == "" ? "(" + checkorderdetail.CheckValue.ToString().Trim() + ")" : "(" + checkorderdetail.CheckValue.ToString().Trim() + "," + PresetParameter + ")";//(Render,zb001,S,zb010)
                    break;
            }
            (var code, string _msg) = await (Task<(object, string)>)PageHelper.InvokeMethod("MUYAMES..CheckRuleMethod.." + InputMethod + sqlstr);
            CheckValue = Common.ConvertTo<string>(code, "");
            // Runs only after the invoke completes normally; if the call throws, this line is
            // skipped.
            await AppData.CloseWaitForm();
            return CheckValue;
        }

        /// <summary>
        /// 绑定控件
        /// </summary>
        /// <param name="sqlvalue"></param>
        async void BindRow(JObject sqlvalue)
        {
            // Copies the header view's columns onto qcsCheckOrder; with several rows each one
            // overwrites the previous, so the last row wins. It is async void, so callers cannot
            // await it, and any exception outside its own catch does not reach them.
            if (sqlvalue != null && sqlvalue.Count > 0 && sqlvalue.ContainsKey("Table"))
            {
                try
                {
                    foreach (JToken row in sqlvalue["Table"].ToArray())
                    {
                        this.qcsCheckOrder.ID = Common.ConvertTo<string>(row["ID"], string.Empty);//ID
                        this.qcsCheckOrder.Number = Common.ConvertTo<string>(row["Number"], string.Empty);//编号
                        this.qcsCheckOrder.CheckType = Common.ConvertTo<string>(row["CheckType"], string.Empty);//检验类型:OQC,IQC,巡检,RMA,首末件检验,成品检验
                        this.qcsCheckOrder.BeginDate = Common.ConvertTo<DateTime>(row["BeginDate"]);//检验开始日期
                        this.qcsCheckOrder.EndDate = Common.ConvertTo<DateTime>(row["EndDate"]);//检验结束日期
                        this.qcsCheckOrder.CheckStatus = Common.ConvertTo<string>(row["CheckStatus"], string.Empty);//检验:检验状态
                        this.qcsCheckOrder.CheckResult = Common.ConvertTo<bool>(row["CheckResult"], false);//检验:检验结果
                        this.qcsCheckOrder.Remark = Common.ConvertTo<string>(row["Remark"], string.Empty);//备注
                        this.qcsCheckOrder.Ratio = Common.ConvertTo<decimal>(row["Ratio"], 0);//抽检比例
                        this.qcsCheckOrder.CheckRatio = Common.ConvertTo<decimal>(row["CheckRatio"], 0);//检验比例:(检验次数/总数*100)
                        this.qcsCheckOrder.CheckOrderID = Common.ConvertTo<string>(row["CheckOrderID"], string.Empty);//主表ID
                        this.qcsCheckOrder.CheckRuleInspectionID = Common.ConvertTo<string>(row["CheckRuleInspectionID"], string.Empty);//检验规则抽检方案ID
                        this.qcsCheckOrder.CheckMethod = Common.ConvertTo<string>(row["CheckMethod"], string.Empty);//检验方法(1抽检，2全检)
                        this.qcsCheckOrder.PartCode = Common.ConvertTo<string>(row["PartCode"], string.Empty);//料号编码
                        this.qcsCheckOrder.PartName = Common.ConvertTo<string>(row["PartName"], string.Empty);//料号名称
                        this.qcsCheckOrder.PartType = Common.ConvertTo<string>(row["PartType"], string.Empty);//料品类型
                        this.qcsCheckOrder.PartSpec = Common.ConvertTo<string>(row["PartSpec"], string.Empty);//料品规格
                        this.qcsCheckOrder.PartPicture = Common.ConvertTo<string>(row["PartPicture"], string.Empty);//物料图片
                        this.qcsCheckOrder.CreateUser = Common.ConvertTo<string>(row["CreateUser"], string.Empty);//创建人
                        this.qcsCheckOrder.CreateUserName = Common.ConvertTo<string>(row["CreateUserName"], string.Empty);//创建人名称
                        this.qcsCheckOrder.CreateDate = Common.ConvertTo<DateTime>(row["CreateDate"]);//创建时间
                        this.qcsCheckOrder.UpdateUser = Common.ConvertTo<string>(row["UpdateUser"], string.Empty);//修改人
                        this.qcsCheckOrder.UpdateUserName = Common.ConvertTo<string>(row["UpdateUserName"], string.Empty);//修改人名称
                        this.qcsCheckOrder.UpdateDate = Common.ConvertTo<DateTime>(row["UpdateDate"]);//修改时间
                        this.qcsCheckOrder.SupplierCode = Common.ConvertTo<string>(row["SupplierCode"], string.Empty);//供应商编码
                        this.qcsCheckOrder.SupplierName = Common.ConvertTo<string>(row["SupplierName"], string.Empty);//供应商名称
                        this.qcsCheckOrder.Lot = Common.ConvertTo<string>(row["Lot"], string.Empty);//供应商批次
                        this.qcsCheckOrder.Req = Common.ConvertTo<string>(row["Req"], string.Empty);//请求单号
                        this.qcsCheckOrder.PIDQty = Common.ConvertTo<int>(row["PIDQty"], 0);//条码数(条码表数量)
                        this.qcsCheckOrder.OKQty = Common.ConvertTo<decimal>(row["OKQty"], 0);//OK数(检验次数)
                        this.qcsCheckOrder.NGQty = Common.ConvertTo<decimal>(row["NGQty"], 0);//NG数(检验次数)
                        this.qcsCheckOrder.SurplusQty = Common.ConvertTo<decimal>(row["SurplusQty"], 0);//已检验数量(明细已检验条码数量)
                        this.qcsCheckOrder.LabelDetailQty = Common.ConvertTo<decimal>(row["LabelDetailQty"], 0);//采购标签单身数量
                        this.qcsCheckOrder.ArrivalQty = Common.ConvertTo<decimal>(row["ArrivalQty"], 0);//到货单数量
                        this.qcsCheckOrder.RejectionQty = Common.ConvertTo<decimal>(row["RejectionQty"], 0);//退料单数量
                        this.qcsCheckOrder.CheckOrderQty = Common.ConvertTo<string>(row["CheckOrderQty"], string.Empty);//检验次数:2/4(OK数/NG数)
                        this.qcsCheckOrder.SiteCode = Common.ConvertTo<string>(row["SiteCode"], string.Empty);//工厂编码
                        this.qcsCheckOrder.SiteName = Common.ConvertTo<string>(row["SiteName"], string.Empty);//工厂名称
                        this.qcsCheckOrder.RoutingID = Common.ConvertTo<string>(row["RoutingID"], string.Empty);//流程表ID
                        this.qcsCheckOrder.RoutingCode = Common.ConvertTo<string>(row["RoutingCode"], string.Empty);//工艺路线编码
                        this.qcsCheckOrder.RoutingDetailID = Common.ConvertTo<string>(row["RoutingDetailID"], string.Empty);//流程单身表ID
                        this.qcsCheckOrder.ProcessStep = Common.ConvertTo<string>(row["ProcessStep"], string.Empty);//流程工序
                        this.qcsCheckOrder.ProcessStepCode = Common.ConvertTo<string>(row["ProcessStepCode"], string.Empty);//工艺工序编码
                        this.qcsCheckOrder.ProcessStepName = Common.ConvertTo<string>(row["ProcessStepName"], string.Empty);//工序名称
                        this.qcsCheckOrder.ProcessStepDesciption = Common.ConvertTo<string>(row["ProcessStepDesciption"], string.Empty);//工序描述
                        this.qcsCheckOrder.ProcessTypeName = Common.ConvertTo<string>(row["ProcessTypeName"], string.Empty);//工序类别
                        this.qcsCheckOrder.IsCompletion = Common.ConvertTo<bool>(row["IsCompletion"], false);//是否记录完工报工
                        this.qcsCheckOrder.IsProcessStepCheck = Common.ConvertTo<bool>(row["IsProcessStepCheck"], false);//是否工序检验相关属性
                        this.qcsCheckOrder.IsAllCompleteFlag = Common.ConvertTo<bool>(row["IsAllCompleteFlag"], false);//是否全站完工标识相关属性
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
                // The empty-header text is looked up by the key "NotContext", the same key as for
                // an empty item list.
                ShowListItemsMsg = await AppData.session.GetMsg("NotContext");
            }
        }

        /// <summary>
        /// 保存备注
        /// </summary>
        /// <returns></returns>
        public async Task<bool> SaveNote()
        {
            // Saves checkorderdetail.Note onto the item whose ID is in
            // CheckOrderDetailPIDCheck_ID. Success means DoSQL reported at least one affected row;
            // for example, an ID matching no row gives 0, so the fixed error text is shown and
            // false is returned.
            bool iserror = true;//错误
            var msgs = "保存明细备注异常";
            var sqlary = new Dictionary<string, object>();
            sqlary.Add("Note", checkorderdetail.Note ?? "");
            sqlary.Add("ID", checkorderdetail.CheckOrderDetailPIDCheck_ID ?? "");
            var sql = "UpDate MES_PatrolOrderDetailPIDCheck set Note=@Note where ID=@ID";
            var value = Common.ConvertTo<int>(await AppData.session.DoSQL(sql, sqlary));
            if (value > 0)
                iserror = false;
            if (iserror)
            {
                await AppData.ShowMsg("系统提醒", msgs, true, 1500);
            }
            return !iserror;
        }
        #endregion 检验明细
    }
}
