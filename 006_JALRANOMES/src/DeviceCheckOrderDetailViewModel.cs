/*
 * Drives a device check screen. It finds the scatter order started at the current work station and
 * sends a scanned device code to a stored procedure that finds or opens a check order. It then
 * loads that order's detail rows into an observable list and saves each entered check value and
 * note back. State passes between calls through the shared `scatterOrder`, `mesCheckOrder` and
 * `checkorderdetail` objects, so the order of calls matters. `LoadStartScatter` or `GetScatter`
 * fills the scatter order that `ScanPID` reads, and `ScanPID` sets the PID and order ID that the
 * detail and history loaders query by. Failures show up either in `ShowListItemsMsg` with
 * `IsShowEmptyListItems`, or as a timed popup.
 */
using JALRANO.Utility;
using JALRANO.Core;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using System.Threading.Tasks;

namespace JALRANO.MES
{
    /// <summary>
    /// Screen state for one device check; every bound property below goes through the base class's
    /// `SetProperty`, which is what the view relies on for change notification.
    /// </summary>
    public class DeviceCheckOrderDetailViewModel : BaseViewModel<CheckOrderDetail>
    {
        #region 属性
        /// <summary>
        /// Supplied at construction; only its `FuncID` is read, and it is passed to the check-order
        /// stored procedure in `ScanPID`.
        /// </summary>
        private UserMenu CurrUserMenu;
        /// <summary>
        /// Header of the current check order; `ScanPID` fills its site, ID, number and status, and
        /// `ScanCheckValue` refreshes its status after each saved value.
        /// </summary>
        public MESCheckOrder mesCheckOrder { get; set; }
        /// <summary>
        /// Its `Number` is the input to `GetScatter`, and `BindRow` overwrites every field from the
        /// query result; `ScanPID` later reads its `SiteCode` and `Number`.
        /// </summary>
        public ScatterOrder scatterOrder { get; set; }
        /// <summary>
        /// Filled from the second result set of `GetScatter`; nothing else in this class reads it.
        /// </summary>
        public ExecutiveOrder executiveOrder { get; set; }
        /// <summary>
        /// Working detail record: holds the scanned PID and the order's OK/NG counts, plus the
        /// fields of the row being edited that `ScanCheckValue`, `GetInterfaceVal` and `SaveNote`
        /// read. This class never sets `CheckOrderDetail_ID`, `RuleType`, `CheckValue` or `Note`,
        /// so they must be filled before those calls.
        /// </summary>
        public CheckOrderDetail checkorderdetail { get; set; }
        /// <summary>
        /// Bound list of detail or history rows; `BindItemData` clears and rebuilds it on every
        /// successful load.
        /// </summary>
        public ObservableCollection<CheckOrderDetail> mesCheckDetailListItems { get; set; }

        /// <summary>
        /// When non-blank, every occurrence of this text is stripped from the scanned value before
        /// it is used.
        /// </summary>
        public string strRule;
        /// <summary>
        /// Set from the save response in `ScanCheckValue`; when true, the detail's `BeginDate` is
        /// replaced by the one the server returned.
        /// </summary>
        public bool IsBeginDate = false;
        /// <summary>
        /// Set from the save response in `ScanCheckValue`, and reset to false at the start of each
        /// `ScanPID`.
        /// </summary>
        public bool IsEndDate = false;

