/*
 * Holds the state of one data-entry form as a flat set of properties, with no logic beyond storing
 * values. Most input fields come as a group: the value, a ...Title caption, an ...IsEnabled flag
 * and sometimes an ...IsVisiabled flag. This lets a page relabel, lock or hide a field by setting
 * its siblings. Every setter hands the new value to SetProperty inherited from BaseViewModel, so
 * any change handling lives in the base class, not here. The LabelSpecCoe enum beside the class
 * lists kinds of label.
 */
using Xamarin.Forms;
using JALRANO.Core;

namespace JALRANO.Utility
{
    /// <summary>
    /// Each property keeps its value in a private field and writes it only through SetProperty(ref
    /// field, value). The field is passed by reference so the base class can assign it. A new
    /// property should follow the same pattern to behave like the others.
    /// </summary>
    public class TranDet : BaseViewModel<TranDet>
    {
        /// <summary>
        /// The constructor sets nothing, so a new instance starts with null strings, zero numbers,
        /// false flags and default(Color) colours. The one exception is TolocationisSetDefault,
        /// which its field initializer makes true.
        /// </summary>
        public TranDet()
        {
        }

        private string _number;
        /// <summary>
        /// 单号
        /// </summary>
        public string Number
        {
            get { return this._number; }
            // Code that needs whatever SetProperty does must assign Number, not _number; writing
            // the field directly skips the base class. The same holds for every property below.
            set { SetProperty(ref _number, value); }
        }

        private string _functype;
        
        /// <summary>
        /// 类型
        /// </summary>
        public string FuncType
        {
            get { return this._functype; }
            set { SetProperty(ref _functype, value); }
        }

        private string _labelid;
        
        /// <summary>
        /// 标签号
        /// </summary>
        public string LabelID
        {
            get { return this._labelid; }
            set { SetProperty(ref _labelid, value); }
        }

        private string _labelidtitle;
        
        /// <summary>
        /// 标签号标题
        /// </summary>
        public string LabelIDTitle
        {
            get { return this._labelidtitle; }
            set { SetProperty(ref _labelidtitle, value); }
        }

        private bool _labelidisenable;
        
        /// <summary>
        /// 标签是否可编辑
        /// </summary>
        public bool LabelIDIsEnabled
        {
            // This flag is stored separately from LabelID, so clearing or changing the label
            // number leaves its enabled state as it was.
            get { return this._labelidisenable; }
            set { SetProperty(ref _labelidisenable, value); }
        }
        /// <summary>
        /// Color is the Xamarin.Forms struct, so until something assigns it this holds
        /// default(Color) rather than a chosen colour.
        /// </summary>
        private Color _labelidcolor;
        
        /// <summary>
        /// 标签号颜色
        /// </summary>
        public Color LabelIDColor
        {
            get { return this._labelidcolor; }
            set { SetProperty(ref _labelidcolor, value); }
        }

        /// <summary>
        /// The box count is an int, while Qty and LabelQty further down are decimal, so only those
        /// two can hold fractional amounts.
        /// </summary>
        private int _qtybox;
        /// <summary>
        /// 总箱数
        /// </summary>
        public int QtyBox
        {
            get { return this._qtybox; }
            set { SetProperty(ref _qtybox, value); }
        }
        /// <summary>
        /// 总箱数标题
        /// </summary>
        private string _qtyboxtitle;
        public string QtyBoxTitle
        {
            get { return this._qtyboxtitle; }
            set { SetProperty(ref _qtyboxtitle, value); }
        }
        /// <summary>
        /// 目的地点
        /// </summary>
        private string _tosite;
        /// <summary>
        /// ToSiteCode is backed by _tosite, a different field from tosite, which backs ToSite
        /// further down. The two hold separate values, so setting one leaves the other unchanged.
        /// </summary>
        public string ToSiteCode
        {
            get { return this._tosite; }
            set { SetProperty(ref _tosite, value); }
        }

