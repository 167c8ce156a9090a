/*
 * Looks up a work order by the number typed or scanned into executiveOrder, shows its details and
 * existing labels, and sends label print jobs to a Bluetooth printer. GetExecutiveOrder queries
 * the order and its labels, then hands both result tables to BindRow. BindRow overwrites
 * executiveOrder's fields, rebuilds pidPrintListItems and sets the empty-state and print-button
 * flags. The three print methods rely on executiveOrder having been loaded that way: each builds a
 * label query, fetches label rows only for the 打印预览 type, and passes everything to SendPrint,
 * which retries until the send succeeds or the user stops. SetDataMsg turns a server status row
 * into a formatted message.
 */
using JALRANO.Core;
using JALRANO.Utility;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace JALRANO.MES
{
    /// <summary>
    /// 工单
    /// </summary>
    public class ExecutiveOrderViewModel : BaseViewModel<ExecutiveOrderViewModel>
    {
        /// <summary>
        /// Menu entry passed to the constructor; only its FuncID is read, when PrintNumber creates
        /// labels.
        /// </summary>
        private UserMenu CurrUserMenu;
        /// <summary>
        /// 初始化参数
        /// </summary>

        public ExecutiveOrderViewModel(UserMenu menu)
        {
            CurrUserMenu = menu;
            // Created empty so Number can be bound and typed before any lookup; BindRow writes
            // into this same instance rather than replacing it.
            executiveOrder = new ExecutiveOrder();
            // Created once and afterwards only cleared and refilled, so a bound list keeps the
            // same collection instance.
            pidPrintListItems = new ObservableCollection<GridModel>();
        }
        /// <summary>
        /// 工单列表
        /// </summary>
        public ObservableCollection<GridModel> pidPrintListItems { get; set; }
        /// <summary>
        /// 工单
        /// </summary>
        public ExecutiveOrder executiveOrder { get; set; }
        /// <summary>
        /// Set true when a lookup finds nothing or fails, so the page can show ShowListItemsMsg
        /// instead of data.
        /// </summary>
        private bool _isShowEmptyListItems;
        /// <summary>
        /// 是否显示数据状态
        /// </summary>
        public bool IsShowEmptyListItems
        {
            get { return _isShowEmptyListItems; }
            set { SetProperty(ref _isShowEmptyListItems, value); }
        }

        private string _showListItemsMsg;
        /// <summary>
        /// 状态说明
        /// </summary>
        public string ShowListItemsMsg
        {
            get { return _showListItemsMsg; }
            set { SetProperty(ref _showListItemsMsg, value); }
        }

        /// <summary>
        /// Turned on by BindRow once an order row is found, and off when none matches.
        /// </summary>
        private bool _isshowprint;
        /// <summary>
        /// 显示生成打印按钮
        /// </summary>
        public bool IsShowPrint
        {
            get { return _isshowprint; }
            set { SetProperty(ref _isshowprint, value); }
        }
        /// <summary>
        /// Turned on only when the found order already has label rows, since a reprint needs
        /// existing labels.
        /// </summary>
        private bool isshowreprint;
        /// <summary>
        /// 显示补印打印按钮
        /// </summary>
        public bool IsShowRePrint
        {
            get { return isshowreprint; }
            set { SetProperty(ref isshowreprint, value); }
        }

        #region 基础方法
        /// <summary>
        /// 查找工单
        /// </summary>
        public async Task GetExecutiveOrder()
        {
            try
            {
                // A blank number sends no query and leaves every displayed state as it was.
                if (string.IsNullOrWhiteSpace(executiveOrder.Number))
                {
                    return;
                }

                string number = executiveOrder.Number;
                // A scanned value may carry extra data after a '|'; with exactly one separator,
                // e.g. "WO001|12", only "WO001" is used, while two or more separators leave the
                // whole string unchanged.
                if (number.Contains("|"))
                {
                    string[] arr = number.Split('|');
                    if (arr.Length == 2)
                    {
                        number = arr[0];
                    }

                }


                Dictionary<string, object> dics = new Dictionary<string, object>();
                dics.Add("Number", number);
                dics.Add("UserID", AppData.session.CurrentUser.UserID);
                // The first statement returns the order matched either by its own number or
                // through a scatter order with that number, limited to positive Qty, not deleted,
                // no routing row with IsCarryDown set, and a site valid for the current user. The
                // second returns the matching label rows ordered by Code. They arrive as "Table"
                // and "Table1".
                string sql = $@"select wo.* from VW_MES_ExecutiveOrder wo with(nolock) where (wo.Number = @Number or wo.ID in (select ExecutiveOrderID from MES_ScatterOrder so where so.Number = @Number )) and wo.Qty > 0 and wo.IsDelete = 0 and not exists (select * from MES_ExecutiveOrderRouting eob where eob.MID = wo.ID and isnull(eob.IsCarryDown,0) = 1 ) and wo.SiteCode in (select SiteCode from VW_MDC_SiteValid where UserID=@UserID);"
                             + $"select ID,PID,Code from VW_MES_ExecutiveOrderLabel with(nolock) where (Number = @Number or MID in (select ExecutiveOrderID from MES_ScatterOrder so with(nolock) where so.Number = @Number )) order by Code";

                JObject dsresult = await AppData.session.GetData(sql, dics);
                // BindRow is not awaited; it reports its own outcome through the message and flag
                // properties.
                BindRow(dsresult);
            }
            catch (Exception ex)
            {
                // Only the message is set here; IsShowEmptyListItems and the print flags keep
                // their previous values.
                this.ShowListItemsMsg = ex.Message;
            }
        }


        /// <summary>
        /// 绑定工单
        /// </summary>
        /// <param name="sqlvalue"></param>
        private async void BindRow(JObject sqlvalue)
        {
            // A null or empty result, or one without "Table", counts as not found; in this branch
            // the print flags are left unchanged.
            if (sqlvalue != null && sqlvalue.Count > 0 && sqlvalue.ContainsKey("Table"))
            {
                try
                {

                    JToken[] dt = sqlvalue["Table"].ToArray();
                    // Every row writes into the same object, so if several rows match, the last
                    // one wins. Missing or unconvertible fields take the given defaults, and dates
                    // default to the current time.
                    foreach (JToken vv in dt)
                    {
                        executiveOrder.ID = Common.ConvertTo<string>(vv["ID"], string.Empty);
                        executiveOrder.Number = Common.ConvertTo<string>(vv["Number"], "");
                        executiveOrder.SiteCode = Common.ConvertTo<string>(vv["SiteCode"], "");
                        executiveOrder.SiteName = Common.ConvertTo<string>(vv["SiteName"], "");
                        executiveOrder.ExecutiveOrderStatus = Common.ConvertTo<string>(vv["ExecutiveOrderStatus"], "");
                        executiveOrder.CreateDate = Common.ConvertTo<DateTime>(vv["CreateDate"], DateTime.Now);
                        executiveOrder.PlanProduceLineCode = Common.ConvertTo<string>(vv["PlanProduceLineCode"], "");
                        executiveOrder.PlanProduceLineName = Common.ConvertTo<string>(vv["PlanProduceLineName"], "");
                        executiveOrder.PartCode = Common.ConvertTo<string>(vv["PartCode"], "");
                        executiveOrder.PartName = Common.ConvertTo<string>(vv["PartName"], "");
                        executiveOrder.PartSpec = Common.ConvertTo<string>(vv["PartSpec"], "");
                        executiveOrder.BeginDate = Common.ConvertTo<DateTime>(vv["BeginDate"], DateTime.Now);
                        executiveOrder.Qty = Common.ConvertTo<int>(vv["Qty"], 0);
                        executiveOrder.PrintQty = Common.ConvertTo<int>(vv["PrintQty"], 0);
                        executiveOrder.EndDate = Common.ConvertTo<DateTime>(vv["EndDate"], DateTime.Now);
                    }
                    if (dt.Length > 0)
                    {
                        this.IsShowEmptyListItems = false;
                        this.IsShowPrint = true;
                        this.IsShowRePrint = false;

                        // Label rows from Table1 are read only once an order was found; each row's
                        // ID, PID and Code go into S1, S2 and S3, with an all-zero Guid string as
                        // the ID default.
                        JToken[] dt1 = sqlvalue["Table1"].ToArray();
                        pidPrintListItems.Clear();

                        foreach (JToken vv in dt1)
                        {
                            GridModel gg = new GridModel();
                            gg.S1 = Common.ConvertTo<string>(vv["ID"], Guid.Empty.ToString());
                            gg.S2 = Common.ConvertTo<string>(vv["PID"], Guid.Empty.ToString());
                            gg.S3 = Common.ConvertTo<string>(vv["Code"], string.Empty);
                            pidPrintListItems.Add(gg);
                        }

                        // Reprint is offered only when labels already exist for the order.
                        if (pidPrintListItems.Count > 0)
                        {
                            this.IsShowRePrint = true;
                        }


                    }
                    else
                    {
                        // The query ran but matched no order: show the NotContext message and hide
                        // both print buttons, while executiveOrder keeps whatever it held before.
                        this.IsShowEmptyListItems = true;
                        this.ShowListItemsMsg = await AppData.session.GetMsg("NotContext");
                        this.IsShowPrint = false;
                        this.IsShowRePrint = false;
                    }
                }
                catch (Exception ex)
                {
                    this.IsShowEmptyListItems = true;
                    this.ShowListItemsMsg = ex.Message;
                }
            }
            else
            {
                this.IsShowEmptyListItems = true;
                this.ShowListItemsMsg = await AppData.session.GetMsg("NotContext");
            }
        }
        #endregion
        #region 打印
        internal async Task<bool> PrintNumber(Page CurrPage, PrintType printType, string printerName, JToken[] dt, int printQty, string menuReportID)
        {
            try
            {
                // Printing needs an order loaded with a positive quantity; otherwise it reports
                // false without touching the printer.
                if (string.IsNullOrWhiteSpace(executiveOrder.Number) || executiveOrder.Qty <= 0)
                {
                    return false;
                }
                // Single quotes are doubled so the number sits inside a SQL string literal; the
                // same text is also passed on to SendPrint.
                string sqlJobInfo = $"select * from VW_MES_ExecutiveOrderLabel where Number = '{executiveOrder.Number.Replace("'", "''")}' order by Code";

                JToken[] dtLabel = null;
                JObject vv = await AppData.session.GetData(sqlJobInfo, null);
                // When labels already exist, no new ones are created; label rows are handed on
                // only for the 打印预览 type, otherwise dtLabel stays null.
                if (vv != null && vv.ContainsKey("Table") && vv["Table"].ToArray().Length > 0)
                {
                    if (printType == PrintType.打印预览)
                    {
                        dtLabel = vv["Table"].ToArray();
                    }
                }
                else
                {
                    // No labels yet, so the stored procedure creates them for the order's full Qty
                    // (not the printQty argument), recording the user and the menu's FuncID.
                    Dictionary<string, object> pars = new Dictionary<string, object>();
                    pars.Add("Number", executiveOrder.Number);
                    pars.Add("PrintQty", executiveOrder.Qty);
                    pars.Add("UserID", AppData.session.CurrentUser.UserID);
                    pars.Add("FuncID", CurrUserMenu.FuncID);
                    string sql = "exec [SP_MES_LabelCreate_ByExecutive] @Number = @Number, @PrintQty = @PrintQty, @UserID = @UserID, @FuncID = @FuncID";
                    vv = await AppData.session.GetData(sql, pars);
                    // For 打印预览, the newly created labels are taken from the third result table,
                    // and only when at least three tables come back.
                    if (vv.Count >= 3 && printType == PrintType.打印预览 && vv.ContainsKey("Table2"))
                    {
                        dtLabel = vv["Table2"].ToArray();
                    }
                }
                return await SendPrint(CurrPage, printType, dtLabel, sqlJobInfo, dt, printerName, printQty, menuReportID);
            }
            catch (Exception ex)
            {
                // Failures are logged under "PrintNumbers" and reported as false; no message is
                // shown to the user here.
                await AppData.session.AppendLog("PrintNumbers", LogOPTTypeEnum.Error, ex.Message, ex.StackTrace);
            }
            return false;
        }

        private async Task<bool> SendPrint(Page CurrPage, PrintType printType, JToken[] dtLabel, string sql, JToken[] dt, string printerName, int printQty, string menureportid)
        {
            bool rtbl;
            // Repeats the whole build-and-send step until it succeeds or the user chooses to stop.
            while (true)
            {
                // Building the label text and sending it run on a thread-pool thread; any
                // exception from either becomes false instead of propagating.
                rtbl = await Task.Run(async () =>
                {
                    try
                    {
                        //获取报表信息
                        string s = PrintCommon.GetPrintLabel(printType, dtLabel, sql, dt, printQty, menureportid);
                        //send to bluetooth
                        await FileHelper.Instance.BLESendText(s, printerName);
                        return true;
                    }
                    catch
                    {
                        return false;
                    }
                });
                if (rtbl == true)
                {
                    // On success a short confirmation is shown (1500 is passed as the last
                    // argument) and the loop ends.
                    await JALRANO.Core.AppData.ShowMsg("系统提醒", "打印完成，已发送至打印机", false, 1500);

                    break;
                }
                else
                {
                    // DisplayAlert returns true for its first button, which ends the loop with
                    // false; the second button repeats the attempt.
                    if (await CurrPage.DisplayAlert("打印出错", "打印可能出错了，是否重新打印？", "不了", "重打印"))
                    {
                        break;
                    }
                }
            }
            // True only when the last attempt succeeded.
            return rtbl;
        }

        /// <summary>
        /// 补印
        /// </summary>
        /// <returns></returns>
        internal async Task<bool> RePrintNumber(Page CurrPage, PrintType printType, string printerName, JToken[] dt, int printQty, string menureportID)
        {
            try
            {
                // Same guard as PrintNumber: requires a loaded order with a positive quantity.
                if (string.IsNullOrWhiteSpace(executiveOrder.Number) || executiveOrder.Qty <= 0)
                {
                    return false;
                }
                string sql = $"select * from VW_MES_ExecutiveOrderLabel where Number = '{executiveOrder.Number.Replace("'", "''")}' order by Code";
                JToken[] dtLabel = null;
                // A reprint never creates labels; it reuses the existing ones by order number and
                // fetches their rows only for 打印预览.
                if (printType == PrintType.打印预览)
                {
                    JObject vv = await AppData.session.GetData(sql, null);
                    if (vv != null && vv.ContainsKey("Table"))
                    {
                        dtLabel = vv["Table"].ToArray();
                    }
                }
                return await SendPrint(CurrPage, printType, dtLabel, sql, dt, printerName, printQty, menureportID);
            }
            catch (Exception ex)
            {
                await AppData.session.AppendLog("RePrintNumber", LogOPTTypeEnum.Error, ex.Message, ex.StackTrace);
            }
            return false;
        }
        /// <summary>
        /// 工单
        /// </summary>
        /// <param name="printerName"></param>
        /// <param name="printQty"></param>
        /// <returns></returns>
        internal async Task<bool> PrintPID(Page CurrPage, PrintType printType, string printerName, JToken[] dt, int printQty, string eolid, string menuReportID)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(executiveOrder.Number) || executiveOrder.Qty <= 0)
                {
                    return false;
                }
                // Selects one label by its ID; a null eolid becomes an empty string literal in the
                // query.
                string sql = $"select * from VW_MES_ExecutiveOrderLabel where ID = '{eolid?.Replace("'", "''")}'";
                JToken[] dtLabel = null;
                if (printType == PrintType.打印预览)
                {
                    JObject vv = await AppData.session.GetData(sql, null);
                    if (vv != null && vv.ContainsKey("Table"))
                    {
                        dtLabel = vv["Table"].ToArray();
                    }
                }
                return await SendPrint(CurrPage, printType, dtLabel, sql, dt, printerName, printQty, menuReportID);
            }
            catch (Exception ex)
            {
                await AppData.session.AppendLog("PrintPID", LogOPTTypeEnum.Error, ex.Message, ex.StackTrace);
            }
            return false;
        }
        #endregion
        #region 异步返回值处理   
        /// <summary>
        /// Reads the first row of the result table picked by tab: 0 selects "Table", 2 selects
        /// "Table2".
        /// </summary>
        public async Task<string> SetDataMsg(JObject dsresult, int tab)
        {

            string msg;
            JToken[] dr = dsresult["Table" + (tab == 0 ? "" : tab.ToString())].ToArray();
            if (dr != null && dr.Length > 0)
            {
                int stat = dr[0].Value<int>("States");
                string val = Common.ConvertTo<string>(dr[0]["Value"]);
                string strmsg = Common.ConvertTo<string>(dr[0]["Msg"]);
                // Msg holds a message key resolved by GetMsg; the resulting text is the format
                // string, where {0} is the order number, {1} the Value column and {2} the States
                // column.
                msg = string.Format(await AppData.session.GetMsg(strmsg), executiveOrder.Number, val, stat);
            }
            else
            {
                // An empty table yields the literal text "Error".
                msg = "Error";
            }
            return msg;
        }
        #endregion
    }
}
