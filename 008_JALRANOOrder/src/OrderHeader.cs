/*
 * Holds one order's header as bindable properties and loads its lines a page at a time. Each
 * setter goes through SetProperty, so bound pages see every change. Dates are kept as a date part
 * and a time part, so each picker can bind to one of them, and OrderDate and ReqDate join or split
 * them. GetOrderDetailList reads ID and Pageidx, fills OrderDetailListItems from VW_OrderDetail
 * with each line's reason name from VW_Code, then sets IsShowMore. Set Pageidx before each call: 0
 * reloads the list, a higher value adds a page.
 */
using JALRANO.Core;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace JALRANO.Order
{
    /// <summary>
    /// An order (OrderHeader, with its type reason in OTHeader) as the order pages list and edit it; OrderDetailListItems holds its lines.
    /// The pages pick the order date and the required date as a date and a time: OrderDate and ReqDate join them.
    /// </summary>
    public class OrderHeader : BaseViewModel<OrderHeader>
    {
        string number, linkorder_id, linkorder_number, site_id, site_code, site_name, status, statusname, type, typename, remark,
            loc_id, loc_code, loc_name, wopart;
        DateTime oddate, rqdate;
        /// <summary>
        /// Only the time of day of these is used: OrderDate and ReqDate add it to the date part.
        /// </summary>
        TimeSpan odtime, reqdatetime;
        /// <summary>
        /// isenable starts true, so a new order takes input until a page turns it off.
        /// </summary>
        bool isenable = true, isreasonvisiable, isshowmore;
        decimal qty;

        public string ID, OrderType_ID, OrderType_Code, UpdateUser;
        public DateTime DueDate, EffDate, ExpDate;
        public bool IsClose, IsNew, IsEdit;
        /// <summary>
        /// The page of lines that GetOrderDetailList fetches next; it is read there and never
        /// changed in this class.
        /// </summary>
        public int Pageidx;
        const int PageSize = 10;

        public string Number { get => number; set => SetProperty(ref number, value); }
        public string LinkOrder_ID { get => linkorder_id; set => SetProperty(ref linkorder_id, value); }
        public string LinkOrder_Number { get => linkorder_number; set => SetProperty(ref linkorder_number, value); }
        public string Site_ID { get => site_id; set => SetProperty(ref site_id, value); }
        public string Site_Code { get => site_code; set => SetProperty(ref site_code, value); }
        public string Site_Name { get => site_name; set => SetProperty(ref site_name, value); }
        /// <summary>
        /// StatusColor is computed from Status and has no setter of its own, so a Status change
        /// must also notify StatusColor, or bound colours would go stale.
        /// </summary>
        public string Status { get => status; set => SetProperty(ref status, value, onChanged: () => OnPropertyChanged(nameof(StatusColor))); }
        public string StatusName { get => statusname; set => SetProperty(ref statusname, value); }
        public string Type { get => type; set => SetProperty(ref type, value); }
        public string TypeName { get => typename; set => SetProperty(ref typename, value); }
        public string Remark { get => remark; set => SetProperty(ref remark, value); }
        public string Loc_ID { get => loc_id; set => SetProperty(ref loc_id, value); }
        public string Loc_Code { get => loc_code; set => SetProperty(ref loc_code, value); }
        public string Loc_Name { get => loc_name; set => SetProperty(ref loc_name, value); }
        public string WOPart { get => wopart; set => SetProperty(ref wopart, value); }
        public decimal Qty { get => qty; set => SetProperty(ref qty, value); }
        /// <summary>Whether the order's fields take input (the pages bind their entries and buttons to it).</summary>
        public bool IsEnable { get => isenable; set => SetProperty(ref isenable, value); }
        public bool IsReasonVisiable { get => isreasonvisiable; set => SetProperty(ref isreasonvisiable, value); }
        public bool IsShowMore { get => isshowmore; set => SetProperty(ref isshowmore, value); }

        public DateTime ODDate { get => oddate; set => SetProperty(ref oddate, value); }
        public TimeSpan ODTime { get => odtime; set => SetProperty(ref odtime, value); }
        public DateTime RqDate { get => rqdate; set => SetProperty(ref rqdate, value); }
        public TimeSpan ReqDateTime { get => reqdatetime; set => SetProperty(ref reqdatetime, value); }

        /// <summary>The order date: ODDate at ODTime.</summary>
        public DateTime OrderDate
        {
            // The date part is cut to midnight before the time is added. With ODDate at 09:00 and
            // ODTime at 14:30, the result is that day at 14:30, not 23:30.
            get => ODDate.Date + ODTime;
            // A value at 14:30 sets ODDate to that day at midnight and ODTime to 14:30, which
            // raises change events on both parts.
            set { ODDate = value.Date; ODTime = value.TimeOfDay; }
        }

        /// <summary>The required date: RqDate at ReqDateTime.</summary>
        public DateTime ReqDate
        {
            get => RqDate.Date + ReqDateTime;
            set { RqDate = value.Date; ReqDateTime = value.TimeOfDay; }
        }

        /// <summary>The colour of the status: saved, released, closed.</summary>
        public Color StatusColor => Status == "Close" ? Color.Gray : Status == "Released" ? Color.SeaGreen : Color.Orange;

        /// <summary>
        /// The property is get-only and keeps one instance, so lists bound to it stay attached
        /// while the lines are cleared and refilled.
        /// </summary>
        public ObservableCollection<OrderDetail> OrderDetailListItems { get; } = new ObservableCollection<OrderDetail>();

        /// <summary>
        /// Page Pageidx of the order's lines (VW_OrderDetail) with the names of their reasons: the first page replaces the lines,
        /// a next one adds to them. IsShowMore tells whether a full page came back.
        /// </summary>
        public async Task GetOrderDetailList()
        {
            // With no ID (a new order), "" is passed, and the query looks up lines whose
            // OrderHeader_ID is empty.
            var p = new Dictionary<string, object> { { "OrderHeader_ID", ID ?? "" } };
            var rows = await AppData.session.GetData1("select ID,OrderHeader_ID,Line,Part_ID,Part_Code,Part_Name,Qty,UM,DueDate,ReqDate,Seq,Remark,Type,"
                + "(select Name from VW_Code c where c.Code = od.Type and c.IsEnable = 1) TypeName from VW_OrderDetail od where OrderHeader_ID = @OrderHeader_ID and IsEnable = 1",
                "", "Line", Pageidx, PageSize, p);
            // The list is cleared only after the query has returned, so it does not stand empty
            // while the server is answering.
            if (Pageidx == 0) OrderDetailListItems.Clear();
            // A null result adds no lines and leaves IsShowMore false.
            foreach (var row in rows ?? new Newtonsoft.Json.Linq.JToken[0])
            {
                // The reason name is read first because it sets both TypeName and
                // IsReasonVisiable: a line whose Type matches no enabled code gets "" and hides
                // its reason.
                var typeName = ConvertHelper.ConvertTo(row["TypeName"], "");
                OrderDetailListItems.Add(new OrderDetail
                {
                    ID = ConvertHelper.ConvertTo(row["ID"], ""),
                    OrderHeader_ID = ConvertHelper.ConvertTo(row["OrderHeader_ID"], ""),
                    Line = ConvertHelper.ConvertTo(row["Line"], 0),
                    Part_ID = ConvertHelper.ConvertTo(row["Part_ID"], ""),
                    Part_Code = ConvertHelper.ConvertTo(row["Part_Code"], ""),
                    Part_Name = ConvertHelper.ConvertTo(row["Part_Name"], ""),
                    Qty = ConvertHelper.ConvertTo(row["Qty"], 0M),
                    UM = ConvertHelper.ConvertTo(row["UM"], ""),
                    DueDate = ConvertHelper.ConvertTo<DateTime>(row["DueDate"]),
                    ReqDate = ConvertHelper.ConvertTo<DateTime>(row["ReqDate"]),
                    Seq = ConvertHelper.ConvertTo(row["Seq"], 0),
                    Remark = ConvertHelper.ConvertTo(row["Remark"], ""),
                    Type = ConvertHelper.ConvertTo(row["Type"], ""),
                    TypeName = typeName,
                    IsReasonVisiable = typeName.Length > 0
                });
            }
            // A full page does not prove that more lines exist. With 20 lines, page 1 returns 10,
            // so this is still true, and the next page returns 0 and turns it false. 7 rows give
            // false at once.
            IsShowMore = rows != null && rows.Length == PageSize;
        }
    }
}
