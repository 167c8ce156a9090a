/*
 * Loads pages of printable order lines with the same query, paging and list handling as
 * OrderMasterDetailViewModel, and builds an OrderMasterDetail for each returned row. GetOrderList
 * sends the query through the session's GetData and hands the result to BindRows. BindRows
 * replaces the list on page 0 and appends on later pages. Here CurrPrintQty and PrintQty are
 * copied straight from the row's CurrPrintQty column. A zero value stays 0 instead of falling back
 * to the remaining quantity.
 */
using JALRANO.Core;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace JALRANO.LabelPrint
{
    public class OrderMasterDetailYDViewModel : BaseViewModel<OrderMasterDetail>
    {
        public string Functype;
        public string PKMInvMove;
        public int Pageidx;
        /// <summary>
        /// The list is created once in the constructor and reused. A refresh clears it in place,
        /// and each row added keeps a reference to it.
        /// </summary>
        public ObservableCollection<OrderMasterDetail> orderMasterDetailItems { get; set; }

        /// <summary>
        /// This value is the page size requested from GetData and the full-page size BindRows
        /// compares against.
        /// </summary>
        public int PageSize = 20;
        public string Filters = "";
        public string ReportID = "";
        public string printtype = "";
        public string formatCode = "";
        public string Setting = "";
        public OrderMasterDetailYDViewModel()
        {
            orderMasterDetailItems = new ObservableCollection<OrderMasterDetail>();
        }
        private bool _isShowEmptyListItems;
        public bool IsShowEmptyListItems
        {
            get { return _isShowEmptyListItems; }
            set
            {
                SetProperty(ref _isShowEmptyListItems, value);
            }
        }
        private string _showListItemsMsg;

        public string ShowListItemsMsg
        {
            get { return _showListItemsMsg; }
            set
            {
                SetProperty(ref _showListItemsMsg, value);
            }
        }
        private string _number;
        /// <summary>
        /// 单号
        /// </summary>
        public string Number
        {
            get { return _number; }
            set
            {
                SetProperty(ref _number, value);
            }
        }




        private bool _isshowmore;
        /// <summary>
        /// show more items
        /// </summary>
        public bool IsShowMore
        {
            get { return _isshowmore; }
            set
            {
                SetProperty(ref _isshowmore, value);
            }
        }


        #region 订单
        /// <summary>
        /// Errors from building the query or from the awaited fetch end in the catch, which shows
        /// the message instead of the list.
        /// </summary>
        public virtual async Task GetOrderList()
        {
            try
            {
                var para = new System.Collections.Generic.Dictionary<string, object>
                {
                    { "Setting",ConvertHelper.ConvertTo(Setting,"")}
                   ,{ "User_ID",AppData.session.CurrentUser.ID }
                    ,{ "Site_ID",AppData.session.CurrentUser.Site_ID }
                };
                // Rows are restricted to the user's site. A user with partner links sees only rows
                // of those partners, and a user without links sees all partners there.
                var sql = @"select * from VW_OrderLabelMaster_WO t WHERE t.OrderType_Code=@Setting and t.Site_ID = @Site_ID  and ( not exists(select 1 from VW_UserPartner up where up.User_ID=@User_ID) or  t.Partner_ID in(select Partner_ID from  VW_UserPartner up where t.Partner_ID=up.Partner_ID and up.User_ID=@User_ID))";

                // An empty or whitespace Number leaves the query unfiltered. Otherwise it is
                // matched anywhere inside the order number through a parameter.
                if (!string.IsNullOrWhiteSpace(this.Number))
                {
                    para.Add("Number", this.Number);
                    sql += " and Number Like '%'+ @Number + '%'";
                }
                // When a synchronization context is present, the continuation, and so BindRows,
                // runs on it.
                await AppData.session.GetData(sql, this.Filters, "Site_Code,DueDate Desc,Number desc,Line", Pageidx, PageSize, para).ContinueWith((a) =>
                {
                    // A faulted or canceled task also counts as completed. Its Result then throws,
                    // and the await surfaces that exception in the catch.
                    if (a.IsCompleted)
                    {
                        // Pageidx 0 clears and reloads the list. Higher page indexes add their
                        // rows after the existing ones.
                        if (Pageidx > 0)
                            this.BindRows(a.Result, false, PageSize);
                        else
                            this.BindRows(a.Result, true, PageSize);
                    }
                }, System.Threading.SynchronizationContext.Current != null ? TaskScheduler.FromCurrentSynchronizationContext() : TaskScheduler.Current);

            }
            catch (Exception err) { this.IsShowEmptyListItems = true; this.ShowListItemsMsg = err.Message; }
        }


        #endregion
        /// <summary>
        /// binging data 
        /// </summary>
        /// <param name="sqlvalue"></param>
        public async void BindRows(JObject sqlvalue, bool isRefsh, int psize)
        {
            // A missing, empty or Table-less result only sets the empty message. The list is not
            // changed in that case.
            if (sqlvalue != null && sqlvalue.Count > 0 && sqlvalue.ContainsKey("Table"))
            {
                try
                {
                    var items = sqlvalue["Table"].ToArray();

                    if (isRefsh)
                        orderMasterDetailItems.Clear();
                    // A page of exactly PageSize rows sets IsShowMore. For example, 20 of 20 sets
                    // it, and 7 rows clears it.
                    if (psize > 0 && items.Length == this.PageSize)
                    {
                        this.IsShowMore = true;
                    }
                    else
                    {
                        this.IsShowMore = false;
                    }

                    foreach (var item in items)
                    {
                        var om = new OrderMasterDetail();
                        om.ID = ConvertHelper.ConvertTo(item["ID"], string.Empty);
                        om.OrderHeader_ID = ConvertHelper.ConvertTo(item["OrderHeader_ID"], string.Empty);
                        om.Number = ConvertHelper.ConvertTo(item["Number"], string.Empty);
                        om.Site_ID = ConvertHelper.ConvertTo(item["Site_ID"], string.Empty);
                        om.Site_Code = ConvertHelper.ConvertTo(item["Site_Code"], string.Empty);
                        om.Site_Code = ConvertHelper.ConvertTo(item["Site_Code"], string.Empty);
                        om.DueDate = ConvertHelper.ConvertTo<DateTime>(item["DueDate"]);
                        om.Line = ConvertHelper.ConvertTo<int>(item["Line"], 0);
                        om.Part_ID = ConvertHelper.ConvertTo(item["Part_ID"], string.Empty);
                        om.Part_Code = ConvertHelper.ConvertTo(item["Part_Code"], string.Empty);
                        om.Part_Name = ConvertHelper.ConvertTo(item["Part_Name"], string.Empty);
                        om.LocCode = ConvertHelper.ConvertTo(item["LocCode"], string.Empty);
                        om.LocName = ConvertHelper.ConvertTo(item["LocName"], string.Empty);
                        om.Ref = ConvertHelper.ConvertTo(item["Ref"], string.Empty);
                        om.Lot = ConvertHelper.ConvertTo(item["Lot"], string.Empty);
                        om.SNP = ConvertHelper.ConvertTo(item["SNP"], 0m);
                        om.AlreadyPrintQty = ConvertHelper.ConvertTo(item["AlreadyPrintQty"], 0m);
                        // Both print quantities take the stored CurrPrintQty unchanged: 25 gives
                        // 25, and 0 stays 0, with no fallback to Qty minus AlreadyPrintQty.
                        om.CurrPrintQty = ConvertHelper.ConvertTo(item["CurrPrintQty"], 0m);
                        om.PrintQty = ConvertHelper.ConvertTo(item["CurrPrintQty"], 0m);
                        om.PrintDate = ConvertHelper.ConvertTo<DateTime>(item["PrintDate"]);
                        // Qty is assigned after AlreadyPrintQty, so its SetPrint run sees the real
                        // remaining quantity and fixes IsEditQty and IsPrint.
                        om.Qty = ConvertHelper.ConvertTo(item["Qty"], 0m);
                        om.CurrLabelQty = ConvertHelper.ConvertTo(item["CurrLabelQty"], 0m);
                        om.FiFoDate = ConvertHelper.ConvertTo<DateTime>(item["FiFoDate"]);
                        // Each row is given the same list it is about to join.
                        om.ParentCollection = orderMasterDetailItems;
                        orderMasterDetailItems.Add(om);
                    }
                    // The count covers earlier pages too, so appending an empty page to a
                    // non-empty list keeps the list shown.
                    if (orderMasterDetailItems.Count > 0)
                        this.IsShowEmptyListItems = false;
                    else
                    {
                        this.IsShowEmptyListItems = true;
                        this.ShowListItemsMsg = await AppData.session.GetMsg("NotContext");//"返回内容为空";
                    }
                }
                catch (Exception ex)
                {
                    // Rows added before the failure stay in the list, and the exception message is
                    // shown.
                    this.IsShowEmptyListItems = true;
                    this.ShowListItemsMsg = ex.Message;
                }
            }
            else
            {
                this.IsShowEmptyListItems = true;
                this.ShowListItemsMsg = await AppData.session.GetMsg("NotContext");//"返回内容为空";
            }
        }
    }
}
