/*
 * Loads pages of printable order lines for the current user's site and turns each returned row
 * into an OrderMasterDetail in an observable list. GetOrderList builds a parameterized query and
 * passes it to the session's paged GetData. The result goes to BindRows, on the current
 * synchronization context when one exists. Pageidx decides whether BindRows replaces the list
 * (page 0) or appends to it. BindRows also sets IsShowMore, IsShowEmptyListItems and
 * ShowListItemsMsg for the view. A row whose stored current print quantity is 0 gets the remaining
 * quantity instead.
 */
using JALRANO.Core;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace JALRANO.LabelPrint
{
    public class OrderMasterDetailViewModel : BaseViewModel<OrderMasterDetail>
    {
        public string Functype;
        public string PKMInvMove;
        public int Pageidx;
        /// <summary>
        /// The constructor creates this list once, and it is then reused. Refreshes clear it in
        /// place, and every row added receives it as its ParentCollection.
        /// </summary>
        public ObservableCollection<OrderMasterDetail> orderMasterDetailItems { get; set; }

        /// <summary>
        /// This value is sent to GetData as the page size, and BindRows compares the returned row
        /// count with it to set IsShowMore.
        /// </summary>
        public int PageSize = 20;
        public string Filters = "";
        public string ReportID = "";
        public string printtype = "";
        public string formatCode = "";
        public string Setting = "";
        public OrderMasterDetailViewModel()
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
        /// An exception raised while building the query or while awaiting the fetch lands in the
        /// catch, which shows the exception message in place of the list.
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
                // Rows are limited to the user's site. When the user has any partner links in
                // VW_UserPartner, rows are further limited to those whose Partner_ID is among the
                // links. A user with no links sees rows of every partner at the site.
                var sql = @"select * from VW_OrderLabelMaster_WO t WHERE t.OrderType_Code=@Setting and t.Site_ID = @Site_ID  and ( not exists(select 1 from VW_UserPartner up where up.User_ID=@User_ID) or  t.Partner_ID in(select Partner_ID from  VW_UserPartner up where t.Partner_ID=up.Partner_ID and up.User_ID=@User_ID))";

                // A blank or whitespace Number adds no filter. Otherwise it is matched as a
                // substring through the @Number parameter: 123 matches any order number containing
                // 123.
                if (!string.IsNullOrWhiteSpace(this.Number))
                {
                    para.Add("Number", this.Number);
                    sql += " and Number Like '%'+ @Number + '%'";
                }
                // Filters, the sort order, the page index and the page size all go to GetData. The
                // continuation runs on the captured synchronization context when there is one, so
                // BindRows changes the list there.
                await AppData.session.GetData(sql, this.Filters, "Site_Code,DueDate Desc,Number desc,Line", Pageidx, PageSize, para).ContinueWith((a) =>
                {
                    // IsCompleted is also true for a faulted or canceled task. Reading Result then
                    // throws, and awaiting the continuation carries that exception into the catch.
                    if (a.IsCompleted)
                    {
                        // Page 0 refreshes the list, and any later page appends to it. For
                        // example, Pageidx 1 keeps the first 20 rows and adds the next page after
                        // them.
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
            // A null result, an empty result or one without a Table entry shows the empty message
            // and leaves the list untouched. BindRows is async void, so its caller resumes at
            // BindRows's first await, which occurs only when fetching that message.
            if (sqlvalue != null && sqlvalue.Count > 0 && sqlvalue.ContainsKey("Table"))
            {
                try
                {
                    var items = sqlvalue["Table"].ToArray();
                    
                    if (isRefsh)
                        orderMasterDetailItems.Clear();
                    // More pages are offered only when a full page came back: 20 rows with
                    // PageSize 20 sets IsShowMore, and 13 rows clears it. The row count is
                    // compared with this.PageSize, while psize only has to be positive.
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
                        // Each row is a fresh item whose setters run in the order below, so the
                        // side effects of AlreadyPrintQty and Qty happen in that order.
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
                        om.PrintDate = ConvertHelper.ConvertTo<DateTime>(item["PrintDate"]);
                        // Qty is set after AlreadyPrintQty, so the SetPrint run triggered here
                        // decides IsEditQty and IsPrint from the full remaining quantity.
                        om.Qty = ConvertHelper.ConvertTo(item["Qty"], 0m);
                        om.CurrLabelQty = ConvertHelper.ConvertTo(item["CurrLabelQty"], 0m);
                        om.FiFoDate = ConvertHelper.ConvertTo<DateTime>(item["FiFoDate"]);
                        decimal CurrPrintQtyMe = ConvertHelper.ConvertTo(item["CurrPrintQty"], 0m);
                        // A stored value of 0 falls back to the remaining quantity: Qty 100 and
                        // AlreadyPrintQty 40 give 60, and an over-printed line, 100 - 120, gives
                        // -20. A nonzero stored value such as 25 is used as is.
                        if (CurrPrintQtyMe ==0m)//解决切换页面取不到数据问题
                        {
                            om.PrintQty = om.Qty - om.AlreadyPrintQty;
                            om.CurrPrintQty = om.Qty - om.AlreadyPrintQty;
                        }
                        else
                        {
                            om.PrintQty = CurrPrintQtyMe;
                            om.CurrPrintQty = CurrPrintQtyMe;
                        }
                        om.ParentCollection = orderMasterDetailItems;
                        orderMasterDetailItems.Add(om);
                    }
                    // When appending, the count includes rows from earlier pages, so the empty
                    // message appears only when the whole list is empty.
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
                    // A failure partway through the rows keeps the rows already added in the list
                    // and shows the exception message.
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
