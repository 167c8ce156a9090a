/*
 * Loads scatter-order scrap records for the current user and turns each returned row into a
 * bindable list item. ScatterOrderScrap holds one record, and every property setter goes through
 * SetProperty from BaseViewModel. ScatterOrderScrapViewModel owns the list:
 * GetScatterOrderScrapList builds and runs the query through AppData.session.GetData, then passes
 * the JSON result to BindRows on the captured synchronization context. BindRows refills the list
 * and sets IsShowMore, IsShowEmptyListItems and ShowListItemsMsg, which also report an empty
 * result or an error.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using JALRANO.Core;


namespace JALRANO.MES
{
    /// <summary>
    /// One scrap header row as shown in the list, with the first detail line's reason, code and lot
    /// copied onto it.
    /// </summary>
    public class ScatterOrderScrap : BaseViewModel<ScatterOrderScrap>
    {
        private string _id;

        private string _number;

        private DateTime _createdate;

        private string _sitecode;  //工厂
        private string _sitename;

        private string _partcode; //零件号
        private string _partname;

        private string _ScarpReasonName;//报废原因
        private string _ScarpReason;//报废原因
        private string _NGReasonName;//不合格代码
        private string _NGReason;//不合格代码
        private string _ScarpLot;//报废的批次条码
        private DateTime _ScrapDate;//报废日期
        private string _DutySupplierName;//责任供应商 
        private string _DutySupplierCode;//责任供应商

        private string _DutyProcessStep; //作业步骤
        private string _DutyProcessStepID; //作业步骤ID
        private string _QualityOrderNumber;//更改单号
        private string _ScatterOrderNumber;//分流单号
        private string _DutyProcessStepName;//责任工序名称
        private string _SourceOrderID;//原订单ID
        private bool _isnew;
        private bool _isedit;
        private bool _isupdate;
        private bool _isrework;

        /// <summary>
        /// Filled with the sum over all detail rows of the header, not one line's quantity.
        /// </summary>
        private int _ScarpQty;
        private int _noqualifiedqty;

        /// <summary>
        /// Set by BindRows to the same collection that holds this item, so an item can reach the
        /// list it sits in.
        /// </summary>
        private ObservableCollection<ScatterOrderScrap> parentcollection;


        public ScatterOrderScrap()
        {
        }

        public string ID
        {
            get { return _id; }
            set { SetProperty(ref _id, value); }
        }

        public string Number
        {
            get { return _number; }
            set { SetProperty(ref _number, value); }
        }

        public DateTime CreateDate
        {
            get { return _createdate; }
            set { SetProperty(ref _createdate, value); }
        }

        public string SiteCode
        {
            get { return _sitecode; }
            set { SetProperty(ref _sitecode, value); }
        }
        public string SiteName
        {
            get { return _sitename; }
            set { SetProperty(ref _sitename, value); }
        }


        /// <summary>
        /// The reason, nonconformity code and lot fields below are all read from the detail row
        /// with Line=1 only.
        /// </summary>
        public string ScarpReasonName
        {
            get { return _ScarpReasonName; }
            set { SetProperty(ref _ScarpReasonName, value); }
        }
        //报废原因
        public string ScarpReason
        {
            get { return _ScarpReason; }
            set { SetProperty(ref _ScarpReason, value); }
        }

        public string NGReasonName
        {
            get { return _NGReasonName; }
            set { SetProperty(ref _NGReasonName, value); }
        }

        //不合格代码
        public string NGReason
        {
            get { return _NGReason; }
            set { SetProperty(ref _NGReason, value); }
        }
        public string PartCode
        {
            get { return _partcode; }
            set { SetProperty(ref _partcode, value); }
        }

        public string PartName
        {
            get { return _partname; }
            set { SetProperty(ref _partname, value); }
        }

        //报废的批次条码
        public string ScarpLot
        {
            get { return _ScarpLot; }
            set { SetProperty(ref _ScarpLot, value); }
        }
        //报废日期
        public DateTime ScrapDate
        {
            get { return _ScrapDate; }
            set { SetProperty(ref _ScrapDate, value); }
        }

        //责任供应商
        public string DutySupplierName
        {
            get { return _DutySupplierName; }
            set { SetProperty(ref _DutySupplierName, value); }
        }

        public string DutySupplierCode
        {
            get { return _DutySupplierCode; }
            set { SetProperty(ref _DutySupplierCode, value); }
        }

        public string DutyProcessStep
        {
            get { return _DutyProcessStep; }
            set { SetProperty(ref _DutyProcessStep, value); }
        }

        public string DutyProcessStepID
        {
            get { return _DutyProcessStepID; }
            set { SetProperty(ref _DutyProcessStepID, value); }
        }
        public string DutyProcessStepName
        {
            get { return _DutyProcessStepName; }
            set { SetProperty(ref _DutyProcessStepName, value); }
        }

        public string QualityOrderNumber
        {
            get { return _QualityOrderNumber; }
            set { SetProperty(ref _QualityOrderNumber, value); }
        }
        public string ScatterOrderNumber
        {
            get { return _ScatterOrderNumber; }
            set { SetProperty(ref _ScatterOrderNumber, value); }
        }
        /// <summary>
        /// Example: detail rows with ScarpQty 3 and 2 give 5; a header with no detail rows gives 0
        /// through isnull in the query.
        /// </summary>
        public int ScarpQty
        {
            get { return _ScarpQty; }
            set { SetProperty(ref _ScarpQty, value); }
        }

        public int NoQualifiedQty
        {
            get { return _noqualifiedqty; }
            set { SetProperty(ref _noqualifiedqty, value); }
        }

        public string SourceOrderID
        {
            get { return _SourceOrderID; }
            set { SetProperty(ref _SourceOrderID, value); }
        }

        /// <summary>
        /// BindRows sets IsNew and IsEdit as opposites: IsNew when Number is empty, IsEdit
        /// otherwise.
        /// </summary>
        public bool IsNew
        {
            get { return _isnew; }
            set { SetProperty(ref _isnew, value); }
        }

        public bool IsEdit
        {
            get { return _isedit; }
            set { SetProperty(ref _isedit, value); }
        }



        /// <summary>
        /// Holds the view model's ScatterOrderScrapListItems instance for items built by BindRows.
        /// </summary>
        public ObservableCollection<ScatterOrderScrap> ParentCollection
        {
            get { return parentcollection; }
            set { SetProperty(ref parentcollection, value); }
        }
    }

    /// <summary>
    /// Holds the list of scrap records plus the flags and message the view shows for paging and the
    /// empty state.
    /// </summary>
    public class ScatterOrderScrapViewModel : BaseViewModel<ScatterOrderScrap>
    {
        /// <summary>
        /// BindRows clears and refills this instance and hands the same reference to each item as
        /// ParentCollection, so replacing it would leave existing items pointing at the old
        /// collection.
        /// </summary>
        public ObservableCollection<ScatterOrderScrap> ScatterOrderScrapListItems { get; set; }
        public ScatterOrderScrapViewModel()
        {
            ScatterOrderScrapListItems = new ObservableCollection<ScatterOrderScrap>();
        }

        /// <summary>
        /// True when the query fails, returns no Table, or yields no rows; ShowListItemsMsg then
        /// carries the text to show.
        /// </summary>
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

        /// <summary>
        /// Used as a filter against the QualityOrderNumber column, not against a record's own
        /// Number.
        /// </summary>
        private string _number;

        public string Number
        {
            get { return _number; }
            set { SetProperty(ref _number, value); }
        }

        /// <summary>
        /// True only when a positive page size is given and exactly that many rows came back;
        /// GetScatterOrderScrapList passes 0, so from there it always ends false.
        /// </summary>
        private bool _isshowmore;

        public bool IsShowMore
        {
            get { return _isshowmore; }
            set { SetProperty(ref _isshowmore, value); }
        }
        /// <summary>
        /// Runs the scrap header query, limited to the user's sites and optionally to one
        /// QualityOrderNumber, and binds the rows, replacing the current list.
        /// </summary>
        public async Task GetScatterOrderScrapList()
        {
            try
            {
                // Site rows come from VW_MDC_SiteValid for @UserID, so records of sites the user
                // is not listed for never appear; headers without a Line=1 detail row get NULL in
                // the reason, code and lot columns.
                string sql = @"select ID,Number,CreateDate,SiteCode,SiteName,SourceOrderID,QualityOrderNumber,DutyProcessStepID,NoQualifiedQty,
DutyProcessStep,DutyProcessStepName,DutySupplierCode,DutySupplierName,ScrapDate,PartCode,PartName 
,isnull((select SUM(ScarpQty) from MES_ScatterOrderScrapDetail where MID=ss.ID),0)ScarpQty
,(select ScarpLot from MES_ScatterOrderScrapDetail where MID=ss.ID and Line=1) ScarpLot
,(select NGReason from VW_MES_ScatterOrderScrapDetail where MID=ss.ID and Line=1) NGReason
,(select NGReasonName from VW_MES_ScatterOrderScrapDetail where MID=ss.ID and Line=1) NGReasonName
,(select ScarpReason from VW_MES_ScatterOrderScrapDetail where MID=ss.ID and Line=1) ScarpReason
,(select ScarpReasonName from VW_MES_ScatterOrderScrapDetail  where MID=ss.ID and Line=1) ScarpReasonName
from  VW_MES_ScatterOrderScrap ss where ss.SiteCode in(select SiteCode from VW_MDC_SiteValid where UserID=@UserID) ";
                Dictionary<string, object> para = new Dictionary<string, object>();
                // A null or empty Number adds no condition, so all records of the user's sites are
                // returned.
                if (!string.IsNullOrEmpty(Number))
                {
                    sql += " and QualityOrderNumber=@Number";
                    para.Add("Number", Number);
                }

                // Parameters are matched by name, so adding UserID after Number does not affect
                // the query.
                para.Add("UserID", AppData.session.CurrentUser.UserID);
                // The continuation runs on the synchronization context current at this call, so
                // list changes happen on that context; with no current context
                // FromCurrentSynchronizationContext throws and the catch below reports it.
                await AppData.session.GetData(sql, para)
                     .ContinueWith(a =>
                     {
                         // IsCompleted is also true for faulted or canceled tasks; then reading
                         // Result throws, the continuation faults, and the await rethrows into the
                         // catch below.
                         if (a.IsCompleted)
                         {
                             // BindRows is async void, so this continuation ends at its first
                             // await; a message fetched there through GetMsg may be set after this
                             // method has returned.
                             BindRows(a.Result, true, 0);
                         }
                     }, TaskScheduler.FromCurrentSynchronizationContext());
            }
            catch (Exception ex)
            {
                // Errors from running the query surface only as the empty-state message; the
                // existing list is left unchanged.
                IsShowEmptyListItems = true;
                ShowListItemsMsg = ex.Message;
            }
        }

        /// <summary>
        /// Converts the "Table" array of a query result into ScatterOrderScrap items; isRefsh
        /// clears the list first, and psize drives IsShowMore.
        /// </summary>
        private async void BindRows(JObject sqlvalue, bool isRefsh, int psize)
        {
            // A null result, an empty object or one without "Table" is treated as no data and goes
            // to the else branch.
            if (sqlvalue != null && sqlvalue.Count > 0 && sqlvalue.ContainsKey("Table"))
            {
                try
                {
                    JToken[] lst = sqlvalue["Table"].ToArray();
                    if (isRefsh)
                    { ScatterOrderScrapListItems.Clear(); }
                    // Example: psize 20 with 20 rows sets IsShowMore true, 15 rows sets it false;
                    // psize 0 always sets it false.
                    if (psize > 0 && lst.Length == psize)
                    {
                        IsShowMore = true;
                    }
                    else
                    {
                        IsShowMore = false;
                    }
                    foreach (var t in lst)
                    {
                        // String and int columns fall back to string.Empty and 0; the two date
                        // columns are converted without a given fallback.
                        ScatterOrderScrap m = new ScatterOrderScrap
                        {
                            ID = Common.ConvertTo<string>(t["ID"],string.Empty),
                            Number = Common.ConvertTo<string>(t["Number"], string.Empty),
                            SiteCode = Common.ConvertTo<string>(t["SiteCode"], string.Empty),
                            SiteName = Common.ConvertTo<string>(t["SiteName"],string.Empty),
                            CreateDate = Common.ConvertTo<DateTime>(t["CreateDate"]),
                            SourceOrderID = Common.ConvertTo<string>(t["SourceOrderID"], string.Empty),
                            QualityOrderNumber = Common.ConvertTo<string>(t["QualityOrderNumber"], string.Empty),
                            DutyProcessStepID = Common.ConvertTo<string>(t["DutyProcessStepID"], string.Empty),
                            DutyProcessStep = Common.ConvertTo<string>(t["DutyProcessStep"], string.Empty),
                            DutyProcessStepName = Common.ConvertTo<string>(t["DutyProcessStepName"], string.Empty),
                            DutySupplierCode = Common.ConvertTo<string>(t["DutySupplierCode"], string.Empty),
                            DutySupplierName = Common.ConvertTo<string>(t["DutySupplierName"], string.Empty),
                            ScrapDate= Common.ConvertTo<DateTime>(t["ScrapDate"]),
                            PartCode= Common.ConvertTo<string>(t["PartCode"], string.Empty),
                            PartName= Common.ConvertTo<string>(t["PartName"], string.Empty),
                            ScarpLot= Common.ConvertTo<string>(t["ScarpLot"], string.Empty),
                            NGReason= Common.ConvertTo<string>(t["NGReason"], string.Empty),
                            NGReasonName= Common.ConvertTo<string>(t["NGReasonName"], string.Empty),
                            ScarpReason= Common.ConvertTo<string>(t["ScarpReason"], string.Empty),
                            ScarpReasonName= Common.ConvertTo<string>(t["ScarpReasonName"], string.Empty),
                            ScarpQty = Common.ConvertTo<int>(t["ScarpQty"], 0),
                            NoQualifiedQty= Common.ConvertTo<int>(t["NoQualifiedQty"], 0),
                            ParentCollection = ScatterOrderScrapListItems
                        };
                        // An empty Number marks the item as new rather than editable.
                        if (string.IsNullOrEmpty(m.Number))
                        {
                            m.IsNew = true;
                            m.IsEdit = false;
                        }
                        else
                        {
                            m.IsNew = false;
                            m.IsEdit = true;
                        }
                        ScatterOrderScrapListItems.Add(m);
                    }
                    ;
                    // The count covers the whole collection, so when isRefsh is false, rows
                    // already in the list keep the empty state off even if this result added none.
                    if (ScatterOrderScrapListItems.Count > 0)
                    {
                        IsShowEmptyListItems = false;
                    }
                    else
                    {
                        IsShowEmptyListItems = true;
                        // The empty-state text is looked up by the key "NotContext" rather than
                        // fixed here.
                        ShowListItemsMsg = await AppData.session.GetMsg("NotContext");
                    }
                }
                catch (Exception ex)
                {
                    // Items added before the failing row stay in the list while the error message
                    // is shown.
                    IsShowEmptyListItems = true;
                    ShowListItemsMsg = ex.Message;
                }
            }
            else
            {
                // Same empty-state message as a result with no rows, so the view cannot tell a
                // missing Table from zero rows.
                IsShowEmptyListItems = true;
                ShowListItemsMsg = await AppData.session.GetMsg("NotContext");
            }
        }
    }
}
