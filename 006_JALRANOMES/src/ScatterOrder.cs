using System;
using System.Collections.ObjectModel;
using JALRANO.Core;
using Xamarin.Forms;

namespace JALRANO.MES
{
    /// <summary>
    /// 工序工票: one work ticket (a process step of an executive order at a work station), as the ticket lists, the
    /// launch and dispatch pages and the check pages bind it. Setting ScatterOrderStatus also sets its colour and the
    /// flags the list rows show: a "New" row (a step not yet ticketed) can be created, a "Release" ticket dispatched.
    /// </summary>
    public class ScatterOrder : BaseViewModel<ScatterOrder>
    {
        private string _id;
        public string ID { get => _id; set => SetProperty(ref _id, value); }
        private string _number;
        public string Number { get => _number; set => SetProperty(ref _number, value); }

        private string _scatterorderstatus;
        /// <summary>Release, Register, Start, Pause, Stop, Complete, Inspected; New for a step with no ticket yet.</summary>
        public string ScatterOrderStatus
        {
            get => _scatterorderstatus;
            set
            {
                SetProperty(ref _scatterorderstatus, value);
                ScatterOrderStatusColor = StatusColor(value);
                IsNew = value == "New";
                IsUpdate = !IsNew;
                IsDispatch = value == "Release";
            }
        }
        private Color _scatterorderstatuscolor;
        public Color ScatterOrderStatusColor { get => _scatterorderstatuscolor; set => SetProperty(ref _scatterorderstatuscolor, value); }
        private bool _isnew;
        /// <summary>新建: the ticket is still to be created.</summary>
        public bool IsNew { get => _isnew; set => SetProperty(ref _isnew, value); }
        private bool _isupdate;
        /// <summary>The ticket exists: its number is shown.</summary>
        public bool IsUpdate { get => _isupdate; set => SetProperty(ref _isupdate, value); }
        private bool _isdispatch;
        /// <summary>生产派工: a released ticket can be dispatched.</summary>
        public bool IsDispatch { get => _isdispatch; set => SetProperty(ref _isdispatch, value); }

        private string _partcode;
        public string PartCode { get => _partcode; set => SetProperty(ref _partcode, value); }
        private string _partname;
        public string PartName { get => _partname; set => SetProperty(ref _partname, value); }
        private string _partspec;
        public string PartSpec { get => _partspec; set => SetProperty(ref _partspec, value); }
        private string _sitecode;
        public string SiteCode { get => _sitecode; set => SetProperty(ref _sitecode, value); }
        private string _sitename;
        public string SiteName { get => _sitename; set => SetProperty(ref _sitename, value); }
        private string _workstationcode;
        public string WorkStationCode { get => _workstationcode; set => SetProperty(ref _workstationcode, value); }
        private string _workstationname;
        public string WorkStationName { get => _workstationname; set => SetProperty(ref _workstationname, value); }

        private DateTime _createdate;
        public DateTime CreateDate { get => _createdate; set => SetProperty(ref _createdate, value); }
        private DateTime? _startdate;
        public DateTime? StartDate { get => _startdate; set => SetProperty(ref _startdate, value); }
        private DateTime _planenddate;
        public DateTime PlanEndDate { get => _planenddate; set => SetProperty(ref _planenddate, value); }
        private DateTime? _enddate;
        public DateTime? EndDate { get => _enddate; set => SetProperty(ref _enddate, value); }

        private string _processstep;
        public string ProcessStep { get => _processstep; set => SetProperty(ref _processstep, value); }
        private string _processstepdescription;
        public string ProcessStepDescription { get => _processstepdescription; set => SetProperty(ref _processstepdescription, value); }
        private string _processstepcode;
        public string ProcessStepCode { get => _processstepcode; set => SetProperty(ref _processstepcode, value); }
        private string _processstepname;
        public string ProcessStepName { get => _processstepname; set => SetProperty(ref _processstepname, value); }
        private string _processtype;
        public string ProcessType { get => _processtype; set => SetProperty(ref _processtype, value); }
        private string _processtypename;
        public string ProcessTypeName { get => _processtypename; set => SetProperty(ref _processtypename, value); }

