/*
 * Loads a paged list of order detail rows for the current user's valid sites and exposes each row
 * as a bindable object whose print and edit flags follow its quantities and statuses.
 * OrderMasterDetailViewModel.GetOrderList builds a parameterised SQL query, runs it through
 * AppData.session.GetData, and hands the JSON result to BindRows on the main thread. BindRows
 * turns each row of the "Table" array into an OrderMasterDetail and adds it to
 * orderMasterDetailItems. In OrderMasterDetail, setting LineStatus, CompleteStatus, OrderQty or
 * PrintedQty reruns SetLineStatus, SetStatus or SetPrint; all three write IsPrint, so the flag
 * that remains comes from whichever of those setters ran last.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using JALRANO.Core;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace JALRANO.WMS
{
    #region 数据
    /// <summary>
    /// One order detail row bound to the list UI. Most properties only raise change notifications
    /// through SetProperty; the LineStatus, CompleteStatus, OrderQty and PrintedQty setters also
    /// recompute colors and the IsPrint, IsEditQty and IsReadQty flags from the row's current
    /// fields.
    /// </summary>
    public class OrderMasterDetail : JALRANO.Core.BaseViewModel<OrderMasterDetail>
    {
        private string _id;

        /// <summary>
        /// ID：订单主数据
        /// </summary>
        public string ID
        {
            set { this.SetProperty(ref this._id, value); }
            get { return this._id; }
        }

        private string _number;

        /// <summary>
        /// 订单号
        /// </summary>
        public string Number
        {
            set { this.SetProperty(ref this._number, value); }
            get { return this._number; }
        }

        private DateTime _createdate;

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime PrintCreateDate
        {
            set { this.SetProperty(ref this._createdate, value); }
            get { return this._createdate; }
        }

        private string _sitecode;

        /// <summary>
        /// 工厂编码
        /// </summary>
        public string SiteCode
        {
            set { this.SetProperty(ref this._sitecode, value); }
            get { return this._sitecode; }
        }

        private string _sitename;

        /// <summary>
        /// 工厂名称
        /// </summary>
        public string SiteName
        {
            set { this.SetProperty(ref this._sitename, value); }
            get { return this._sitename; }
        }

        private string completestatus;

        /// <summary>
        /// 完成状态
        /// </summary>
        public string CompleteStatus
        {
            // The field is stored before SetStatus runs because SetStatus reads the field, not the
            // incoming value. This also overwrites IsPrint, so assigning CompleteStatus after the
            // quantities would replace the flag that SetPrint chose.
            set {
                this.SetProperty(ref this.completestatus, value);
                this.SetStatus();
            }
            get { return this.completestatus; }
        }

        /// <summary>
        /// Filled only by SetStatus from application resources; it is not read from the query
        /// result.
        /// </summary>
        private Color completestatuscolor;

        /// <summary>
        /// 状态颜色
        /// </summary>
        public Color CompleteStatusColor
        {
            set { this.SetProperty(ref this.completestatuscolor, value); }
            get { return this.completestatuscolor; }
        }

        private string _partCode;

        /// <summary>
        ///  物料编码
        /// </summary>
        public string PartCode
        {
            set { this.SetProperty(ref this._partCode, value); }
            get { return this._partCode; }
        }

        private string _partName;
        /// <summary>
        /// 物料名称
        /// </summary>
        public string PartName
        {
            set { this.SetProperty(ref this._partName, value); }
            get { return this._partName; }
        }

        private string _partSpec;

        /// <summary>
        /// 物料规格
        /// </summary>
        public string PartSpec
        {
            set { this.SetProperty(ref this._partSpec, value); }
            get { return this._partSpec; }
        }

        private string suppliercode;

        /// <summary>
        /// 供应商编码
        /// </summary>
        public string SupplierCode
        {
            set { this.SetProperty(ref this.suppliercode, value); }
            get { return this.suppliercode; }
        }

        private string suppliername;

        /// <summary>
        /// 供应商名称
        /// </summary>
        public string SupplierName
        {
            set { this.SetProperty(ref this.suppliername, value); }
            get { return this.suppliername; }
        }

        private string line;

        /// <summary>
        /// 行
        /// </summary>
        public string Line
        {
            set { this.SetProperty(ref this.line, value); }
            get { return this.line; }
        }

        private string lot;

        /// <summary>
        /// 批次
        /// </summary>
        public string Lot
        {
            set { this.SetProperty(ref this.lot, value); }
            get { return this.lot; }
        }

        private string _ref;

        /// <summary>
        /// 参考
        /// </summary>
        public string Ref
        {
            set { this.SetProperty(ref this._ref, value); }
            get { return this._ref; }
        }

        private string vendlot;

        /// <summary>
        /// 供应商批次号
        /// </summary>
        public string VendLot
        {
            set { this.SetProperty(ref this.vendlot, value); }
            get { return this.vendlot; }
        }

        private DateTime plandate;

        /// <summary>
        /// 计划日期
        /// </summary>
        public DateTime PlanDate
        {
            set { this.SetProperty(ref this.plandate, value); }
            get { return this.plandate; }
        }

        private DateTime orderdate;

        /// <summary>
        /// 生效日期
        /// </summary>
        public DateTime OrderDate
        {
            set { this.SetProperty(ref this.orderdate, value); }
            get { return this.orderdate; }
        }

        private DateTime printdate;

        /// <summary>
        /// 标签打印日期
        /// </summary>
        public DateTime PrintDate
        {
            set { this.SetProperty(ref this.printdate, value); }
            get { return this.printdate; }
        }

        private decimal snp;
        /// <summary>
        /// 包装量
        /// </summary>
        public decimal SNP
        {
            set { this.SetProperty(ref this.snp, value); }
            get { return this.snp; }
        }

        private decimal orderqty;
        /// <summary>
        /// 订单数量
        /// </summary>
        public decimal OrderQty
        {
            // SetPrint runs on every assignment and compares against whatever PrintedQty holds at
            // that moment, so the flags are final only after both quantities are set.
            set {
                this.SetProperty(ref this.orderqty, value);
                this.SetPrint();
            }
            get { return this.orderqty; }
        }

        private decimal printedqty;

        /// <summary>
        /// 记录已经打印数量
        /// </summary>
        public decimal PrintedQty
        {
            // Reruns SetPrint with the new printed amount, so this setter has the last word on
            // IsPrint when it is assigned after OrderQty, LineStatus and CompleteStatus.
            set { this.SetProperty(ref this.printedqty, value);
                this.SetPrint();
            }
            get { return this.printedqty; }
        }

        private decimal currprintqty;

        /// <summary>
        /// 当前打印数量
        /// </summary>
        public decimal CurrPrintQty
        {
            // Setting this triggers no recomputation; SetLineStatus reads it only when LineStatus
            // is assigned, so a later change here does not update IsPrint.
            set { this.SetProperty(ref this.currprintqty, value); }
            get { return this.currprintqty; }
        }

        private decimal weight;

        /// <summary>
        /// 重量
        /// </summary>
        public decimal Weight
        {
            set { this.SetProperty(ref this.weight, value); }
            get { return this.weight; }
        }

        private bool _iseditqty;

        /// <summary>
        /// 数量可编辑
        /// </summary>
        public bool IsEditQty
        {
            // SetPrint keeps IsEditQty and IsReadQty as opposites; no other code in this class
            // writes either.
            set { this.SetProperty(ref this._iseditqty, value); }
            get { return this._iseditqty; }
        }

        private bool _isreadqty;

        /// <summary>
        /// 数量只读
        /// </summary>
        public bool IsReadQty
        {
            set { this.SetProperty(ref this._isreadqty, value); }
            get { return this._isreadqty; }
        }
        private bool _issubmitted;

        #region 按钮操作状态
        /// <summary>
        /// Backing field for IsPrint, which SetPrint, SetStatus and SetLineStatus all overwrite.
        /// </summary>
        private bool _isdispatch;

        /// <summary>
        /// 可以打印
        /// </summary>
        public bool IsPrint
        {
            set { this.SetProperty(ref this._isdispatch, value); }
            get { return this._isdispatch; }
        }
        private bool _isrestart;

        private bool _iscomplete;

        private bool _ispause;

        private bool _isstart;

        private string _completestatusname;

        private bool iscancel;
        #endregion

        #region 产线状态
        private string linestatus;

        /// <summary>
        /// 产线状态
        /// </summary>
        public string LineStatus
        {
            // The field is set before SetLineStatus runs because that method switches on the field
            // and also reads currprintqty.
            set {
                this.SetProperty(ref this.linestatus, value);
                this.SetLineStatus();
            }
            get { return this.linestatus; }
        }

        private Color linestatuscolor;

        /// <summary>
        /// 产线状态颜色
        /// </summary>
        public Color LineStatusColor
        {
            set { this.SetProperty(ref this.linestatuscolor, value); }
            get { return this.linestatuscolor; }
        }
        #endregion

        #region 始终在集合中的子属性
        private ObservableCollection<OrderMasterDetail> parentcollection;

        /// <summary>
        /// BindRows points this at the view model's orderMasterDetailItems just before adding the
        /// row, so each row references the collection that holds it.
        /// </summary>
        public ObservableCollection<OrderMasterDetail> ParentCollection
        {
            set { this.SetProperty(ref this.parentcollection, value); }
            get { return this.parentcollection; }
        }
        #endregion

        #region 一般只做信息保存，不做其它业务
        private bool isnew;
        private bool isupdate;

        private string submitedstatus;
        private string submitedstatusname;
        private string completeuser;
        private string completeusername;
        #endregion
        public OrderMasterDetail()
        {
        }
        /// <summary>
        /// Printing and editing are allowed only while some ordered quantity is left. Example:
        /// OrderQty 100, PrintedQty 40 leaves 60, so IsEditQty is true, IsReadQty false, and
        /// IsPrint true only if LineStatus is "2". With PrintedQty 100 or more, the row becomes
        /// read-only and IsPrint is false whatever the line status.
        /// </summary>
        private void SetPrint()
        {
            if (this.orderqty - this.printedqty > 0)
            {
                this.IsEditQty = true;
                // Same line status value that SetLineStatus shows with SucessColor; every other
                // value, including null, blocks printing here.
                if (this.linestatus == "2")
                {
                    this.IsPrint = true;
                }
                else
                {
                    this.IsPrint = false;
                }
                this.IsReadQty = false;
            }
            else
            {
                this.IsReadQty = true;
                this.IsEditQty = false;
                this.IsPrint = false;
            }
        }
        /// <summary>
        /// Maps the completion status text to a color and a print flag. The strings are matched
        /// exactly, so any other text, including null or empty, falls to the default case.
        /// </summary>
        public void SetStatus()
        {
            // Each case reads a resource and casts it to Color before touching IsPrint. If the
            // lookup or cast throws, the empty catch swallows it and that case's IsPrint
            // assignment is skipped, leaving the old color and flag.
            try
            {
                switch (this.completestatus)
                {
                    // Only this status turns printing on in this method; the three other branches
                    // turn it off.
                    case "未完成":
                        this.CompleteStatusColor = (Color)Application.Current.Resources["WarningColor"];
                        this.IsPrint = true;
                        break;

                    case "已完成":
                        this.CompleteStatusColor = (Color)Application.Current.Resources["SucessColor"];
                        this.IsPrint = false;
                        break;

                    case "超额完成":
                        this.CompleteStatusColor = (Color)Application.Current.Resources["ErrorColor"];
                        this.IsPrint = false;
                        break;

                    default:
                        this.CompleteStatusColor = (Color)Application.Current.Resources["MsgColor"];
                        this.IsPrint = false;
                        break;
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Maps the line status code to a color and a print flag. Only "2" can allow printing. "3",
        /// "4" and "5" share ErrorColor, and "0" and unknown codes share MsgColor.
        /// </summary>
        public void SetLineStatus()
        {
            try
            {
                switch (this.linestatus)
                {
                    case "0":
                        this.LineStatusColor = (Color)Application.Current.Resources["MsgColor"];
                        this.IsPrint = false;
                        break;

                    case "1":
                        this.LineStatusColor = (Color)Application.Current.Resources["WarningColor"];
                        this.IsPrint = false;
                        break;

                    case "2":
                        this.LineStatusColor = (Color)Application.Current.Resources["SucessColor"];
                        // Reads the field as it stands now. In BindRows, LineStatus is assigned
                        // while CurrPrintQty is still zero, so this yields false there, and
                        // SetPrint later decides the flag.
                        if (this.currprintqty > 0)
                        {
                            this.IsPrint = true;
                        }
                        else
                        {
                            this.IsPrint = false;
                        }
                        break;

                    case "3":
                        this.LineStatusColor = (Color)Application.Current.Resources["ErrorColor"];
                        this.IsPrint = false;
                        break;

                    case "4":
                        this.LineStatusColor = (Color)Application.Current.Resources["ErrorColor"];
                        this.IsPrint = false;
                        break;

                    case "5":
                        this.LineStatusColor = (Color)Application.Current.Resources["ErrorColor"];
                        this.IsPrint = false;
                        break;

                    default:
                        this.LineStatusColor = (Color)Application.Current.Resources["MsgColor"];
                        this.IsPrint = false;
                        break;
                }
            }
            catch
            {
            }
        }
    }
    #endregion

    #region
    /// <summary>
    /// View model behind the order detail list: it holds the query inputs, loads one page through
    /// GetOrderList, and exposes the rows plus the empty-list and more-pages state to the view.
    /// </summary>
    public class OrderMasterDetailViewModel : JALRANO.Core.BaseViewModel<OrderMasterDetail>
    {
        /// <summary>
        /// Created once in the constructor; the code here only clears it and adds to it, and each
        /// row's ParentCollection points at this same instance.
        /// </summary>
        public ObservableCollection<OrderMasterDetail> orderMasterDetailItems { get; set; }

        private bool _isShowEmptyListItems;
        /// <summary>
        /// Set to true together with ShowListItemsMsg whenever loading fails or leaves the
        /// collection empty.
        /// </summary>
        public bool IsShowEmptyListItems
        {
            set { this.SetProperty(ref this._isShowEmptyListItems, value); }
            get { return this._isShowEmptyListItems; }
        }
        private string _showListItemsMsg;
        public string ShowListItemsMsg
        {
            set { this.SetProperty(ref this._showListItemsMsg, value); }
            get { return this._showListItemsMsg; }
        }

        public string Functype;
        /// <summary>
        /// Passed unchanged to GetData as the page index; nothing in this class changes it.
        /// </summary>
        public int Pageidx;
        /// <summary>
        /// Page size sent to GetData and also the row count BindRows uses to decide IsShowMore.
        /// </summary>
        public int PageSize = 20;
        /// <summary>
        /// Passed to GetData as its own argument, separate from the SQL text and its parameters.
        /// </summary>
        public string Filters = "";
        private string _number;
        /// <summary>
        /// When not blank, adds an exact match on Number to the query.
        /// </summary>
        public string Number
        {
            set { SetProperty(ref _number, value); }
            get { return _number; }
        }

        private bool _isshowmore;
        /// <summary>
        /// True only when the last page came back full, which suggests more rows may follow.
        /// </summary>
        public bool IsShowMore
        {
            set { this.SetProperty(ref this._isshowmore, value); }
            get { return this._isshowmore; }
        }

        public OrderMasterDetailViewModel()
        {
            orderMasterDetailItems = new ObservableCollection<OrderMasterDetail>();
        }


        /// <summary>
        /// Builds the query and parameters, fetches one page, and binds it on the main thread,
        /// replacing the current list.
        /// </summary>
        public async Task GetOrderList()
        {
            try
            {
                // The subquery limits rows to sites that are valid and not deleted for the current
                // user. User, function type and number values go in as parameters rather than into
                // the SQL text.
                var sqlwhere = "select * from VW_PGM_OrderMasterDetail where SiteCode in (select SiteCode from VW_MDC_SiteValid where UserID=@UserID and IsDelete=0) " +
                    "and FuncType=@FuncType";
                var param = new Dictionary<string, object>();
                param.Add("FuncType", Functype);
                param.Add("UserID", AppData.session.CurrentUser.UserID);
                // A null, empty or whitespace-only Number adds no filter, so all numbers for the
                // site and function type are returned.
                if (!string.IsNullOrWhiteSpace(this.Number))
                {
                    param.Add("Number", Number);
                    sqlwhere += " and Number = @Number";
                }
                // Rows are sorted by newest plan date, then number descending, then line, so the
                // same sort holds across pages.
                await AppData.session.GetData(sqlwhere, this.Filters, "PlanDate desc,Number desc,Line", this.Pageidx, PageSize, param).ContinueWith((a) =>
                {
                    // The continuation runs off the UI thread, so binding is posted to the main
                    // thread before it changes the bound collection and properties.
                    if (a.IsCompleted)
                    {
                        // Passing PageSize lets a full page turn IsShowMore on. Passing true for
                        // isRefsh replaces the list instead of appending to it.
                        var result = a.Result;
                        Device.BeginInvokeOnMainThread(() => this.BindRows(result, true, PageSize));
                    }
                });
            }
            catch (Exception e)
            {
                // Catches failures that surface while starting or awaiting the query. BindRows
                // runs later on the main thread and handles its own errors.
                this.IsShowEmptyListItems = true;
                this.ShowListItemsMsg = e.Message;
            }
        }

        /// <summary>
        /// Turns the JSON result into rows. It expects a "Table" key whose value is an array of row
        /// objects with the column names read below. It awaits only to fetch the empty-list message
        /// text.
        /// </summary>
        private async void BindRows(JObject sqlvalue, bool isRefsh, int psize)
        {
            // A null result, an empty object, and an object without "Table" all end in the same
            // empty-list state with the "NotContext" message.
            if (sqlvalue != null && sqlvalue.Count > 0)
            {
                if (sqlvalue.ContainsKey("Table"))
                {
                    try
                    {
                        var rows = sqlvalue["Table"].ToArray();
                        // With isRefsh true the list is replaced. Otherwise new rows are appended
                        // after the existing ones.
                        if (isRefsh)
                        {
                            this.orderMasterDetailItems.Clear();
                        }
                        // Example with psize 20: 20 rows set IsShowMore to true, and 13 rows set
                        // it to false. A psize of 0 or less always sets it to false.
                        if (psize > 0 && rows.Length == psize)
                        {
                            this.IsShowMore = true;
                        }
                        else
                        {
                            this.IsShowMore = false;
                        }
                        foreach (var row in rows)
                        {
                            // The assignment order decides the final flags. LineStatus runs while
                            // CurrPrintQty is zero, then CompleteStatus, then OrderQty and
                            // PrintedQty, whose SetPrint runs last. Example: line "1", status 未完成,
                            // 100 ordered and 40 printed: SetStatus sets IsPrint to true, then
                            // SetPrint sets it to false because the line is not "2".
                            var newrow = new OrderMasterDetail();
                            newrow.ID = Common.ConvertTo(row["ID"], string.Empty);
                            newrow.Number = Common.ConvertTo(row["Number"], string.Empty);
                            newrow.LineStatus = Common.ConvertTo(row["LineStatus"], string.Empty);
                            newrow.CompleteStatus = Common.ConvertTo(row["CompleteStatus"], string.Empty);
                            newrow.PartCode = Common.ConvertTo(row["PartCode"], string.Empty);
                            newrow.PartName = Common.ConvertTo(row["PartName"], string.Empty);
                            newrow.SiteCode = Common.ConvertTo(row["SiteCode"], string.Empty);
                            newrow.SiteName = Common.ConvertTo(row["SiteName"], string.Empty);
                            newrow.PartSpec = Common.ConvertTo(row["PartSpec"], string.Empty);
                            newrow.PrintCreateDate = Common.ConvertTo<DateTime>(row["PrintCreateDate"]);
                            newrow.PlanDate = Common.ConvertTo<DateTime>(row["PlanDate"]);
                            newrow.OrderDate = Common.ConvertTo<DateTime>(row["OrderDate"]);
                            newrow.PrintDate = Common.ConvertTo<DateTime>(row["PrintDate"]);
                            newrow.VendLot = Common.ConvertTo(row["VendLot"], string.Empty);
                            newrow.Lot = Common.ConvertTo(row["Lot"], string.Empty);
                            newrow.Ref = Common.ConvertTo(row["Ref"], string.Empty);
                            newrow.SNP = Common.ConvertTo(row["SNP"], decimal.Zero);
                            newrow.OrderQty = Common.ConvertTo(row["OrderQty"], decimal.Zero);
                            newrow.PrintedQty = Common.ConvertTo(row["PrintedQty"], decimal.Zero);
                            newrow.CurrPrintQty = Common.ConvertTo(row["CurrPrintQty"], decimal.Zero);
                            newrow.Weight = Common.ConvertTo(row["Weight"], decimal.Zero);
                            // Assigned before Add so the row already references its collection
                            // when the collection raises its change event.
                            newrow.ParentCollection = this.orderMasterDetailItems;
                            this.orderMasterDetailItems.Add(newrow);
                        }
                        // Counts the whole collection, not just this page, so appending an empty
                        // page does not show the empty message while earlier rows remain.
                        if (this.orderMasterDetailItems.Count > 0)
                        {
                            this.IsShowEmptyListItems = false;
                        }
                        else
                        {
                            this.IsShowEmptyListItems = true;
                            this.ShowListItemsMsg = await AppData.session.GetMsg("NotContext");
                        }
                    }
                    catch (Exception e)
                    {
                        // Any exception while reading rows shows its message. Rows added before
                        // the failure stay in the list, and IsShowMore keeps the value set above.
                        this.IsShowEmptyListItems = true;
                        this.ShowListItemsMsg = e.Message;
                    }
                }
                else
                {
                    // A response without a "Table" key is shown as an empty list, and the current
                    // rows are left as they were.
                    this.IsShowEmptyListItems = true;
                    this.ShowListItemsMsg = await AppData.session.GetMsg("NotContext");
                }
            }
            else
            {
                this.IsShowEmptyListItems = true;
                this.ShowListItemsMsg = await AppData.session.GetMsg("NotContext");
            }
        }
    }
    #endregion
}
