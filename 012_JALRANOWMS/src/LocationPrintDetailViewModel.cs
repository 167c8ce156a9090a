/*
 * Loads the locations the current user may see and turns them into LocationPrintDetail rows for a
 * bound list. GetOrderList builds a SQL query that is limited to sites valid for the user, adds an
 * optional exact location code filter, and asks AppData.session for one page of rows. The result
 * is handed to BindRows on the main thread. BindRows replaces the list, sets IsShowMore, and
 * switches to an empty-state message when no rows arrive. Query or binding errors set the same
 * empty state, using the exception text as the message.
 */
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using Xamarin.Forms;
using System;
using Newtonsoft.Json.Linq;
using System.Linq;
using JALRANO.Core;

namespace JALRANO.WMS
{
    /// <summary>
    /// 地点维度子表视图
    /// </summary>
    public class LocationPrintDetailViewModel : JALRANO.Core.BaseViewModel<LocationPrintDetail>
    {
        public LocationPrintDetailViewModel()
        {
            // The collection is created once here, and BindRows clears and refills this same
            // instance.
            LocationPrintDetailItems = new ObservableCollection<LocationPrintDetail>();
        }
        public ObservableCollection<LocationPrintDetail> LocationPrintDetailItems { get; set; }
        /// <summary>
        /// Set to true together with ShowListItemsMsg whenever there is nothing to show or an error
        /// occurs.
        /// </summary>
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
        private string _locationcode;
        public string LocationCode
        {
            get { return _locationcode; }
            set
            {
                SetProperty(ref _locationcode, value);
            }
        }

        private bool _isshowmore;
        public bool IsShowMore
        {
            get { return _isshowmore; }
            set { SetProperty(ref _isshowmore, value); }
        }
        public string Functype;
        /// <summary>
        /// Passed with PageSize and Filters straight to GetData, so callers choose the page before
        /// calling GetOrderList.
        /// </summary>
        public int Pageidx;
        public int PageSize = 20;
        public string Filters = "";
        public string FormatCode = "";
        public string ReportID = "";
        public string Location = "";
        public async Task GetOrderList()
        {
            try
            {
                // Keeps only locations whose SiteCode has a VW_MDC_SiteValid row for the current
                // user with IsDelete = 0; @UserID is bound from the dictionary entry below.
                string wheresql = "select * from VW_MDC_Location where SiteCode in (select SiteCode from VW_MDC_SiteValid where UserID=@UserID and IsDelete=0)";
                var dicdata = new Dictionary<string, object>();
                dicdata.Add("UserID", AppData.session.CurrentUser.UserID);
                // A blank or whitespace code leaves the filter off, so every permitted location is
                // returned.
                if (!string.IsNullOrWhiteSpace(LocationCode))
                {
                    dicdata.Add("LocationCode", LocationCode);
                    wheresql += " and LocationCode = @LocationCode";
                }
                await AppData.session.GetData(wheresql, Filters, "LocationCode", Pageidx, PageSize, dicdata).ContinueWith(task =>
                {
                    if (task.IsCompleted)
                    {
                        // A page that comes back full with PageSize rows turns IsShowMore on.
                        var result = task.Result;
                        // The continuation may run off the UI thread, so binding to the bound
                        // collection is posted to the main thread. Passing true means each loaded
                        // page replaces the list instead of adding to it.
                        Device.BeginInvokeOnMainThread(() => BindRows(result, true, PageSize));
                    }
                    return;
                });
            }
            catch (Exception ex)
            {
                this.IsShowEmptyListItems = true;
                this.ShowListItemsMsg = ex.Message;
            }
        }


        /// <summary>
        /// Declared async void so it can await the localized message lookup; callers cannot await
        /// it or see its exceptions.
        /// </summary>
        private async void BindRows(JObject sqlvalue, bool isRefsh, int psize)
        {
            // Missing, empty, or "Table"-less results all fall through to the empty-state branch
            // below.
            if (sqlvalue != null && sqlvalue.Count > 0 && sqlvalue.ContainsKey("Table"))
            {
                try
                {
                    JToken[] jcs = sqlvalue["Table"].ToArray();
                    if (isRefsh)
                    { this.LocationPrintDetailItems.Clear(); }
                    // With psize 20, a batch of 20 rows sets IsShowMore to true and a batch of 7
                    // sets it to false. A psize of 0 always gives false.
                    if (psize > 0 && jcs.Length == psize)
                    {
                        IsShowMore = true;
                    }
                    else
                    {
                        IsShowMore = false;
                    }
                    foreach (JToken jt in jcs)
                    {
                        // Each missing or unconvertible column becomes an empty string through
                        // ConvertTo's default.
                        var item = new LocationPrintDetail
                        {
                            ID = JALRANO.Core.Common.ConvertTo(jt["ID"],string.Empty),
                            SiteCode = JALRANO.Core.Common.ConvertTo(jt["SiteCode"], string.Empty),
                            SiteName = JALRANO.Core.Common.ConvertTo(jt["SiteName"], string.Empty),
                            LocationCode = JALRANO.Core.Common.ConvertTo(jt["LocationCode"], string.Empty),
                            LocationName = JALRANO.Core.Common.ConvertTo(jt["LocationName"], string.Empty),
                            WarehouseCode = JALRANO.Core.Common.ConvertTo(jt["WarehouseCode"], string.Empty),
                            WarehouseName = JALRANO.Core.Common.ConvertTo(jt["WarehouseName"], string.Empty),
                            ParentCollection=LocationPrintDetailItems
                        };
                        LocationPrintDetailItems.Add(item);
                    }
                    // The count includes rows kept from earlier calls when isRefsh is false, so
                    // the empty state is shown only if the whole list is empty.
                    if (LocationPrintDetailItems.Count > 0)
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


    }
}