        private decimal _qty;
        /// <summary>加工数量</summary>
        public decimal Qty { get => _qty; set => SetProperty(ref _qty, value); }
        private decimal _pqty;
        /// <summary>派工数量: the quantity to dispatch or create, at first the ticket's quantity.</summary>
        public decimal PQty { get => _pqty; set => SetProperty(ref _pqty, value); }
        private decimal _okqty;
        public decimal OKQty { get => _okqty; set => SetProperty(ref _okqty, value); }
        private decimal _ngqty;
        public decimal NGQty { get => _ngqty; set => SetProperty(ref _ngqty, value); }
        private decimal _weight;
        public decimal Weight { get => _weight; set => SetProperty(ref _weight, value); }
        private decimal _soweight;
        public decimal SOWeight { get => _soweight; set => SetProperty(ref _soweight, value); }
        private bool _isreportwriteweight;
        /// <summary>A report of this ticket must give a weight.</summary>
        public bool IsReportWriteWeight { get => _isreportwriteweight; set => SetProperty(ref _isreportwriteweight, value); }
        private bool _isnewwriteweight;
        /// <summary>A new ticket must give its weight.</summary>
        public bool IsNewWriteWeight { get => _isnewwriteweight; set => SetProperty(ref _isnewwriteweight, value); }
        private bool _isreadqty;
        public bool IsReadQty { get => _isreadqty; set => SetProperty(ref _isreadqty, value); }
        private bool _iseditqty;
        /// <summary>The report's quantities are being typed (the first tap of 完工报工).</summary>
        public bool IsEditQty { get => _iseditqty; set => SetProperty(ref _iseditqty, value); }

        private string _busercode;
        /// <summary>The responsible (security) staff.</summary>
        public string BUserCode { get => _busercode; set => SetProperty(ref _busercode, value); }
        private string _deviceid;
        public string DeviceID { get => _deviceid; set => SetProperty(ref _deviceid, value); }
        private string _devicecode;
        public string DeviceCode { get => _devicecode; set => SetProperty(ref _devicecode, value); }
        private string _devicename;
        public string DeviceName { get => _devicename; set => SetProperty(ref _devicename, value); }
        private string _toolingfixturecode;
        public string ToolingFixtureCode { get => _toolingfixturecode; set => SetProperty(ref _toolingfixturecode, value); }
        private string _toolingfixturename;
        public string ToolingFixtureName { get => _toolingfixturename; set => SetProperty(ref _toolingfixturename, value); }
        private int _shiftid;
        public int ShiftID { get => _shiftid; set => SetProperty(ref _shiftid, value); }
        private string _shiftcode;
        public string ShiftCode { get => _shiftcode; set => SetProperty(ref _shiftcode, value); }
        private string _shiftname;
        public string ShiftName { get => _shiftname; set => SetProperty(ref _shiftname, value); }
        private string _workcenterid;
        public string WorkCenterID { get => _workcenterid; set => SetProperty(ref _workcenterid, value); }
        private string _workcentercode;
        public string WorkCenterCode { get => _workcentercode; set => SetProperty(ref _workcentercode, value); }
        private string _workcentername;
        public string WorkCenterName { get => _workcentername; set => SetProperty(ref _workcentername, value); }
        private string _shiftgroup;
        public string ShiftGroup { get => _shiftgroup; set => SetProperty(ref _shiftgroup, value); }
        private string _shiftgroupname;
        public string ShiftGroupName { get => _shiftgroupname; set => SetProperty(ref _shiftgroupname, value); }

