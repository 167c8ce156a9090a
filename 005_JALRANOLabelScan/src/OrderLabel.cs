/*
 * Holds the bindable state for label scanning: a label number, box count, quantity, destination,
 * location, remark, work order, day count and rebate, plus messages, button captions and a part
 * image. Each property reads its private field directly, and each setter writes only through the
 * inherited SetProperty, which gets the field by reference. Many values have sibling members with
 * the same prefix: a Title caption, an IsEnabled flag and, for some, an IsEdit, IsVisiabled or
 * Color member. No member reads another, so callers may set them in any order.
 */
using JALRANO.Core;
using Xamarin.Forms;

namespace JALRANO.LabelScan
{
    /// <summary>
    /// 标签扫描视图模型
    /// </summary>
    public class OrderLabel : BaseViewModel<OrderLabel>
    {
        #region 私有变量

        /// <summary>
        /// Number and FuncType have no caption or enable flags, unlike most of the fields that
        /// follow.
        /// </summary>
        private string _number;
        private string _functype;

        /// <summary>
        /// The label-number group is the value, its caption, whether it accepts input, and the
        /// colour it is drawn in.
        /// </summary>
        private string _labelid;
        private string _labelidtitle;
        private bool _labelidisenable;
        private Color _labelidcolor;

        /// <summary>
        /// The box count is an int, while Qty and Rebate are decimal, so fractional quantities fit
        /// only in those two.
        /// </summary>
        private int _qtybox;
        private string _qtyboxtitle;

        /// <summary>
        /// _tosite backs ToSiteCode, and the property declarations list ToSiteCode before ToWH, the
        /// reverse of this field order.
        /// </summary>
        private string _towh;
        private string _tosite;
        private string _tolocation;
        private string _tolocationtitle;
        private bool _tolocationisenable;
        private bool _tolocationisedit;

        private string _remark;
        private string _remarktitle;
        private bool _remarkisenable;


        /// <summary>
        /// The quantity group adds a visibility flag to its enable flag, so the quantity can be
        /// hidden as well as locked.
        /// </summary>
        private decimal _qty;
        private string _qtytitle;
        private bool _qtyisenable;
        private bool _qtyisvisiabled;

        private decimal _rebate;
        private string _rebatetitle;
        /// <summary>
        /// The work-order group has the same shape as the quantity group: value, caption, enable
        /// flag and visibility flag.
        /// </summary>
        private string _req;
        private string _reqtitle;
        private bool _reqisenable;
        private bool _reqisvisiable;
        /// <summary>
        /// ScanMsg and Msg have separate backing fields even though their doc comments match, so
        /// setting one leaves the other unchanged.
        /// </summary>
        private string _scanmsg;
        private string _msg;
        private Color _msgcolor;

        private string _submittitle;
        private string _canceltitle;
        private string _histtitle;
        private string _notclosenbrtitle;

        /// <summary>
        /// These three are per-label markers and an image; none of them has a caption or enable
        /// flag.
        /// </summary>
        private bool _isdelete;
        private bool _isfifo;
        private ImageSource _partimage;

        /// <summary>
        /// The day group mirrors the location group: value, caption, enable flag and an IsEdit
        /// flag.
        /// </summary>
        private int _day;
        private string _daytitle;
        private bool _dayisenable;
        private bool _dayisedit;

        /// <summary>
        /// The selection state lives on the item itself, so each instance carries its own checked
        /// flag.
        /// </summary>
        private bool _isCheck;

        private string _mid;
        #endregion

        /// <summary>
        /// The constructor assigns nothing, so strings start null, numbers start at 0 and every
        /// bool starts false. Nothing in this class sets the flags, so every enable, edit and
        /// visibility flag stays false until it is assigned.
        /// </summary>
        public OrderLabel()
        {

        }

        #region 常规属性

        public string Number
        {
            get { return _number; }
            // Passing the field by ref is the only way the value reaches the field, because no
            // setter assigns it directly.
            set { SetProperty(ref _number, value); }
        }

        public string FuncType
        {
            get { return _functype; }
            set { SetProperty(ref _functype, value); }
        }

        /// <summary>
        /// 标签号
        /// </summary>
        public string LabelID
        {
            get { return _labelid; }
            // Only the label value is stored here; its caption, enable flag and colour are
            // separate properties, so changing it leaves those unchanged.
            set { SetProperty(ref _labelid, value); }
        }

        /// <summary>
        /// 标签号-表头
        /// </summary>
        public string LabelIDTitle
        {
            get { return _labelidtitle; }
            set { SetProperty(ref _labelidtitle, value); }
        }

