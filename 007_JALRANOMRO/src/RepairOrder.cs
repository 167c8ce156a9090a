/*
 * Loads repair orders for the signed-in user and turns each row into a bindable RepairOrder for a
 * Xamarin.Forms list. RepairOrderViewModel.GetRepairOrderList picks a SQL query from its Setting
 * value and can narrow it to one device Code. It sends the query through the shared AppData
 * session, then hands the JObject result to BindRows on the main thread. BindRows fills
 * repairOrderList and shows an empty-list message when needed. For each row, setting Status first
 * derives the color and edit flags through SetStatus; SetSubmit(Setting) then decides which action
 * flags and the HisRemark editor are enabled.
 */
using System;
using System.Data;
using System.Collections.ObjectModel;
using JALRANO.Core;

using Newtonsoft.Json.Linq;
using System.Linq;

namespace JALRANO.MRO
{
    /// <summary>
    /// One repair order row, with change notification on every property through SetProperty from
    /// BaseViewModel. Besides the columns read from the view, it carries UI-only state: a color and
    /// edit flags that follow Status, action flags that follow the Setting passed to SetSubmit, and
    /// a link back to the list that holds it.
    /// </summary>
    public class RepairOrder : BaseViewModel<RepairOrder>
    {
        public RepairOrder() { }

        #region Filed

        private string _id;
        private string _number;
        private DateTime _createdate;

        private string _sitecode;
        private string _sitename;
        private string _status;
        /// <summary>
        /// Filled only by SetStatus from an application resource chosen by the status code; it is
        /// never read from the data row.
        /// </summary>
        private Xamarin.Forms.Color _statuscolor;

        private string _devicecode;
        private string _devicename;

        private string faulttype;
        private string faultlevel;
        private string departmentcode;
        private string departmentname;
        private string staffcode;
        private string staffname;
        private DateTime responsetime;
        private DateTime reportdate;

        /// <summary>
        /// Backs Qty; the load path reads the Qty column as an int, which widens implicitly to this
        /// decimal.
        /// </summary>
        private decimal _qty;
        private bool _iseditqty;
        /// <summary>
        /// Backs IsReadOnly; SetStatus and the Setting "20" branch of SetSubmit always set it to
        /// the opposite of the IsEdit flag.
        /// </summary>
        private bool _isreadqty;
        private bool _iscancel;
        private bool is20;

        private bool _isnew;

        private string _workstationcode;
        private string _workstationname;

         private string faultcontent;
        private string _remark;
        private string _hisremark;

        private bool _hisremakisenable;

        /// <summary>
        /// Points at the same ObservableCollection the view model binds, so an item can reach the
        /// list that contains it.
        /// </summary>
        private ObservableCollection<RepairOrder> parentcollection;

        private string responseuser;
        private DateTime reporttime;
        private string arrivaluser;
        private DateTime arrivaltime;
        private string repaireuser;
        private DateTime repairetime;

        private DateTime confirmtime;
        private string confirmuser;

        private string submittitle;

        /// <summary>
        /// Together with is10 and is20, these are the action flags that SetSubmit sets from the
        /// Setting value; any of is10, is20, is301, is401 or is501 being true turns on
        /// HisRemarkIsEnable.
        /// </summary>
        private bool is30;
        private bool is40;
        private bool is50;
        private bool is10;
        private bool is501;
        private bool is401;
        private bool is301;

        #endregion Filed
        #region Property