        private string _reportworkmethod;
        /// <summary>报工方式: Manual for a report by hand.</summary>
        public string ReportWorkMethod { get => _reportworkmethod; set => SetProperty(ref _reportworkmethod, value); }
        private bool _issubmitted;
        /// <summary>完工报工 is offered.</summary>
        public bool IsSubmitted { get => _issubmitted; set => SetProperty(ref _issubmitted, value); }
        private bool _iscarrydown;
        /// <summary>贯通工序: the ticket carries on from another's.</summary>
        public bool IsCarryDown { get => _iscarrydown; set => SetProperty(ref _iscarrydown, value); }
        private bool _isoutsource;
        public bool IsOutsource { get => _isoutsource; set => SetProperty(ref _isoutsource, value); }
        private string _suppliercode;
        public string SupplierCode { get => _suppliercode; set => SetProperty(ref _suppliercode, value); }
        private string _suppliername;
        public string SupplierName { get => _suppliername; set => SetProperty(ref _suppliername, value); }

        private string _submitedstatus;
        /// <summary>The status a report gives (MES_ProcessStatus: Normal, Complete).</summary>
        public string SubmitedStatus { get => _submitedstatus; set => SetProperty(ref _submitedstatus, value); }
        private string _submitedstatusname;
        public string SubmitedStatusName { get => _submitedstatusname; set => SetProperty(ref _submitedstatusname, value); }
        private string _completeuser;
        /// <summary>The staff who did the reported work.</summary>
        public string CompleteUser { get => _completeuser; set => SetProperty(ref _completeuser, value); }
        private string _completeusername;
        public string CompleteUserName { get => _completeusername; set => SetProperty(ref _completeusername, value); }

        private string _completestatus;
        /// <summary>A traced PID's status at this ticket, named and coloured as ticket statuses are.</summary>
        public string CompleteStatus
        {
            get => _completestatus;
            set
            {
                SetProperty(ref _completestatus, value);
                OnPropertyChanged(nameof(CompleteStatusName));
                OnPropertyChanged(nameof(CompleteStatusColor));
            }
        }
        public string CompleteStatusName => StatusName(CompleteStatus);
        public Color CompleteStatusColor => StatusColor(CompleteStatus);

        /// <summary>The list the ticket is shown in (a voided ticket leaves it).</summary>
        public ObservableCollection<ScatterOrder> ParentCollection { get; set; }

        /// <summary>
        /// The colour of a ticket status, as Salary and ExecutiveOrder colour theirs: Release warns; Register, Complete and
        /// Inspected succeed; Pause and Stop are errors; Start, New and the rest are messages.
        /// </summary>
        internal static Color StatusColor(string status)
        {
            string key = status == "Release" ? "WarningColor"
                : status == "Register" || status == "Complete" || status == "Inspected" ? "SucessColor"
                : status == "Pause" || status == "Stop" ? "ErrorColor" : "MsgColor";
            return Application.Current != null && Application.Current.Resources.TryGetValue(key, out var color) ? (Color)color : Color.Default;
        }

        /// <summary>The name of a ticket status in the MES_ScatterOrderStatus list box (the pages load it).</summary>
        internal static string StatusName(string status)
        {
            return string.IsNullOrEmpty(status) ? "" : AppData.session.GetListBoxValue("MES_ScatterOrderStatus", status, null);
        }
    }

    /// <summary>A traced product label (PID): its site, its status along the tickets, when it was made.</summary>
    public class ProcessLabel : BaseViewModel<ProcessLabel>
    {
        private string _pid;
        public string PID { get => _pid; set => SetProperty(ref _pid, value); }
        private string _sitecode;
        public string SiteCode { get => _sitecode; set => SetProperty(ref _sitecode, value); }
        private string _sitename;
        public string SiteName { get => _sitename; set => SetProperty(ref _sitename, value); }
        private DateTime _createdate;
        public DateTime CreateDate { get => _createdate; set => SetProperty(ref _createdate, value); }
        private string _status;
        public string Status
        {
            get => _status;
            set
            {
                SetProperty(ref _status, value);
                OnPropertyChanged(nameof(StatusName));
                OnPropertyChanged(nameof(StatusColor));
            }
        }
        public string StatusName => ScatterOrder.StatusName(Status);
        public Color StatusColor => ScatterOrder.StatusColor(Status);
    }
}
