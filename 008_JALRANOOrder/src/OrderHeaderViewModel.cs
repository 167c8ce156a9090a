/*
 * Loads the open, enabled order headers of one order type at the current user's site into an
 * observable list and lets the user pick a header reason code from a popup list.
 * GetOrderHeaderList builds a parameterized query, optionally narrowed by Number, and hands it
 * with Filters, a "Number desc" sort, Pageidx and PageSize to the session's GetData. The JSON
 * result is passed to BindRows on the main thread, which maps each row into an OrderHeader and
 * sets the show-more and empty-list state. SetMsg sets a scan message and takes its colour from
 * the application resources.
 */
using JALRANO.Core;
using JALRANO.Core.Popup.Pages;
using JALRANO.Core.Popup.Services;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace JALRANO.Order
{
    public class OrderHeaderViewModel : BaseViewModel<OrderHeader>
    {
        public int Pageidx;
        public string OrderType_ID = "";
        public string OrderType_Code = "";
        public string ReqType = "";
        public string ValidREF = "";
        public string Filters = "";
        /// <summary>
        /// Sent to GetData as the page size, but BindRows is called with a literal 10 for its
        /// show-more test, so that test does not follow this field.
        /// </summary>
        public int PageSize = 10;
        public string ReasonCode = "";
        public string HeaderReasonCode = "";

        public ObservableCollection<OrderHeader> OrderHeaderListItems { get; set; }

        public OrderHeaderViewModel()
        {
            OrderHeaderListItems = new ObservableCollection<OrderHeader>();
        }

        private bool _isShowEmptyListItems;
        public bool IsShowEmptyListItems
        {
            get { return _isShowEmptyListItems; }
            set { SetProperty(ref _isShowEmptyListItems, value); }
        }

        private string _showListItemsMsg;
        public string ShowListItemsMsg
        {
            get { return _showListItemsMsg; }
            set { SetProperty(ref _showListItemsMsg, value); }
        }



        private string _number;
        public string Number
        {
            get { return _number; }
            set { SetProperty(ref _number, value); }
        }

        private bool _isshowmore;
        public bool IsShowMore
        {
            get { return _isshowmore; }
            set { SetProperty(ref _isshowmore, value); }
        }

        public async Task GetOrderHeaderList()
        {
            try
            {
                Dictionary<string, object> dic = new Dictionary<string, object>();
                dic.Add("OrderType_Code", OrderType_Code);
                dic.Add("Site_ID", AppData.session.CurrentUser.Site_ID);
                // Only rows with IsClose=0 and IsEnable=1 for the given order type and site are
                // read, and the left join adds the OTHeader Type column. The order type and site
                // go in as parameters, not as text.
                string sql = $"select oh.*,ot.Type from VW_OrderHeader oh left join OTHeader ot on oh.ID = ot.OrderHeader_ID where oh.OrderType_Code=@OrderType_Code and oh.Site_ID =@Site_ID and oh.IsClose=0 and oh.IsEnable=1";

                // The Number clause and its parameter are added together, so the SQL never names a
                // parameter missing from dic.
                if (!string.IsNullOrEmpty(Number))
                {
                    sql += " and oh.Number=@Number";
                    dic.Add("Number", Number);
                }
                // The continuation marshals to the main thread because BindRows changes the
                // ObservableCollection that the UI is bound to.
                await AppData.session.GetData(sql, Filters, "Number desc", Pageidx, PageSize, dic).ContinueWith(a =>
                {
                    if (a.IsCompleted)
                    {
                        var result = a.Result;
                        // Passing true clears the list first, so each load replaces the shown rows
                        // instead of appending to them.
                        Device.BeginInvokeOnMainThread(() => this.BindRows(result, true, 10));
                    }
                });
            }
            catch (Exception ex)
            {
                // An exception from building or awaiting the query shows its message in the
                // empty-list area.
                IsShowEmptyListItems = true;
                ShowListItemsMsg = ex.Message;
            }

        }

        private async void BindRows(JObject sqlvalue, bool isRefsh, int psize)
        {
            // A null result, an empty object or one without a "Table" key shows the "NotContext"
            // message and leaves the current list unchanged.
            if (sqlvalue != null && sqlvalue.Count > 0 && sqlvalue.ContainsKey("Table"))
            {
                try
                {
                    var rows = sqlvalue["Table"].ToArray();
                    if (isRefsh)
                    {
                        OrderHeaderListItems.Clear();
                    }
                    // A full page signals that more rows may exist. With psize 10, 10 rows set
                    // IsShowMore to true, 7 rows set it to false, and a psize of 0 always gives
                    // false.
                    if (psize > 0 && rows.Length == psize)
                    {
                        IsShowMore = true;
                    }
                    else
                    {
                        IsShowMore = false;
                    }
                    foreach (var row in rows)
                    {
                        // Each column is read through ConvertHelper with a fallback: Guid.Empty as
                        // a string for ID columns and an empty string for text. TypeName is also
                        // filled from the Type column, so it holds the code until
                        // ShowHeaderReasonCode replaces it with a name.
                        OrderHeader order = new OrderHeader
                        {
                            ID = ConvertHelper.ConvertTo(row["ID"], Guid.Empty.ToString()),
                            OrderType_ID = ConvertHelper.ConvertTo(row["OrderType_ID"], Guid.Empty.ToString()),
                            OrderType_Code = ConvertHelper.ConvertTo(row["OrderType_Code"], string.Empty),
                            Number = ConvertHelper.ConvertTo(row["Number"], string.Empty),
                            LinkOrder_ID = ConvertHelper.ConvertTo(row["LinkOrder_ID"], Guid.Empty.ToString()),
                            LinkOrder_Number = ConvertHelper.ConvertTo(row["LinkOrder_Number"], string.Empty),
                            Site_ID = ConvertHelper.ConvertTo(row["Site_ID"], Guid.Empty.ToString()),
                            Site_Code = ConvertHelper.ConvertTo(row["Site_Code"], string.Empty),
                            Site_Name = ConvertHelper.ConvertTo(row["Site_Name"], string.Empty),
                            OrderDate = ConvertHelper.ConvertTo<DateTime>(row["OrderDate"]),
                            DueDate = ConvertHelper.ConvertTo<DateTime>(row["DueDate"]),
                            ReqDate = ConvertHelper.ConvertTo<DateTime>(row["ReqDate"]),
                            EffDate = ConvertHelper.ConvertTo<DateTime>(row["EffDate"]),
                            ExpDate = ConvertHelper.ConvertTo<DateTime>(row["ExpDate"]),
                            Status = ConvertHelper.ConvertTo(row["Status"], string.Empty),
                            StatusName = ConvertHelper.ConvertTo(row["StatusName"], string.Empty),
                            Type = ConvertHelper.ConvertTo(row["Type"], string.Empty),
                            TypeName = ConvertHelper.ConvertTo(row["Type"], string.Empty),
                            Remark = ConvertHelper.ConvertTo(row["Remark"], string.Empty),
                            Loc_ID = ConvertHelper.ConvertTo(row["Loc_ID"], Guid.Empty.ToString()),
                            Loc_Code = ConvertHelper.ConvertTo(row["Loc_Code"], string.Empty),
                            Loc_Name = ConvertHelper.ConvertTo(row["Loc_Name"], string.Empty),
                            IsClose = ConvertHelper.GetBool(row["IsClose"])
                        };

                        OrderHeaderListItems.Add(order);
                    }

                    // The check runs on the whole collection after mapping, so a result with a
                    // "Table" array but no rows also shows "NotContext".
                    if (OrderHeaderListItems.Count > 0)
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
        /// IsBusy stops a second popup from opening while one is being pushed, and it is cleared
        /// once PushAsync returns.
        /// </summary>
        public async void ShowHeaderReasonCode(OrderHeader orderHeader)
        {
            if (IsBusy) return;
            IsBusy = true;
            // Lists the enabled codes of the group named by HeaderReasonCode. Single quotes are
            // doubled so the name stays inside the SQL literal, and null is treated as an empty
            // string.
            string q = "select Code S1,Name S2,Sort S3 from VW_Code where CodeGroup_Code='" + (HeaderReasonCode ?? string.Empty).Replace("'", "''") + "' and IsEnable = 1";
            // S1 (code) and S2 (name) are the fields given to the list. Sort is aliased S3 and
            // passed to FrmGetList separately.
            string[] sqlFileds = new string[] { "S1", "S2" };
            FrmGetList fglLine = new FrmGetList(q, "S3", sqlFileds, null);

            // A selection writes the code into Type and the name into TypeName of the given
            // header. Values that are not a GridModel are ignored.
            fglLine.OnSelected += (value) =>
            {
                var rval = value as GridModel;
                if (rval != null)
                {
                    orderHeader.Type = rval.S1;
                    orderHeader.TypeName = rval.S2;
                }
            };
            await PopupNavigation.Instance.PushAsync(fglLine, true);
            IsBusy = false;

        }

        private string scanmsg;
        public string ScanMsg
        {
            get { return scanmsg; }
            set { SetProperty(ref scanmsg, value); }
        }
        private Color scanmsgcolor;
        public Color ScanMsgColor
        {
            get { return scanmsgcolor; }
            set { SetProperty(ref scanmsgcolor, value); }
        }

        /// <summary>
        /// The message is always set, but the colour only changes when the "ErrorColor" or
        /// "TextColor" resource holds a Color. Otherwise the previous colour stays.
        /// </summary>
        public void SetMsg(string msg, bool isError)
        {
            ScanMsg = msg;
            if (isError)
            {
                if (Application.Current.Resources["ErrorColor"] is Color)
                {
                    Color color = (Color)Application.Current.Resources["ErrorColor"];
                    ScanMsgColor = color;
                }
            }
            else
            {
                if (Application.Current.Resources["TextColor"] is Color)
                {
                    Color color = (Color)Application.Current.Resources["TextColor"];
                    ScanMsgColor = color;
                }
            }
        }
    }
}
