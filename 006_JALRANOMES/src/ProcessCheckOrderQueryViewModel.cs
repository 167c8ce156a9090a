/*
 * Fetches the dispatch orders linked to one PID and prepares them for a bound list page.
 * GetScatterListByPID builds a query that joins VW_MES_ScatterOrder with MES_PIDProcess and runs
 * it through AppData.session. It passes the JSON result to BindRows, which fills
 * scatterOrderListItems. BindRows also sends the first row to SetPIDs, which copies the PID and
 * execution-order header fields into the shared processLabel and executiveOrder objects. The
 * empty-state flag, the message and the more-button flag report results, and every failure path
 * ends as an empty-state message rather than an exception.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using JALRANO.Core;
using JALRANO.MRO;
using System.Linq;

namespace JALRANO.MES
{
    /// <summary>
    /// View model for the order query page; the three public objects are created once here and only
    /// filled in place afterwards, so bindings to them stay valid across reloads.
    /// </summary>
    public class ProcessCheckOrderQueryViewModel : BaseViewModel<ProcessLabel>
    {
        /// <summary>
        /// Header data for the PID; SetPIDs fills it from the first returned row on each load that
        /// returns rows.
        /// </summary>
        public ProcessLabel processLabel { get; set; }
        public ExecutiveOrder executiveOrder { get; set; }
        /// <summary>
        /// List shown on the page; each ScatterOrder keeps a reference back to this same collection
        /// through ParentCollection.
        /// </summary>
        public ObservableCollection<ScatterOrder> scatterOrderListItems { get; set; }

        private bool _isShowEmptyListItems;
        private string _showListItemsMsg;
        private bool _isshowmore;

        /// <summary>
        /// Allocates the objects up front so SetPIDs and BindRows can assign into them without null
        /// checks.
        /// </summary>
        public ProcessCheckOrderQueryViewModel()
        {
            processLabel = new ProcessLabel();
            executiveOrder = new ExecutiveOrder();
            scatterOrderListItems = new ObservableCollection<ScatterOrder>();
        }

        /// <summary>
        /// 是否显示列表为空的提示
        /// </summary>
        public bool IsShowEmptyListItems
        {
            get => _isShowEmptyListItems;
            set => SetProperty(ref _isShowEmptyListItems, value);
        }

        /// <summary>
        /// 显示列表为空的提示
        /// </summary>
        public string ShowListItemsMsg
        {
            get => _showListItemsMsg;
            set => SetProperty(ref _showListItemsMsg, value);
        }

        /// <summary>
        /// 是否显示更多按钮
        /// </summary>
        public bool IsShowMore
        {
            get => _isshowmore;
            set => SetProperty(ref _isshowmore, value);
        }


        #region 数据获取方式
        /// <summary>
        /// 根据PID获取派工单
        /// </summary>
        /// <param name="isRefsh">强制刷新</param>
        /// <param name="pid"></param>
        public async Task GetScatterListByPID(bool isRefsh, String pid)
        {
            try
            {
                // A blank or whitespace PID returns without touching the list or any flag, so the
                // previous results stay on screen.
                if (String.IsNullOrWhiteSpace(pid))
                {
                    return;
                }
                // Single quotes in the PID are doubled so the value stays inside the quoted SQL
                // literal; for example, A'1 becomes 'A''1'.
                String sql = "select so.*,pid.CompleteStatus,pid.PID,pid.CreateDate PIDCreateDate " +
                             "from VW_MES_ScatterOrder so inner join MES_PIDProcess pid on so.ID = pid.ScatterOrderID" +
                             " where pid = '" + pid.Replace("'", "''") + "'";

                // Any exception from the query lands in the catch below and is shown as the
                // empty-list message.
                var sqlvalue = await AppData.session.GetData(sql, null);
                // The page size passed is 0, so on this path IsShowMore always ends false;
                // BindRows is not awaited, so this method can return before the message lookups
                // inside BindRows finish.
                BindRows(sqlvalue, isRefsh, 0);
            }
            catch (Exception ex)
            {
                IsShowEmptyListItems = true;
                ShowListItemsMsg = ex.Message;
            }
        }
        #endregion

        #region 绑定派工单列表

        /// <summary>
        /// Turns the "Table" array of a query result into ScatterOrder items; isRefsh clears the
        /// old rows first, otherwise new rows are appended, and psize is the expected page size
        /// used only for the more button.
        /// </summary>
        private async void BindRows(Newtonsoft.Json.Linq.JObject sqlvalue, Boolean isRefsh, int psize)
        {
            // A null result, an empty object or one without a "Table" key all take the else branch
            // and show the empty-list message.
            if (sqlvalue != null && sqlvalue.Count > 0 && sqlvalue.ContainsKey("Table"))
            {
                try
                {
                    var orderListJson = sqlvalue["Table"].ToArray();
                    if (isRefsh)
                    {
                        scatterOrderListItems.Clear();
                    }
                    // The more button appears only when a page size was given and a full page came
                    // back; for example, psize 20 with 20 rows shows it, while 15 rows or psize 0
                    // hides it.
                    if (psize > 0 && orderListJson.Length == psize)
                    {
                        IsShowMore = true;
                    }
                    else
                    {
                        IsShowMore = false;
                    }
                    // Ensures only the first row feeds SetPIDs, since every row of one PID query
                    // carries the same header columns.
                    bool tempbool = true;
                    foreach (var item in orderListJson)
                    {
                        if (tempbool)
                        {
                            SetPIDs(item);
                            tempbool = false;
                        }


                        // Missing or unconvertible values fall back to the defaults passed to
                        // ConvertTo: empty strings, 0, or the current time for dates.
                        var _item = new ScatterOrder
                        {
                            ID = item["ID"].ConvertTo<String>(String.Empty),
                            Number = item["Number"].ConvertTo<String>(String.Empty),
                            ScatterOrderStatus = item["ScatterOrderStatus"].ConvertTo<String>(String.Empty),

                            PartCode = item["PartCode"].ConvertTo<String>(String.Empty),
                            PartName = item["PartName"].ConvertTo<String>(String.Empty),
                            SiteCode = item["SiteCode"].ConvertTo<String>(String.Empty),
                            SiteName = item["SiteName"].ConvertTo<String>(String.Empty),
                            PartSpec = item["PartSpec"].ConvertTo<String>(String.Empty),
                            WorkStationCode = item["WorkStationCode"].ConvertTo<String>(String.Empty),
                            WorkStationName = item["WorkStationName"].ConvertTo<String>(String.Empty),

                            CreateDate = item["CreateDate"].ConvertTo<DateTime>(DateTime.Now),
                            StartDate = item["OrderDate"].ConvertTo<DateTime>(DateTime.Now),
                            ProcessStepCode = item["ProcessStepCode"].ConvertTo<String>(String.Empty),
                            ProcessStepName = item["ProcessStepName"].ConvertTo<String>(String.Empty),
                            ProcessType = item["ProcessType"].ConvertTo<String>(String.Empty),
                            ProcessTypeName = item["ProcessTypeName"].ConvertTo<String>(String.Empty),
                            Qty = item["Qty"].ConvertTo<int>(0),//加工数量
                            PQty = item["Qty"].ConvertTo<int>(0),//派工数量
                            BUserCode = item["SecurityStaffCode"].ConvertTo<String>(String.Empty),
                            DeviceCode = item["DeviceCode"].ConvertTo<String>(String.Empty),
                            CompleteStatus = item["CompleteStatus"].ConvertTo<String>(String.Empty),

                            ParentCollection = scatterOrderListItems
                        };

                        var reportstyle = item["ReportWorkMethod"].ConvertTo<String>(String.Empty);
                        var issingle = item["IsSinglePieceLabel"].ConvertTo<Boolean>(false);
                        var processcheck = item["IsProcessCheck"].ConvertTo<Boolean>(false);
                        // All three conditions must hold to mark the item submitted: report method
                        // exactly "Manual", single-piece label and process check; otherwise
                        // IsSubmitted keeps its default.
                        if ("Manual".Equals(reportstyle) & issingle & processcheck)
                        {
                            _item.IsSubmitted = true;
                        }


                        scatterOrderListItems.Add(_item);
                    }
                    // The check uses the whole collection, so when appending (isRefsh false)
                    // earlier rows count too and an empty new page still hides the empty message.
                    if (scatterOrderListItems.Count > 0)
                    {
                        IsShowEmptyListItems = false;
                    }
                    else
                    {
                        IsShowEmptyListItems = true;
                        ShowListItemsMsg = await AppData.session.GetMsg("NotContext");
                    }
                }
                catch (Exception ex)
                {
                    // An exception part way through leaves the rows added so far in the list while
                    // the message shows the error text.
                    IsShowEmptyListItems = true;
                    ShowListItemsMsg = ex.Message;
                }
            }
            else
            {
                // The message text is looked up through the session using the "NotContext" key.
                IsShowEmptyListItems = true;
                ShowListItemsMsg = await AppData.session.GetMsg("NotContext");
            }
        }
        #endregion

        //设置PID信息
        private void SetPIDs(Newtonsoft.Json.Linq.JToken item)
        {
            // Copies header fields from one row; a null row leaves both objects unchanged.
            if (item != null)
            {
                // Exceptions are swallowed, so a failure leaves the fields already assigned in
                // place and skips the rest without any message.
                try
                {
                    processLabel.PID = item["PID"].ConvertTo<String>("");
                    processLabel.SiteCode = item["SiteCode"].ConvertTo<String>("");
                    processLabel.SiteName = item["SiteName"].ConvertTo<String>("");
                    processLabel.Status = item["CompleteStatus"].ConvertTo<String>("");
                    // Both header dates come from the PIDCreateDate alias selected in the query,
                    // not from the order's own CreateDate.
                    processLabel.CreateDate = item["PIDCreateDate"].ConvertTo<DateTime>(DateTime.Now);

                    executiveOrder.Number = item["ExecutiveOrderNumber"].ConvertTo<String>("");
                    executiveOrder.SiteCode = item["SiteCode"].ConvertTo<String>("");
                    executiveOrder.SiteName = item["SiteName"].ConvertTo<String>("");
                    executiveOrder.ExecutiveOrderStatus = item["ExecutiveOrderStatus"].ConvertTo<String>("");
                    executiveOrder.CreateDate = item["PIDCreateDate"].ConvertTo<DateTime>(DateTime.Now);
                    executiveOrder.PlanProduceLineCode = item["PlanProduceLineCode"].ConvertTo<String>("");
                    executiveOrder.PlanProduceLineName = item["PlanProduceLineName"].ConvertTo<String>("");
                    executiveOrder.PartCode = item["PartCode"].ConvertTo<String>("");
                    executiveOrder.PartName = item["PartName"].ConvertTo<String>("");
                    executiveOrder.PartSpec = item["PartSpec"].ConvertTo<String>("");

                }
                catch
                {
                }
            }
        }
    }
}
