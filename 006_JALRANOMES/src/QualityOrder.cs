/*
 * Loads quality-inspection orders for the current user's sites from the server and turns each
 * returned row into a bindable QualityOrder for a list page. QualityOrderViewModel builds SQL text
 * with named parameters and passes it to Core.AppData.session.GetData. It then hands the resulting
 * JSON to BindRows on the main thread. BindRows rebuilds QualityOrderListItems, fills fallback
 * quantities and the show/edit flags on each row, and sets IsShowMore, IsShowEmptyListItems and
 * ShowListItemsMsg to drive the page. Every QualityOrder property raises change notification
 * through SetProperty, and each row keeps a reference to the collection that holds it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace JALRANO.MES
{
    /// <summary>
    /// One quality order row as bound to the list; each setter goes through SetProperty so bound
    /// views refresh whenever BindRows or the page assigns a value.
    /// </summary>
    public class QualityOrder : Core.BaseViewModel<QualityOrder>
    {
        public QualityOrder()
        {

        }
        private string _id;
        public string ID
        {
            get { return _id; }
            set { SetProperty(ref _id, value, "ID"); }
        }
        private string _number;
        public string Number
        {
            get { return _number; }
            set { SetProperty(ref _number, value, "Number"); }
        }
        private string _qualityorderstatus;
        public string QualityOrderStatus
        {
            get { return _qualityorderstatus; }
            set { SetProperty(ref _qualityorderstatus, value, "QualityOrderStatus"); }
        }
        private System.DateTime _createdate;
        public System.DateTime CreateDate
        {
            get { return _createdate; }
            set { SetProperty(ref _createdate, value, "CreateDate"); }
        }
        private string _sitecode;
        public string SiteCode
        {
            get { return _sitecode; }
            set { SetProperty(ref _sitecode, value, "SiteCode"); }
        }
        private string _sitename;
        public string SiteName
        {
            get { return _sitename; }
            set { SetProperty(ref _sitename, value, "SiteName"); }
        }
        private string _processstep;
        public string ProcessStep
        {
            get { return _processstep; }
            set { SetProperty(ref _processstep, value, "ProcessStep"); }
        }
        private string _processstepcode;
        public string ProcessStepCode
        {
            get { return _processstepcode; }
            set { SetProperty(ref _processstepcode, value, "ProcessStepCode"); }
        }
        private string _processstepname;
        public string ProcessStepName
        {
            get { return _processstepname; }
            set { SetProperty(ref _processstepname, value, "ProcessStepName"); }
        }
        private string _processtypename;
        public string ProcessTypeName
        {
            get { return _processtypename; }
            set { SetProperty(ref _processtypename, value, "ProcessTypeName"); }
        }
        private string _partcode;
        public string PartCode
        {
            get { return _partcode; }
            set { SetProperty(ref _partcode, value, "PartCode"); }
        }
        private string _partname;
        public string PartName
        {
            get { return _partname; }
            set { SetProperty(ref _partname, value, "PartName"); }
        }
        private string _partspec;
        public string PartSpec
        {
            get { return _partspec; }
            set { SetProperty(ref _partspec, value, "PartSpec"); }
        }
        private string _executiveordernumber;
        public string ExecutiveOrderNumber
        {
            get { return _executiveordernumber; }
            set { SetProperty(ref _executiveordernumber, value, "ExecutiveOrderNumber"); }
        }
        /// <summary>
        /// Backing field for ScatterOrderStatus; it is declared here, apart from its property
        /// further down, and is read only through that property.
        /// </summary>
        private string _scatterorderstatus;
        private int _scatterorderqty;
        public int ScatterOrderQty
        {
            get
            {
                return _scatterorderqty;
            }
            set { SetProperty(ref _scatterorderqty, value, "ScatterOrderQty"); }
        }
        private int _scatterorderngqty;
        /// <summary>
        /// BindRows fills this with the scatter order's NG count, or, when that count is 0, with
        /// WasteQty plus IndustrialWasteQty from the same row.
        /// </summary>
        public int ScatterOrderNGQty
        {
            get
            {

                return _scatterorderngqty;
            }
            set
            {
                SetProperty(ref _scatterorderngqty, value, "ScatterOrderNGQty");
            }
        }

        private int _scatterorderokqty;
        /// <summary>
        /// BindRows fills this with the scatter order's OK count, falling back to the row's
        /// QualifiedQty when that count is 0.
        /// </summary>
        public int ScatterOrderOKQty
        {
            get { return _scatterorderokqty; }
            set { SetProperty(ref _scatterorderokqty, value, "ScatterOrderOKQty"); }
        }
        private string _scatterordernumber;
        public string ScatterOrderNumber
        {
            get { return _scatterordernumber; }
            set { SetProperty(ref _scatterordernumber, value, "ScatterOrderNumber"); }
        }
        /// <summary>
        /// Assigning a status also runs SetStatus. The colour is therefore reset on every
        /// assignment, including the one BindRows makes for each new row.
        /// </summary>
        public string ScatterOrderStatus
        {
            get { return _scatterorderstatus; }
            set { SetProperty(ref _scatterorderstatus, value, "ScatterOrderStatus"); this.SetStatus(); }
        }
        private string _scatterorderid;
        public string ScatterOrderID
        {
            get { return _scatterorderid; }
            set { SetProperty(ref _scatterorderid, value, "ScatterOrderID"); }
        }
        private string _description;
        public string Description
        {
            get { return _description; }
            set { SetProperty(ref _description, value, "Description"); }
        }
        private int _industrialwasteqty;
        public int IndustrialWasteQty
        {
            get { return _industrialwasteqty; }
            set { SetProperty(ref _industrialwasteqty, value, "IndustrialWasteQty"); }
        }
        private string _industrialwastereason;
        public string IndustrialWasteReason
        {
            get { return _industrialwastereason; }
            set { SetProperty(ref _industrialwastereason, value, "IndustrialWasteReason"); }
        }
        private string _industrialwastereasonname;
        public string IndustrialWasteReasonName
        {
            get { return _industrialwastereasonname; }
            set { SetProperty(ref _industrialwastereasonname, value, "IndustrialWasteReasonName"); }
        }
        private string _ownercode;
        public string OwnerCode
        {
            get { return _ownercode; }
            set { SetProperty(ref _ownercode, value, "OwnerCode"); }
        }
        private string _ownername;
        public string OwnerName
        {
            get { return _ownername; }
            set { SetProperty(ref _ownername, value, "OwnerName"); }
        }
        /// <summary>
        /// True only when the row's IndustrialWasteQty is non-zero, so the page can hide the
        /// industrial waste figure for rows without any.
        /// </summary>
        private bool _isshowidtqty;
        public bool IsShowIdtQty
        {
            get { return _isshowidtqty; }
            set { SetProperty(ref _isshowidtqty, value, "IsShowIdtQty"); }

        }
        private int _wasteqty;
        public int WasteQty
        {
            get { return _wasteqty; }
            set { SetProperty(ref _wasteqty, value, "WasteQty"); }
        }
        private string _wastereason;
        public string WasteReason
        {
            get { return _wastereason; }
            set { SetProperty(ref _wastereason, value, "WasteReason"); }
        }
        private string _wastereasonname;
        public string WasteReasonName
        {
            get { return _wastereasonname; }
            set { SetProperty(ref _wastereasonname, value, "WasteReasonName"); }
        }
        private string _wastesuppliercode;
        public string WasteSupplierCode
        {
            get { return _wastesuppliercode; }
            set { SetProperty(ref _wastesuppliercode, value, "WasteSupplierCode"); }
        }
        private string _wastesuppliername;
        public string WasteSupplierName
        {
            get { return _wastesuppliername; }
            set { SetProperty(ref _wastesuppliername, value, "WasteSupplierName"); }
        }
        /// <summary>
        /// True only when the row's WasteQty is non-zero; it mirrors IsShowIdtQty for ordinary
        /// waste.
        /// </summary>
        private bool _isshowwstqty;
        public bool IsShowWstQty
        {
            get { return _isshowwstqty; }
            set { SetProperty(ref _isshowwstqty, value, "IsShowWstQty"); }

        }
        /// <summary>
        /// BindRows sets IsNew and IsEdit as opposites: IsNew when the row has no quality order
        /// Number yet, IsEdit when it has one.
        /// </summary>
        private bool _isnew;
        public bool IsNew
        {
            get { return _isnew; }
            set { SetProperty(ref _isnew, value, "IsNew"); }
        }
        private bool _isedit;
        public bool IsEdit
        {
            get { return _isedit; }
            set { SetProperty(ref _isedit, value, "IsEdit"); }
        }
        /// <summary>
        /// BindRows sets this only for rows whose QualityOrderStatus is "Normal", which includes
        /// rows that came back with no status at all.
        /// </summary>
        private bool _isupdate;
        public bool IsUpdate
        {
            get { return _isupdate; }
            set { SetProperty(ref _isupdate, value, "IsUpdate"); }
        }
        /// <summary>
        /// BindRows leaves this true only when NoQualifiedUsedQty is positive.
        /// </summary>
        private bool _isrework;
        public bool IsRework
        {
            get { return _isrework; }
            set { SetProperty(ref _isrework, value, "IsRework"); }
        }
        /// <summary>
        /// The list this row was added to. BindRows assigns it before adding the row, so code
        /// holding only a row can still reach the whole list.
        /// </summary>
        private ObservableCollection<QualityOrder> parentcollection;
        public ObservableCollection<QualityOrder> ParentCollection
        {
            get
            {
                return this.parentcollection;
            }
            set { SetProperty(ref parentcollection, value, "ParentCollection"); }
        }
        /// <summary>
        /// Set by SetStatus from the "MsgColor" application resource, and kept unchanged if that
        /// lookup fails.
        /// </summary>
        public Color ScatterOrderStatusColor
        {
            get
            {
                return _scatterorderstatuscolor;
            }
            set { SetProperty(ref _scatterorderstatuscolor, value, "ScatterOrderStatusColor"); }
        }
        private Color _scatterorderstatuscolor;


        /// <summary>
        /// Both shown queries return 0 here, so BindRows replaces it with NoQualifiedQty. For
        /// example, NoQualifiedQty 4 gives ReworkQty 4.
        /// </summary>
        public int ReworkQty
        {
            get
            {

                return _reworkqty;
            }
            set
            {
                SetProperty(ref _reworkqty, value, "ReworkQty");
            }
        }

        public int NoQualifiedQty
        {
            get
            {

                return _noqualifiedqty;
            }
            set
            {
                SetProperty(ref _noqualifiedqty, value, "NoQualifiedQty");
            }
        }

        public int NoQualifiedUsedQty
        {
            get
            {

                return _noqualifiedusedqty;
            }
            set
            {
                SetProperty(ref _noqualifiedusedqty, value, "NoQualifiedUsedQty");
            }
        }

        public int QualifiedQty
        {
            get
            {

                return _qualifiedqty;
            }
            set
            {
                SetProperty(ref _qualifiedqty, value, "QualifiedQty");
            }
        }

        /// <summary>
        /// Backing fields for ReworkQty, NoQualifiedQty, NoQualifiedUsedQty and QualifiedQty,
        /// declared after their properties.
        /// </summary>
        private int _reworkqty;
        private int _noqualifiedqty;
        private int _noqualifiedusedqty;
        private int _qualifiedqty;

        /// <summary>
        /// Looks up the "MsgColor" entry in the running application's resources and casts it to
        /// Color. If there is no current Application, the key is missing or the cast fails, the
        /// exception is swallowed and the previous colour stays.
        /// </summary>
        public void SetStatus()
        {
            try { this.ScatterOrderStatusColor = (Color)Application.Current.Resources["MsgColor"]; } catch { }          
        }
    }
    /// <summary>
    /// Holds the quality order list for the page and the flags that show the "more" button or the
    /// empty-list message.
    /// </summary>
    public class QualityOrderViewModel : Core.BaseViewModel<QualityOrder>
    {

        /// <summary>
        /// Created once in the constructor and then only cleared and refilled by BindRows. Because
        /// the instance never changes, views bound to it stay attached without a change
        /// notification for this property.
        /// </summary>
        public ObservableCollection<QualityOrder> QualityOrderListItems
        {
            get; set;
        }
        public QualityOrderViewModel()
        {

            QualityOrderListItems = new ObservableCollection<QualityOrder>();
            
        }

        /// <summary>
        /// Set to true whenever a load fails or returns no rows; ShowListItemsMsg then holds the
        /// text to show.
        /// </summary>
        private bool _isShowEmptyListItems;
        public bool IsShowEmptyListItems
        {
            get { return _isShowEmptyListItems; }
            set { SetProperty(ref _isShowEmptyListItems, value, "IsShowEmptyListItems"); }
        }
        private string _showListItemsMsg;
        public string ShowListItemsMsg
        {
            get { return _showListItemsMsg; }
            set { SetProperty(ref _showListItemsMsg, value, "ShowListItemsMsg"); }
        }
        /// <summary>
        /// Optional filter: when not empty, both loaders match it exactly against
        /// ScatterOrderNumber.
        /// </summary>
        private string _number;
        public string Number
        {
            get { return _number; }
            set { SetProperty(ref _number, value, "Number"); }
        }
        /// <summary>
        /// True only after a paged load returned exactly a full page of 10 rows, which hints that
        /// another page may exist.
        /// </summary>
        private bool _isshowmore;
        public bool IsShowMore
        {
            get { return _isshowmore; }
            set { SetProperty(ref _isshowmore, value, "IsShowMore"); }
        }

     
        /// <summary>
        /// Loads one page of quality orders, 10 rows at page index idx, sorted by Number
        /// descending. It covers orders linked to a scatter order and rows from
        /// VW_MES_QualityOrderNO. Any exception while building or awaiting the query puts the page
        /// into its empty state with the exception message.
        /// </summary>
        public async Task GetScatterQualityList(int idx)
        {
            try
            {
                // First branch: one row per quality order joined to its scatter order, limited to
                // sites listed for the user in VW_MDC_SiteValid. Waste and industrial waste
                // quantities are summed per order through MID, with Isnull turning "no rows" into
                // 0. Reason, owner and supplier come from an arbitrary single matching row via top
                // 1.
                string sql = "select * from (select qo.ID,so.ID as OldScatterOrderID,qo.Number,qo.ScatterOrderNumber,qo.QualityOrderStatus,qo.PartCode,qo.PartName,qo.SiteCode,qo.SiteName,qo.PartSpec,qo.CreateDate,qo.ProcessStep,qo.ProcessStepCode,qo.ProcessStepName,qo.ProcessTypeName,so.ScatterOrderStatus,so.Qty,so.OKQty ScatterOrderOKQty,so.NGQty ScatterOrderNGQty,0 ReworkQty, qo.NoQualifiedQty,qo.NoQualifiedUsedQty,Isnull((select Sum(IndustrialWasteQty) from MES_QualityOrderIndustrial where MID=qo.ID),0)IndustrialWasteQty, (select top 1 IndustrialWasteReason from MES_QualityOrderIndustrial where MID=qo.ID) IndustrialWasteReason,(select top 1 OwnerCode from MES_QualityOrderIndustrial where MID=qo.ID) OwnerCode,(select top 1 OwnerName from MES_QualityOrderIndustrial where MID=qo.ID) OwnerName,Isnull((select Sum(WasteQty) from MES_QualityOrderWaste where MID=qo.ID),0)WasteQty, (select top 1 WasteReason from MES_QualityOrderWaste where MID=qo.ID) WasteReason,(select top 1 WasteSupplierCode from MES_QualityOrderWaste where MID=qo.ID) WasteSupplierCode,(select top 1 WasteSupplierName from MES_QualityOrderWaste where MID=qo.ID) WasteSupplierName,qo.QualifiedQty from VW_MES_QualityOrder qo inner join MES_ScatterOrder so on qo.ScatterOrderID=so.ID where qo.SiteCode in(select SiteCode from VW_MDC_SiteValid where UserID=@UserID) ";
                // Second branch: rows from VW_MES_QualityOrderNO with every quantity 0 and text
                // columns empty. UNION ALL matches columns by position and takes names from the
                // first select, so any column added to one branch must be added at the same slot
                // in the other.
                sql += "union all  select ID,OldScatterOrderID,Number,ScatterOrderNumber,QualityOrderStatus,PartCode,PartName,SiteCode,SiteName,PartSpec,CreateDate,ProcessStep,ProcessStepCode,ProcessStepName,ProcessTypeName,ScatterOrderStatus,Qty,ScatterOrderOKQty,ScatterOrderNGQty,0 ReworkQty,0 NoQualifiedUsedQty ,0 NoQualifiedQty,0 IndustrialWasteQty,''IndustrialWasteReason,''OwnerCode,'' OwnerName, 0 WasteQty,'' WasteReason,'' WasteSupplierCode,'' WasteSupplierName,0 QualifiedQty from VW_MES_QualityOrderNO where SiteCode in(select SiteCode from VW_MDC_SiteValid where UserID=@UserID) ) t where 1=1 ";


                Dictionary<string, object> parm = new Dictionary<string, object>();
                // The Number filter is appended to the outer "where 1=1", so it applies to both
                // union branches at once through the derived table t.
                if (!string.IsNullOrEmpty(Number))
                {
                    sql += " and ScatterOrderNumber=@Number";
                    parm.Add("Number", Number);
                }
                // One UserID parameter serves both @UserID references in the union.
                parm.Add("UserID", Core.AppData.session.CurrentUser.UserID);

                // GetData receives the sort expression, page index idx and page size 10 along with
                // the parameters. The continuation runs off the UI thread once the query task
                // finishes.
                await Core.AppData.session.GetData(sql, "", "Number desc", idx, 10, parm).ContinueWith((a) =>
                {
                    if (a.IsCompleted)
                    {
                        var rows = a.Result;
                        // BindRows changes an ObservableCollection and bound properties, so it is
                        // posted to the main thread rather than run inside the continuation. The
                        // 10 passed here must match the page size given to GetData for IsShowMore
                        // to work.
                        Device.BeginInvokeOnMainThread(() => this.BindRows(rows, true, 10));
                    }
                });

            }
            catch (Exception e)
            {
               
                    // A failure here leaves the existing list items in place and only switches on
                    // the empty-state message.
                    IsShowEmptyListItems = true;
                    ShowListItemsMsg = e.Message;
            
              
            }

        }


        /// <summary>
        /// Loads all quality orders from VW_MES_QualityOrderNO for the user's sites in one unpaged
        /// call. It uses the same optional Number filter and the same error handling as
        /// GetScatterQualityList.
        /// </summary>
        public async System.Threading.Tasks.Task GetNoScatterQualityList()
        {
          
            try
            {
                // This select has no waste, industrial waste or QualifiedQty columns, unlike the
                // union query. BindRows reads those names anyway, so its fallbacks work from
                // whatever ConvertTo returns for them.
                string sql = "select ID,OldScatterOrderID,Number,ScatterOrderNumber,QualityOrderStatus,PartCode,PartName,SiteCode,SiteName,PartSpec,CreateDate,ProcessStep,ProcessStepCode,ProcessStepName,ProcessTypeName,ScatterOrderStatus,Qty,ScatterOrderOKQty,ScatterOrderNGQty,0 ReworkQty,0 NoQualifiedUsedQty ,0 NoQualifiedQty from VW_MES_QualityOrderNO where SiteCode in(select SiteCode from VW_MDC_SiteValid where UserID=@UserID) ";
                Dictionary<string, object> parm = new Dictionary<string, object>();
                if (!string.IsNullOrEmpty(Number))
                {
                    sql += " and ScatterOrderNumber=@Number";
                    parm.Add("Number", Number);
                 }
                parm.Add("UserID", Core.AppData.session.CurrentUser.UserID );

                await Core.AppData.session.GetData(sql, parm).ContinueWith((a) =>
                {
                    if (a.IsCompleted)
                    {
                        var rows = a.Result;
                        // A page size of 0 tells BindRows the result is unpaged, so IsShowMore
                        // always ends up false.
                        Device.BeginInvokeOnMainThread(() => this.BindRows(rows, true, 0));
                    }
                });

            }
            catch (Exception e)
            {
                
                    IsShowEmptyListItems = true;
                    ShowListItemsMsg = e.Message;
               
              
            }

        }


        /// <summary>
        /// Turns the JSON result into QualityOrder rows. It expects a "Table" property holding an
        /// array of row objects keyed by column name. It is async only to await the localized
        /// "NotContext" message for the empty state.
        /// </summary>
        async void BindRows(Newtonsoft.Json.Linq.JObject sqlvalue, bool isRefsh ,int psize)
        {
            // A null result, an empty object or one without "Table" is treated as no data and
            // shows the "NotContext" message. The list is not cleared in that case.
            if (sqlvalue != null && sqlvalue.Count > 0 && sqlvalue.ContainsKey("Table"))
            {
                try
                {
                    var tb = sqlvalue["Table"].ToArray();
                    if (isRefsh)
                    {
                        // Both shown callers pass true, so every load, including a later page,
                        // replaces the list instead of appending to it.
                        this.QualityOrderListItems.Clear();
                    }
                    // With psize 10, a result of 10 rows sets IsShowMore and a result of 7 clears
                    // it. With psize 0 it is always cleared.
                    if (psize > 0 && tb.Length == psize)
                    {
                        this.IsShowMore = true;
                    }
                    else
                    {
                        this.IsShowMore = false;
                    }
                    for (int _i = 0; _i < tb.Length; _i++)
                    {
                        QualityOrder qo = new QualityOrder();


                        qo.ID = Core.Common.ConvertTo<string>(tb[_i]["ID"], string.Empty);
                        // The query's OldScatterOrderID column, which is the scatter order's ID in
                        // the first union branch, is stored as ScatterOrderID.
                        qo.ScatterOrderID = Core.Common.ConvertTo<string>(tb[_i]["OldScatterOrderID"], string.Empty);
                        qo.Number = Core.Common.ConvertTo<string>(tb[_i]["Number"], string.Empty);
                        qo.ScatterOrderNumber = Core.Common.ConvertTo<string>(tb[_i]["ScatterOrderNumber"], string.Empty);
                        // A missing status becomes "Normal", which later makes the row updatable.
                        qo.QualityOrderStatus = Core.Common.ConvertTo<string>(tb[_i]["QualityOrderStatus"], "Normal");
                        qo.PartCode = Core.Common.ConvertTo<string>(tb[_i]["PartCode"], string.Empty);
                        qo.PartName = Core.Common.ConvertTo<string>(tb[_i]["PartName"], string.Empty);
                        qo.SiteCode = Core.Common.ConvertTo<string>(tb[_i]["SiteCode"], string.Empty);
                        qo.SiteName = Core.Common.ConvertTo<string>(tb[_i]["SiteName"], string.Empty);
                        qo.PartSpec = Core.Common.ConvertTo<string>(tb[_i]["PartSpec"], string.Empty);
                        qo.CreateDate = Core.Common.ConvertTo<DateTime>(tb[_i]["CreateDate"]);
                        qo.ProcessStep = Core.Common.ConvertTo<string>(tb[_i]["ProcessStep"], string.Empty);
                        qo.ProcessStepCode = Core.Common.ConvertTo<string>(tb[_i]["ProcessStepCode"], string.Empty);
                        qo.ProcessStepName = Core.Common.ConvertTo<string>(tb[_i]["ProcessStepName"], string.Empty);
                        qo.ProcessTypeName = Core.Common.ConvertTo<string>(tb[_i]["ProcessTypeName"], string.Empty);
                        // Assigning the status here also sets ScatterOrderStatusColor through
                        // SetStatus.
                        qo.ScatterOrderStatus = Core.Common.ConvertTo<string>(tb[_i]["ScatterOrderStatus"], string.Empty);
                        qo.ScatterOrderQty = Core.Common.ConvertTo<int>(tb[_i]["Qty"], 0);
                        // For example, ScatterOrderOKQty 0 and QualifiedQty 8 give 8, while
                        // ScatterOrderOKQty 5 gives 5 whatever QualifiedQty is.
                        qo.ScatterOrderOKQty = Core.Common.ConvertTo<int>(tb[_i]["ScatterOrderOKQty"], 0) == 0 ? Core.Common.ConvertTo<int>(tb[_i]["QualifiedQty"], 0) : Core.Common.ConvertTo<int>(tb[_i]["ScatterOrderOKQty"], 0);
                        // For example, ScatterOrderNGQty 0 with WasteQty 2 and IndustrialWasteQty
                        // 3 gives 5, while a non-zero NG count is kept as is.
                        qo.ScatterOrderNGQty = Core.Common.ConvertTo<int>(tb[_i]["ScatterOrderNGQty"], 0) == 0 ? Core.Common.ConvertTo<int>(tb[_i]["WasteQty"], 0) + Core.Common.ConvertTo<int>(tb[_i]["IndustrialWasteQty"], 0) : Core.Common.ConvertTo<int>(tb[_i]["ScatterOrderNGQty"], 0);
                        qo.ReworkQty = Core.Common.ConvertTo<int>(tb[_i]["ReworkQty"], 0);
                        // The reverse of the OK fallback: QualifiedQty 0 with ScatterOrderOKQty 6
                        // gives 6. When both are 0 the result is 0.
                        qo.QualifiedQty = Core.Common.ConvertTo<int>(tb[_i]["QualifiedQty"], 0) == 0 ? Core.Common.ConvertTo<int>(tb[_i]["ScatterOrderOKQty"], 0) : Core.Common.ConvertTo<int>(tb[_i]["QualifiedQty"], 0);
                        qo.NoQualifiedQty = Core.Common.ConvertTo<int>(tb[_i]["NoQualifiedQty"], 0);
                        qo.NoQualifiedUsedQty = Core.Common.ConvertTo<int>(tb[_i]["NoQualifiedUsedQty"], 0);
                        qo.IndustrialWasteQty = Core.Common.ConvertTo<int>(tb[_i]["IndustrialWasteQty"], 0);
                        qo.IndustrialWasteReason = Core.Common.ConvertTo<string>(tb[_i]["IndustrialWasteReason"], "");
                        qo.OwnerCode = Core.Common.ConvertTo<string>(tb[_i]["OwnerCode"], "");
                        qo.OwnerName = Core.Common.ConvertTo<string>(tb[_i]["OwnerName"], "");
                        qo.WasteQty = Core.Common.ConvertTo<int>(tb[_i]["WasteQty"], 0);
                        qo.WasteReason = Core.Common.ConvertTo<string>(tb[_i]["WasteReason"], "");
                        qo.WasteSupplierCode = Core.Common.ConvertTo<string>(tb[_i]["WasteSupplierCode"], "");
                        qo.WasteSupplierName = Core.Common.ConvertTo<string>(tb[_i]["WasteSupplierName"], "");
                        // The visibility flags test the raw column values, which are the same
                        // numbers just stored in IndustrialWasteQty and WasteQty.
                        if (Core.Common.ConvertTo<int>(tb[_i]["IndustrialWasteQty"], 0) == 0)
                        {
                            qo.IsShowIdtQty = false;
                        }
                        else
                        {
                            qo.IsShowIdtQty = true;
                        }
                        if (Core.Common.ConvertTo<int>(tb[_i]["WasteQty"], 0) == 0)
                        {
                            qo.IsShowWstQty = false;
                        }
                        else
                        {
                            qo.IsShowWstQty = true;
                        }

                        // Every shown query returns 0 for ReworkQty, so this branch always runs
                        // and ReworkQty ends up equal to NoQualifiedQty.
                        if (Core.Common.ConvertTo<int>(tb[_i]["ReworkQty"], 0) <= 0)
                        {
                            qo.ReworkQty = qo.NoQualifiedQty;
                        }

                        // IsRework starts true and is cleared below unless NoQualifiedUsedQty is
                        // positive. Rows from VW_MES_QualityOrderNO always have 0 there, so they
                        // never end with IsRework set.
                        qo.IsRework = true;

                        qo.IsUpdate = false;
                        // An empty Number marks a row that has no quality order number yet.
                        if (string.IsNullOrEmpty(Core.Common.ConvertTo<string>(tb[_i]["Number"], string.Empty)))
                        {
                            qo.IsNew = true;
                            qo.IsEdit = false;
                        }
                        else
                        {
                            qo.IsNew = false;
                            qo.IsEdit = true;
                        }
                        // IsUpdate was reset to false above, so only "Normal" rows end up true. A
                        // missing status was already defaulted to "Normal" when it was read.
                        if (qo.QualityOrderStatus == "Normal")
                        {
                            qo.IsUpdate = true;
                        }
                        if (Core.Common.ConvertTo<int>(tb[_i]["NoQualifiedUsedQty"], 0) <= 0)
                        {
                            qo.IsRework = false;
                        }

                        // Each row points at the same collection instance it is being added to, so
                        // ParentCollection and QualityOrderListItems stay the same object.
                        qo.ParentCollection = QualityOrderListItems;
                        this.QualityOrderListItems.Add(qo);
                    }

                    // Because the list was cleared first, the count reflects only this result. An
                    // empty "Table" array ends in the "NotContext" empty-state message.
                    if (this.QualityOrderListItems.Count > 0)
                    {
                        IsShowEmptyListItems = false;
                    }
                    else
                    {
                        IsShowEmptyListItems = true;
                        ShowListItemsMsg = await Core.AppData.session.GetMsg("NotContext");
                    }
                }
                catch(Exception e)
                {
                    // An error while reading the rows keeps any rows already added to the list and
                    // shows the exception text as the empty-state message.
                    IsShowEmptyListItems = true;
                    ShowListItemsMsg = e.Message;
                }
            }
            else
            {
                IsShowEmptyListItems = true;
                // The message text is fetched from the session by its key, so it is set after the
                // flag once the await completes.
                ShowListItemsMsg = await Core.AppData.session.GetMsg("NotContext");
            }
          

        }
    }



}
