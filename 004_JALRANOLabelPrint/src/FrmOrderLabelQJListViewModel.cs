/*
 * Loads one page of rows from VW_OrderLabelMaster_QJ for the current user's site and the order
 * type held in Setting, optionally narrowed by a partial order number. The SQL, Filters, a fixed
 * sort, Pageidx and PageSize go to AppData.session.GetData, and the result is passed to the
 * inherited BindRows. Errors end up as the list's empty-state message.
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
   public class FrmOrderLabelQJListViewModel : OrderMasterDetailViewModel
    {
        public override async Task GetOrderList()
        {
            try
            {
                // Setting is converted to a string because it is compared with OrderType_Code in
                // the query.
                Dictionary<string, object> paras = new Dictionary<string, object>()
                {
                    { "Setting", Setting.ConvertTo<string>() },
                    { "User_ID", AppData.session.CurrentUser.ID },
                    { "Site_ID", AppData.session.CurrentUser.Site_ID }
                };
                string strSql = "select * from VW_OrderLabelMaster_QJ t where t.OrderType_Code=@Setting and t.Site_ID=@Site_ID";

                if (!string.IsNullOrWhiteSpace(Number))
                {
                    paras.Add("Number", Number);
                    // Number is sent as a parameter rather than pasted into the SQL, and wrapped
                    // in % so any substring matches: "123" matches "A1234". Blank or
                    // whitespace-only input adds no filter.
                    strSql += " and t.Number Like '%'+ @Number + '%'";

                }


                // Rows are sorted by site, newest due date, number descending, then line. The
                // continuation uses the captured synchronization context when there is one, so
                // BindRows runs on the caller's context.
                await AppData.session.GetData(strSql, Filters, "Site_Code,DueDate Desc,Number desc,Line", Pageidx, PageSize, paras).ContinueWith(a =>
                {
                    if (a.IsCompleted)
                    {
                        if (Pageidx > 0)
                        {
                            // The first page (Pageidx 0) passes true as BindRows' second argument,
                            // and every later page passes false.
                            BindRows(a.Result, false, PageSize);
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
                // Any exception from building the query, fetching, or binding reaches here through
                // the awaited continuation and is shown instead of rethrown.
                IsShowEmptyListItems = true;
                ShowListItemsMsg = ex.Message;
            }
        }
    }
}