        public string ID
        {
            get
            {
                return _id;
            }
            set
            {
                SetProperty(ref _id, value, "ID");
            }
        }
        public string Number
        {
            get
            {
                return _number;
            }
            set
            {
                SetProperty(ref _number, value, "Number");
            }
        }
        public DateTime CreateDate
        {
            get
            {
                return _createdate;
            }
            set
            {
                SetProperty(ref _createdate, value, "CreateDate");
            }
        }
        /// <summary>
        /// 站点代码
        /// </summary>
        public string SiteCode
        {
            get
            {
                return _sitecode;
            }
            set
            {
                SetProperty(ref _sitecode, value, "SiteCode");
            }
        }
        /// <summary>
        /// 站点名称
        /// </summary>
        public string SiteName
        {
            get
            {
                return _sitename;
            }
            set
            {
                SetProperty(ref _sitename, value, "SiteName");
            }
        }
        /// <summary>
        /// 单据状态
        /// </summary>
        public string Status
        {
            get
            {
                return _status;
            }
            set
            {
                // The new value must be stored before SetStatus runs, because SetStatus switches
                // on the _status field, not on the incoming value.
                SetProperty(ref _status, value, "Status");
                // Called on every assignment, even when SetProperty finds the value unchanged, so
                // StatusColor, IsEdit and IsReadOnly always match the current status.
                SetStatus();
            }
        }
        /// <summary>
        /// 单据状态颜色
        /// </summary>
        public Xamarin.Forms.Color StatusColor
        {
            get
            {
                return _statuscolor;
            }
            // Set by SetStatus for each status change; a value assigned here directly is replaced
            // on the next Status assignment.
            set
            {
                SetProperty(ref _statuscolor, value, "StatusColor");
            }
        }
        /// <summary>
        /// 故障类别
        /// </summary>
        public string FaultType
        {
            get
            {
                return faulttype;
            }
            set
            {
                SetProperty(ref faulttype, value, "FaultType");
            }
        }
        /// <summary>
        /// 紧急度
        /// </summary>
        public string FaultLevel
        {
            get
            {
                return faultlevel;
            }
            set
            {
                SetProperty(ref faultlevel, value, "FaultLevel");
            }
        }

        /// <summary>
        /// 报修部门
        /// </summary>
        public string DepartmentCode
        {
            get
            {
                return departmentcode;
            }
            set
            {
                SetProperty(ref departmentcode, value, "DepartmentCode");
            }
        }

        /// <summary>
        /// 报修部门名称
        /// </summary>
        public string DepartmentName
        {
            get
            {
                return departmentname;
            }
            set
            {
                SetProperty(ref departmentname, value, "DepartmentName");
            }
        }
        /// <summary>
        /// 报修日期
        /// </summary>
        public DateTime ReportDate
        {
            get
            {
                return reportdate;
            }
            set
            {
                SetProperty(ref reportdate, value, "ReportDate");
            }
        }
        /// <summary>
        /// 报修时间
        /// </summary>
        public DateTime ReportTime
        {
            get
            {
                return reporttime;
            }
            set
            {
                SetProperty(ref reporttime, value, "ReportTime");
            }
        }

        // 报修人
        /// <summary>
        /// 报修人代码
        /// </summary>
        public string StaffCode
        {
            get
            {
                return staffcode;
            }
            set
            {
                SetProperty(ref staffcode, value, "StaffCode");
            }
        }
        /// <summary>
        /// 报修人名称
        /// </summary>
        public string StaffName
        {
            get
            {
                return staffname;
            }
            set
            {
                SetProperty(ref staffname, value, "StaffName");
            }
        }
        /// <summary>
        /// 响应人
        /// </summary>
        public string ResponseUser
        {
            get
            {
                return responseuser;
            }
            set
            {
                SetProperty(ref responseuser, value, "ResponseUser");
            }
        }
        /// <summary>
        /// 响应时间
        /// </summary>
        public DateTime ResponseTime
        {
            get
            {
                return responsetime;
            }
            set
            {
                SetProperty(ref responsetime, value, "ResponseTime");
            }
        }
        /// <summary>
        /// 到达人
        /// </summary>
        public string ArrivalUser
        {
            get
            {
                return arrivaluser;
            }
            set
            {
                SetProperty(ref arrivaluser, value, "ArrivalUser");
            }
        }
        /// <summary>
        /// 到达时间
        /// </summary>
        public DateTime ArrivalTime
        {
            get
            {
                return arrivaltime;
            }
            set
            {
                SetProperty(ref arrivaltime, value, "ArrivalTime");
            }
        }
        /// <summary>
        /// 维修人
        /// </summary>
        public string RepaireUser
        {
            get
            {
                return repaireuser;
            }
            set
            {
                SetProperty(ref repaireuser, value, "RepaireUser");
            }
        }
        /// <summary>
        /// 维修时间
        /// </summary>
        public DateTime RepaireTime
        {
            get
            {
                return repairetime;
            }
            set
            {
                SetProperty(ref repairetime, value, "RepaireTime");
            }
        }
        /// <summary>
        /// 确认人
        /// </summary>
        public string ConfirmUser
        {
            get
            {
                return confirmuser;
            }
            set
            {
                SetProperty(ref confirmuser, value, "ConfirmUser");
            }
        }
        /// <summary>
        /// 确认时间
        /// </summary>
        public DateTime ConfirmTime
        {
            get
            {
                return confirmtime;
            }
            set
            {
                SetProperty(ref confirmtime, value, "ConfirmTime");
            }
        }

