/*
 * Loads work orders of one order type for the user's site that have no PKHeader_ID into a paged,
 * observable list, one row per order with a count of its rows in the view. GetOrderList assembles
 * the filter, the optional Number search and then the GROUP BY, in that order, and queues BindRows
 * on the main thread with the result. BindRows maps thirteen columns, replaces or extends
 * ModelItems according to Pageidx, and sets the flags the view binds to. SendOrder runs a stored
 * procedure for each row ticked afterwards.
 */
using JALRANO.Core;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace JALRANO.LabelPrint
{
    public class OrderPrintWOViewModel : BaseViewModel<GridModel>
    {
        public ObservableCollection<GridModel> ModelItems { get; set; }

        public bool IsShowSendBtn = true;

        public string Setting;
        public string Code;
        public int PageSize = 20;
        private bool _isShowEmptyListItems;
        /// <summary>
        /// Zero replaces the list; a higher value appends the next page to the rows already shown.
        /// </summary>
        public int Pageidx;
        private string _showListItemsMsg;
        private bool _isshowmore;
        public OrderPrintWOViewModel()
        {
            ModelItems = new ObservableCollection<GridModel>();
        }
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

        public bool IsShowMore
        {
            get { return _isshowmore; }
            set { SetProperty(ref _isshowmore, value); }
        }

        public async Task GetOrderList()
        {
            try
            {

                // isnull maps a null PKHeader_ID to the same literal it is compared with, so rows
                // whose PKHeader_ID is null or equal to that literal both pass.
                var sql = @"select Number,Site_Code,Site_Name,ItemCode,ItemName,ReqDate,DueDate,ProductionLine_Code,ProductionLine_Name,PrintDate,Remark,Count(1) DetailCount,PrintCount from VW_OrderHeader_WO where OrderType_Code = @Setting and Site_ID = @Site_ID  and isnull(PKHeader_ID,'00000000-0000-0000-0000-000000000000') ='00000000-0000-0000-0000-000000000000' ";

                var ps = new Dictionary<string, object>();
                ps.Add("Site_ID", AppData.session.CurrentUser.Site_ID);
                ps.Add("Setting", Setting);

                if (!string.IsNullOrEmpty(Code))
                {
                    // Must come before the GROUP BY appended below, because the WHERE clause has
                    // to be complete before grouping starts.
                    sql = sql + " and Number like @Code";
                    ps.Add("Code", "%" + Code + "%");
                }

                // Groups on every selected column except the count, so DetailCount is the number
                // of view rows sharing one order header, for example 5 rows of one order give
                // DetailCount 5.
                sql += " group by Number,Site_Code,Site_Name,ItemCode,ItemName,ReqDate,DueDate,ProductionLine_Code,ProductionLine_Name,PrintDate,Remark,PrintCount ";
                // "Number desc" is passed as the ordering, so the highest order numbers come
                // first.
                await AppData.session.GetData(sql, "", "Number desc", Pageidx, PageSize, ps)
                    .ContinueWith(a =>
                    {
                        // The antecedent has always finished here; a failed query rethrows when
                        // Result is read, and the await passes that to the catch.
                        if (a.IsCompleted)
                        {
                            var result = a.Result;
                            // The call only queues BindRows, so the returned task completes before
                            // the rows are bound.
                            Xamarin.Forms.Device.BeginInvokeOnMainThread(() => BindRows(result, true, PageSize));
                        }
                    });
            }
            catch (System.Exception ex)
            {
                IsShowEmptyListItems = true;
                ShowListItemsMsg = ex.Message;
            }
        }


        private async void BindRows(JObject sqlvalue, bool isRefsh, int psize)
        {
            // With no usable Table entry, the current rows stay and the NotContext message is
            // shown.
            if (sqlvalue != null && sqlvalue.Count > 0 && sqlvalue.ContainsKey("Table"))
            {
                try
                {
                    var titems = sqlvalue["Table"].ToArray();

                    if (Pageidx == 0)
                    {
                        ModelItems.Clear();
                    }

                    // A full page, for example 20 rows for psize 20, sets IsShowMore; a short page
                    // clears it.
                    if (psize > 0 && titems.Length == psize)
                    {
                        IsShowMore = true;
                    }
                    else
                    {
                        IsShowMore = false;
                    }
                    foreach (var r in titems)
                    {

                        GridModel gr = new GridModel();

                        gr.S1 = r["Site_Code"].ConvertTo<string>(string.Empty);
                        gr.S2 = r["Site_Name"].ConvertTo<string>(string.Empty);
                        gr.S3 = r["Number"].ConvertTo<string>(string.Empty);
                        gr.S4 = r["ReqDate"].ConvertTo<string>(string.Empty);
                        gr.S5 = r["DueDate"].ConvertTo<string>(string.Empty);
                        gr.S6 = r["ItemCode"].ConvertTo<string>(string.Empty);
                        gr.S7 = r["ItemName"].ConvertTo<string>(string.Empty);
                        gr.S8 = r["ProductionLine_Code"].ConvertTo<string>(string.Empty);
                        gr.S9 = r["ProductionLine_Name"].ConvertTo<string>(string.Empty);
                        gr.S10 = r["PrintDate"].ConvertTo<string>(string.Empty);
                        gr.S11 = r["Remark"].ConvertTo<string>(string.Empty);
                        // DetailCount and PrintCount are numbers in the result but are kept as
                        // strings, like every other column.
                        gr.S12 = r["DetailCount"].ConvertTo<string>(string.Empty);
                        gr.S13 = r["PrintCount"].ConvertTo<string>(string.Empty);
                        // Each row starts unticked, so only rows ticked after binding are sent.
                        gr.B1 = false;
                        ModelItems.Add(gr);
                    }
                    // Counts accumulated rows, so the empty message appears only when nothing is
                    // listed at all.
                    if (ModelItems.Count > 0)
                    {
                        IsShowEmptyListItems = false;
                    }
                    else
                    {
                        IsShowEmptyListItems = true;
                        ShowListItemsMsg = await AppData.session.GetMsg("NotContext");
                    }
                }
                catch (System.Exception ex)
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
        /// Runs SP_IFAGV_ISSWB for each ticked row's Number from S3, one awaited call at a time;
        /// there is no catch, so the first failure stops the remaining rows and reaches the caller.
        /// </summary>
        public async Task SendOrder()
        {
            if (ModelItems.Count > 0)
            {
                for (int i = 0; i < ModelItems.Count; i++)
                {
                    string OrderNumber = "";
                    string sql = "";
                    var check = ModelItems[i].B1.ConvertTo<bool>(false);
                    if (check)
                    {
                        OrderNumber = ModelItems[i].S3.ConvertTo<string>("");
                        sql = "exec SP_IFAGV_ISSWB @OrderNumber ";
                        var sps = new Dictionary<string, object>();
                        sps.Add("OrderNumber", OrderNumber);
                        await AppData.session.DoSQL(sql, sps);
                    }
                }
            }
        }

    }
}