        private string _towh;
        /// <summary>
        /// 目的仓库
        /// </summary>
        public string ToWH
        {
            get { return this._towh; }
            set { SetProperty(ref _towh, value); }
        }


        private string _tolocation;
        /// <summary>
        /// 目的库位
        /// </summary>
        public string ToLocation
        {
            get { return this._tolocation; }
            set { SetProperty(ref _tolocation, value); }
        }
        private string _tolocationtitle;

        public string ToLocationTitle
        {
            get { return this._tolocationtitle; }
            set { SetProperty(ref _tolocationtitle, value); }
        }
        private string _tolocationname;

        public string ToLocationName
        {
            get { return this._tolocationname; }
            set { SetProperty(ref _tolocationname, value); }
        }
        private string _tolocationnametitle;

        public string ToLocationNameTitle
        {
            get { return this._tolocationnametitle; }
            set { SetProperty(ref _tolocationnametitle, value); }
        }

        private bool _tolocationisenable;
        /// <summary>
        /// ToLocationIsEnabled and ToLocationIsEdit are independent flags. Nothing here keeps them
        /// in step, so a caller that wants both must set both.
        /// </summary>
        public bool ToLocationIsEnabled
        {
            get { return this._tolocationisenable; }
            set { SetProperty(ref _tolocationisenable, value); }
        }
        private bool _tolocationisedit;
        public bool ToLocationIsEdit
        {
            get { return this._tolocationisedit; }
            set { SetProperty(ref _tolocationisedit, value); }
        }


        

        /// <summary>
        /// ScanMsg and Msg are separate strings, and setting one does not clear the other.
        /// </summary>
        private string _scanmsg;
        /// <summary>
        /// 扫描状态
        /// </summary>
        public string ScanMsg
        {
            get { return this._scanmsg; }
            set { SetProperty(ref _scanmsg, value); }
        }

        private string _msg;
        /// <summary>
        /// 消息
        /// </summary>
        public string Msg
        {
            get { return this._msg; }
            set { SetProperty(ref _msg, value); }
        }

        private string _submittitle;
        /// <summary>
        /// SubmitTitle, CancelTitle, HistTitle and NotCloseNbrTitle only hold caption text; no
        /// property in this class reads them.
        /// </summary>
        public string SubmitTitle
        {
            get { return this._submittitle; }
            set { SetProperty(ref _submittitle, value); }
        }

        private string _canceltitle;
        public string CancelTitle
        {
            get { return this._canceltitle; }
            set { SetProperty(ref _canceltitle, value); }
        }

        private string _histtitle;
        public string HistTitle
        {
            get { return this._histtitle; }
            set { SetProperty(ref _histtitle, value); }
        }

        private string _notclosenbrtitle;
        public string NotCloseNbrTitle
        {
            get { return this._notclosenbrtitle; }
            set { SetProperty(ref _notclosenbrtitle, value); }
        }

        /// <summary>
        /// MsgColor is set apart from Msg. Assigning a new Msg alone keeps whatever colour the
        /// previous message had.
        /// </summary>
        private Color _msgcolor;
        /// <summary>
        /// 消息颜色
        /// </summary>
        public Color MsgColor
        {
            get { return this._msgcolor; }
            set { SetProperty(ref _msgcolor, value); }
        }

        private string _remark;
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get { return this._remark; }
            set { SetProperty(ref _remark, value); }
        }

        private string _remarktitle;
        public string RemarkTitle
        {
            get { return this._remarktitle; }
            set { SetProperty(ref _remarktitle, value); }
        }

        private bool _remarkisenable;
        /// <summary>
        /// Only the enabled state of Remark is held here; it has no visibility flag.
        /// </summary>
        public bool RemarkIsEnabled
        {
            get { return this._remarkisenable; }
            set { SetProperty(ref _remarkisenable, value); }
        }
        private string _req;
        /// <summary>
        /// 要货单
        /// </summary>
        public string Req
        {
            get { return this._req; }
            set { SetProperty(ref _req, value); }
        }

