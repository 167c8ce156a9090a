/*
 * Loads executive-order rows for the current user's sites and function type, and derives each
 * row's print flags, edit flags and status colours from its quantities and status strings.
 * LabelEOPrintDetailViewModel.GetOrderList queries VW_MES_ExecutiveOrder through the session.
 * BindRows then runs on the main thread and rebuilds LabelEOPrintDetailItems from the Table array.
 * Many LabelEOPrintDetail setters call SetPrint, SetStatus or SetLineStatus, and all three of
 * these write IsPrint, so the last call decides it. The order in which BindRows assigns fields
 * therefore fixes the final print state of every loaded row.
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
    /// One executive-order row; many setters recompute derived flags and colours right after
    /// storing the value, so changing the order of assignments can change the result.
    /// </summary>
    public class LabelEOPrintDetail : BaseViewModel<LabelEOPrintDetail>
    {
        public LabelEOPrintDetail(){ 

        }
        #region 主表属性

        private string id;
        public string ID
        {
            get { return id; }
            set { SetProperty(ref id, value); }
        }

        private string number;
        public string Number
        {
            get { return number; }
            set { SetProperty(ref number, value); }
        }

        /// <summary>
        /// Backs PrintCreateDate; BindRows does not set it, so after a load it stays at
        /// DateTime.MinValue, like PlanDate and PrintDate.
        /// </summary>
        private DateTime createdate;
        public DateTime PrintCreateDate
        {
            get { return createdate; }
            set { SetProperty(ref createdate, value); }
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

        private string completestatus;
        public string CompleteStatus
        {
            get { return completestatus; }
            // Storing a status runs SetStatus, which sets the colour and IsPrint; BindRows never
            // assigns CompleteStatus, so a load does not run SetStatus.
            set { SetProperty(ref completestatus, value);SetStatus(); }
        }

        private Color completestatuscolor;
        public Color CompleteStatusColor
        {
            get { return completestatuscolor; }
            set { SetProperty(ref completestatuscolor, value); }
        }

        private string partCode;
        public string PartCode
        {
            get { return partCode; }
            set { SetProperty(ref partCode, value); }
        }

        private string partName;
        public string PartName
        {
            get { return partName; }
            set { SetProperty(ref partName, value); }
        }

        private string partSpec;
        public string PartSpec
        {
            get { return partSpec; }
            set { SetProperty(ref partSpec, value); }
        }

        private string suppliercode;
        public string SupplierCode
        {
            get { return suppliercode; }
            set { SetProperty(ref suppliercode, value); }
        }

        private string suppliername;
        public string SupplierName
        {
            get { return suppliername; }
            set { SetProperty(ref suppliername, value); }
        }

        private string line;
        public string Line
        {
            get { return line; }
            set { SetProperty(ref line, value); }
        }

        private string lot;
        public string Lot
        {
            get { return lot; }
            set { SetProperty(ref lot, value); }
        }

        private string _ref;
        public string Ref
        {
            get { return _ref; }
            set { SetProperty(ref _ref, value); }
        }

        private string vendlot;
        public string VendLot
        {
            get { return vendlot; }
            set { SetProperty(ref vendlot, value); }
        }

        private DateTime plandate;
        public DateTime PlanDate
        {
            get { return plandate; }
            set { SetProperty(ref plandate, value); }
        }

        private DateTime orderdate;
        public DateTime OrderDate
        {
            get { return orderdate; }
            set { SetProperty(ref orderdate, value); }
        }

        private DateTime printdate;
        public DateTime PrintDate
        {
            get { return printdate; }
            set { SetProperty(ref printdate, value); }
        }

        private decimal snp;
        public decimal SNP
        {
            get { return snp; }
            set { SetProperty(ref snp, value); }
        }

        private decimal printedqty;
        public decimal PrintedQty
        {
            get { return printedqty; }
            // Every change runs SetPrint again with the current qty, so whichever of Qty and
            // PrintedQty is set second settles the flags.
            set { SetProperty(ref printedqty, value);SetPrint();}
        }

        /// <summary>
        /// No derived update runs here; SetLineStatus reads currprintqty, so it uses the value
        /// stored before it last ran.
        /// </summary>
        private decimal currprintqty;
        public decimal CurrPrintQty
        {
            get { return currprintqty; }
            set { SetProperty(ref currprintqty, value); }
        }

        private decimal weight;
        public decimal Weight
        {
            get { return weight; }
            set { SetProperty(ref weight, value); }
        }

        private bool iseditqty;
        /// <summary>
        /// After SetPrint, IsEditQty and IsReadQty are always opposite: the row is editable while
        /// quantity remains to print and read-only once none remains.
        /// </summary>
        public bool IsEditQty
        {
            get { return iseditqty; }
            set { SetProperty(ref iseditqty, value); }
        }

        private bool isreadqty;
        public bool IsReadQty
        {
            get { return isreadqty; }
            set { SetProperty(ref isreadqty, value); }
        }

        private bool isdispatch;
        /// <summary>
        /// SetPrint, SetStatus and SetLineStatus all write this flag, and whichever of them ran
        /// last decides its value.
        /// </summary>
        public bool IsPrint
        {
            get { return  isdispatch; }
            set { SetProperty(ref isdispatch, value); }
        }

        private ObservableCollection<LabelEOPrintDetail> parentcollection;
        /// <summary>
        /// BindRows sets this to the view model's list, so every row from one load points to the
        /// same collection.
        /// </summary>
        public ObservableCollection<LabelEOPrintDetail> ParentCollection
        {
            get { return parentcollection; }
            set { SetProperty(ref parentcollection, value); }
        }


        private string executiveorderstatus;
        public string ExecutiveOrderStatus
        {
            get { return executiveorderstatus; }
            // Changing the status runs SetLineStatus; SetPrint also reads this field, but only to
            // block printing when it equals Cancel.
            set { SetProperty(ref executiveorderstatus, value);SetLineStatus(); }
        }

        private Color linestatuscolor;
        public Color LineStatusColor
        {
            get { return linestatuscolor; }
            set { SetProperty(ref linestatuscolor, value); }
        }
        #endregion

        #region 明细属性

        private string workordernumber;
        public string WorkorderNumber
        {
            get { return workordernumber; }
            // This setter and the other detail setters below run SetLineStatus again, although
            // that method reads only the status and currprintqty, so each assignment can rewrite
            // IsPrint and LineStatusColor.
            set { SetProperty(ref workordernumber, value);SetLineStatus(); }
        }

        private string departmentcode;
        public string DepartmentCode
        {
            get { return departmentcode; }
            set { SetProperty(ref departmentcode, value);SetLineStatus(); }
        }

        private string departmentname;
        public string DepartmentName
        {
            get { return departmentname; }
            set { SetProperty(ref departmentname, value);SetLineStatus(); }
        }

        private string workordertype;
        public string WorkorderType
        {
            get { return workordertype; }
            set { SetProperty(ref workordertype, value);SetLineStatus(); }
        }

        private string planproducelinecode;
        public string PlanProduceLineCode
        {
            get { return planproducelinecode; }
            set { SetProperty(ref planproducelinecode, value);SetLineStatus(); }
        }

        private string planproducelinename;
        public string PlanProduceLineName
        {
            get { return planproducelinename; }
            set { SetProperty(ref planproducelinename, value);SetLineStatus(); }
        }

        private string partpicture;
        public string PartPicture
        {
            get { return partpicture; }
            set { SetProperty(ref partpicture, value);SetLineStatus(); }
        }

        private decimal qty;
        public decimal Qty
        {
            get { return qty; }
            // When Qty is set before PrintedQty, as BindRows does, this first SetPrint compares
            // against the previous printedqty, which is 0 for a new row.
            set { SetProperty(ref qty, value);SetPrint(); }
        }

        private decimal labelsumqty;
        public decimal LabelSumQty
        {
            get { return labelsumqty; }
            set { SetProperty(ref labelsumqty, value);SetLineStatus(); }
        }
        #endregion

        /// <summary>
        /// Example: Qty 100 and PrintedQty 40 leave 60 &gt; 0, so IsEditQty is true, IsReadQty is
        /// false, and IsPrint is true unless the status is Cancel. Qty 100 and PrintedQty 100 leave
        /// 0, so the row becomes read-only with IsPrint false. A negative remainder, where
        /// PrintedQty exceeds Qty, takes the same read-only branch.
        /// </summary>
        private void SetPrint()
        {
            if (qty - printedqty > 0)
            {
                IsEditQty = true;
                if (executiveorderstatus == "Cancel")
                {
                    IsPrint = false;
                } else {
                    IsPrint = true;
                }
                IsReadQty = false;
            }
            else {
                IsReadQty = true;
               IsEditQty = false;
                IsPrint = false;
            }
        }

        /// <summary>
        /// Maps the CompleteStatus text to a colour resource and a print flag; only "未完成" allows
        /// printing, and any other text, including null, falls to the default branch with MsgColor.
        /// </summary>
        public void SetStatus()
        {
            // If the resource lookup or the cast to Color throws, this happens before IsPrint is
            // written, and the empty catch leaves both the colour and IsPrint unchanged.
            try
            {
                switch (completestatus)
                {
                    case "未完成":
                        CompleteStatusColor = (Color)Application.Current.Resources["WarningColor"];
                        IsPrint = true;
                        break;
                    case "已完成":
                        CompleteStatusColor = (Color)Application.Current.Resources["SucessColor"];
                        IsPrint = false;
                        break;
                    case "超额完成":
                        CompleteStatusColor = (Color)Application.Current.Resources["ErrorColor"];
                        IsPrint = false;
                        break;
                    default:
                        CompleteStatusColor = (Color)Application.Current.Resources["MsgColor"];
                        IsPrint = false;
                        break;
                }
            }
            catch{

            }
        }

        /// <summary>
        /// The nine listed execution states share the success colour and allow printing only while
        /// currprintqty is above zero; any other value, including null or Cancel, gets
        /// SelectBGColor and IsPrint false.
        /// </summary>
        public void SetLineStatus()
        {
            try
            {
                switch (executiveorderstatus)
                {
                    case "Perform":
                    case "Close":
                    case "Suspend":
                    case "Register":
                    case "Start":
                    case "Release":
                    case "Pause":
                    case "Complete":
                    case "Stop":
                        LineStatusColor = (Color)Application.Current.Resources["SucessColor"];
                        // Example: status Start with CurrPrintQty 5 gives IsPrint true, and with
                        // CurrPrintQty 0 gives false.
                        if (currprintqty > 0) {
                            IsPrint = true;
                        }else {
                            IsPrint = false;
                        }
                        break;
                    default:
                        LineStatusColor = (Color)Application.Current.Resources["SelectBGColor"];
                        IsPrint = false;
                        break;
                }
            }
            catch
            {


            }
        }

    }

    /// <summary>
    /// Holds the executive-order list with its paging and empty-list state; set Functype, Number,
    /// Filters, Pageidx and PageSize before calling GetOrderList.
    /// </summary>
    public class LabelEOPrintDetailViewModel : BaseViewModel<LabelEOPrintDetail>
    {

        /// <summary>
        /// Rows requested per call, and also the full-page count BindRows uses to decide
        /// IsShowMore.
        /// </summary>
        public int PageSize = 20;
        public string Functype;
        /// <summary>
        /// Passed straight to GetData; every load clears the list first, so a new index replaces
        /// the rows instead of appending to them.
        /// </summary>
        public int Pageidx = 0;
        private bool _isShowEmptyListItems;
        private string _showListItemsMsg;

        public string Filters = "";
        public string ReportID = "";
        public string Location = "";
        public ObservableCollection<LabelEOPrintDetail> LabelEOPrintDetailItems { get; set; }

        public LabelEOPrintDetailViewModel()
        {
            LabelEOPrintDetailItems = new ObservableCollection<LabelEOPrintDetail>();
            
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

        private string _number;
        public string Number
        {
            get { return _number; }
            set { SetProperty(ref _number, value); }
        }

        private  bool _isshowmore ;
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
        /// The returned Task completes once the result is queued to the main thread, not once the
        /// rows are bound.
        /// </summary>
        public async Task GetOrderList()
        {
            try
            {

                // Selects only undeleted orders at sites valid for the signed-in user and of the
                // current Functype; UserID and FuncType go in as parameters, not as SQL text.
                var filterstr = "select * from VW_MES_ExecutiveOrder where IsDelete=0 and SiteCode in (select SiteCode from VW_MDC_SiteValid where UserID=@UserID and IsDelete=0) and FuncType=@FuncType";
                var paramdic = new Dictionary<string, object>();
                paramdic.Add("FuncType", Functype);
                paramdic.Add("UserID", AppData.session.CurrentUser.UserID);
                // A blank Number returns every matching order; otherwise an exact match on Number
                // is added as a parameter.
                if (!string.IsNullOrWhiteSpace(Number))
                {
                    paramdic.Add("Number", Number);
                    filterstr += " and Number = @Number";
                }
                // The third argument has the form of an ORDER BY list: newest OrderDate first,
                // then Number descending, then Line. If GetData's task faulted, r.Result throws
                // inside the continuation, and the await brings that exception into the catch
                // below.
                await AppData.session.GetData(filterstr, Filters, "OrderDate desc,Number desc,Line", Pageidx, PageSize, paramdic).ContinueWith(r =>
                {
                    if (r.IsCompleted)
                    {
                        // A full page of PageSize rows offers paging beyond it.
                        var result = r.Result;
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
        /// This method is async void, so the caller cannot await it and any exception escaping it
        /// is not observed by the caller. It is dispatched to the main thread because it updates an
        /// ObservableCollection that may be bound to the UI.
        /// </summary>
        private async void BindRows(JObject sqlvalue, bool isRefsh, int psize)
        {

            // A null result, an empty object or one without a Table key skips binding; the
            // existing rows and IsShowMore stay as they were and only the empty message is set.
            if ((sqlvalue != null) && (sqlvalue.Count > 0) && (sqlvalue.ContainsKey("Table")))
            {
                try
                {
                    var jrows = sqlvalue["Table"].ToArray();
                    if (isRefsh)
                    {
                        LabelEOPrintDetailItems.Clear();
                    }

                    // With PageSize 20, a page of 20 rows gives true and a page of 7 gives false;
                    // a psize of 0 always gives false.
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
                        // The assignment order decides the flags. The text setters run
                        // SetLineStatus while CurrPrintQty is still 0, then Qty and PrintedQty run
                        // SetPrint, and CurrPrintQty triggers nothing. A loaded row's IsPrint
                        // therefore comes from the PrintedQty call: it is true only if Qty exceeds
                        // PrintedQty and the status is not Cancel.
                        var getrecord = new LabelEOPrintDetail();
                        getrecord.ID = Common.ConvertTo<string>(jrow["ID"], string.Empty);
                        getrecord.Number = Common.ConvertTo<string>(jrow["Number"], string.Empty);
                        getrecord.WorkorderNumber = Common.ConvertTo<string>(jrow["WorkorderNumber"], string.Empty);
                        getrecord.WorkorderType = Common.ConvertTo<string>(jrow["WorkorderType"], string.Empty);
                        getrecord.ExecutiveOrderStatus = Common.ConvertTo<string>(jrow["ExecutiveOrderStatus"], string.Empty);
                        getrecord.SiteCode = Common.ConvertTo<string>(jrow["SiteCode"], string.Empty);
                        getrecord.SiteName = Common.ConvertTo<string>(jrow["SiteName"], string.Empty);
                        getrecord.DepartmentCode = Common.ConvertTo<string>(jrow["DepartmentCode"], string.Empty);
                        getrecord.DepartmentName = Common.ConvertTo<string>(jrow["DepartmentName"], string.Empty);
                        getrecord.PlanProduceLineCode = Common.ConvertTo<string>(jrow["PlanProduceLineCode"], string.Empty);
                        getrecord.PlanProduceLineName = Common.ConvertTo<string>(jrow["PlanProduceLineName"], string.Empty);
                        getrecord.WorkorderType = Common.ConvertTo<string>(jrow["WorkorderType"], string.Empty);
                        getrecord.PartCode = Common.ConvertTo<string>(jrow["PartCode"], string.Empty);
                        getrecord.PartName = Common.ConvertTo<string>(jrow["PartName"], string.Empty);
                        getrecord.PartSpec = Common.ConvertTo<string>(jrow["PartSpec"], string.Empty);
                        // OrderDate is the only column converted without a fallback argument.
                        getrecord.OrderDate = Common.ConvertTo<DateTime>(jrow["OrderDate"]);
                        getrecord.Lot = Common.ConvertTo<string>(jrow["Lot"], string.Empty);
                        // Numeric columns fall back to 0, so a missing Qty and PrintedQty give a
                        // remainder of 0 and a read-only, non-printable row.
                        getrecord.SNP = Common.ConvertTo<decimal>(jrow["SNP"], 0);

                        getrecord.Qty = Common.ConvertTo<decimal>(jrow["Qty"], 0);
                        getrecord.PrintedQty = Common.ConvertTo<decimal>(jrow["PrintedQty"], 0);
                        getrecord.CurrPrintQty = Common.ConvertTo<decimal>(jrow["CurrPrintQty"], 0);
                        getrecord.Weight = Common.ConvertTo<decimal>(jrow["Weight"], 0);
                        // Links the row to the list it is being added to.
                        getrecord.ParentCollection = LabelEOPrintDetailItems;
                        LabelEOPrintDetailItems.Add(getrecord);
                    }
                    // The count is taken after the refill, so a Table with zero rows shows the
                    // text GetMsg returns for NotContext instead of an empty list with no message.
                    if (LabelEOPrintDetailItems.Count > 0)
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
                    // Rows added before a failing column conversion stay in the list, and the
                    // exception text is shown as the empty-list message.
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
