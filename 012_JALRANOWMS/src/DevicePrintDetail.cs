/*
 * Loads the devices at sites the current user may see and turns each returned row into a list
 * item. GetOrderList builds a parameterised SQL query and passes it to the session's GetData with
 * the paging fields. When that task ends, the JObject result is queued to the main thread, where
 * BindRows clears DevicePrintDetailItems and refills it. BindRows also sets IsShowMore from the
 * page size, and sets IsShowEmptyListItems and ShowListItemsMsg when there are no rows or a step
 * fails. Each DevicePrintDetail row keeps a reference to the collection that holds it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Newtonsoft.Json.Linq;
using JALRANO.Core;

namespace JALRANO.WMS
{
    /// <summary>
    /// One device row in the list; BindRows fills its five text properties from the columns of the
    /// same names, and each is stored through the base class's SetProperty.
    /// </summary>
    public class DevicePrintDetail : BaseViewModel<DevicePrintDetail>
    {
        public DevicePrintDetail() { 

        }
     
        #region 主表属性

        private string id;
        public string ID
        {
            get { return id; }
            set { SetProperty(ref id, value); }
        }

        private string sitecode;
        public string SiteCode
        {
            get { return sitecode; }
            set { SetProperty(ref sitecode, value); }
        }

        private string sitename;
        public string SiteName
        {
            get { return sitename; }
            set { SetProperty(ref sitename, value); }
        }

        private string devicecode;
        public string DeviceCode
        {
            get { return devicecode; }
            set { SetProperty(ref devicecode, value); }
        }

        private string devicename;
        public string DeviceName
        {
            get { return devicename; }
            set { SetProperty(ref devicename, value); }
        }

        #endregion

        #region 明细属性
        /// <summary>
        /// BindRows sets this to the view model's DevicePrintDetailItems, so all rows from one load
        /// share the same collection and each row can reach the list that holds it.
        /// </summary>
        private ObservableCollection<DevicePrintDetail> parentcollection;
        public ObservableCollection<DevicePrintDetail> ParentCollection
        {
            get { return parentcollection; }
            set { SetProperty(ref parentcollection, value); }
        }

        #endregion
    }
    /// <summary>
    /// Holds the device list with its paging and empty-list state; set DeviceCode, Filters, Pageidx
    /// and PageSize before calling GetOrderList.
    /// </summary>
    public class DevicePrintDetailViewModel : BaseViewModel<DevicePrintDetail>
    {

        /// <summary>
        /// Rows requested per call, and also the full-page count BindRows compares against: 20
        /// returned rows turn IsShowMore on, 19 leave it off.
        /// </summary>
        public int PageSize = 20;
        public string Functype;
        /// <summary>
        /// Passed straight to GetData; since every load clears the list first, a new index replaces
        /// the shown rows instead of appending to them.
        /// </summary>
        public int Pageidx = 0;
        private bool _isShowEmptyListItems;
        private string _showListItemsMsg;

        public string Filters = "";
        public string FormatCode = "";
        public string ReportID = "";
        public string Location = "";
        public ObservableCollection<DevicePrintDetail> DevicePrintDetailItems { get; set; }

        public DevicePrintDetailViewModel()
        {
            DevicePrintDetailItems = new ObservableCollection<DevicePrintDetail>();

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

        private string _devicecode;
        public string DeviceCode
        {
            get { return _devicecode; }
            set { SetProperty(ref _devicecode, value); }
        }

        private bool _isshowmore;
        public bool IsShowMore
        {
            get
            {
                return _isshowmore;
            }
            set
            {
                SetProperty(ref _isshowmore, value);
            }
        }

        /// <summary>
        /// The returned Task completes once the result has been queued to the main thread, not once
        /// BindRows has run.
        /// </summary>
        public async Task GetOrderList()
        {
            try
            {

                // The @UserID subquery keeps only devices whose SiteCode is valid and not deleted
                // for the signed-in user.
                var filterstr = "select * from VW_MDC_Device where SiteCode in (select SiteCode from VW_MDC_SiteValid where UserID=@UserID and IsDelete=0)";
                var paramdic = new Dictionary<string, object>();
               paramdic.Add("UserID", AppData.session.CurrentUser.UserID);
                // A blank or whitespace DeviceCode adds no filter, so every visible device is
                // returned; otherwise an exact match goes in as a parameter, not into the SQL
                // text.
                if (!string.IsNullOrWhiteSpace(DeviceCode))
                {
                    paramdic.Add("DeviceCode", DeviceCode);
                   filterstr += " and DeviceCode = @DeviceCode";
                }
                
                // The continuation runs once GetData's task ends in any state; if that task
                // faulted, reading r.Result throws, the continuation faults, and the await
                // rethrows into the catch below.
                await AppData.session.GetData(filterstr, Filters, "DeviceCode", Pageidx, PageSize, paramdic).ContinueWith(r =>
                {
                    if (r.IsCompleted)
                    {
                        // IsShowMore is set when a full page of PageSize rows is returned.
                        var result = r.Result;
                        // The callback always passes true, so the list is cleared before the rows
                        // are added, and it uses the current PageSize as the full-page size.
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
        /// This method is async void and runs on the main thread, so exceptions are not
        /// returned to GetOrderList.
        /// </summary>
        private async void BindRows(JObject sqlvalue, bool isRefsh, int psize)
        {

            // A null result, an empty object or one without a Table key skips binding; in that
            // case the list and IsShowMore keep their previous values and only the empty message
            // changes.
            if ((sqlvalue != null) && (sqlvalue.Count > 0) && (sqlvalue.ContainsKey("Table")))
            {
                try
                {
                    var jrows = sqlvalue["Table"].ToArray();
                    if (isRefsh)
                    {
                        DevicePrintDetailItems.Clear();
                    }

                    // With PageSize 20, 20 rows give true and 12 give false; a psize of 0 always
                    // gives false.
                    if (psize > 0 && jrows.Length == psize)
                    {
                        IsShowMore = true;
                    }
                    else
                    {
                        IsShowMore = false;
                    }
                    foreach (var jrow in jrows)
                    {
                        var getrecord = new DevicePrintDetail();
                        // Each column is read by name, with string.Empty passed to ConvertTo as
                        // the fallback.
                        getrecord.ID = Common.ConvertTo<string>(jrow["ID"], string.Empty);
                        getrecord.SiteCode = Common.ConvertTo<string>(jrow["SiteCode"], string.Empty);
                        getrecord.SiteName = Common.ConvertTo<string>(jrow["SiteName"], string.Empty);
                        getrecord.DeviceCode = Common.ConvertTo<string>(jrow["DeviceCode"], string.Empty);
                        getrecord.DeviceName = Common.ConvertTo<string>(jrow["DeviceName"], string.Empty);

                        getrecord.ParentCollection = DevicePrintDetailItems;
                        DevicePrintDetailItems.Add(getrecord);
                    }
                    // The count is taken after the refill, so a Table with zero rows shows the
                    // text GetMsg returns for NotContext.
                    if (DevicePrintDetailItems.Count > 0)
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
                    // Rows added before a failing conversion stay in the list while the error text
                    // is shown.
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