        private string _reqtitle;
        public string ReqTitle
        {
            get { return this._reqtitle; }
            set { SetProperty(ref _reqtitle, value); }
        }

        private bool _reqisenable;
        public bool ReqIsEnabled
        {
            get { return this._reqisenable; }
            set { SetProperty(ref _reqisenable, value); }
        }

        private bool _reqisvisiable;
        /// <summary>
        /// The spelling ReqIsVisiabled is part of the public name, as with the other ...IsVisiabled
        /// properties. Any code that refers to these by string must use this exact spelling.
        /// </summary>
        public bool ReqIsVisiabled
        {
            get { return this._reqisvisiable; }
            set { SetProperty(ref _reqisvisiable, value); }
        }

        /// <summary>
        /// Qty and LabelQty are two independent decimals; neither is computed from the other or
        /// from QtyBox.
        /// </summary>
        private decimal _qty;
        /// <summary>
        /// 生产数量
        /// </summary>
        public decimal Qty
        {
            get { return this._qty; }
            set { SetProperty(ref _qty, value); }
        }


        /// <summary>
        /// 标签数量
        /// </summary>
        private decimal _labelqty;
        public decimal LabelQty
        {
            get { return this._labelqty; }
            set { SetProperty(ref _labelqty, value); }
        }

        private string _qtytitle;
        public string QtyTitle
        {
            get { return this._qtytitle; }
            set { SetProperty(ref _qtytitle, value); }
        }

        private bool _qtyisenable;
        public bool QtyIsEnabled
        {
            get { return this._qtyisenable; }
            set { SetProperty(ref _qtyisenable, value); }
        }

        private bool _qtyisvisiabled;
        /// <summary>
        /// Qty is the only quantity here with both an enabled and a visibility flag. LabelQty has
        /// neither.
        /// </summary>
        public bool QtyIsVisiabled
        {
            get { return this._qtyisvisiabled; }
            set { SetProperty(ref _qtyisvisiabled, value); }
        }

        private string _ordertype;
        public string OrderType
        {
            get { return this._ordertype; }
            set { SetProperty(ref _ordertype, value); }
        }

        private string ordertypetitle;
        /// <summary>
        /// ordertypetitle has no leading underscore, unlike the fields above. From here on most
        /// backing fields drop it, which changes nothing about behaviour.
        /// </summary>
        public string OrderTypeTitle
        {
            get { return this.ordertypetitle; }
            set { SetProperty(ref ordertypetitle, value); }
        }
        private bool _isdelete;
        /// <summary>
        /// 是否删除
        /// </summary>
        public bool IsDelete
        {
            get { return this._isdelete; }
            set { SetProperty(ref _isdelete, value); }
        }

        private bool _isfifo;
        /// <summary>
        /// 先进先出
        /// </summary>
        public bool IsFIFO
        {
            get { return this._isfifo; }
            set { SetProperty(ref _isfifo, value); }
        }

        private string _partcode;
        /// <summary>
        /// 品号
        /// </summary>
        public string PartCode
        {
            get { return this._partcode; }
            set { SetProperty(ref _partcode, value); }
        }



        /// <summary>
        /// TLabel forms a group with TLabelTitle, TLabelIsEnabled and TLabelIsVisiabled, plus
        /// TLabelDetailIsVisiabled at the end of the class.
        /// </summary>
        private string tlabel;
        /// <summary>
        /// 拖车
        /// </summary>
        public string TLabel
        {
            get { return this.tlabel; }
            set { SetProperty(ref tlabel, value); }
        }

        private string tlabeltitle;

        public string TLabelTitle
        {
            get { return this.tlabeltitle; }
            set { SetProperty(ref tlabeltitle, value); }
        }

        /// <summary>
        /// The field tlabeltitleisenable backs TLabelIsEnabled, not TLabelTitle. Change this field
        /// when altering whether TLabel is enabled.
        /// </summary>
        private bool tlabeltitleisenable;