        /// <summary>
        /// Filters both scatter-order queries; `ScanPID` refuses to run while it is empty.
        /// </summary>
        public string workStation = string.Empty;
        /// <summary>
        /// Only passed as an argument to the `GetDevicePID` and `GetDeviceZXPID` rule methods in
        /// `GetInterfaceVal`.
        /// </summary>
        public string deviceCode = string.Empty;
        #region 界面控件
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
        /// <summary>
        /// Besides storing the flag, the setter keeps `IsShowEO` equal to it and switches the scan
        /// button title between the two fixed captions.
        /// </summary>
        public bool IsShowRO
        {
            get { return isshowro; }
            set
            {
                SetProperty(ref isshowro, value);

                if (isshowro)
                {
                    IsShowEO = true;
                    ScanBtnTitle = "设备编码";
                }
                else
                {
                    IsShowEO = false;
                    ScanBtnTitle = "工序工票单号";
                }
            }
        }
        /// <summary>
        /// The setter makes `IsShowScanText` the inverse of this flag, so the scan text box is
        /// hidden whenever this is shown.
        /// </summary>
        public bool IsShowCD
        {
            get { return isshowcd; }
            set
            {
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
        /// Set to true by every load failure path in this class and never set back to false here.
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
        private bool isshoweo = false;
        private bool isshowro = false;
        private bool isshowcd = false;
        private bool isshowscantext = true;
        private string scantext = string.Empty;
        private string scanbtntitle = string.Empty;
        private string nextbtntitle = string.Empty;
        private bool _isShowEmptyListItems = false;
        private string _showListItemsMsg = string.Empty;

        private bool isshowok = false;
        private bool isshowng = false;
        private bool isshowhis = false;
        #endregion
        #endregion

        #region 生命周期
        /// <summary>
        /// Filters the device history query in `BindHistDataDetail`.
        /// </summary>
        public string CheckGroupType = "";
        public string CheckType = "";
        /// <summary>
        /// Creates empty order and detail objects up front, so later property reads and writes on
        /// them do not meet null before any data is loaded.
        /// </summary>
        public DeviceCheckOrderDetailViewModel(UserMenu menu)
        {
            CurrUserMenu = menu;
            mesCheckDetailListItems = new ObservableCollection<CheckOrderDetail>();
            mesCheckOrder = new MESCheckOrder();
            scatterOrder = new ScatterOrder();
            executiveOrder = new ExecutiveOrder();
            checkorderdetail = new CheckOrderDetail();
        }
        #endregion

        #region 调用函数
        /// <summary>
        /// Runs two queries in one batch. The first gets the scatter order whose `Number` is
        /// `scatterOrder.Number` at `workStation`, not deleted and in Register, Start, Pause or
        /// Stop status. The second gets the executive orders linked to that number. `BindRow` then
        /// copies both result sets into `scatterOrder` and `executiveOrder`.
        /// </summary>
        public async Task GetScatter()
        {
            try
            {
                // `scatterOrder.Number` must already be set, since it is the only key for both
                // queries.
                Dictionary<string, object> paras = new Dictionary<string, object>(){
                    { "Number", scatterOrder.Number },{ "WorkStationCode", workStation }
                };

                string sql = @"select so.Number ScatterOrderNumber,so.ID ScatterOrderID,so.* from VW_MES_ScatterOrder so where so.WorkStationCode=@WorkStationCode and so.ScatterOrderStatus in('Register','Start','Pause','Stop') and so.IsDelete=0 and so.Number = @Number;
                            select wo.* from VW_MES_ExecutiveOrder wo with(nolock) where wo.ID in (select ExecutiveOrderID from MES_ScatterOrder so where so.Number = @Number);";
                JObject sqlvalue = await AppData.session.GetData(sql, paras);

                // `BindRow` returns void, so it cannot be awaited; when the Table set is present
                // it fills the objects without awaiting, and it awaits only in its no-data branch.
                BindRow(sqlvalue);
            }
            catch (Exception exp)
            {
                // Errors here only set the message text; unlike the other loaders, this path does
                // not turn on `IsShowEmptyListItems`.
                ShowListItemsMsg = exp.Message;
            }
        }
        /// <summary>
        /// Finds scatter orders in Start status on this work station, through the work-station
        /// status view, limited to orders with `IsProcessCheck` equal to 1. It calls `GetScatter`
        /// once per row, so with rows A then B `scatterOrder` ends up holding B's data.
        /// </summary>
        public async Task LoadStartScatter()
        {
            try
            {
                Dictionary<string, object> paras = new Dictionary<string, object>();
                paras.Add("WorkStationCode", workStation);

                string sql = @"select wss.ScatterOrderNumber,wss.ScatterOrderID,wss.ProcessOrderID,wss.ProcessDate,wss.ShiftCode,so.* from VW_MES_WorkStationStatus wss inner join VW_MES_ScatterOrder so on wss.ScatterOrderID=so.ID where wss.ScatterOrderStatus='Start' and wss.WorkStationCode=@WorkStationCode and isnull(so.IsProcessCheck,0)=1;";
                JObject sqlvalue = await AppData.session.GetData(sql, paras);
                // Acts only when the response holds exactly one result set named Table; any other
                // shape leaves `scatterOrder` untouched and shows nothing.
                if (sqlvalue != null && sqlvalue.Count == 1 && sqlvalue.ContainsKey("Table"))
                {
                    try
                    {
                        JToken[] sourcevalue = sqlvalue["Table"].ToArray();
                        foreach (JToken row in sourcevalue)
                        {
                            // Sets the number that `GetScatter` uses as its query key, so it must
                            // come before that call.
                            scatterOrder.Number = Common.ConvertTo<string>(row["Number"], string.Empty);
                            await GetScatter();
                        }
                    }
                    catch (Exception exp)
                    {
                        IsShowEmptyListItems = true;
                        ShowListItemsMsg = exp.Message;
                    }
                }
            }
            catch (Exception exp)
            {
                ShowListItemsMsg = exp.Message;
            }
        }
        /// <summary>
        /// Validates a scanned device code against the current scatter order and loads its check
        /// order. It returns true on success, and on error shows a message formatted with the PID.
        /// `isError` starts as true, so every early return yields false.
        /// </summary>
        public async Task<bool> ScanPID()
        {
            // The site is copied before any validation, so even a rejected scan updates
            // `mesCheckOrder`'s site fields.
            mesCheckOrder.SiteCode = scatterOrder.SiteCode;
            mesCheckOrder.SiteName = scatterOrder.SiteName;

            bool isError = true;
            // A blank scan returns false silently, without a message.
            if (string.IsNullOrWhiteSpace(ScanText))
                return !isError;

            if (string.IsNullOrEmpty(workStation))
            {
                string msgs = await AppData.session.GetMsg("NotExistsWorkStation");
                await AppData.ShowMsg("系统提醒", msgs, true, 1500);
                return !isError;
            }

            // Clears the end flag left by the previous item's save before a new device is
            // processed.
            IsEndDate = false;
            // Writes the stripped value back to the bound property, so the box shows it; for
            // example, with `strRule` "AB" a scan of "AB123" becomes "123".
            ScanText = string.IsNullOrWhiteSpace(strRule) ? ScanText : ScanText.Replace(strRule, "");
            checkorderdetail.PID = ScanText;

            // When the procedure returns nothing usable, this text reaches `GetMsg` below as a
            // message key.
            string msgError = "数据异常";
            //校验PID编码，获取巡检数据
            string sql = @"exec [dbo].[SP_MES_CheckOrder_Device] @SiteCode,@CheckType,@WorkStationCode,@Number,@PID,@FuncID,@UserID";
            Dictionary<string, object> paras = new Dictionary<string, object>(){
                { "SiteCode", Common.ConvertTo<string>(scatterOrder.SiteCode, string.Empty) },
                { "CheckType", Common.ConvertTo<string>(CheckType, string.Empty) },
                { "WorkStationCode", Common.ConvertTo<string>(workStation, string.Empty) },
                { "Number", Common.ConvertTo<string>(scatterOrder.Number, string.Empty) },
                { "PID", Common.ConvertTo<string>(ScanText, string.Empty) },
                { "FuncID", Common.ConvertTo<string>(CurrUserMenu.FuncID, string.Empty) },
                { "UserID", Common.ConvertTo<string>(AppData.session.CurrentUser.UserID, string.Empty) }
            };
            JObject jobjs = await AppData.session.GetData(sql, paras);
            // The procedure returns one of two shapes. One result set holds only a status row; two
            // result sets add the check order's row in Table1.
            if (jobjs != null && jobjs.Count > 0)
            {
                if (jobjs.Count == 1)
                {
                    JToken[] sourcevalue = jobjs["Table"].ToArray();
                    if (sourcevalue.Length > 0)
                    {
                        JToken drv = sourcevalue.FirstOrDefault();
                        // `States` is passed 1 as its default; only a value of 2 copies the order
                        // ID and counts here, independently of the `Msg` test below.
                        int States = Common.ConvertTo<int>(drv["States"], 1);
                        msgError = Common.ConvertTo<string>(drv["Msg"]);
                        if (States == 2)
                        {
                            this.mesCheckOrder.ID = Common.ConvertTo<string>(drv["ID"], Guid.Empty.ToString());
                            this.mesCheckOrder.Number = Common.ConvertTo<string>(drv["Number"], "");
                            this.checkorderdetail.CheckOrder_ID = Common.ConvertTo<string>(drv["ID"], Guid.Empty.ToString());
                            this.checkorderdetail.OKQty = Common.ConvertTo<decimal>(drv["OKQty"], 0);
                            this.checkorderdetail.NGQty = Common.ConvertTo<decimal>(drv["NGQty"], 0);
                            this.mesCheckOrder.PatrolOrderStatus = Common.ConvertTo<string>(drv["CheckStatus"], "");
                        }
                        // In the one-table shape, success depends only on `Msg` being
                        // `ExistCheckOrder`. Then the existing order's details load and the
                        // history button is shown.
                        if (msgError == "ExistCheckOrder")
                        {
                            isError = false;
                            this.mesCheckOrder.ID = Common.ConvertTo<string>(drv["ID"], Guid.Empty.ToString());
                            this.mesCheckOrder.Number = Common.ConvertTo<string>(drv["Number"], "");
                            this.checkorderdetail.CheckOrder_ID = Common.ConvertTo<string>(drv["ID"], Guid.Empty.ToString());
                            this.checkorderdetail.BeginDate = Common.ConvertTo<DateTime>(drv["BeginDate"], DateTime.MinValue);
                            await BindDataDetail();
                            IsShowHis = true;
                        }
                        else
                        {
                            // Any other `Msg` is an error. The order ID becomes the empty Guid
                            // string, and the details are still reloaded under that ID, which
                            // keeps the list in step with the cleared order.
                            isError = true;
                            this.mesCheckOrder.ID = Guid.Empty.ToString();
                            this.mesCheckOrder.Number = "";
                            this.checkorderdetail.CheckOrder_ID = Guid.Empty.ToString();
                            await BindDataDetail();
                            IsShowHis = false;
                        }
                    }
                    else
                    {
                        // An empty status table is reported with the `NotExistCheckRule` message
                        // key.
                        msgError = "NotExistCheckRule";
                    }
                }
                else if (jobjs.Count == 2)
                {
                    JToken[] sourcevalue = jobjs["Table"].ToArray();
                    if (sourcevalue.Length > 0)
                    {
                        JToken drv = sourcevalue.FirstOrDefault();
                        // The status message is only shown if Table1 turns out empty, and in that
                        // case it is replaced by `NotExistCheckRule`.
                        msgError = Common.ConvertTo<string>(drv["Msg"]);

                        //最后，赋值检测单列表
                        JToken[] sourcevaluett = jobjs["Table1"].ToArray();
                        // In the two-table shape, success depends only on Table1 having a row,
                        // whose first row becomes the current check order.
                        if (sourcevaluett.Length > 0)
                        {
                            isError = false;
                            JToken drtt = sourcevaluett.FirstOrDefault();
                            this.mesCheckOrder.ID = Common.ConvertTo<string>(drtt["ID"], Guid.Empty.ToString());
                            this.mesCheckOrder.Number = Common.ConvertTo<string>(drtt["Number"], "");
                            this.checkorderdetail.CheckOrder_ID = Common.ConvertTo<string>(drtt["ID"], Guid.Empty.ToString());
                            this.checkorderdetail.OKQty = Common.ConvertTo<decimal>(drtt["OKQty"], 0);
                            this.checkorderdetail.NGQty = Common.ConvertTo<decimal>(drtt["NGQty"], 0);
                            this.checkorderdetail.CheckOrder_ID = Common.ConvertTo<string>(drtt["ID"], Guid.Empty.ToString());
                            this.mesCheckOrder.PatrolOrderStatus = Common.ConvertTo<string>(drtt["CheckStatus"], "");

                            // Must follow the ID assignments, because `BindDataDetail` queries by
                            // `checkorderdetail.CheckOrder_ID`.
                            await BindDataDetail();
                        }
                        else msgError = "NotExistCheckRule";
                    }
                    else msgError = "NotExistCheckRule";
                }
            }
            if (isError)
            {
                // `msgError` is used as a lookup key here, and the looked-up text is formatted
                // with the PID as its first placeholder.
                string msg = await AppData.session.GetMsg(msgError);
                await AppData.ShowMsg("系统提醒", string.Format(msg, checkorderdetail.PID), true, 1500);
            }

            return !isError;
        }
        /// <summary>
        /// Loads the current check order's non-deleted detail rows in `Sort` order. A blank
        /// `CheckOrder_ID` is replaced by the empty Guid string so the query still has a parameter
        /// value.
        /// </summary>
        public async Task BindDataDetail()
        {
            try
            {
                string msql = @"select * from VW_MES_CheckOrderDetail where MID=@MID and IsDelete =0 order by Sort";
                Dictionary<string, object> paras = new Dictionary<string, object>(){
                    { "MID", !string.IsNullOrWhiteSpace(this.checkorderdetail.CheckOrder_ID) ? this.checkorderdetail.CheckOrder_ID : Guid.Empty.ToString() }
                };
                // With `isBindPID` false, every row takes its PID and OK/NG counts from the
                // current scan, not from the query.
                await BindItemData(msql, false, paras);
            }
            catch (Exception exp)
            {
                IsShowEmptyListItems = true;
                ShowListItemsMsg = exp.Message;
            }
        }
        /// <summary>
        /// Shared row loader for both the detail and history views. The old list is cleared only
        /// after a response with a Table set arrives, so a missing response keeps the previous rows
        /// and shows the `NotContext` message instead. An exception partway through leaves only the
        /// rows added before it.
        /// </summary>
        private async Task BindItemData(string sql, bool isBindPID, Dictionary<string, object> paras = null)
        {
            JObject sqlvalue = await AppData.session.GetData(sql, paras);
            if (sqlvalue != null && sqlvalue.Count > 0 && sqlvalue.ContainsKey("Table"))
            {
                try
                {
                    // Clearing here, inside the success branch, means each load replaces the list
                    // rather than appending to it.
                    mesCheckDetailListItems.Clear();
                    JToken[] sourcevalue = sqlvalue["Table"].ToArray();
                    foreach (JToken row in sourcevalue)
                    {
                        CheckOrderDetail neworderdetail = new CheckOrderDetail();
                        neworderdetail.CheckOrderDetail_ID = Common.ConvertTo<string>(row["ID"], string.Empty);
                        neworderdetail.CheckOrder_ID = Common.ConvertTo<string>(row["MID"], string.Empty);
                        neworderdetail.Sort = Common.ConvertTo<int>(row["Sort"], 0);
                        neworderdetail.DetailDesc = Common.ConvertTo<string>(row["DetailDesc"], string.Empty);
                        neworderdetail.RuleType = Common.ConvertTo<string>(row["RuleType"], string.Empty);
                        // These two dates are converted without a default argument, unlike the
                        // other fields.
                        neworderdetail.BeginDate = Common.ConvertTo<DateTime>(row["BeginDate"]);
                        neworderdetail.EndDate = Common.ConvertTo<DateTime>(row["EndDate"]);
                        neworderdetail.CheckValue = Common.ConvertTo<string>(row["CheckValue"], string.Empty);
                        neworderdetail.CheckResult = Common.ConvertTo<bool>(row["CheckResult"], false);
                        // `isBindPID` picks whether PID and quantities come from each row, as in
                        // history, or from the current scan, as in details.
                        if (isBindPID)
                        {
                            neworderdetail.PID = Common.ConvertTo<string>(row["PID"], string.Empty);
                            neworderdetail.OKQty = Common.ConvertTo<decimal>(row["OKQty"], 0);
                            neworderdetail.NGQty = Common.ConvertTo<decimal>(row["NGQty"], 0);
                        }
                        else
                        {
                            neworderdetail.PID = checkorderdetail.PID;
                            neworderdetail.OKQty = checkorderdetail.OKQty;
                            neworderdetail.NGQty = checkorderdetail.NGQty;
                        }
                        neworderdetail.TLLimit = Common.ConvertTo<decimal>(row["TLLimit"], 0);
                        neworderdetail.TULimit = Common.ConvertTo<decimal>(row["TULimit"], 0);
                        neworderdetail.MatchingString = Common.ConvertTo<string>(row["MatchingString"], string.Empty);
                        neworderdetail.Note = Common.ConvertTo<string>(row["Note"], string.Empty);
                        neworderdetail.InputType = Common.ConvertTo<string>(row["InputType"], string.Empty);
                        neworderdetail.Unit = Common.ConvertTo<string>(row["Unit"], string.Empty);
                        neworderdetail.InputMethod = Common.ConvertTo<string>(row["InputMethod"], string.Empty);
                        neworderdetail.PresetParameter = Common.ConvertTo<string>(row["PresetParameter"], string.Empty);

                        mesCheckDetailListItems.Add(neworderdetail);
                    }
                }
                catch (Exception exp)
                {
                    IsShowEmptyListItems = true;
                    ShowListItemsMsg = exp.Message;
                }
            }
            else
            {
                IsShowEmptyListItems = true;
                ShowListItemsMsg = await AppData.session.GetMsg("NotContext");
            }
        }
        /// <summary>
        /// Lists every non-deleted check order for the device whose code is the scanned PID and
        /// whose `CheckGroupType` matches, highest number first. It reuses the detail list with
        /// per-row PIDs and counts. It depends on `ScanPID` having set `checkorderdetail.PID`.
        /// </summary>
        public async Task BindHistDataDetail()
        {
            try
            {
                string msql = @"select * from VW_MES_CheckOrder_Device where IsDelete=0 and DeviceCode=@DeviceCode and CheckGroupType=@CheckGroupType order by Number desc";
                Dictionary<string, object> paras = new Dictionary<string, object>(){
                    { "DeviceCode", Common.ConvertTo<string>(checkorderdetail.PID, string.Empty) },{ "CheckGroupType", Common.ConvertTo<string>(CheckGroupType, string.Empty) }
                };
                await BindItemData(msql, true, paras);
            }
            catch (Exception exp)
            {
                IsShowEmptyListItems = true;
                ShowListItemsMsg = exp.Message;
            }
        }
        /// <summary>
        /// Saves one entered check value. The value is first judged locally against the row's rule
        /// type, limits and matching string, then sent with that result to the save procedure. It
        /// returns true only when the procedure returns two result sets and the first has a row.
        /// </summary>
        public async Task<bool> ScanCheckValue()
        {
            bool isError = true;

            // The local result is computed before the server call and sent as `CheckResult`, so
            // the server records what this evaluation decided.
            bool IsResult = await Utility.Utility.IsCheckValue(this.checkorderdetail.RuleType, this.checkorderdetail.CheckValue,
                 this.checkorderdetail.TLLimit, this.checkorderdetail.TULimit, 0, this.checkorderdetail.MatchingString, "");

            // When the response is null or empty, this fixed text is shown as-is, without a
            // `GetMsg` lookup.
            string msgError = "数据异常";
            //保存巡检数据
            string sql = @"exec [dbo].[SP_MES_CheckOrderDetail_Device] @DetailID,@CheckValue,@CheckResult,@UserID";
            Dictionary<string, object> paras = new Dictionary<string, object>(){
                { "DetailID", Common.ConvertTo<string>(this.checkorderdetail.CheckOrderDetail_ID, string.Empty) },
                { "CheckValue", Common.ConvertTo<string>(this.checkorderdetail.CheckValue, string.Empty) },
                { "CheckResult", IsResult.ToString() },
                { "UserID", Common.ConvertTo<string>(AppData.session.CurrentUser.UserID, string.Empty) }
            };
            JObject jobjs = await AppData.session.GetData(sql, paras);
            if (jobjs != null && jobjs.Count > 0)
            {
                // One result set means the save was rejected, and the message is formatted with
                // placeholders {0} the entered value, {1} the returned Value and {2} the returned
                // `States`.
                if (jobjs.Count == 1)
                {
                    JToken[] sourcevalue = jobjs["Table"].ToArray();
                    if (sourcevalue.Length > 0)
                    {
                        JToken row = sourcevalue.FirstOrDefault();
                        int stat = Common.ConvertTo<int>(row["States"], 0);
                        string val = Common.ConvertTo<string>(row["Value"]);
                        msgError = Common.ConvertTo<string>(row["Msg"]);
                        string msg = await AppData.session.GetMsg(msgError);
                        msgError = string.Format(msg, checkorderdetail.CheckValue, val, stat);
                    }
                }
                else if (jobjs.Count == 2)
                {
                    JToken[] sourcevalue = jobjs["Table"].ToArray();
                    if (sourcevalue.Length > 0)
                    {
                        isError = false;
                        JToken row = sourcevalue.FirstOrDefault();
                        msgError = Common.ConvertTo<string>(row["Msg"]);
                        string msg = await AppData.session.GetMsg(msgError);
                        msgError = string.Format(msg, checkorderdetail.CheckValue);
                        // Refreshes the order's running OK/NG counts and status from the server
                        // after each saved value.
                        this.checkorderdetail.OKQty = Common.ConvertTo<decimal>(row["OKQty"], 0);
                        this.checkorderdetail.NGQty = Common.ConvertTo<decimal>(row["NGQty"], 0);
                        this.mesCheckOrder.PatrolOrderStatus = Common.ConvertTo<string>(row["CheckStatus"], "");
                        this.IsBeginDate = Common.ConvertTo<bool>(row["IsBeginDate"], false);
                        // The detail's `BeginDate` is only overwritten when the server flags it,
                        // so otherwise the earlier value stays.
                        if (this.IsBeginDate)
                            this.checkorderdetail.BeginDate = Common.ConvertTo<DateTime>(row["BeginDate"], DateTime.MinValue);
                        this.IsEndDate = Common.ConvertTo<bool>(row["IsEndDate"], false);
                    }
                }
            }

            if (isError)
            {
                await AppData.ShowMsg("系统提醒", msgError, true, 1500);
            }
            return !isError;
        }
        /// <summary>
        /// Builds a call text of the form
        /// `MUYAMES..CheckRuleMethod..&lt;InputMethod&gt;(&lt;args&gt;)`, runs it through
        /// `PageHelper.InvokeMethod`, and returns the result as a string, with empty text as the
        /// default. The arguments depend on `InputMethod`, and each value is joined with commas
        /// inside the brackets.
        /// </summary>
        public async Task<string> GetInterfaceVal()
        {
            string CheckValue = "";
            string InputMethod = Common.ConvertTo<string>(checkorderdetail.InputMethod, "");
            string PresetParameter = Common.ConvertTo<string>(checkorderdetail.PresetParameter, "");
            string Unit = Common.ConvertTo<string>(checkorderdetail.Unit, "");
            string parms = "";

            switch (InputMethod)
            {
                // For example, with `CheckValue` " 5 ", order ID X and unit "min", the call text
                // becomes `GetIntervalTime(5,X,min)`.
                case "GetIntervalTime":
                    parms = "(" + checkorderdetail.CheckValue.ToString().Trim() + "," + Common.ConvertTo<string>(checkorderdetail.CheckOrder_ID, Guid.Empty.ToString()) + "," + Unit + ")";
                    break;
                case "GetDevicePID":
                case "GetDeviceZXPID":
                    // Device methods get the scanned PID, the trimmed value, `deviceCode` and the
                    // scatter order ID; the ID is passed the empty Guid string as its default.
                    parms = "(" + Common.ConvertTo<string>(checkorderdetail.PID, "") + "," + checkorderdetail.CheckValue.ToString().Trim() + "," + deviceCode + "," + Common.ConvertTo<string>(scatterOrder.ID, Guid.Empty.ToString()) + ")";
                    break;
                default:
                    // Any other method gets the trimmed value, followed by `PresetParameter` if it
                    // is set; for example, value 12 with preset A gives `(12,A)`.
                    if (PresetParameter != "")
                        parms = "(" + checkorderdetail.CheckValue.ToString().Trim() + "," + PresetParameter + ")";
                    else
                        parms = "(" + checkorderdetail.CheckValue.ToString().Trim() + ")";
                    break;
            }

            var (res, msg) = await PageHelper.InvokeMethod("MUYAMES..CheckRuleMethod.." + InputMethod + parms);
            CheckValue = Common.ConvertTo<string>(res, "");
            // Closes the wait form once the invocation has returned, whatever its result.
            await AppData.CloseWaitForm();

            return CheckValue;
        }

        /// <summary>
        /// Copies result set Table into `scatterOrder` and Table1 into `executiveOrder`, field by
        /// field. Each row overwrites the previous one, so with several rows the last one remains.
        /// If Table1 is missing, the exception is caught and shown as the list message after
        /// `scatterOrder` has already been filled.
        /// </summary>
        private async void BindRow(JObject sqlvalue)
        {
            if (sqlvalue != null && sqlvalue.Count > 0 && sqlvalue.ContainsKey("Table"))
            {
                try
                {
                    JToken[] sourcevalue = sqlvalue["Table"].ToArray();
                    foreach (JToken row in sourcevalue)
                    {
                        scatterOrder.ID = Common.ConvertTo<string>(row["ID"], string.Empty);
                        scatterOrder.Number = Common.ConvertTo<string>(row["Number"], string.Empty);
                        scatterOrder.ScatterOrderStatus = Common.ConvertTo<string>(row["ScatterOrderStatus"], string.Empty);
                        scatterOrder.PartCode = Common.ConvertTo<string>(row["PartCode"], string.Empty);
                        scatterOrder.PartName = Common.ConvertTo<string>(row["PartName"], string.Empty);
                        scatterOrder.SiteCode = Common.ConvertTo<string>(row["SiteCode"], string.Empty);
                        scatterOrder.SiteName = Common.ConvertTo<string>(row["SiteName"], string.Empty);
                        scatterOrder.PartSpec = Common.ConvertTo<string>(row["PartSpec"], string.Empty);
                        scatterOrder.WorkStationCode = Common.ConvertTo<string>(row["WorkStationCode"], string.Empty);
                        scatterOrder.WorkStationName = Common.ConvertTo<string>(row["WorkStationName"], string.Empty);
                        scatterOrder.CreateDate = Common.ConvertTo<DateTime>(row["CreateDate"]);
                        scatterOrder.StartDate = Common.ConvertTo<DateTime>(row["StartDate"]);
                        scatterOrder.PlanEndDate = Common.ConvertTo<DateTime>(row["PlanEndDate"]);
                        scatterOrder.EndDate = Common.ConvertTo<DateTime>(row["EndDate"]);
                        scatterOrder.ProcessStep = Common.ConvertTo<string>(row["ProcessStep"], string.Empty);
                        scatterOrder.ProcessStepDescription = Common.ConvertTo<string>(row["ProcessStepDescription"], string.Empty);
                        scatterOrder.ProcessStepCode = Common.ConvertTo<string>(row["ProcessStepCode"], string.Empty);
                        scatterOrder.ProcessStepName = Common.ConvertTo<string>(row["ProcessStepName"], string.Empty);
                        scatterOrder.ProcessType = Common.ConvertTo<string>(row["ProcessType"], string.Empty);
                        scatterOrder.ProcessTypeName = Common.ConvertTo<string>(row["ProcessTypeName"], string.Empty);
                        scatterOrder.Qty = Common.ConvertTo<decimal>(row["Qty"], 0);
                        scatterOrder.OKQty = Common.ConvertTo<decimal>(row["OKQty"], 0);
                        scatterOrder.NGQty = Common.ConvertTo<decimal>(row["NGQty"], 0);
                        // `BUserCode` is read from the `SecurityStaffCode` column, not a column of
                        // the same name.
                        scatterOrder.BUserCode = Common.ConvertTo<string>(row["SecurityStaffCode"], string.Empty);
                        scatterOrder.DeviceCode = Common.ConvertTo<string>(row["DeviceCode"], string.Empty);
                        scatterOrder.DeviceName = Common.ConvertTo<string>(row["DeviceName"], string.Empty);
                        scatterOrder.ShiftGroup = Common.ConvertTo<string>(row["ShiftGroup"], string.Empty);
                        scatterOrder.ShiftGroupName = Common.ConvertTo<string>(row["ShiftGroupName"], string.Empty);
                    }

                    JToken[] sourcevaluett = sqlvalue["Table1"].ToArray();
                    foreach (JToken row in sourcevaluett)
                    {
                        executiveOrder.ID = Common.ConvertTo<string>(row["ID"], string.Empty);
                        executiveOrder.Number = Common.ConvertTo<string>(row["Number"], "");
                        executiveOrder.SiteCode = Common.ConvertTo<string>(row["SiteCode"], "");
                        executiveOrder.SiteName = Common.ConvertTo<string>(row["SiteName"], "");
                        executiveOrder.ExecutiveOrderStatus = Common.ConvertTo<string>(row["ExecutiveOrderStatus"], "");
                        // The executive order's `CreateDate` comes from the `PIDCreateDate`
                        // column.
                        executiveOrder.CreateDate = Common.ConvertTo<DateTime>(row["PIDCreateDate"], DateTime.MinValue);
                        executiveOrder.PlanProduceLineCode = Common.ConvertTo<string>(row["PlanProduceLineCode"], "");
                        executiveOrder.PlanProduceLineName = Common.ConvertTo<string>(row["PlanProduceLineName"], "");
                        executiveOrder.PartCode = Common.ConvertTo<string>(row["PartCode"], "");
                        executiveOrder.PartName = Common.ConvertTo<string>(row["PartName"], "");
                        executiveOrder.PartSpec = Common.ConvertTo<string>(row["PartSpec"], "");
                        executiveOrder.BeginDate = Common.ConvertTo<DateTime>(row["BeginDate"], DateTime.MinValue);
                        executiveOrder.Qty = Common.ConvertTo<decimal>(row["Qty"], 0);
                        executiveOrder.PrintQty = Common.ConvertTo<decimal>(row["PrintQty"], 0);
                        executiveOrder.EndDate = Common.ConvertTo<DateTime>(row["EndDate"], DateTime.MinValue);
                    }
                }
                catch (Exception exp)
                {
                    IsShowEmptyListItems = true;
                    ShowListItemsMsg = exp.Message;
                }
            }
            else
            {
                // A null or Table-less response leaves both objects as they were and shows the
                // `NotContext` message.
                IsShowEmptyListItems = true;
                ShowListItemsMsg = await AppData.session.GetMsg("NotContext");
            }
        }
        /// <summary>
        /// Writes `checkorderdetail.Note` onto the detail row whose ID is `CheckOrderDetail_ID`. It
        /// counts as success only when the `DoSQL` result converts to an integer greater than 0; a
        /// null or non-numeric result converts to the default 0, which counts as failure and shows
        /// the fixed message.
        /// </summary>
        public async Task<bool> SaveNote()
        {
            bool isError = true;

            string msgError = "保存明细备注异常";
            //保存明细备注
            string sql = @"UpDate MES_CheckOrderDetail set Note=@Note where ID=@ID";
            Dictionary<string, object> paras = new Dictionary<string, object>(){
                { "Note", Common.ConvertTo<string>(this.checkorderdetail.Note, string.Empty) },{ "ID", Common.ConvertTo<string>(this.checkorderdetail.CheckOrderDetail_ID, string.Empty) }
            };
            object result = await AppData.session.DoSQL(sql, paras);
            int ret = Common.ConvertTo<int>(result, 0);
            if (ret > 0)
                isError = false;

            if (isError)
            {
                await AppData.ShowMsg("系统提醒", msgError, true, 1500);
            }
            return !isError;
        }
        #endregion

    }
}
