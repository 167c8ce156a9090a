/*
 * Drives a label-printing screen for order lines. OrderMasterDetailTLViewModel pages order-line
 * rows from the VW_OrderLabelMaster_TransDetail view into OrderMasterDetailTL objects.
 * LabelTLPrintViewModel loads the labels already recorded for one order-detail ID into generic
 * grid rows. Both fetch through AppData.session.GetData, read rows from the "Table" array of the
 * returned JObject, and set IsShowEmptyListItems and ShowListItemsMsg so the view can show a
 * message instead of the list when there is no data or an exception occurs. Each
 * OrderMasterDetailTL recomputes its print flags and status colors inside property setters, so the
 * order in which row fields are assigned decides the final flags.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

using JALRANO.Core;
using static JALRANO.PluginLib.Utility;
using Newtonsoft.Json.Linq;
using JALRANO.PluginLib;
using Newtonsoft.Json;

namespace JALRANO.LabelPrint
{
    /// <summary>
    /// 条码列印清单
    /// </summary>
    public class LabelTLPrintViewModel : BaseViewModel<LabelTLPrintViewModel>
    {
        /// <summary>
        /// Menu entry passed to the constructor and kept for the life of this view model.
        /// </summary>
        private UserMenu CurrUserMenu;
        private bool _isShowEmptyListItems;
        private string _showListItemsMsg;
        /// <summary>
        /// Created in the constructor, so it is never null right after construction; it carries the
        /// order-line list that sits beside the label grid.
        /// </summary>
        public OrderMasterDetailTLViewModel order { get; set; }
        /// <summary>
        /// Label rows shown in the grid; BindRow replaces its contents whenever a query returns at
        /// least one label.
        /// </summary>
        public ObservableCollection<GridModel> pidPrintListItems { get; set; }

        private bool _isshowprint;
        private bool isshowreprint;
        /// <summary>
        /// Only creates empty containers; the grid and the print and reprint flags mean nothing
        /// until GetOrderLabel has run.
        /// </summary>
        public LabelTLPrintViewModel(UserMenu menu)
        {
            CurrUserMenu = menu;
            order = new OrderMasterDetailTLViewModel();
            pidPrintListItems = new ObservableCollection<GridModel>();
           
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
        public bool IsShowPrint
        {
            get { return _isshowprint; }
            set { SetProperty(ref _isshowprint, value); }
        }
        public bool IsShowRePrint
        {
            get { return isshowreprint; }
            set { SetProperty(ref isshowreprint, value); }
        }
        /// <summary>
        /// A blank or whitespace ID returns without touching the list or the flags. BindRow is
        /// async void and is not awaited, so this task can finish before BindRow's message lookup
        /// has set ShowListItemsMsg. Only exceptions from the query itself reach the catch here.
        /// </summary>
        public async Task GetOrderLabel(string ID)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(ID))
                {
                    return;
                }
                var filters = new Dictionary<string, object>();
                filters.Add("ID", ID);
                // Joins each OrderLabel row for this OrderDetail_ID to its VB_Label row and
                // returns the label columns plus the OrderLabel update time as PrintDate. The ID
                // is bound as the @ID parameter rather than being inserted into the text.
                var sql = string.Format("Select l.*,ol.UpdateTime PrintDate from OrderLabel ol inner join VB_Label l on ol.Label_ID = l.ID where ol.OrderDetail_ID=@ID");
                var sqlvalue = await AppData.session.GetData(sql, filters);
                BindRow(sqlvalue);
            }
            catch (Exception e) { ShowListItemsMsg = e.Message; }
        }

        /// <summary>
        /// There are three outcomes. If rows are found, the list is replaced and printing is
        /// offered. If Table is empty, the empty message appears and both buttons are hidden. If
        /// the JObject is unusable, only the empty message appears, and IsShowPrint and
        /// IsShowRePrint keep their earlier values.
        /// </summary>
        private async void BindRow(JObject sqlvalue)
        {
            if (sqlvalue != null && sqlvalue.Count > 0 && sqlvalue.ContainsKey("Table"))
            {
                try
                {
                    var jsonArr = sqlvalue["Table"].ToArray();
                    if (jsonArr.Length > 0)
                    {
                        IsShowEmptyListItems = false;
                        IsShowPrint = true;
                        // Reprint starts off and is turned on only after the loop, so if a row
                        // conversion throws, the catch shows the error while reprint stays hidden.
                        IsShowRePrint = false;
                        // Clearing happens only when the result has rows, so a successful query
                        // replaces the grid rather than appending to it.
                        pidPrintListItems.Clear();
                        foreach (var item in jsonArr)
                        {
                            GridModel row = new GridModel();
                            // Grid columns are positional: S1 holds the label ID, S2 the code, S3
                            // the quantity and S4 the lot. Each is taken as text, with
                            // string.Empty given as the fallback.
                            row.S1 = ConvertHelper.ConvertTo<string>(item["ID"], string.Empty);
                            row.S2 = ConvertHelper.ConvertTo<string>(item["Code"], string.Empty);
                            row.S3 = ConvertHelper.ConvertTo<string>(item["Qty"], string.Empty);
                            row.S4 = ConvertHelper.ConvertTo<string>(item["Lot"], string.Empty);
                            pidPrintListItems.Add(row);
                        }
                        if (pidPrintListItems.Count > 0)
                        {
                            IsShowRePrint = true;
                        }
                    }
                    else
                    {
                        IsShowEmptyListItems = true;
                        ShowListItemsMsg = await AppData.session.GetMsg("NotContext");
                        IsShowPrint = false;
                        IsShowRePrint = false;
                    }
                }
                catch (Exception e)
                {
                    IsShowEmptyListItems = true;
                    ShowListItemsMsg = e.Message;
                }
            }
            else
            {
                IsShowEmptyListItems = true;
                ShowListItemsMsg = await AppData.session.GetMsg("NotContext");
            }
        }
    }

    /// <summary>
    /// One order line as bound in the list. AlreadyPrintQty and Qty call SetPrint, CompleteStatus
    /// calls SetStatus, and LineStatus calls SetLineStatus. All three methods write IsPrint, so
    /// whichever of these setters runs last decides whether the line can print.
    /// </summary>
    public class OrderMasterDetailTL : BaseViewModel<OrderMasterDetailTL>
    {
        private string _ID;
        private string _OrderHeader_ID;
        private string _OrderType_Code;
        private string _Number;
        private string _Site_ID;
        private string _Site_Code;
        private string _Site_Name;
        private DateTime _DueDate;
        private int _Line;
        private string _Part_ID;
        private string _Part_Code;
        private string _Part_Name;
        private string _LocCode;
        private string _LocName;
        private string _Ref;
        private string _Lot;
        private decimal _SNP;
        private decimal _AlreadyPrintQty;
        private decimal _CurrPrintQty;
        private decimal _PrintQty;
        private DateTime _PrintDate;
        private decimal _Qty;
        private decimal _CurrLabelQty;
        private DateTime _FiFoDate;
        private bool _IsEditQty;
        private bool _IsReadQty;
        private bool _IsPrint;
        private string completestatus;
        private Color completestatuscolor;
        /// <summary>
        /// Reference back to the collection that holds this row; BindRows points it at
        /// OrderMasterDetailTLItems before adding the row.
        /// </summary>
        private ObservableCollection<OrderMasterDetailTL> parentcollection;
        private string linestatus;
        private Color linestatuscolor;


        public string ID
        {
            get { return _ID; }
            set { SetProperty(ref _ID, value); }
        }

        public string OrderHeader_ID
        {
            get { return _OrderHeader_ID; }
            set { SetProperty(ref _OrderHeader_ID, value); }
        }

        public string OrderType_Code
        {
            get { return _OrderType_Code; }
            set { SetProperty(ref _OrderType_Code, value); }
        }

        public string Number
        {
            get { return _Number; }
            set { SetProperty(ref _Number, value); }
        }

        public string Site_ID
        {
            get { return _Site_ID; }
            set { SetProperty(ref _Site_ID, value); }
        }

        public string Site_Code
        {
            get { return _Site_Code; }
            set { SetProperty(ref _Site_Code, value); }
        }

        public string Site_Name
        {
            get { return _Site_Name; }
            set { SetProperty(ref _Site_Name, value); }
        }

        public DateTime DueDate
        {
            get { return _DueDate; }
            set { SetProperty(ref _DueDate, value); }
        }

        public int Line
        {
            get { return _Line; }
            set { SetProperty(ref _Line, value); }
        }

        public string Part_ID
        {
            get { return _Part_ID; }
            set { SetProperty(ref _Part_ID, value); }
        }

        public string Part_Code
        {
            get { return _Part_Code; }
            set { SetProperty(ref _Part_Code, value); }
        }

        public string Part_Name
        {
            get { return _Part_Name; }
            set { SetProperty(ref _Part_Name, value); }
        }

        public string LocCode
        {
            get { return _LocCode; }
            set { SetProperty(ref _LocCode, value); }
        }

        public string LocName
        {
            get { return _LocName; }
            set { SetProperty(ref _LocName, value); }
        }

        public string Ref
        {
            get { return _Ref; }
            set { SetProperty(ref _Ref, value); }
        }

        public string Lot
        {
            get { return _Lot; }
            set { SetProperty(ref _Lot, value); }
        }

        public decimal SNP
        {
            get { return _SNP; }
            set { SetProperty(ref _SNP, value); }
        }

        public decimal AlreadyPrintQty
        {
            get { return _AlreadyPrintQty; }
            // Re-evaluates the print flags from CurrPrintQty as it stands at this moment. BindRows
            // sets this property before CurrPrintQty, so that check sees 0 until Qty is set later.
            set { SetProperty(ref _AlreadyPrintQty, value); SetPrint(); }
        }

        public decimal CurrPrintQty
        {
            get { return _CurrPrintQty; }
            // Changing CurrPrintQty alone does not call SetPrint; the flags follow it only when
            // AlreadyPrintQty or Qty is set afterwards.
            set { SetProperty(ref _CurrPrintQty, value); }
        }
        public decimal PrintQty
        {
            get { return _PrintQty; }
            set { SetProperty(ref _PrintQty, value); }
        }
        public DateTime PrintDate
        {
            get { return _PrintDate; }
            set { SetProperty(ref _PrintDate, value); }
        }
        public decimal Qty
        {
            get { return _Qty; }
            set { SetProperty(ref _Qty, value); SetPrint(); }
        }

        public decimal CurrLabelQty
        {
            get { return _CurrLabelQty; }
            set { SetProperty(ref _CurrLabelQty, value); }
        }

        public DateTime FiFoDate
        {
            get { return _FiFoDate; }
            set { SetProperty(ref _FiFoDate, value); }
        }

        public string CompleteStatus
        {
            get { return completestatus; }
            set { SetProperty(ref completestatus, value); SetStatus(); }
        }
        public Color CompleteStatusColor
        {
            get { return completestatuscolor; }
            set { SetProperty(ref completestatuscolor, value); }
        }
        public bool IsEditQty
        {
            get { return _IsEditQty; }
            set { SetProperty(ref _IsEditQty, value); }
        }
        public bool IsReadQty
        {
            get { return _IsReadQty; }
            set { SetProperty(ref _IsReadQty, value); }
        }
        public bool IsPrint
        {
            get { return _IsPrint; }
            set { SetProperty(ref _IsPrint, value); }
        }

        public ObservableCollection<OrderMasterDetailTL> ParentCollection
        {
            get { return parentcollection; }
            set { SetProperty(ref parentcollection, value); }
        }
        public string LineStatus
        {
            get { return linestatus; }
            set { SetProperty(ref linestatus, value); SetLineStatus(); }
        }
        public Color LineStatusColor
        {
            get { return linestatuscolor; }
            set { SetProperty(ref linestatuscolor, value); }
        }
        /// <summary>
        /// Both flags depend only on CurrPrintQty. A value of 12 makes IsEditQty and IsPrint true,
        /// while 0 or a negative value makes both false. AlreadyPrintQty and Qty trigger this call
        /// but take no part in the test.
        /// </summary>
        private void SetPrint()
        {
            IsPrint = true;
            if (CurrPrintQty > 0)
            {
                IsEditQty = true;
                IsPrint = true;
            }
            else
            {
                IsEditQty = false;
                IsPrint = false;
            }
        }
        /// <summary>
        /// Maps the completion text to a color from the application resources and to IsPrint. Only
        /// the unfinished value (未完成) allows printing; finished, over-finished and any other text
        /// block it. If Application.Current is missing, or a resource key is absent or not a Color,
        /// the exception is swallowed and the color and IsPrint keep their previous values.
        /// </summary>
        public void SetStatus()
        {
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
            catch { }
        }

        /// <summary>
        /// Line status codes "0" to "5" arrive as strings. Only "2" can allow printing, and only
        /// when CurrLabelQty is above zero, so CurrLabelQty must be set before LineStatus for this
        /// check to see it. For example, status "2" with CurrLabelQty 5 gives IsPrint true, and
        /// with 0 gives false. Resource failures are swallowed as in SetStatus.
        /// </summary>
        public void SetLineStatus()
        {
            try
            {
                switch (linestatus)
                {
                    case "0":
                        LineStatusColor = (Color)Application.Current.Resources["MsgColor"];
                        IsPrint = false;
                        break;
                    case "1":
                        LineStatusColor = (Color)Application.Current.Resources["WarningColor"];
                        IsPrint = false;
                        break;
                    case "2":
                        LineStatusColor = (Color)Application.Current.Resources["SucessColor"];
                        if (CurrLabelQty > 0)
                        {
                            IsPrint = true;
                        }
                        else
                        {
                            IsPrint = false;
                        }
                        break;
                    // Codes "3", "4" and "5" share the error color and all block printing.
                    case "3":
                        LineStatusColor = (Color)Application.Current.Resources["ErrorColor"];
                        IsPrint = false;
                        break;
                    case "4":
                        LineStatusColor = (Color)Application.Current.Resources["ErrorColor"];
                        IsPrint = false;
                        break;
                    case "5":
                        LineStatusColor = (Color)Application.Current.Resources["ErrorColor"];
                        IsPrint = false;
                        break;
                    default:
                        LineStatusColor = (Color)Application.Current.Resources["MsgColor"];
                        IsPrint = false;
                        break;
                }
            }
            catch { }
        }
    }

    /// <summary>
    /// Pages order lines for label printing into OrderMasterDetailTLItems. Callers set Setting,
    /// Number, Pageidx and the related fields before calling GetOrderList, which reads them at call
    /// time.
    /// </summary>
    public class OrderMasterDetailTLViewModel : BaseViewModel<OrderMasterDetailTL>
    {
        public ObservableCollection<OrderMasterDetailTL> OrderMasterDetailTLItems { get; set; }

        private bool _isShowEmptyListItems;
        private string _showListItemsMsg;
        private string _number;
        private bool _isshowmore;
        /// <summary>
        /// Rows per page requested from GetData; a page that comes back with exactly this many rows
        /// turns IsShowMore on.
        /// </summary>
        public int PageSize = 20;
        /// <summary>
        /// Passed to GetData as its filter argument, separately from the named SQL parameters built
        /// in GetOrderList.
        /// </summary>
        public string Filters = "";
        public string Functype;
        public string PKMInvMove;
        /// <summary>
        /// Page index sent to GetData. A value of 0 or less makes the result replace the list; any
        /// value above 0 appends the result.
        /// </summary>
        public int Pageidx;

        public string ReportID = "";
        public string printtype = "";
        public string formatCode = "";

        /// <summary>
        /// Comma-separated move type codes. FN_SplitString turns the list into rows, and only lines
        /// whose MoveTypeCode matches one of them are returned.
        /// </summary>
        public string Setting = "";

        public OrderMasterDetailTLViewModel()
        {
            OrderMasterDetailTLItems = new ObservableCollection<OrderMasterDetailTL>();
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

        public string Number
        {
            get { return _number; }
            set { SetProperty(ref _number, value); }
        }
        public bool IsShowMore
        {
            get { return _isshowmore; }
            set { SetProperty(ref _isshowmore, value); }
        }

        /// <summary>
        /// Restricts rows to the current user's site and the Setting codes, optionally narrows them
        /// by part of the order number, and orders them by ReqDate descending, then Line. The
        /// awaited task ends once the continuation has queued BindRows on the main thread, so the
        /// list may still be unchanged when the await returns.
        /// </summary>
        public async Task GetOrderList()
        {
            try
            {
                var filters = new Dictionary<string, object>
                {
                    { "Setting", ConvertHelper.ConvertTo<string>(Setting,"") },
                    { "User_ID", AppData.session.CurrentUser.ID },
                    { "Site_ID", AppData.session.CurrentUser.Site_ID }
                };
                var sql = "select t.* from VW_OrderLabelMaster_TransDetail t inner join dbo.FN_SplitString(@Setting,',') b on t.MoveTypeCode=b.Val WHERE t.Site_ID = @Site_ID ";
                if (!string.IsNullOrWhiteSpace(Number))
                {
                    filters.Add("Number", Number);
                    // Number is matched as a substring of LinkOrder_Number, so "123" matches
                    // "PO-1234". The wildcards are joined around the parameter inside SQL, so the
                    // value itself stays a bound parameter.
                    sql = sql + " and LinkOrder_Number Like '%'+ @Number + '%'";
                }
                await AppData.session.GetData(sql, Filters, "ReqDate Desc,Line", Pageidx, PageSize, filters).ContinueWith(tw =>
                {
                    // IsCompleted is also true when GetData faulted. In that case tw.Result
                    // throws, the continuation task faults, and the await rethrows that error into
                    // the catch below, which shows the message.
                    if (tw.IsCompleted)
                    {
                        var result = tw.Result;
                        // Binding runs on the UI thread because OrderMasterDetailTLItems and the
                        // flag properties raise change notifications that bound views handle.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            if (Pageidx > 0)
                                BindRows(result, false, PageSize);
                            else
                                BindRows(result, true, PageSize);
                        });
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
        /// When isRefsh is true, the list is cleared before rows are added; when it is false, the
        /// page is appended after the existing rows. The empty message depends on the whole
        /// collection afterwards, so an empty later page keeps the earlier rows on screen.
        /// </summary>
        private async void BindRows(JObject sqlvalue, bool isRefsh, int psize)
        {
            if (sqlvalue != null && sqlvalue.Count > 0 && sqlvalue.ContainsKey("Table"))
            {
                try
                {
                    var jsonArr = sqlvalue["Table"].ToArray();
                    if (isRefsh)
                    {
                        OrderMasterDetailTLItems.Clear();
                    }
                    // With PageSize 20, a page of 20 rows turns IsShowMore on and a page of 13
                    // turns it off. An exact final page of 20 still shows more; the next request
                    // then returns 0 rows, appends nothing and turns it off.
                    if (psize > 0 && jsonArr.Length == PageSize)
                    {
                        IsShowMore = true;
                    }
                    else
                    {
                        IsShowMore = false;
                    }
                    foreach (var item in jsonArr)
                    {
                        OrderMasterDetailTL row = new OrderMasterDetailTL();
                        row.ID= ConvertHelper.ConvertTo<string>(item["ID"], string.Empty);
                        row.OrderHeader_ID= ConvertHelper.ConvertTo<string>(item["LinkOrder_ID"], string.Empty);
                        row.Number= ConvertHelper.ConvertTo<string>(item["LinkOrder_Number"], string.Empty);
                        row.Site_ID= ConvertHelper.ConvertTo<string>(item["Site_ID"], string.Empty);
                        row.Site_Code= ConvertHelper.ConvertTo<string>(item["Site_Code"], string.Empty);
                        row.Site_Code= ConvertHelper.ConvertTo<string>(item["Site_Code"], string.Empty);
                        row.DueDate= ConvertHelper.ConvertTo<DateTime>(item["DueDate"]);
                        row.Line= ConvertHelper.ConvertTo<int>(item["Line"], 0);
                        row.Part_ID= ConvertHelper.ConvertTo<string>(item["Part_ID"], string.Empty);
                        row.Part_Code= ConvertHelper.ConvertTo<string>(item["Part_Code"], string.Empty);
                        row.Part_Name= ConvertHelper.ConvertTo<string>(item["Part_Name"], string.Empty);
                        row.LocCode= ConvertHelper.ConvertTo<string>(item["LocCode"], string.Empty);
                        row.LocName= ConvertHelper.ConvertTo<string>(item["LocName"], string.Empty);
                        row.Ref= ConvertHelper.ConvertTo<string>(item["Ref"], string.Empty);
                        row.Lot= ConvertHelper.ConvertTo<string>(item["Lot"], string.Empty);
                        row.SNP= ConvertHelper.ConvertTo<decimal>(item["SNP"], 0);
                        //标签数量
                        row.AlreadyPrintQty= ConvertHelper.ConvertTo<decimal>(item["AlreadyPrintQty"], 0);
                        //当前标签数量
                        row.CurrPrintQty= ConvertHelper.ConvertTo<decimal>(item["CurrPrintQty"], 0);
                        // PrintQty is loaded from the same CurrPrintQty column, so it keeps its
                        // own copy of the loaded value.
                        row.PrintQty = ConvertHelper.ConvertTo<decimal>(item["CurrPrintQty"], 0);
                        row.PrintDate = ConvertHelper.ConvertTo<DateTime>(item["PrintDate"]);
                        // Qty is assigned after CurrPrintQty. Its setter calls SetPrint, which now
                        // sees the loaded CurrPrintQty, so IsPrint and IsEditQty end up following
                        // that value.
                        row.Qty = ConvertHelper.ConvertTo<decimal>(item["Qty"], 0);
                        // CurrLabelQty is loaded here but LineStatus and CompleteStatus are not,
                        // so SetLineStatus and SetStatus do not run during binding.
                        row.CurrLabelQty = ConvertHelper.ConvertTo<decimal>(item["CurrLabelQty"], 0);
                        row.FiFoDate= ConvertHelper.ConvertTo<DateTime>(item["FiFoDate"]);
                        row.ParentCollection = OrderMasterDetailTLItems;
                        OrderMasterDetailTLItems.Add(row);
                    }
                    if (OrderMasterDetailTLItems.Count > 0)
                    {
                        IsShowEmptyListItems = false;
                    }
                    else
                    {
                        IsShowEmptyListItems = true;
                        ShowListItemsMsg = await AppData.session.GetMsg("NotContext");
                    }
                }
                catch (Exception e)
                {
                    IsShowEmptyListItems = true;
                    ShowListItemsMsg = e.Message;
                }
            }
            else
            {
                // A null JObject or a missing Table key leaves the existing items and IsShowMore
                // unchanged and shows only the empty message.
                IsShowEmptyListItems = true;
                ShowListItemsMsg = await AppData.session.GetMsg("NotContext");
            }
        }
    }
}
