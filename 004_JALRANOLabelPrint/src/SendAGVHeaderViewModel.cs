/*
 * Lists the open order lines of one order type at the user's site that have no task yet for this
 * view model's system. It sends the ticked lines through a stored procedure whose name is built
 * from that system. The system is "AGV" by default and "WCS" in SendWCSHeaderViewModel, and it
 * both filters IF_Task and names the procedure. GetOrderList and SendOrder hide the base methods
 * with new, so they run only when called through this type or a subclass.
 */
using JALRANO.Core;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace JALRANO.LabelPrint
{
    /// <summary>
    /// FrmSendAGVHeader: the open order lines of the order type ReqType at the user's site that are not sent to the AGV yet;
    /// SendOrder hands the ticked lines to the AGV interface (SP_IFAGV_Send; Setting: the task type the interface gets). The list, its
    /// paging and messages are those of OrderPrintPKViewModel.
    /// </summary>
    public class SendAGVHeaderViewModel : OrderPrintPKViewModel
    {
        public string ReqType;
        private readonly string system;

        public SendAGVHeaderViewModel() : this("AGV")
        {
        }

        /// <summary>
        /// Protected, so only subclasses can choose another system. The public constructor passes
        /// "AGV".
        /// </summary>
        protected SendAGVHeaderViewModel(string system)
        {
            this.system = system;
        }

        public new async Task GetOrderList()
        {
            try
            {
                // A line counts as sent once IF_Task has a task for the same system, order number
                // and part, so a sent line drops out of the list on the next load.
                var sql = "select * from VW_OrderDetail od where od.OrderType_Code=@ReqType and od.Site_ID=@Site_ID and od.IsClose=0"
                    + " and not exists (select 1 from IF_Task t where t.System=@System and t.OrderNumber=od.Number and t.Part_Code=od.Part_Code)";
                var ps = new Dictionary<string, object>
                {
                    { "ReqType", ReqType ?? "" },
                    { "Site_ID", AppData.session.CurrentUser.Site_ID },
                    { "System", system },
                };
                // The search text matches anywhere in the order number or the part. Code "A1"
                // becomes "%A1%", which also finds "PA12".
                if (!string.IsNullOrEmpty(Code))
                {
                    sql += " and (od.Number like @Code or od.Part_Code like @Code)";
                    ps.Add("Code", "%" + Code + "%");
                }
                var result = await AppData.session.GetData(sql, "", "Number,Line", Pageidx, PageSize, ps);
                var rows = result?["Table"]?.ToArray() ?? new JToken[0];
                if (Pageidx == 0)
                    ModelItems.Clear();
                // Follows the same paging rule as the other lists: a full page of PageSize rows
                // means more rows may follow.
                IsShowMore = rows.Length == PageSize;
                foreach (var r in rows)
                {
                    // S1 to S15 hold the row's columns as text. S3 is the order number and S9 the
                    // part, and SendOrder sends both back. B1 is the tick, and it starts off for
                    // every new row.
                    ModelItems.Add(new GridModel
                    {
                        S1 = r["Site_Code"].ConvertTo<string>(string.Empty),
                        S2 = r["Site_Name"].ConvertTo<string>(string.Empty),
                        S3 = r["Number"].ConvertTo<string>(string.Empty),
                        S4 = r["OrderType_Code"].ConvertTo<string>(string.Empty),
                        S5 = r["OrderType_Name"].ConvertTo<string>(string.Empty),
                        S6 = r["Ref"].ConvertTo<string>(string.Empty),
                        S7 = r["Line"].ConvertTo<string>(string.Empty),
                        S8 = r["Seq"].ConvertTo<string>(string.Empty),
                        S9 = r["Part_Code"].ConvertTo<string>(string.Empty),
                        S10 = r["Part_Name"].ConvertTo<string>(string.Empty),
                        S11 = r["Qty"].ConvertTo<string>(string.Empty),
                        S12 = r["UM"].ConvertTo<string>(string.Empty),
                        S13 = r["DueDate"].ConvertTo<string>(string.Empty),
                        S14 = r["PartCate_Code"].ConvertTo<string>(string.Empty),
                        S15 = r["PartCate_Name"].ConvertTo<string>(string.Empty),
                        B1 = false,
                    });
                }
                IsShowEmptyListItems = ModelItems.Count == 0;
                // The "NotContext" message is fetched only when the whole list is empty.
                if (IsShowEmptyListItems)
                    ShowListItemsMsg = await AppData.session.GetMsg("NotContext");
            }
            catch (System.Exception ex)
            {
                IsShowEmptyListItems = true;
                ShowListItemsMsg = ex.Message;
            }
        }

        /// <summary>Each ticked line (order number, part) goes to the interface once.</summary>
        public new async Task SendOrder()
        {
            // ToList copies the ticked lines first, so later changes to ModelItems do not affect
            // the loop. Lines are sent one at a time, in list order. A failure stops the loop, so
            // the later lines are not sent. Nothing is reloaded or unticked here.
            foreach (var item in ModelItems.Where(m => m.B1).ToList())
            {
                var sps = new Dictionary<string, object>
                {
                    { "OrderNumber", item.S3 },
                    { "Part_Code", item.S9 },
                    { "Setting", Setting ?? "" },
                    { "User", AppData.session.CurrentUser.Code },
                };
                await AppData.session.DoSQL("exec SP_IF" + system + "_Send @OrderNumber,@Part_Code,@Setting,@User", sps);
            }
        }
    }

    /// <summary>FrmSendWCSHeader: the same for the WCS interface (SP_IFWCS_Send).</summary>
    public class SendWCSHeaderViewModel : SendAGVHeaderViewModel
    {
        public SendWCSHeaderViewModel() : base("WCS")
        {
        }
    }
}
