/*
 * Loads one page of order detail lines for the current site and order type, together with
 * print-related columns, and binds them to the inherited list. The query joins order headers to
 * details, parts and part-site data. It is optionally narrowed by a partial order number and
 * passed with Filters, Pageidx and PageSize to AppData.session.GetData. The result is bound
 * through BindRows on the main thread, with true for the first page and false for later pages.
 */
using System;
using System.Collections.Generic;
using JALRANO.Core;
using Xamarin.Forms;
using System.Linq;
using System.Threading.Tasks;
using System.Net.Mail;
using System.Net.Sockets;
using System.Data;
using Newtonsoft.Json.Linq;

namespace JALRANO.LabelPrint
{
    public class OrderMasterDetailODViewModel : OrderMasterDetailViewModel
    {
        public override async Task GetOrderList()
        {
            try
            {
                Dictionary<string, object> paras = new Dictionary<string, object>()
                {
                   
                    { "Setting", Setting.ConvertTo<string>() },
                    { "UserCode", AppData.session.CurrentUser.Code },
                     { "Site_ID", AppData.session.CurrentUser.Site_ID }
                };
                // AlreadyPrintQty is the summed Qty of all labels linked to the detail line, minus
                // the Qty summed by the status-code '99' subquery. isnull turns an empty subquery
                // into 0, so 15 linked and nothing matched gives 15. PrintQty starts null and
                // CurrLabelQty starts at 0. Lot defaults to today as yyyyMMdd, and Ref and VendLot
                // start as empty strings. LocCode and LocName come from the part-site row and are
                // null when no row matches.
                string strSql = "select dbo.FN_GetPartSNP(od.Part_Code,Oh.Site_Code) SNP,(select sum(l.Qty) from OrderLabel ol inner join Label l on ol.Label_ID = l.ID where ol.OrderDetail_ID=OD.id)-isnull((SELECT sum(l.Qty) FROM Label l left join  Label_Trans  lt on  l.ID =  Label_ID  where l.ID IN (SELECT Label_ID FROM  OrderLabel where OrderDetail_ID=OD.id) and ( Status_ID in( SELECT ID FROM LabelStatus WHERE Code='99'))),0)  as AlreadyPrintQty,\r\n" +
"ps.SLoc LocCode,ps.SLoc_Name LocName,\r\n" +
"convert(decimal(18,2),null) PrintQty,getdate() PrintDate,OD.Qty,0 CurrLabelQty,Convert(nvarchar(50),ForMat(getdate(),'yyyyMMdd')) Lot,'' Ref,'' VendLot,OD.ID,OH.OrderType_Code,OH.Number,OH.Site_ID,OH.Site_Code,OH.Site_Name,OH.OrderDate,OD.OrderHeader_ID,OD.Line,OD.Part_ID,OD.Part_Code,OD.Part_Name,OH.IsClose\r\n" +
"from VW_OrderHeader OH\r\n" +
"inner join VW_OrderDetail OD with(nolock) on OH.ID = OD.OrderHeader_ID\r\n" +
"left join VW_Part P with(nolock) on OD.Part_ID=P.ID \r\n" +
"left join VW_PartSite ps with(nolock) on od.Part_ID = ps.Part_ID and oh.Site_ID = ps.Site_ID\r\n" +
"WHERE OH.OrderType_Code=@Setting and OH.Site_ID = @Site_ID";

               
                if (!string.IsNullOrWhiteSpace(Number))
                {
                    paras.Add("Number", Number);
                    // Bound as a parameter and wrapped in % for substring matching on the header
                    // number. Whitespace-only input adds no condition.
                    strSql += " and OH.Number Like '%'+ @Number + '%'";

                }


                // The continuation is given no scheduler, so it may run off the UI thread. That is
                // why binding is marshalled below.
                await AppData.session.GetData(strSql, Filters, "Number desc", Pageidx, PageSize, paras).ContinueWith(a =>
                {
                    if (a.IsCompleted)
                    {
                        var rows = a.Result;
                        // BeginInvokeOnMainThread only queues the binding, so GetOrderList can
                        // finish before the rows are actually bound. Rows is captured first so the
                        // queued action does not depend on the task object.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            if (Pageidx > 0)
                            {
                                BindRows(rows, false, PageSize);
                            }
                            else
                            {
                                BindRows(rows, true, PageSize);
                            }
                        });
                    }

                });
            }
            catch (Exception ex)
            {
                // Query, fetch or continuation errors are reported through the list's empty-state
                // message rather than rethrown.
                IsShowEmptyListItems = true;
                ShowListItemsMsg = ex.Message;
            }
        }
    }

}