        /// <summary>
        /// 标签号允许输入
        /// </summary>
        public bool LabelIDIsEnabled
        {
            get { return _labelidisenable; }
            set { SetProperty(ref _labelidisenable, value); }
        }

        /// <summary>
        /// 标签号颜色
        /// </summary>
        public Xamarin.Forms.Color LabelIDColor
        {
            // This uses the same Xamarin.Forms Color type as the field; it is spelled out in full
            // only here and on MsgColor.
            get { return _labelidcolor; }
            set { SetProperty(ref _labelidcolor, value); }
        }


        /// <summary>
        /// 箱数
        /// </summary>
        public int QtyBox
        {
            get { return _qtybox; }
            // The count is stored as given, with no range check, so negative values are kept.
            set { SetProperty(ref _qtybox, value); }
        }

        /// <summary>
        /// 箱数带出
        /// </summary>
        public string QtyBoxTitle
        {
            get { return _qtyboxtitle; }
            set { SetProperty(ref _qtyboxtitle, value); }
        }

        /// <summary>
        /// 目的地
        /// </summary>
        public string ToSiteCode
        {
            get { return _tosite; }
            // The site code and warehouse are independent strings; setting one does not clear or
            // check the other.
            set { SetProperty(ref _tosite, value); }
        }

        /// <summary>
        /// 目的地仓库
        /// </summary>
        public string ToWH
        {
            get { return _towh; }
            set { SetProperty(ref _towh, value); }
        }

        /// <summary>
        /// 储位
        /// </summary>
        public string ToLocation
        {
            get { return _tolocation; }
            // The location value keeps no link to ToLocationIsEdit or ToLocationIsEnabled; it is
            // stored even while both flags are false.
            set { SetProperty(ref _tolocation, value); }
        }


        /// <summary>
        /// 储位-表头
        /// </summary>
        public string ToLocationTitle
        {
            get { return _tolocationtitle; }
            set { SetProperty(ref _tolocationtitle, value); }
        }


        /// <summary>
        /// 储位允许输入
        /// </summary>
        public bool ToLocationIsEnabled
        {
            get { return _tolocationisenable; }
            // This flag and ToLocationIsEdit are separate booleans, so any mix of the two can be
            // set.
            set { SetProperty(ref _tolocationisenable, value); }
        }

        /// <summary>
        /// 储位是否要输入
        /// </summary>
        public bool ToLocationIsEdit
        {
            get { return _tolocationisedit; }
            set { SetProperty(ref _tolocationisedit, value); }
        }

        /// <summary>
        /// 扫描信息
        /// </summary>
        public string ScanMsg
        {
            get { return _scanmsg; }
            set { SetProperty(ref _scanmsg, value); }
        }

        /// <summary>
        /// 扫描信息
        /// </summary>
        public string Msg
        {
            get { return _msg; }
            // The general message shares MsgColor for its colour; nothing here ties the two
            // together, so callers set both.
            set { SetProperty(ref _msg, value); }
        }

        /// <summary>
        /// 按钮提交
        /// </summary>
        public string SubmitTitle
        {
            get { return _submittitle; }
            // The four button captions are plain strings; they store the text only and hold no
            // command.
            set { SetProperty(ref _submittitle, value); }
        }

        /// <summary>
        /// 按钮取消
        /// </summary>
        public string CancelTitle
        {
            get { return _canceltitle; }
            set { SetProperty(ref _canceltitle, value); }
        }


        /// <summary>
        /// 历史
        /// </summary>
        public string HistTitle
        {
            get { return _histtitle; }
            set { SetProperty(ref _histtitle, value); }
        }

        /// <summary>
        /// 未关单任务单
        /// </summary>
        public string NotCloseNbrTitle
        {
            get { return _notclosenbrtitle; }
            set { SetProperty(ref _notclosenbrtitle, value); }
        }

        /// <summary>
        /// 扫描信息显示颜色
        /// </summary>
        public Xamarin.Forms.Color MsgColor
        {
            get { return _msgcolor; }
            // The default Color value stays in place until a caller assigns one.
            set { SetProperty(ref _msgcolor, value); }
        }

        /// <summary>
        /// 客户简短特性
        /// </summary>
        public string Remark
        {
            get { return _remark; }
            // The remark is stored as given; null and empty both reach the field unchanged.
            set { SetProperty(ref _remark, value); }
        }

        /// <summary>
        /// 客户简短特性-表头
        /// </summary>
        public string RemarkTitle
        {
            get { return _remarktitle; }
            set { SetProperty(ref _remarktitle, value); }
        }