        public bool TLabelIsEnabled
        {
            get { return this.tlabeltitleisenable; }
            set { SetProperty(ref tlabeltitleisenable, value); }
        }
        private bool tlabelisvisiabled;
        public bool TLabelIsVisiabled
        {
            get { return this.tlabelisvisiabled; }
            set { SetProperty(ref tlabelisvisiabled, value); }
        }
        private bool submitisvisiabled;
        /// <summary>
        /// Submit has only a visibility flag here, with no enabled counterpart, so it is either
        /// shown or hidden.
        /// </summary>
        public bool SubmitIsVisiabled
        {
            get { return this.submitisvisiabled; }
            set { SetProperty(ref submitisvisiabled, value); }
        }

        private string deptcode;
        /// <summary>
        /// DeptCode and PartnerCode follow the value-plus-Title pattern without enabled or
        /// visibility flags.
        /// </summary>
        public string DeptCode
        {
            get { return this.deptcode; }
            set { SetProperty(ref deptcode, value); }
        }
        private string deptcodetitle;
        public string DeptCodeTitle
        {
            get { return this.deptcodetitle; }
            set { SetProperty(ref deptcodetitle, value); }
        }

        private string partnercode;
        public string PartnerCode
        {
            get { return this.partnercode; }
            set { SetProperty(ref partnercode, value); }
        }
        private string partnercodetitle;
        public string PartnerCodeTitle
        {
            get { return this.partnercodetitle; }
            set { SetProperty(ref partnercodetitle, value); }
        }

        private string movetypecode;
        /// <summary>
        /// 移动类型 (005's transfers: TransHeader.MoveType)
        /// </summary>
        public string MoveType_Code
        {
            get { return this.movetypecode; }
            set { SetProperty(ref movetypecode, value); }
        }

        /// <summary>
        /// The field tosite differs from _tosite only by the underscore. Assigning the wrong one in
        /// a setter would silently mix ToSite and ToSiteCode.
        /// </summary>
        private string tosite;
        /// <summary>
        /// 目的地点 (005's transfers)
        /// </summary>
        public string ToSite
        {
            get { return this.tosite; }
            set { SetProperty(ref tosite, value); }
        }

        /// <summary>
        /// This is the only flag initialised to true. A page that should start without a default
        /// location must set it to false before anything reads it.
        /// </summary>
        private bool tolocationissetdefault = true;
        /// <summary>
        /// Whether the page starts with the user's default location (LocationCode).
        /// </summary>
        public bool TolocationisSetDefault
        {
            get { return this.tolocationissetdefault; }
            set { SetProperty(ref tolocationissetdefault, value); }
        }

        /// <summary>
        /// The field starts false, so the detail button stays hidden until something sets this to
        /// true.
        /// </summary>
        private bool tlabeldetailisvisiabled;
        /// <summary>
        /// Whether the button that lists the labels on the pallet (TLabel) shows.
        /// </summary>
        public bool TLabelDetailIsVisiabled
        {
            get { return this.tlabeldetailisvisiabled; }
            set { SetProperty(ref tlabeldetailisvisiabled, value); }
        }
    }

    /// <summary>
    /// The members have no explicit values, so they number 0 to 5 in declaration order: Package is
    /// 0 and is also default(LabelSpecCoe), and the last member is 5. Inserting or reordering
    /// members changes the numbers of those after the change, which matters wherever the numeric
    /// value is stored or compared.
    /// </summary>
    public enum LabelSpecCoe
    {
        /// <summary>
        /// As the first member, Package is what an unassigned LabelSpecCoe field or variable holds.
        /// </summary>
        Package,        // 包条码

        PIDLabel,       // PID标签

        /// <summary>A work order's labels (006 FrmExecutivePrintList).</summary>
        工单标签,

        /// <summary>The labels of a plan order's arrivals (012 FrmLabelProduceEdit).</summary>
        A1,

        /// <summary>A box label packed from PIDs (012 FrmPackPrint).</summary>
        Empty,

        /// <summary>The labels of an executive order, up to the quantity still to print (012 FrmLabelExecutiveOrderEdit).</summary>
        报工可打印数量少于
    }
}
