/*
 * Loads one page of order lines for the current user's site and the order type held in Setting,
 * and passes the rows to the inherited BindRows. The SQL fills each row with starting values for
 * printing, an optional Number filter narrows it, and any exception is shown as the list's
 * empty-state message instead of propagating.
 */
using JALRANO.Core;

using Newtonsoft.Json.Linq;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Xamarin.Forms;

namespace JALRANO.LabelPrint
{
    public class FrmOrderLabelPOYDListViewModel : OrderMasterDetailViewModel
    {
        public override async Task GetOrderList()
        {
            try
            {
                Dictionary<string, object> sqlParams = new Dictionary<string, object>()
                                                        {
                                                        { "Setting", Setting.ConvertTo<string>()},
                                                        { "User_ID", AppData.session.CurrentUser.ID},
                                                        { "Site_ID", AppData.session.CurrentUser.Site_ID},
                                                        };

                // AlreadyPrintQty is the Qty of all labels linked to the line through OrderLabel,
                // minus the Qty of the linked labels whose status code is '99' (zero when there
                // are none). PrintQty starts at the ordered Qty. Headers listed in
                // OrderLabel_MERGE are left out.
                string strSql = @"select dbo.FN_GetPartSNP(od.Part_Code,Oh.Site_Code) SNP,
(select sum(l.Qty) from OrderLabel ol inner join Label l on ol.Label_ID = l.ID  where ol.OrderDetail_ID=OD.id)-
isnull((SELECT sum(l.Qty) FROM Label l left join  Label_Trans  lt on  l.ID =  Label_ID  where l.ID IN (SELECT Label_ID FROM  OrderLabel where OrderDetail_ID=OD.id)
and ( Status_ID in( SELECT ID FROM LabelStatus WHERE Code='99'))),0) as AlreadyPrintQty,null LocCode,null LocName,
getdate() PrintDate,OD.Qty,OD.Qty PrintQty,0 CurrLabelQty,isnull(OH.ReqDate,getdate()) FiFoDate,od.Ref Ref,od.Lot Lot,OD.ID,OH.OrderType_Code,
OH.Number,OH.Site_ID,OH.Site_Code,OH.Site_Name,OH.DueDate,OH.ReqDate,OD.OrderHeader_ID,OD.Line,OD.Part_ID,OD.Part_Code,OD.Part_Name,p.PartCate_Code,p.PartCate_Name,OH.IsClose
from VW_OrderHeader OH
inner join VW_OrderDetail OD  with(nolock) on OH.ID = OD.OrderHeader_ID
left join VW_Part p with(nolock) on p.ID=OD.Part_ID
WHERE OH.OrderType_Code=@Setting AND oh.ID NOT IN (SELECT OrderHeader_ID FROM OrderLabel_MERGE) and OH.Site_ID = @Site_ID";

                if (!string.IsNullOrWhiteSpace(Number))
                {
                    sqlParams.Add("Number", Number);
                    // The value goes in as @Number and gets wildcards in SQL, so "123" matches any
                    // order number containing 123.
                    strSql += " and OH.Number Like '%'+ @Number + '%'";
                }

                // GetData receives Filters, the sort order and the paging values. The continuation
                // runs on the current synchronization context when there is one.
                await AppData.session.GetData(strSql, Filters, "Site_Code,DueDate Desc,Number desc,Line", Pageidx, PageSize, sqlParams).ContinueWith(a => 
                {
                    if (a.IsCompleted)
                    {
                        // Only the first page (Pageidx 0) passes true to BindRows. Every later
                        // page passes false.
                        if (Pageidx>0)
                        {
                            BindRows( a.Result,false, PageSize);
                        }
                        else
                        {
                            BindRows(a.Result, true, PageSize);
                        }
                    }
                }, System.Threading.SynchronizationContext.Current != null ? TaskScheduler.FromCurrentSynchronizationContext() : TaskScheduler.Current);
            }
            catch (Exception ex)
            {
                // Failures while building or awaiting the query end up here, and their message is
                // shown in the list area.
                IsShowEmptyListItems = true;
                ShowListItemsMsg = ex.Message;
            }
        }
    }
}