        /// <summary>
        /// 客户简短特性输入
        /// </summary>
        public bool RemarkIsEnabled
        {
            get { return _remarkisenable; }
            set { SetProperty(ref _remarkisenable, value); }
        }

        /// <summary>
        /// 工单
        /// </summary>
        public string Req
        {
            get { return _req; }
            // The work-order text is kept even while ReqIsVisiabled is false, so hiding the field
            // does not clear it.
            set { SetProperty(ref _req, value); }
        }

        /// <summary>
        /// 工单标题
        /// </summary>
        public string ReqTitle
        {
            get { return _reqtitle; }
            set { SetProperty(ref _reqtitle, value); }
        }

        /// <summary>
        /// 工单是否允许输入
        /// </summary>
        public bool ReqIsEnabled
        {
            get { return _reqisenable; }
            set { SetProperty(ref _reqisenable, value); }
        }

        /// <summary>
        /// 工单是否显示
        /// </summary>
        public bool ReqIsVisiabled
        {
            get { return _reqisvisiable; }
            set { SetProperty(ref _reqisvisiable, value); }
        }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty
        {
            get { return _qty; }
            // A decimal keeps quantities such as 2.5 exact, with no binary rounding.
            set { SetProperty(ref _qty, value); }
        }

        /// <summary>
        /// 数量当参考
        /// </summary>
        public string QtyTitle
        {
            get { return _qtytitle; }
            set { SetProperty(ref _qtytitle, value); }
        }

        /// <summary>
        /// 数量允许输入
        /// </summary>
        public bool QtyIsEnabled
        {
            get { return _qtyisenable; }
            set { SetProperty(ref _qtyisenable, value); }
        }

        /// <summary>
        /// 数量是否显示
        /// </summary>
        public bool QtyIsVisiabled
        {
            get { return _qtyisvisiabled; }
            set { SetProperty(ref _qtyisvisiabled, value); }
        }


        /// <summary>
        /// 扣回超发数
        /// </summary>
        public decimal Rebate
        {
            get { return _rebate; }
            // The rebate uses decimal like Qty but has no enable or visibility flag, only a
            // caption.
            set { SetProperty(ref _rebate, value); }
        }

        /// <summary>
        /// 扣回超发数
        /// </summary>
        public string RebateTitle
        {
            get { return _rebatetitle; }
            set { SetProperty(ref _rebatetitle, value); }
        }

        /// <summary>
        /// 是否删除
        /// </summary>
        public bool IsDelete
        {
            get { return _isdelete; }
            // IsDelete and IsFIFO are independent booleans; neither is checked against the other
            // here.
            set { SetProperty(ref _isdelete, value); }
        }

        /// <summary>
        /// 是否FIFO
        /// </summary>
        public bool IsFIFO
        {
            get { return _isfifo; }
            set { SetProperty(ref _isfifo, value); }
        }


        /// <summary>
        /// 加载图片
        /// </summary>
        public ImageSource PartImage
        {
            get { return _partimage; }
            // The image source is stored as a reference; a null value is accepted and stored.
            set { SetProperty(ref _partimage, value); }
        }

        /// <summary>
        /// 天数
        /// </summary>
        public int Day
        {
            get { return _day; }
            // The day count is an int with no bounds, so 0 and negative values are kept as set.
            set { SetProperty(ref _day, value); }
        }

        /// <summary>
        /// 天数-表头
        /// </summary>
        public string DayTitle
        {
            get { return _daytitle; }
            set { SetProperty(ref _daytitle, value); }
        }

        /// <summary>
        /// 天数输入
        /// </summary>
        public bool DayIsEnabled
        {
            get { return _dayisenable; }
            set { SetProperty(ref _dayisenable, value); }
        }

        /// <summary>
        /// 天数是否要输入
        /// </summary>
        public bool DayIsEdit
        {
            get { return _dayisedit; }
            // This flag works like ToLocationIsEdit, and nothing in this class ties it to
            // DayIsEnabled.
            set { SetProperty(ref _dayisedit, value); }
        }

        /// <summary>
        /// 是否选中列表
        /// </summary>
        public bool IsCheck
        {
            get { return _isCheck; }
            // Each instance holds its own checked state, so checking one item leaves the others
            // unchanged.
            set { SetProperty(ref _isCheck, value); }
        }

        /// <summary>
        /// 客制化,
        /// </summary>
        public string MID
        {
            get { return _mid; }
            // MID is a plain string with no caption or flags; it is stored as given.
            set { SetProperty(ref _mid, value); }
        }
        #endregion
    }
}
