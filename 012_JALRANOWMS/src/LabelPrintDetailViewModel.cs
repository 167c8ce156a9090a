/*
 * Loads label rows for a Xamarin.Forms list, limited to sites valid for the current user and
 * optionally to one label ID. GetOrderList builds a parameterized query and sends it to the
 * session's GetData along with Filters, Pageidx and PageSize. It then passes the returned JObject
 * to BindRows on the main thread, which turns each row of its "Table" array into a
 * LabelPrintDetail. BindRows also sets the bound flags: IsShowMore when a full page came back, and
 * IsShowEmptyListItems with ShowListItemsMsg when no rows or an error arrived.
 */
using System;
using System.Threading.Tasks;

using Xamarin.Forms;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using JALRANO.Core;

namespace JALRANO.WMS
{
    public class LabelPrintDetailViewModel: BaseViewModel<LabelPrintDetail>
    {
        private bool _isShowEmptyListItems = false;
        private string _showListItemsMsg;
        private string labelid;
        private bool _isshowmore = false;
        public string Functype;
        public int Pageidx;
        /// <summary>
        /// PageSize is both sent to GetData and compared with the returned row count to decide
        /// IsShowMore.
        /// </summary>
        public int PageSize = 20;
        public string Filters = "";
        public string ReportID = "";

        /// <summary>
        /// Rows bound to the list; each row also holds this collection in its ParentCollection.
        /// </summary>
        public ObservableCollection<LabelPrintDetail> LabelPrintDetailItems
        {
            get;
            set;
        }
        public LabelPrintDetailViewModel()
        {
            LabelPrintDetailItems = new ObservableCollection<LabelPrintDetail>();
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

        public string LabelID
        {
            get { return labelid; }
            set { SetProperty(ref labelid, value); }
        }

        public bool IsShowMore
        {
            get { return _isshowmore; }
            set { SetProperty(ref _isshowmore, value); }
        }

        /// <summary>
        /// Errors raised before the call or inside the awaited continuation land in the catch and
        /// are shown as the empty-list message rather than rethrown.
        /// </summary>
        public async Task GetOrderList()
        {
            try
            {
                // UserID is always bound; the subquery keeps only rows from sites where that user
                // has a non-deleted validity entry.
                string sql = @"select * from VW_WMS_Label where SiteCode in (select SiteCode from VW_MDC_SiteValid where UserID=@UserID and IsDelete=0)";
                Dictionary<string, object> param = new Dictionary<string, object>();
                param.Add("UserID", AppData.session.CurrentUser.UserID);
                // A blank or whitespace LabelID leaves the query unfiltered by label; otherwise
                // the value is bound as a parameter, not concatenated into the SQL.
                if (!string.IsNullOrWhiteSpace(LabelID))
                {
                    param.Add("LabelID", LabelID);
                    sql += @" and LabelID = @LabelID";
                }

                // Filters, the column name "LabelID", Pageidx and PageSize go to GetData
                // separately from the SQL text and its parameters.
                await AppData.session.GetData(sql, Filters, "LabelID", Pageidx, PageSize, param)
                    .ContinueWith(t =>
                    {
                        if (t.IsCompleted)
                        {
                            // Only a completed task reaches here, so t.Result rethrows any fault
                            // from GetData, and BindRows runs on the main thread.
                            JObject result = t.Result;
                            // isRefsh is passed as true here, so each load replaces the list
                            // contents instead of appending to them.
                            Device.BeginInvokeOnMainThread(() => BindRows(result, true, PageSize));
                        }
                    });
            }
            catch (Exception ex)
            {
                IsShowEmptyListItems = true;
                ShowListItemsMsg = ex.Message;
            }
        }

        /// <summary>
        /// A null result, an empty object or one without a "Table" key counts as no data and shows
        /// the "NotContext" message.
        /// </summary>
        async void BindRows(JObject sqlvalue, bool isRefsh, int psize)
        {
            if (sqlvalue != null && (sqlvalue.Count > 0 && sqlvalue.ContainsKey("Table")))
            {
                try
                {
                    JToken[] items = sqlvalue["Table"].ToArray();
                    if (isRefsh)
                    {
                        LabelPrintDetailItems.Clear();
                    }

                    // A full page suggests more rows may exist. With PageSize 20, a result of 20
                    // rows sets IsShowMore true and 13 rows set it false. A psize of 0 always sets
                    // it false.
                    if (psize > 0 && items.Length == psize)
                    {
                        IsShowMore = true;
                    }
                    else
                    {
                        IsShowMore = false;
                    }

                    foreach (var item in items)
                    {
                        LabelPrintDetail row = new LabelPrintDetail();
                        // Each field goes through Common.ConvertTo with a default: an empty string
                        // for text columns and zero for SNP and Weight.
                        row.LabelID = Common.ConvertTo(item["LabelID"], string.Empty);
                        row.LabelType = Common.ConvertTo(item["LabelType"], string.Empty);
                        row.LabelSource = Common.ConvertTo(item["LabelSource"], string.Empty);
                        row.LabelStatus = Common.ConvertTo(item["LabelStatus"], string.Empty);
                        row.SiteCode = Common.ConvertTo(item["SiteCode"], string.Empty);
                        row.SiteName = Common.ConvertTo(item["SiteName"], string.Empty);
                        row.LocationCode = Common.ConvertTo(item["LocationCode"], string.Empty);
                        row.LocationName = Common.ConvertTo(item["LocationName"], string.Empty);
                        row.PartCode = Common.ConvertTo(item["PartCode"], string.Empty);
                        row.PartName = Common.ConvertTo(item["PartName"], string.Empty);
                        row.PartSpec = Common.ConvertTo(item["PartSpec"], string.Empty);
                        row.UM = Common.ConvertTo(item["UM"], string.Empty);
                        row.Lot = Common.ConvertTo(item["Lot"], string.Empty);
                        row.Ref = Common.ConvertTo(item["Ref"], string.Empty);
                        row.SNP = Common.ConvertTo(item["SNP"], decimal.Zero);
                        row.Weight = Common.ConvertTo(item["Weight"], decimal.Zero);
                        row.ParentCollection = LabelPrintDetailItems;
                        LabelPrintDetailItems.Add(row);
                    }
                    // This checks the whole collection, not just this batch, so when isRefsh is
                    // false, rows loaded earlier keep the empty message hidden.
                    if (LabelPrintDetailItems.Count > 0)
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
                    // A conversion error shows its message in place of the list; rows added before
                    // the error stay in the collection.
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
    }
}