        /// <summary>
        /// 维修完工位代码
        /// </summary>
        public string WorkStationCode
        {
            get
            {
                return _workstationcode;
            }
            set
            {
                SetProperty(ref _workstationcode, value, "WorkStationCode");
            }
        }
        /// <summary>
        /// 维修完工位名称
        /// </summary>
        public string WorkStationName
        {
            get
            {
                return _workstationname;
            }
            set
            {
                SetProperty(ref _workstationname, value, "WorkStationName");
            }
        }
        /// <summary>
        /// 设备代码
        /// </summary>
        public string DeviceCode
        {
            get
            {
                return _devicecode;
            }
            set
            {
                SetProperty(ref _devicecode, value, "DeviceCode");
            }
        }
        /// <summary>
        /// 设备名称
        /// </summary>
        public string DeviceName
        {
            get
            {
                return _devicename;
            }
            set
            {
                SetProperty(ref _devicename, value, "DeviceName");
            }
        }
        /// <summary>
        /// Stored as decimal, although BindRows fills it from an integer conversion of the Qty
        /// column with 0 as the default.
        /// </summary>
        public Decimal Qty
        {
            get
            {
                return _qty;
            }
            set
            {
                SetProperty(ref _qty, value, "Qty");
            }
        }
        /// <summary>
        /// Backed by _iseditqty. SetStatus makes it true only for status "0" and "10". SetSubmit
        /// with Setting "20" and status "10" can later turn it off again.
        /// </summary>
        public bool IsEdit
        {
            get
            {
                return _iseditqty;
            }
            set
            {
                SetProperty(ref _iseditqty, value, "IsEdit");
            }
        }
        /// <summary>
        /// Backed by _isreadqty. Every code path that sets it also sets IsEdit to the opposite
        /// value.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return _isreadqty ;
            }
            set
            {
                SetProperty(ref _isreadqty, value, "IsReadOnly");
            }
        }
        public bool IsNew
        {
            get
            {
                return _isnew;
            }
            set
            {
                SetProperty(ref _isnew, value, "IsNew");
            }
        }
        /// <summary>
        /// Set only by SetSubmit. It is true for Setting "10" with status "10", for Setting "20"
        /// with status "20", and for every Setting of "30", "40" or "50".
        /// </summary>
        public bool IsCancel
        {
            get
            {
                return _iscancel;
            }
            set
            {
                SetProperty(ref _iscancel, value, "IsCancel");
            }
        }
        /// <summary>
        /// Action flag for Setting "10"; SetSubmit makes it true only when the status is "0" or
        /// "10".
        /// </summary>
        public bool Is10
        {
            get
            {
                return is10;
            }
            set
            {
                SetProperty(ref is10, value, "Is10");
            }
        }
        /// <summary>
        /// True only for Setting "20" with status "10"; every other SetSubmit branch clears it.
        /// </summary>
        public bool Is20
        {
            get
            {
                return is20;
            }
            set
            {
                SetProperty(ref is20, value, "Is20");
            }
        }

        /// <summary>
        /// SetSubmit keeps this true for Setting "30", "40" and "50", so it stays on as the Setting
        /// value advances.
        /// </summary>
        public bool Is30
        {
            get
            {
                return is30;
            }
            set
            {
                SetProperty(ref is30, value, "Is30");
            }
        }
        /// <summary>
        /// True for Setting "40" and "50".
        /// </summary>
        public bool Is40
        {
            get
            {
                return is40;
            }
            set
            {
                SetProperty(ref is40, value, "Is40");
            }
        }
        /// <summary>
        /// True only for Setting "50".
        /// </summary>
        public bool Is50
        {
            get
            {
                return is50;
            }
            set
            {
                SetProperty(ref is50, value, "Is50");
            }
        }

        /// <summary>
        /// Unlike Is30, this is true for Setting "30" alone, which lets the view tell that exact
        /// stage apart from the later ones.
        /// </summary>
        public bool Is301
        {
            get
            {
                return is301;
            }
            set
            {
                SetProperty(ref is301, value, "Is301");
            }
        }
        /// <summary>
        /// True for Setting "40" alone.
        /// </summary>
        public bool Is401
        {
            get
            {
                return is401;
            }
            set
            {
                SetProperty(ref is401, value, "Is401");
            }
        }
        /// <summary>
        /// True for Setting "50" alone.
        /// </summary>
        public bool Is501
        {
            get
            {
                return is501;
            }
            set
            {
                SetProperty(ref is501, value, "Is501");
            }
        }
        /// <summary>
        /// 报修内容
        /// </summary>
        public string FaultContent
        {
            get
            {
                return faultcontent;
            }
            set
            {
                SetProperty(ref faultcontent, value, "FaultContent");
            }
        }
        /// <summary>
        /// 维修备注
        /// </summary>
        public string Remark
        {
            get
            {
                return _remark;
            }
            set
            {
                SetProperty(ref _remark, value, "Remark");
            }
        }
        /// <summary>
        /// 处理意见
        /// </summary>
        public string HisRemark
        {
            get
            {
                return _hisremark;
            }
            set
            {
                SetProperty(ref _hisremark, value, "HisRemark");
            }
        }
        /// <summary>
        /// 处理意见控件
        /// </summary>
        public bool HisRemarkIsEnable
        {
            get
            {
                return _hisremakisenable;
            }
            // Computed at the end of SetSubmit and not tied to Status; assigning Status later does
            // not update it.
            set
            {
                SetProperty(ref _hisremakisenable, value, "HisRemarkIsEnable");
            }
        }

        /// <summary>
        /// 父级集合
        /// </summary>
        public ObservableCollection<RepairOrder> ParentCollection
        {
            get
            {
                return parentcollection;
            }
            // BindRows sets this to the view model's repairOrderList for every row it adds.
            set
            {
                SetProperty(ref parentcollection, value, "ParentCollection");
            }
        }
        #endregion Property
        
        #region Method
        /// <summary>
        /// Maps the status code to a resource color and the IsEdit/IsReadOnly pair. The Status
        /// setter calls it, so it runs once for each assignment.
        /// </summary>
        public void SetStatus()
        {
            // The resource lookups need Xamarin.Forms.Application.Current and each key to exist.
            // If a lookup throws, the catch below swallows it, and the color and both flags keep
            // their previous values.
            try
            {
                // Compares the raw string, so " 10" or an empty string falls to the default
                // branch. The same happens when the row had no Status column and BindRows supplied
                // an empty string.
                switch (_status)
                {
                    // Codes "0" and "10" are the only ones that leave the order editable; both use
                    // the MsgBGColor resource.
                    case "0":
                        StatusColor = (Xamarin.Forms.Color)Xamarin.Forms.Application.Current.Resources["MsgBGColor"];
                        IsEdit = true;
                        IsReadOnly = false;
                        break;
                    case "10":
                        StatusColor = (Xamarin.Forms.Color)Xamarin.Forms.Application.Current.Resources["MsgBGColor"];
                        IsEdit = true;
                        IsReadOnly = false;
                        break;
                    // Code "15" gets its own color, SelectBGColor, but the same read-only flags as
                    // the later codes.
                    case "15":
                        StatusColor = (Xamarin.Forms.Color)Xamarin.Forms.Application.Current.Resources["SelectBGColor"];
                        IsEdit = false;
                        IsReadOnly = true;
                        break;
                    case "20":
                        StatusColor = (Xamarin.Forms.Color)Xamarin.Forms.Application.Current.Resources["WarningColor"];
                        IsEdit = false;
                        IsReadOnly = true;
                        break;
                    case "30":
                        StatusColor = (Xamarin.Forms.Color)Xamarin.Forms.Application.Current.Resources["MsgColor"];
                        IsEdit = false;
                        IsReadOnly = true;
                        break;
                    case "40":
                        StatusColor = (Xamarin.Forms.Color)Xamarin.Forms.Application.Current.Resources["SucessColor"];
                        IsEdit = false;
                        IsReadOnly = true;
                        break;
                    case "50":
                        StatusColor = (Xamarin.Forms.Color)Xamarin.Forms.Application.Current.Resources["ScipTextColor"];
                        IsEdit = false;
                        IsReadOnly = true;
                        break;
                    // Any other code, empty included, is read-only with the MsgBGColor color, the
                    // same color as "0" and "10".
                    default:
                        StatusColor = (Xamarin.Forms.Color)Xamarin.Forms.Application.Current.Resources["MsgBGColor"];
                        IsEdit = false;
                        IsReadOnly = true;
                        break;
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Sets IsCancel, the Is* action flags and HisRemarkIsEnable from the list's Setting and
        /// this order's Status. Status must already be assigned, both because it is read here and
        /// because the Setting "20" branch overrides flags that SetStatus produced. Example:
        /// Setting "40" turns on IsCancel, Is30, Is40 and Is401, so HisRemarkIsEnable becomes true.
        /// A Setting outside "10" to "50", null included, matches no branch, so the flags keep
        /// their prior values.
        /// </summary>
        public void SetSubmit(string Setting)
        {
            // Setting "10": an order with status "0" gets Is10 without IsCancel, an order with
            // status "10" gets both, and any other status gets neither.
            if (Setting == "10")
            {
                if(Status=="0")
                {
                    IsCancel = false;
                    Is10 = true;
                }
                else if (Status == "10")
                {
                    IsCancel = true;
                    Is10 = true;
                }
                else
                {
                    IsCancel = false;
                    Is10 = false;
                }
                // Every flag that does not belong to Setting "10" is cleared, so a previous call
                // with another Setting leaves nothing behind.
                Is20 = false;
                Is30 = false;
                Is40 = false;
                Is50 = false;
                Is301 = false;
                Is401 = false;
                Is501 = false;
            }
            else if (Setting == "20")
            {
                // Setting "20" with status "10" enables Is20 and locks editing. This replaces the
                // IsEdit=true and IsReadOnly=false that SetStatus gave status "10".
                if (Status == "10")
                {
                    IsCancel = false;
                    Is20 = true;
                    IsEdit = false;
                    IsReadOnly = true;
                }
                else if (Status == "20")
                {
                    // Status "20" here yields IsCancel only, with Is20 off. Because all the other
                    // action flags are also cleared, HisRemarkIsEnable ends up false.
                    IsCancel = true;
                    Is20 = false;
                }
                else
                {
                    IsCancel = false;
                    Is20 = false;
                }
                Is10 = false;
                Is30 = false;
                Is40 = false;
                Is50 = false;
                Is301 = false;
                Is401 = false;
                Is501 = false;
            }
            else if (Setting == "30")
            {
                // For Setting "30" and above, the status is not consulted at all; IsCancel is
                // always true.
                IsCancel = true;
                Is10 = false;
                Is20 = false;
                Is30 = true;
                Is40 = false;
                Is50 = false;
                Is301 = true;
                Is401 = false;
                Is501 = false;
            }
            else if (Setting == "40")
            {
                // Setting "40" keeps Is30 on along with Is40, but swaps the single-stage flag from
                // Is301 to Is401.
                IsCancel = true;
                Is10 = false;
                Is20 = false;
                Is30 = true;
                Is40 = true;
                Is50 = false;
                Is301 = false;
                Is401 = true;
                Is501 = false;
            }
            else if (Setting == "50")
            {
                // Setting "50" turns on all three cumulative flags Is30, Is40 and Is50, plus
                // Is501.
                IsCancel = true;
                Is10 = false;
                Is20 = false;
                Is30 = true;
                Is40 = true;
                Is50 = true;
                Is301 = false;
                Is401 = false;
                Is501 = true;
            }
            // The editor is enabled by any single-stage action flag, but not by the cumulative
            // Is30, Is40 or Is50. Example: Setting "10" with status "20" clears everything, so the
            // result is false. Note that is10 is read from the field here, which holds the same
            // value as Is10.
            if (is10 || Is20 || Is301 || Is401 || Is501)
            {
                HisRemarkIsEnable = true;
            }
            else
            {
                HisRemarkIsEnable = false;
            }
        }

        #endregion Method
    }

    /// <summary>
    /// 维修单视图模型
    /// </summary>
    public class RepairOrderViewModel : BaseViewModel<RepairOrder>
    {
        /// <summary>
        /// The collection is created once here and only cleared and refilled later. Bindings that
        /// captured it therefore keep working across reloads.
        /// </summary>
        public RepairOrderViewModel() 
        {
            repairOrderList = new ObservableCollection<RepairOrder>();
        }

        /// <summary>
        /// A public settable auto-property. Replacing the instance is not announced through
        /// SetProperty, so only changes made inside the collection reach the view.
        /// </summary>
        public ObservableCollection<RepairOrder> repairOrderList { get; set; }

        /// <summary>
        /// True when the load failed, returned no table or returned no rows; ShowListItemsMsg then
        /// holds the text to display.
        /// </summary>
        bool _isShowEmptyListItems;
        public bool IsShowEmptyListItems
        {
            get { return _isShowEmptyListItems; }
            set { SetProperty(ref _isShowEmptyListItems, value); }
        }

        /// <summary>
        /// Holds either an exception message or the "NotContext" text fetched from the session.
        /// </summary>
        string _showListItemsMsg;
        public string ShowListItemsMsg
        {
            get { return _showListItemsMsg; }
            set { SetProperty(ref _showListItemsMsg, value); }
        }

        /// <summary>
        /// Optional device code. When it is not blank, GetRepairOrderList keeps only rows whose
        /// DeviceCode equals it.
        /// </summary>
        string _code;
        public string Code
        {
            get
            {
                return _code;
            }
            set
            {
                SetProperty(ref _code, value);
            }
        }

        /// <summary>
        /// Meant for paging. The only caller of BindRows passes psize 0, so a load always leaves it
        /// false.
        /// </summary>
        bool _isshowmore;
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
        /// Selects both the query in GetRepairOrderList and the flag rules in SetSubmit for every
        /// loaded row. Values other than "20" to "50" use the site-based query.
        /// </summary>
        public string Setting { get; internal set; }

        /// <summary>
        /// Builds one SELECT over VW_MRO_RepairOrder, optionally wraps it with a device filter, and
        /// runs it through the session. Binding happens in a continuation that is posted to the
        /// main thread. The awaited task can therefore complete before the list is refilled.
        /// </summary>
        public async System.Threading.Tasks.Task GetRepairOrderList()
        {
            try
            {
                string strWhere = string.Empty;
                // The user id is converted to a string with a null fallback, and each single quote
                // is doubled so the id can sit inside the quoted literals built below.
                string userId = (Convert.ToString(JALRANO.Core.AppData.session.CurrentUser.UserID) ?? string.Empty).Replace("'", "''");
                // Setting "20" builds the query from the status codes '10' and '20' and the
                // ResponseUser condition exactly as written. Settings "30", "40" and "50" each
                // take the creator's orders at one status: '20', '30' and '40' respectively.
                if(Setting=="20")
                {
                    strWhere = string.Format("select * from [dbo].[VW_MRO_RepairOrder] where status ='10' or status ='20' and ResponseUser='{0}'",
                        userId);
                }
                else if (Setting == "30")
                {
                    strWhere = string.Format("select * from [VW_MRO_RepairOrder] where CreateUser='{0}' and Status in('20')",
                        userId);
                }
                else if (Setting == "40")
                {
                    strWhere = string.Format("select * from [VW_MRO_RepairOrder] where CreateUser='{0}' and Status = '30'",
                        userId);
                }
                else if (Setting == "50")
                {
                    strWhere = string.Format("select * from [VW_MRO_RepairOrder] where CreateUser='{0}' and Status = '40'",
                        userId);
                }
                else
                {
                    // The default query is not tied to a status. It keeps orders whose SiteCode
                    // appears in VW_MDC_SiteValid for this user.
                    strWhere = string.Format("select * from [dbo].[VW_MRO_RepairOrder] where SiteCode in(select SiteCode from VW_MDC_SiteValid where UserID='"+ userId + "')");
                }
                
                // Every branch above assigns a non-empty query, so this return is not reached with
                // the current branches.
                if (string.IsNullOrWhiteSpace(strWhere))
                {
                    return;
                }
                // Stays null when no device filter applies, so GetData receives null parameters in
                // that case.
                System.Collections.Generic.Dictionary<string, object> dic = null;
                // Filtering the finished query as a subquery works the same way for every Setting
                // branch. The code travels as the named parameter @Code, not as text joined into
                // the SQL.
                if (!string.IsNullOrWhiteSpace(Code))
                {
                    // The search box (or a scan) keeps the orders of that device.
                    strWhere = "select * from (" + strWhere + ") t where DeviceCode = @Code";
                    dic = new System.Collections.Generic.Dictionary<string, object> { { "Code", Code } };
                }
                // The continuation runs after GetData finishes. Exceptions from building the query
                // or calling GetData are caught below; an exception thrown inside the continuation
                // is not.
                await JALRANO.Core.AppData.session.GetData(strWhere, dic).ContinueWith((a) =>
                {
                    // IsCompleted is also true for faulted and cancelled tasks, so reaching Result
                    // is the step that decides whether a row set is available.
                    if (a.IsCompleted)
                    {
                        // isRefsh true clears the list before adding rows, and psize 0 turns off
                        // the page-size check. The call is marshalled to the UI thread because it
                        // changes a bound ObservableCollection.
                        Xamarin.Forms.Device.BeginInvokeOnMainThread(() => BindRows(a.Result, true, 0));
                    }
                });
 
            }
            catch (Exception ex)
            {
                // A failure shows the exception message in place of the list. Rows that were
                // already bound stay in repairOrderList.
                IsShowEmptyListItems = true;
                ShowListItemsMsg = ex.Message;
            }
        }

        /// <summary>
        /// Copies the rows of the "Table" array into RepairOrder items. A null result, an empty
        /// object or one without "Table" shows the "NotContext" message and leaves repairOrderList
        /// untouched.
        /// </summary>
        private async void BindRows(JObject sqlvalue, bool isRefsh, int psize)
        {
            if (sqlvalue != null && sqlvalue.Count > 0&& sqlvalue.ContainsKey("Table"))
            {
                try
                {
                    var returnArray = sqlvalue["Table"].ToArray();
                    // Clearing happens only after "Table" is known to exist. A reply without a
                    // table therefore keeps the previous rows on screen.
                    if (isRefsh)
                    {
                        repairOrderList.Clear();
                    }
                    // A full page signals that more rows may exist. Example: psize 20 with 20 rows
                    // sets IsShowMore, while 13 rows or psize 0 clears it.
                    if (psize > 0 && returnArray.Length == psize)
                    {
                        IsShowMore = true;
                    }
                    else
                    {
                        IsShowMore = false;
                    }
                    // Each field is read with Common.ConvertTo and a default: an empty string for
                    // text, DateTime.Now for dates and 0 for Qty. Missing columns therefore never
                    // leave nulls in the strings.
                    foreach (JToken item in returnArray)
                    {
                        RepairOrder modelconfig = new RepairOrder();
                        modelconfig.ID = Common.ConvertTo<string>(item["ID"], string.Empty);
                        modelconfig.Number = Common.ConvertTo<string>(item["Number"], string.Empty);
                        // Assigning Status runs SetStatus straight away, which sets StatusColor,
                        // IsEdit and IsReadOnly before SetSubmit is called further down.
                        modelconfig.Status = Common.ConvertTo<string>(item["Status"], string.Empty);
                        modelconfig.SiteCode = Common.ConvertTo<string>(item["SiteCode"], string.Empty);
                        modelconfig.SiteName = Common.ConvertTo<string>(item["SiteName"], string.Empty);

                        modelconfig.DepartmentCode = Common.ConvertTo<string>(item["DepartmentCode"], string.Empty);
                        modelconfig.DepartmentName = Common.ConvertTo<string>(item["DepartmentName"], string.Empty);
                        modelconfig.StaffCode = Common.ConvertTo<string>(item["StaffCode"], string.Empty);
                        modelconfig.StaffName = Common.ConvertTo<string>(item["StaffName"], string.Empty);
                        // A missing date becomes the time of loading, so an unset date column
                        // looks the same as a real time near the load.
                        modelconfig.CreateDate = Common.ConvertTo<DateTime>(item["CreateDate"], DateTime.Now);
                        modelconfig.ReportDate = Common.ConvertTo<DateTime>(item["ReportDate"], DateTime.Now);
                        modelconfig.ReportTime = Common.ConvertTo<DateTime>(item["ReportTime"], DateTime.Now);
                        modelconfig.FaultType = Common.ConvertTo<string>(item["FaultType"], string.Empty);
                        modelconfig.FaultLevel = Common.ConvertTo<string>(item["FaultLevel"], string.Empty);
                        modelconfig.FaultContent = Common.ConvertTo<string>(item["FaultContent"], string.Empty);
                        modelconfig.Remark = Common.ConvertTo<string>(item["Remark"], string.Empty);
                        modelconfig.HisRemark = Common.ConvertTo<string>(item["HisRemark"], string.Empty);
                        // ConvertTo<int> drops any fraction the column might carry before the
                        // value widens to the decimal Qty.
                        modelconfig.Qty= Common.ConvertTo<int>(item["Qty"], 0);
                        modelconfig.DeviceCode= Common.ConvertTo<string>(item["DeviceCode"], string.Empty);
                        modelconfig.DeviceName= Common.ConvertTo<string>(item["DeviceName"], string.Empty);
                        modelconfig.ResponseUser = Common.ConvertTo<string>(item["ResponseUser"], string.Empty);
                        modelconfig.ResponseTime = Common.ConvertTo<DateTime>(item["ResponseTime"], DateTime.Now);
                        modelconfig.ArrivalUser = Common.ConvertTo<string>(item["ArrivalUser"], string.Empty);
                        modelconfig.ArrivalTime = Common.ConvertTo<DateTime>(item["ArrivalTime"], DateTime.Now);
                        modelconfig.RepaireUser = Common.ConvertTo<string>(item["RepaireUser"], string.Empty);
                        modelconfig.RepaireTime = Common.ConvertTo<DateTime>(item["RepaireTime"], DateTime.Now);
                        modelconfig.ConfirmUser = Common.ConvertTo<string>(item["ConfirmUser"], string.Empty);
                        modelconfig.ConfirmTime = Common.ConvertTo<DateTime>(item["ConfirmTime"], DateTime.Now);
                        // This must come after Status is assigned. The Setting "20" branch reads
                        // Status and overrides the edit flags that SetStatus set.
                        modelconfig.SetSubmit(Setting);
                        // Every item gets the same collection instance, the one that is cleared
                        // and refilled on reload.
                        modelconfig.ParentCollection = repairOrderList;
                        repairOrderList.Add(modelconfig);
                    }
                    // The count includes rows kept from a previous call when isRefsh is false. The
                    // only caller passes true, so here it counts just the rows bound in this call.
                    if (repairOrderList.Count > 0)
                    {
                        IsShowEmptyListItems = false;
                    }
                    else
                    {
                        IsShowEmptyListItems = true;
                        // The text comes from the session by the key "NotContext" and is fetched
                        // asynchronously. This async void method can therefore return to the
                        // dispatcher before the message is set.
                        ShowListItemsMsg = await JALRANO.Core.AppData.session.GetMsg("NotContext");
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
                // The no-table case shows the same "NotContext" text as an empty table. Unlike the
                // empty-table case, the previous rows remain in the list.
                IsShowEmptyListItems = true;
                ShowListItemsMsg = await JALRANO.Core.AppData.session.GetMsg("NotContext");
            }
        }

    }
}
