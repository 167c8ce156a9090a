/*
 * Loads one page of order lines for label printing and binds them into the inherited list.
 * GetOrderList builds a parameterised query filtered by order type, site and optionally order
 * number, skipping orders found in OrderLabel_MERGE. It sends the query with filters, sort order
 * and paging to session.GetData and binds the rows in a continuation. Exceptions are caught and
 * shown as a list message.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using static JALRANO.Core.AppData;
using Newtonsoft.Json.Linq;
using JALRANO.Core;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Dynamic;

namespace JALRANO.LabelPrint
{
    public class FrmOrderLabelPOListViewModel : OrderMasterDetailViewModel
    {
        public override async Task GetOrderList()
        {
            try
            {
                // Setting is converted to a string with an empty default and is compared to
                // OH.OrderType_Code.
                Dictionary<string, object> vars = new()
            {
                { "Setting", ConvertHelper.ConvertTo<string>(Setting, "") },
                { "User_ID", session.CurrentUser.ID },
                { "Site_ID", session.CurrentUser.Site_ID },
            };
                //SQL
                string sql = "select dbo.FN_GetPartSNP(od.Part_Code,Oh.Site_Code) SNP,\r\n(select sum(l.Qty) from OrderLabel ol inner join Label l on ol.Label_ID = l.ID  where ol.OrderDetail_ID=OD.id)-\r\nisnull((SELECT sum(l.Qty) FROM Label l left join  Label_Trans  lt on  l.ID =  Label_ID  where l.ID IN (SELECT Label_ID FROM  OrderLabel where OrderDetail_ID=OD.id)\r\nand ( Status_ID in( SELECT ID FROM LabelStatus WHERE Code='99'))),0) as AlreadyPrintQty,null LocCode,null LocName,\r\ngetdate() PrintDate,OD.Qty,OD.Qty PrintQty,0 CurrLabelQty,isnull(OH.ReqDate,getdate()) FiFoDate,od.Ref Ref,od.Lot Lot,OD.ID,OH.OrderType_Code,\r\nOH.Number,OH.Site_ID,OH.Site_Code,OH.Site_Name,OH.DueDate,OH.ReqDate,OD.OrderHeader_ID,OD.Line,OD.Part_ID,OD.Part_Code,OD.Part_Name,p.PartCate_Code,p.PartCate_Name,OH.IsClose\r\nfrom VW_OrderHeader OH\r\ninner join VW_OrderDetail OD  with(nolock) on OH.ID = OD.OrderHeader_ID\r\nleft join VW_Part p with(nolock) on p.ID=OD.Part_ID\r\nWHERE OH.OrderType_Code=@Setting AND oh.ID NOT IN (SELECT OrderHeader_ID FROM OrderLabel_MERGE) and OH.Site_ID = @Site_ID";
                if (!string.IsNullOrWhiteSpace(this.Number))
                {
                    vars.Add("Number", this.Number);
                    // Number stays a parameter, and the SQL adds wildcards on both sides so it
                    // matches anywhere in the order number.
                    sql += " and OH.Number Like '%'+ @Number + '%'";
                }
                // The continuation runs on the captured synchronization context when one exists,
                // so BindRows updates the list from that context.
                await session.GetData(sql, Filters, "Site_Code,DueDate Desc,Number desc,Line", Pageidx, PageSize, vars).ContinueWith(a =>
                    {
                        if (a.IsCompleted)
                        {
                            // Only page 0 passes true; later pages pass false.
                            if (Pageidx > 0) BindRows(a.Result, false,PageSize);
                            else BindRows(a.Result, true,PageSize);
                        }
                    }, System.Threading.SynchronizationContext.Current != null ? TaskScheduler.FromCurrentSynchronizationContext() : TaskScheduler.Current);
            }
            catch (Exception ex)
            {
                // A failed load, including a fault from GetData rethrown by the await, shows its
                // message in place of rows.
                this.IsShowEmptyListItems = true;
                this.ShowListItemsMsg = ex.Message;
            }
        }
    }
}
