/*
 * A view model for process checks at one workstation. It loads the scatter order that has been
 * started there, then sends a scanned product ID to a stored procedure that finds or creates the
 * check order. It lists that order's check items, submits each entered value to a second
 * procedure, and saves item notes. LoadStartScatter calls GetScatter, which calls BindRow to fill
 * scatterOrder and executiveOrder. ScanPID then uses scatterOrder.Number and workStation, fills
 * mesCheckOrder and checkorderdetail, and refreshes mesCheckDetailListItems through BindDataDetail
 * and BindItemData. ScanCheckValue, GetInterfaceVal and SaveNote read the fields of
 * checkorderdetail, so the view must set them before calling.
 */
using JALRANO.Core;
using JALRANO.MES;
using JALRANO.Utility;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace JALRANO.MES
{
    public class CheckOrderDetailViewModel : BaseViewModel<CheckOrderDetail>
    {
        /// <summary>
        /// Its FuncID goes to the check-order procedure in ScanPID, so the constructor's argument
        /// must not be null before a scan.
        /// </summary>
        UserMenu CurrUserMenu;
        /// <summary>
        /// Holds the check order ID, Number and status returned by ScanPID, and the status returned
        /// by ScanCheckValue.
        /// </summary>
        public MESCheckOrder mesCheckOrder { get; set; }
        /// <summary>
        /// Filled by BindRow. Number is the key for GetScatter and ScanPID; ID is the key for
        /// BindHistDataDetail and goes into device and BOM calls in GetInterfaceVal.
        /// </summary>
        public ScatterOrder scatterOrder { get; set; }
        /// <summary>
        /// Filled from the second result table that GetScatter reads.
        /// </summary>
        public ExecutiveOrder executiveOrder { get; set; }
        /// <summary>
        /// The item being worked on. Its PID, OKQty and NGQty are copied into every listed row when
        /// the list is not history, and the check and save methods read its other fields.
        /// </summary>
        public CheckOrderDetail checkorderdetail { get; set; }
        /// <summary>
        /// Bound list, cleared and refilled by BindItemData each time a non-empty result arrives.
        /// </summary>
        public ObservableCollection<CheckOrderDetail> mesCheckDetailListItems { get; set; }
        /// <summary>
        /// Text removed from the scan before use, e.g. strRule "P:" and scan "P:123" give PID
        /// "123"; null or whitespace leaves the scan unchanged.
        /// </summary>
        public string strRule;
        /// <summary>
        /// Set from the IsBeginDate column of a successful ScanCheckValue; only when true is
        /// checkorderdetail.BeginDate replaced.
        /// </summary>
        public bool IsBeginDate = false;
        /// <summary>
        /// Cleared at the start of each PID scan and set again from each successful ScanCheckValue.
        /// </summary>
        public bool IsEndDate = false;
        /// <summary>
        /// All model objects are created up front so later code can assign their fields without
        /// null checks.
        /// </summary>
        public CheckOrderDetailViewModel(UserMenu menu)
        {
            CurrUserMenu = menu;
            mesCheckDetailListItems = new ObservableCollection<CheckOrderDetail>();
            mesCheckOrder = new MESCheckOrder();
            scatterOrder = new ScatterOrder();
            executiveOrder = new ExecutiveOrder();
            checkorderdetail = new CheckOrderDetail();
        }

        /// <summary>
        /// Runs two statements in one batch. The first finds the started scatter order at this
        /// workstation with the given Number that requires process checks; the second finds its
        /// linked executive orders. BindRow turns the two tables into scatterOrder and
        /// executiveOrder.
        /// </summary>
        public async Task GetScatter()
        {
            try
            {
                Dictionary<string, object> paramlist = new Dictionary<string, object>() {
                        {"Number",scatterOrder.Number},
                        {"WorkStationCode",workStation}
                    };
                // isnull(...,0)=1 means an order with a null IsProcessCheck is treated as not
                // needing a check and is not returned.
                string sql = string.Format("select wss.ScatterOrderNumber,wss.ScatterOrderID,wss.ProcessOrderID,wss.ProcessDate,wss.ShiftCode,so.* from VW_MES_WorkStationStatus wss " +
                        "inner join VW_MES_ScatterOrder so on wss.ScatterOrderID=so.ID " +
                        "where wss.ScatterOrderStatus='Start' and wss.WorkStationCode=@WorkStationCode and isnull(so.IsProcessCheck,0)=1 and so.Number = @Number;" +
                        "select wo.* from VW_MES_ExecutiveOrder wo with(nolock) " +
                        "where wo.ID in (select ExecutiveOrderID from MES_ScatterOrder so where so.Number = @Number);");
                // BindRow is async void, so this await covers only the query. Its success path has
                // no await, though, so the fields are filled before GetScatter returns.
                BindRow(await AppData.session.GetData(sql, paramlist));
            }
            catch (Exception ex)
            {
                // Query failures only set the message text; IsShowEmptyListItems is left as it
                // was.
                ShowListItemsMsg = ex.Message;
            }
        }
        /// <summary>
        /// Finds every scatter order started at this workstation that needs checks and loads each
        /// one through GetScatter. With several rows, the last row's order is the one left in
        /// scatterOrder and executiveOrder.
        /// </summary>
        public async Task LoadStartScatter()
        {
            try
            {
                Dictionary<string, object> paramlist = new Dictionary<string, object>() {
                        {"WorkStationCode",workStation}
                    };
                string sql = string.Format("select wss.ScatterOrderNumber,wss.ScatterOrderID,wss.ProcessOrderID,wss.ProcessDate,wss.ShiftCode,so.* from VW_MES_WorkStationStatus wss " +
                        "inner join VW_MES_ScatterOrder so on wss.ScatterOrderID=so.ID " +
                        "where wss.ScatterOrderStatus='Start' and wss.WorkStationCode=@WorkStationCode and isnull(so.IsProcessCheck,0)=1;");
                JObject sqlvalue = await AppData.session.GetData(sql, paramlist);
                // Count is the number of result tables, so anything other than exactly one table
                // named Table is ignored without a message.
                if (sqlvalue != null && sqlvalue.Count == 1 && sqlvalue.ContainsKey("Table"))
                {
                    try
                    {
                        JToken[] rows = sqlvalue["Table"].ToArray();
                        foreach (JToken row in rows)
                        {
                            // GetScatter keys on scatterOrder.Number, so the number must be set
                            // before each call.
                            scatterOrder.Number = row["Number"].ConvertTo<string>(string.Empty);
                            await GetScatter();
                        }
                    }
                    catch (Exception ex)
                    {
                        IsShowEmptyListItems = true;
                        ShowListItemsMsg = ex.Message;
                    }
                }
            }
            catch (Exception ex)
            {
                ShowListItemsMsg = ex.Message;
            }
        }
        /// <summary>
        /// Sends the scanned PID to the check-order procedure and reads its reply. A single table
        /// carries a status row; two tables add the check order in Table1. It returns true when a
        /// check order is found, and returns false after showing a message for any other outcome.
        /// </summary>
        public async Task<bool> ScanPID()
        {
            // The site is copied before the early returns, so it is updated even when the scan is
            // rejected.
            mesCheckOrder.SiteCode = scatterOrder.SiteCode;
            mesCheckOrder.SiteName = scatterOrder.SiteName;
            bool isError = true;
            if (String.IsNullOrWhiteSpace(ScanText))
            {
                // An empty scan returns false without any message.
                return !isError;
            }
            if (string.IsNullOrEmpty(workStation))
            {
                string msg = await AppData.session.GetMsg("NotExistsWorkStation");
                await AppData.ShowMsg("系统提醒", msg, true, 1500);
                return !isError;
            }
            IsEndDate = false;
            // Rewrites the bound ScanText itself, so the view shows the stripped value.
            ScanText = string.IsNullOrWhiteSpace(strRule) ? ScanText : ScanText.Replace(strRule, "");
            checkorderdetail.PID = ScanText;
            // A message key, not display text. If the procedure returns no tables, this fallback
            // key is what GetMsg is asked to resolve.
            string msgs = "数据异常";
            // Flag "0" is fixed; nulls become empty strings so every parameter has a value.
            Dictionary<string, object> paramlist = new Dictionary<string, object>() {
                    {"Type","ProcessCheck"},
                    {"WorkStationCode",workStation ?? ""},
                    {"Number",scatterOrder.Number ?? ""},
                    {"PID",ScanText ?? ""},
                    {"Flag","0"},
                    {"FuncID",Convert.ToString(CurrUserMenu.FuncID) ?? ""},
                    {"UserID",Convert.ToString(AppData.session.CurrentUser.UserID) ?? ""}
                };
            string sql = "exec [dbo].[SP_MES_ProcessCheckOrder] @Type,@WorkStationCode,@Number,@PID,@Flag,@FuncID,@UserID";
            JObject sqlvalue = await AppData.session.GetData(sql, paramlist);//存储过程执行
            if (sqlvalue != null && sqlvalue.Count > 0)
            {
                if (sqlvalue.Count == 1)
                {
                    JToken[] rows = sqlvalue["Table"].ToArray();
                    if (rows.Length > 0)
                    {
                        JToken row = rows.FirstOrDefault();
                        // States defaults to 1 when missing. Only a value of 2 makes the counts
                        // and status come from this row.
                        int stat = row["States"].ConvertTo<int>(1);
                        msgs = row["Msg"].ConvertTo<string>();
                        if (stat == 2)
                        {
                            checkorderdetail.OKQty = row["OKQty"].ConvertTo<Decimal>(0);
                            checkorderdetail.NGQty = row["NGQty"].ConvertTo<Decimal>(0);
                            mesCheckOrder.PatrolOrderStatus = row["CheckStatus"].ConvertTo<string>("");
                        }
                        // In the one-table shape, only the Msg "ExistCheckOrder" counts as
                        // success; the order ID, Number and BeginDate come from the same status
                        // row.
                        if (msgs == "ExistCheckOrder")//存在
                        {
                            isError = false;
                            mesCheckOrder.ID = row["ID"].ConvertTo<string>(Guid.Empty.ToString());
                            mesCheckOrder.Number = row["Number"].ConvertTo<string>("");
                            checkorderdetail.CheckOrder_ID = row["ID"].ConvertTo<string>(Guid.Empty.ToString());
                            checkorderdetail.BeginDate = row["BeginDate"].ConvertTo<DateTime>(DateTime.MinValue);
                            await BindDataDetail();
                            IsShowHis = true;
                        }
                        else
                        {
                            // Any other Msg resets the IDs to the empty Guid. BindDataDetail then
                            // queries with that Guid, and the Msg becomes the message key shown
                            // below.
                            isError = true;
                            mesCheckOrder.ID = Guid.Empty.ToString();
                            mesCheckOrder.Number = "";
                            checkorderdetail.CheckOrder_ID = Guid.Empty.ToString();
                            await BindDataDetail();
                            IsShowHis = false;
                        }
                    }
                    else
                    {
                        // An empty status table is reported under this key.
                        msgs = "NotExistCheckRule";
                    }
                }
                else if (sqlvalue.Count == 2)
                {
                    // In the two-table shape, the Msg in Table is only kept for the error message;
                    // the order data and counts are read from the first row of Table1.
                    JToken[] rows = sqlvalue["Table"].ToArray();
                    if (rows.Length > 0)
                    {
                        JToken row = rows.FirstOrDefault();
                        msgs = row["Msg"].ConvertTo<string>();
                        JToken[] rows1 = sqlvalue["Table1"].ToArray();
                        // Success needs a row in Table1. Without one, the reply is reported as
                        // NotExistCheckRule even if Table had a row.
                        if (rows1.Length > 0)
                        {
                            isError = false;
                            JToken row1 = rows1.FirstOrDefault();
                            mesCheckOrder.ID = row1["ID"].ConvertTo<string>(Guid.Empty.ToString());
                            mesCheckOrder.Number = row1["Number"].ConvertTo<string>("");
                            checkorderdetail.CheckOrder_ID = row1["ID"].ConvertTo<string>(Guid.Empty.ToString());
                            checkorderdetail.OKQty = row1["OKQty"].ConvertTo<Decimal>(0);
                            checkorderdetail.NGQty = row1["NGQty"].ConvertTo<Decimal>(0);
                            checkorderdetail.CheckOrder_ID = row1["ID"].ConvertTo<string>(Guid.Empty.ToString());
                            mesCheckOrder.PatrolOrderStatus = row1["CheckStatus"].ConvertTo<string>("");
                            await BindDataDetail();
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
            // The looked-up text is formatted with the PID as argument {0}.
            if (isError)
            {
                string msg = await AppData.session.GetMsg(msgs);
                await AppData.ShowMsg("系统提醒", string.Format(msg, checkorderdetail.PID), true, 1500);
            }
            return !isError;
        }

        /// <summary>
        /// Loads the check items of the current check order, skipping deleted ones and ordered by
        /// Sort. An empty order ID is replaced by the empty Guid so the query still runs.
        /// </summary>
        public async Task BindDataDetail()
        {
            try
            {
                Dictionary<string, object> paramlist = new Dictionary<string, object>() {
                        {"MID",string.IsNullOrWhiteSpace(checkorderdetail.CheckOrder_ID) ? Guid.Empty.ToString() : checkorderdetail.CheckOrder_ID}
                    };
                string sql = @"select * from VW_MES_CheckOrderDetail where MID=@MID and IsDelete =0 order by Sort";
                await BindItemData(sql, false, paramlist);

            }
            catch (Exception ex)
            {
                IsShowEmptyListItems = true;
                ShowListItemsMsg = ex.Message;
            }
        }
        /// <summary>
        /// Maps each row to a CheckOrderDetail. With isBindPID true, PID and counts come from each
        /// row, as for history; with false, they are copied from checkorderdetail. If there is no
        /// Table, the old list stays and the NotContext message is shown.
        /// </summary>
        private async Task BindItemData(string sql, bool isBindPID, Dictionary<string, object> paramlist)
        {
            JObject sqlvalue = await AppData.session.GetData(sql, paramlist);
            if (sqlvalue != null && sqlvalue.Count > 0 && sqlvalue.ContainsKey("Table"))
            {
                try
                {
                    // The list is cleared only after a usable result arrives, so a failed query
                    // leaves the previous rows in place.
                    mesCheckDetailListItems.Clear();
                    JToken[] rows = sqlvalue["Table"].ToArray();
                    foreach (JToken row in rows)
                    {
                        CheckOrderDetail checkOrderDetail = new CheckOrderDetail();
                        checkOrderDetail.CheckOrderDetail_ID = row["ID"].ConvertTo<string>(string.Empty);
                        checkOrderDetail.CheckOrder_ID = row["MID"].ConvertTo<string>(string.Empty);
                        checkOrderDetail.Sort = row["Sort"].ConvertTo<int>(0);
                        checkOrderDetail.DetailDesc = row["DetailDesc"].ConvertTo<string>(string.Empty);
                        checkOrderDetail.RuleType = row["RuleType"].ConvertTo<string>(string.Empty);
                        checkOrderDetail.BeginDate = row["BeginDate"].ConvertTo<DateTime>();
                        checkOrderDetail.EndDate = row["EndDate"].ConvertTo<DateTime>();
                        checkOrderDetail.CheckValue = row["CheckValue"].ConvertTo<string>(string.Empty);
                        checkOrderDetail.CheckResult = row["CheckResult"].ConvertTo<bool>(false);
                        if (isBindPID)
                        {
                            checkOrderDetail.PID = row["PID"].ConvertTo<string>(string.Empty);
                            checkOrderDetail.OKQty = row["OKQty"].ConvertTo<Decimal>(0);
                            checkOrderDetail.NGQty = row["NGQty"].ConvertTo<Decimal>(0);
                        }
                        else
                        {
                            // Every row in a non-history list carries the same PID and counts as
                            // the current item.
                            checkOrderDetail.PID = checkorderdetail.PID;
                            checkOrderDetail.OKQty = checkorderdetail.OKQty;
                            checkOrderDetail.NGQty = checkorderdetail.NGQty;
                        }
                        checkOrderDetail.TLLimit = row["TLLimit"].ConvertTo<Decimal>(0);
                        checkOrderDetail.TULimit = row["TULimit"].ConvertTo<Decimal>(0);
                        checkOrderDetail.MatchingString = row["MatchingString"].ConvertTo<string>(string.Empty);
                        checkOrderDetail.Note = row["Note"].ConvertTo<string>(string.Empty);
                        checkOrderDetail.InputType = row["InputType"].ConvertTo<string>(string.Empty);
                        checkOrderDetail.Unit = row["Unit"].ConvertTo<string>(string.Empty);
                        checkOrderDetail.InputMethod = row["InputMethod"].ConvertTo<string>(string.Empty);
                        checkOrderDetail.PresetParameter = row["PresetParameter"].ConvertTo<string>(string.Empty);
                        mesCheckDetailListItems.Add(checkOrderDetail);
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
        /// Loads past check items for the current scatter order and CheckGroupType, newest order
        /// Number first. PID and counts are taken from each row.
        /// </summary>
        public async Task BindHistDataDetail()
        {
            try
            {
                Dictionary<string, object> paramlist = new Dictionary<string, object>() {
                        {"ScatterOrderID",string.IsNullOrWhiteSpace(scatterOrder.ID) ? Guid.Empty.ToString() : scatterOrder.ID},
                        {"CheckGroupType",CheckGroupType ?? ""}
                    };
                string sql = @"select * from VW_MES_CheckOrder_CheckDetail where IsDelete=0 and ScatterOrderID=@ScatterOrderID and CheckGroupType=@CheckGroupType order by Number desc";
                await BindItemData(sql, true, paramlist);
            }
            catch (Exception ex)
            {
                IsShowEmptyListItems = true;
                ShowListItemsMsg = ex.Message;
            }
        }

        /// <summary>
        /// Validates the value locally first, then sends the value and the local result to the
        /// detail procedure, which has the final word. Two tables mean accepted and return true.
        /// One table means rejected and shows a message; no tables show the fallback message.
        /// </summary>
        public async Task<bool> ScanCheckValue()
        {
            bool isError = true;
            // The fixed 0 and "" are passed as the extra arguments of the shared rule check.
            bool IsCheck = await Utility.Utility.IsCheckValue(checkorderdetail.RuleType, checkorderdetail.CheckValue,
                            checkorderdetail.TLLimit, checkorderdetail.TULimit, 0, checkorderdetail.MatchingString, "");
            string msgs = "数据异常";
            Dictionary<string, object> paramlist = new Dictionary<string, object>() {
                    {"CheckOrderDetailID",checkorderdetail.CheckOrderDetail_ID ?? ""},
                    {"CheckValue",checkorderdetail.CheckValue ?? ""},
                    {"PartTarckMethodVal",Convert.ToString(checkorderdetail.PartTarckMethodVal) ?? ""},
                    {"IsCheck",IsCheck.ToString()},
                    {"UserID",Convert.ToString(AppData.session.CurrentUser.UserID) ?? ""},
                    {"Flag","0"}
                };
            string sql1 = "exec [dbo].[SP_MES_ProcessCheckOrderDetail] @CheckOrderDetailID,@CheckValue,@PartTarckMethodVal,@IsCheck,@UserID,@Flag";
            JObject sqlvalue = await AppData.session.GetData(sql1, paramlist);//存储过程执行
            if (sqlvalue != null && sqlvalue.Count > 0)
            {
                if (sqlvalue.Count == 1)
                {
                    JToken[] rows = sqlvalue["Table"].ToArray();
                    if (rows.Length > 0)
                    {
                        JToken row = rows.FirstOrDefault();
                        int stat = row["States"].ConvertTo<int>(0);
                        string val = row["Value"].ConvertTo<string>();
                        msgs = row["Msg"].ConvertTo<string>();
                        string msg = await AppData.session.GetMsg(msgs);
                        // The rejection text can use {0} entered value, {1} the Value column and
                        // {2} the States number.
                        msgs = string.Format(msg, checkorderdetail.CheckValue, val, stat);
                    }
                }
                else if (sqlvalue.Count == 2)
                {
                    JToken[] rows = sqlvalue["Table"].ToArray();
                    if (rows.Length > 0)
                    {
                        // On success the message is formatted but not shown, because isError is
                        // false.
                        isError = false;
                        JToken row = rows.FirstOrDefault();
                        msgs = row["Msg"].ConvertTo<string>();
                        string msg = await AppData.session.GetMsg(msgs);
                        msgs = string.Format(msg, checkorderdetail.CheckValue);
                        checkorderdetail.OKQty = row["OKQty"].ConvertTo<Decimal>(0);
                        checkorderdetail.NGQty = row["NGQty"].ConvertTo<Decimal>(0);
                        mesCheckOrder.PatrolOrderStatus = row["CheckStatus"].ConvertTo<string>("");
                        IsBeginDate = row["IsBeginDate"].ConvertTo<bool>(false);
                        // BeginDate is replaced only when the procedure flags it; otherwise the
                        // earlier value is kept.
                        if (IsBeginDate)
                        {
                            checkorderdetail.BeginDate = row["BeginDate"].ConvertTo<DateTime>(DateTime.MinValue);
                        }
                        IsEndDate = row["IsEndDate"].ConvertTo<bool>(false);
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
        /// Sent as a filter in BindHistDataDetail; an empty string matches only rows with an empty
        /// group type.
        /// </summary>
        public string CheckGroupType = "";
        public string CheckType = "";

        /// <summary>
        /// Builds a call string from a fixed prefix, InputMethod and a bracketed, comma-separated
        /// argument list, runs it through PageHelper.InvokeMethod and returns the result value as a
        /// string. For example, CheckBomQty with PID "A1" and scatter ID "S" gives
        /// "CheckBomQty(A1,S)" after the prefix.
        /// </summary>
        public async Task<string> GetInterfaceVal()
        {
            string CheckValue = "";

            // ConvertTo turns a null field into "", so the comparisons below never see null.
            string InputMethod = checkorderdetail.InputMethod.ConvertTo<string>("");
            string PresetParameter = checkorderdetail.PresetParameter.ConvertTo<string>("");
            string Unit = checkorderdetail.Unit.ConvertTo<string>("");
            string paramsVal = "";
            if (InputMethod == "GetIntervalTime")
            {
                // Values are joined without quoting, so a comma in any of them changes the
                // argument count. For example, value " 5 ", order "G" and unit "min" give
                // "(5,G,min)".
                paramsVal = "(" + checkorderdetail.CheckValue.ToString().Trim() + "," + checkorderdetail.CheckOrder_ID.ConvertTo<string>(Guid.Empty.ToString()) + "," + Unit + ")";
            }
            else if (InputMethod == "GetDevicePID" || InputMethod == "GetDeviceZXPID")
            {
                // Both device methods get the PID, the trimmed value, deviceCode and the scatter
                // order ID, in that order.
                paramsVal = "(" + checkorderdetail.PID.ConvertTo<string>("") + "," + checkorderdetail.CheckValue.ToString().Trim() + "," + deviceCode + "," + scatterOrder.ID.ConvertTo<string>(Guid.Empty.ToString()) + ")";
            }
            else if (InputMethod == "CheckBomQty")
            {
                paramsVal = "(" + checkorderdetail.PID.ConvertTo<string>("") + "," + scatterOrder.ID.ConvertTo<string>(Guid.Empty.ToString()) + ")";
            }
            else
            {
                // Other methods get the trimmed value alone, e.g. "(5)", or with the preset
                // parameter appended, e.g. "(5,P)".
                paramsVal = PresetParameter == "" ? "(" + checkorderdetail.CheckValue.ToString().Trim() + ")" :
                           "(" + checkorderdetail.CheckValue.ToString().Trim() + "," + PresetParameter + ")";
            }
            var ret = await JALRANO.Core.PageHelper.InvokeMethod("MUYAMES..CheckRuleMethod.." + InputMethod + paramsVal);
            CheckValue = ret.value.ConvertTo<string>("");
            // The wait form is closed here after the call returns, not by the caller.
            await AppData.CloseWaitForm();
            return CheckValue;
        }

        /// <summary>
        /// Copies each Table row into scatterOrder and each Table1 row into executiveOrder, so with
        /// several rows the last one wins. A missing Table1 throws after scatterOrder is filled and
        /// ends in the catch. A result with no Table shows NotContext.
        /// </summary>
        private async void BindRow(JObject sqlvalue)
        {
            if (sqlvalue != null && sqlvalue.Count > 0 && sqlvalue.ContainsKey("Table"))
            {
                try
                {
                    JToken[] rows = sqlvalue["Table"].ToArray();
                    foreach (JToken row in rows)
                    {
                        scatterOrder.ID = row["ID"].ConvertTo<string>(string.Empty);
                        scatterOrder.Number = row["Number"].ConvertTo<string>(string.Empty);
                        scatterOrder.ScatterOrderStatus = row["ScatterOrderStatus"].ConvertTo<string>(string.Empty);
                        scatterOrder.PartCode = row["PartCode"].ConvertTo<string>(string.Empty);
                        scatterOrder.PartName = row["PartName"].ConvertTo<string>(string.Empty);
                        scatterOrder.SiteCode = row["SiteCode"].ConvertTo<string>(string.Empty);
                        scatterOrder.SiteName = row["SiteName"].ConvertTo<string>(string.Empty);
                        scatterOrder.PartSpec = row["PartSpec"].ConvertTo<string>(string.Empty);
                        scatterOrder.WorkStationCode = row["WorkStationCode"].ConvertTo<string>(string.Empty);
                        scatterOrder.WorkStationName = row["WorkStationName"].ConvertTo<string>(string.Empty);
                        scatterOrder.CreateDate = row["CreateDate"].ConvertTo<DateTime>();
                        scatterOrder.StartDate = row["StartDate"].ConvertTo<DateTime>();
                        scatterOrder.PlanEndDate = row["PlanEndDate"].ConvertTo<DateTime>();
                        scatterOrder.EndDate = row["EndDate"].ConvertTo<DateTime>();
                        scatterOrder.ProcessStep = row["ProcessStep"].ConvertTo<string>(string.Empty);
                        scatterOrder.ProcessStepDescription = row["ProcessStepDescription"].ConvertTo<string>(string.Empty);
                        scatterOrder.ProcessStepCode = row["ProcessStepCode"].ConvertTo<string>(string.Empty);
                        scatterOrder.ProcessStepName = row["ProcessStepName"].ConvertTo<string>(string.Empty);
                        scatterOrder.ProcessType = row["ProcessType"].ConvertTo<string>(string.Empty);
                        scatterOrder.ProcessTypeName = row["ProcessTypeName"].ConvertTo<string>(string.Empty);
                        scatterOrder.Qty = row["Qty"].ConvertTo<Decimal>(0);
                        scatterOrder.OKQty = row["OKQty"].ConvertTo<Decimal>(0);
                        scatterOrder.NGQty = row["NGQty"].ConvertTo<Decimal>(0);
                        // The SecurityStaffCode column is stored in BUserCode.
                        scatterOrder.BUserCode = row["SecurityStaffCode"].ConvertTo<string>(string.Empty);
                        scatterOrder.DeviceCode = row["DeviceCode"].ConvertTo<string>(string.Empty);
                        scatterOrder.DeviceName = row["DeviceName"].ConvertTo<string>(string.Empty);
                        scatterOrder.ShiftGroup = row["ShiftGroup"].ConvertTo<string>(string.Empty);
                        scatterOrder.ShiftGroupName = row["ShiftGroupName"].ConvertTo<string>(string.Empty);
                    }
                    JToken[] rows1 = sqlvalue["Table1"].ToArray();
                    foreach (JToken row in rows1)
                    {
                        executiveOrder.ID = row["ID"].ConvertTo<string>(string.Empty);
                        executiveOrder.Number = row["Number"].ConvertTo<string>("");
                        executiveOrder.SiteCode = row["SiteCode"].ConvertTo<string>("");
                        executiveOrder.SiteName = row["SiteName"].ConvertTo<string>("");
                        executiveOrder.ExecutiveOrderStatus = row["ExecutiveOrderStatus"].ConvertTo<string>("");
                        // CreateDate is read from the PIDCreateDate column, not from CreateDate.
                        executiveOrder.CreateDate = row["PIDCreateDate"].ConvertTo<DateTime>(DateTime.MinValue);
                        executiveOrder.PlanProduceLineCode = row["PlanProduceLineCode"].ConvertTo<string>("");
                        executiveOrder.PlanProduceLineName = row["PlanProduceLineName"].ConvertTo<string>("");
                        executiveOrder.PartCode = row["PartCode"].ConvertTo<string>("");
                        executiveOrder.PartName = row["PartName"].ConvertTo<string>("");
                        executiveOrder.PartSpec = row["PartSpec"].ConvertTo<string>("");
                        executiveOrder.BeginDate = row["BeginDate"].ConvertTo<DateTime>(DateTime.MinValue);
                        executiveOrder.Qty = row["Qty"].ConvertTo<decimal>(0);
                        executiveOrder.PrintQty = row["PrintQty"].ConvertTo<decimal>(0);
                        executiveOrder.EndDate = row["EndDate"].ConvertTo<DateTime>(DateTime.MinValue);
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
        /// Writes the current item's Note to its detail row by ID. It succeeds only if DoSQL's
        /// result, converted to int with 0 as default, is above zero, so an unknown ID gives the
        /// fixed error message and false.
        /// </summary>
        public async Task<bool> SaveNote()
        {
            bool isError = true;
            string msgs = "保存明细备注异常";
            Dictionary<string, object> paramlist = new Dictionary<string, object>() {
                    {"ID",checkorderdetail.CheckOrderDetail_ID ?? ""},
                    {"Note",checkorderdetail.Note ?? ""}
                };
            string strsql = @"UpDate MES_CheckOrderDetail set Note=@Note where ID=@ID";
            if ((await AppData.session.DoSQL(strsql, paramlist)).ConvertTo<int>(0) > 0)
            {
                isError = false;
            }
            if (isError)
            {
                await AppData.ShowMsg("系统提醒", msgs, true, 1500);
            }
            return !isError;
        }

        #region ===视图绑定===

        /// <summary>
        /// ScanPID refuses to run while workStation is null or empty. deviceCode is only used for
        /// the device input methods in GetInterfaceVal.
        /// </summary>
        public string workStation;
        public string deviceCode;
        bool isshoweo = false;
        bool isshowro = false;
        bool isshowcd = false;
        bool isshowscantext = false;
        string scantext;
        string scanbtntitle;
        string nextbtntitle;
        public string NextBtnTitle
        { get => nextbtntitle; set => SetProperty(ref nextbtntitle, value); }
        public string ScanBtnTitle
        { get => scanbtntitle; set => SetProperty(ref scanbtntitle, value); }
        public string ScanText
        { get => scantext; set => SetProperty(ref scantext, value); }
        public bool IsShowScanText
        { get => isshowscantext; set => SetProperty(ref isshowscantext, value); }
        public bool IsShowEO
        { get => isshoweo; set => SetProperty(ref isshoweo, value); }

        /// <summary>
        /// Each set also sets IsShowEO to the same value and replaces ScanBtnTitle with one of two
        /// fixed captions, overwriting any title set earlier.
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
                    ScanBtnTitle = "产品标识";
                }
                else
                {
                    IsShowEO = false;
                    ScanBtnTitle = "工序工票单号";
                }
            }
        }

        /// <summary>
        /// Keeps IsShowScanText the inverse of this flag, so the scan box hides while the check
        /// detail shows.
        /// </summary>
        public bool IsShowCD
        {
            get { return isshowcd; }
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
        /// Set to true on load or parse failures; nothing in this class sets it back to false.
        /// </summary>
        bool _isShowEmptyListItems = false;
        public bool IsShowEmptyListItems { get => _isShowEmptyListItems; set => SetProperty(ref _isShowEmptyListItems, value); }
        string _showListItemsMsg;
        public string ShowListItemsMsg { get => _showListItemsMsg; set => SetProperty(ref _showListItemsMsg, value); }


        bool isshowok = false;
        bool isshowng = false;
        bool isshowhis = false;
        public bool IsShowOK
        { get => isshowok; set => SetProperty(ref isshowok, value); }
        public bool IsShowNG
        { get => isshowng; set => SetProperty(ref isshowng, value); }
        /// <summary>
        /// Set by ScanPID: true when an existing check order is found in the one-table reply, false
        /// when none is found.
        /// </summary>
        public bool IsShowHis
        { get => isshowhis; set => SetProperty(ref isshowhis, value); }

        #endregion
    }
}
