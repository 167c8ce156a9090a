/*
 * Holds one submitted work report row as a bindable object, and each setter stores its value
 * through SetProperty under its own property name. Setting ProcessStatus is the only step with a
 * side effect: after the value is stored, SetStatus maps it to a color from the application's
 * resource dictionary and to the IsRemove flag. The list view model builds one instance per result
 * row and sets ProcessStatus in its object initializer. It may then override IsRemove, so any
 * later assignment to ProcessStatus recomputes IsRemove from the status alone.
 */
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;
namespace JALRANO.MES
{
    /// <summary>
    /// Inherits SetProperty from the generic base class, which is parameterized with this same
    /// type. Every setter passes the property name as a literal string, except DeviceCode, which
    /// uses nameof.
    /// </summary>
    public class Submited : JALRANO.Core.BaseViewModel<Submited>
    {
        /// <summary>
        /// Row identifier kept as text; the view model fills it from the ID column and passes an
        /// empty string as the conversion fallback.
        /// </summary>
        private string _id;
        public string ID{
            set
            {
                SetProperty(ref _id, value, "ID");
            }
            get
            {
                return _id;
            }
        }
        /// <summary>
        /// Report number that RemoveSubmited sends to the cancel procedure. The list query also
        /// sorts by this column in descending order.
        /// </summary>
        private string _number;
        /// <summary>
        /// 单号
        /// </summary>
        public string Number{
            set
            {
                SetProperty(ref _number, value, "Number");
            }
            get
            {
                return _number;
            }
        }
        /// <summary>
        /// Filled from the EffectiveDate column, with DateTime.Now passed to ConvertTo as the
        /// fallback value.
        /// </summary>
        private DateTime _effectivedate;
        /// <summary>
        /// 生效日期
        /// </summary>
        public DateTime EffectiveDate{
            set
            {
                SetProperty(ref _effectivedate, value, "EffectiveDate");
            }
            get
            {
                return _effectivedate;
            }
        }
        private string _sitecode;
        /// <summary>
        /// 地点
        /// </summary>
        public string SiteCode{
            set
            {
                SetProperty(ref _sitecode, value, "SiteCode");
            }
            get
            {
                return _sitecode;
            }
        }
        private string _sitename;
        /// <summary>
        /// 地点
        /// </summary>
        public string SiteName{
            set
            {
                SetProperty(ref _sitename, value, "SiteName");
            }
            get
            {
                return _sitename;
            }
        }
        /// <summary>
        /// Drives the row's color and the IsRemove flag; see the setter.
        /// </summary>
        private string _processstatus;
        /// <summary>
        /// 报工状态
        /// </summary>
        public string ProcessStatus{
            set
            {
                // The value must be stored first, because SetStatus switches on the _processstatus
                // field rather than on the incoming value.
                SetProperty(ref _processstatus, value, "ProcessStatus");
                // Called unconditionally on every assignment, even one that repeats the same
                // status, so the color and IsRemove are recalculated each time.
                SetStatus();
            }
            get
            {
                return _processstatus;
            }
        }
        /// <summary>
        /// Written by SetStatus from the status; the view model never assigns it directly.
        /// </summary>
        private Color _processstatuscolor;
        /// <summary>
        /// 报工状态颜色
        /// </summary>
        public Color ProcessStatusColor{
            set
            {
                SetProperty(ref _processstatuscolor, value, "ProcessStatusColor");
            }
            get
            {
                return _processstatuscolor;
            }
        }
        /// <summary>
        /// The three step fields are each filled from their own column. ProcessStep is the one the
        /// list query filters on when the searched number carries a "|step" suffix.
        /// </summary>
        private string _processstep;
        /// <summary>
        /// 工序
        /// </summary>
        public string ProcessStep{
            set
            {
                SetProperty(ref _processstep, value, "ProcessStep");
            }
            get
            {
                return _processstep;
            }
        }

        private string _processstepcode;
        /// <summary>
        /// 工序
        /// </summary>
        public string ProcessStepCode{
            set
            {
                SetProperty(ref _processstepcode, value, "ProcessStepCode");
            }
            get
            {
                return _processstepcode;
            }
        }
        private string _processstepname;
        /// <summary>
        /// 工序
        /// </summary>
        public string ProcessStepName{
            set
            {
                SetProperty(ref _processstepname, value, "ProcessStepName");
            }
            get
            {
                return _processstepname;
            }
        }

        private string _processtypename;
        /// <summary>
        /// 工序类型
        /// </summary>
        public string ProcessTypeName{
            set
            {
                SetProperty(ref _processtypename, value, "ProcessTypeName");
            }
            get
            {
                return _processtypename;
            }
        }

        private string _partCode;
        /// <summary>
        /// 产品号
        /// </summary>
        public string PartCode{
            set
            {
                SetProperty(ref _partCode, value, "PartCode");
            }
            get
            {
                return _partCode;
            }
        }
        private string _partName;
        /// <summary>
        /// 产品名称
        /// </summary>
        public string PartName{
            set
            {
                SetProperty(ref _partName, value, "PartName");
            }
            get
            {
                return _partName;
            }
        }
        private string _partSpec;
        /// <summary>
        /// 规格
        /// </summary>
        public string PartSpec{
            set
            {
                SetProperty(ref _partSpec, value, "PartSpec");
            }
            get
            {
                return _partSpec;
            }
        }
        private string _scatterordernumber;
        /// <summary>
        /// 生产订单
        /// </summary>
        public string ScatterOrderNumber{
            set
            {
                SetProperty(ref _scatterordernumber, value, "ScatterOrderNumber");
            }
            get
            {
                return _scatterordernumber;
            }
        }

        private string _devicecode;
        /// <summary>
        /// 设备号
        /// </summary>
        public string DeviceCode{
            get
            {
                return _devicecode;
            }
            set
            {
                SetProperty(ref _devicecode,value,nameof(DeviceCode));
            }
        }
        /// <summary>
        /// The four quantities below are decimals that fall back to 0M on conversion; they are
        /// stored independently, and no relation between them is enforced here.
        /// </summary>
        private decimal _processingqty;
        /// <summary>
        /// 加工数量
        /// </summary>
        public decimal ProcessingQty{
            set
            {
                SetProperty(ref _processingqty, value, "ProcessingQty");
            }
            get
            {
                return _processingqty;
            }
        }
        private decimal _isproductqty;
        /// <summary>
        /// 合格数量
        /// </summary>
        public decimal IsProductQty{
            set
            {
                SetProperty(ref _isproductqty, value, "IsProductQty");
            }
            get
            {
                return _isproductqty;
            }
        }
        private decimal _noproduct;
        /// <summary>
        /// 不合格品
        /// </summary>
        public decimal NoProduct{
            set
            {
                SetProperty(ref _noproduct, value, "NoProduct");
            }
            get
            {
                return _noproduct;
            }
        }
        private decimal _scatterorderqty;
        /// <summary>
        /// 订单损耗
        /// </summary>
        public decimal ScatterOrderQty{
            set
            {
                SetProperty(ref _scatterorderqty, value, "ScatterOrderQty");
            }
            get
            {
                return _scatterorderqty;
            }
        }

        /// <summary>
        /// 处理撤销状态
        /// </summary>
        private bool isremove;
        /// <summary>
        /// SetStatus sets this true only for the Normal and Complete statuses. The view model then
        /// forces it false for rows created by another user.
        /// </summary>
        public bool IsRemove
        {
            get
            {
                return isremove;
            }
            set
            {
                SetProperty(ref isremove, value, "IsRemove");
            }
        }
        /// <summary>
        /// 绑定集合
        /// </summary>
        private ObservableCollection<Submited> parentcollection;
        /// <summary>
        /// Each row built by the view model gets a reference to the same shared list it is added
        /// to, not a copy.
        /// </summary>
        public ObservableCollection<Submited> ParentCollection
        {
            get { return parentcollection; }
            set
            {
                SetProperty(ref parentcollection, value, "ParentCollection");
            }
        }

        private string _departmentname;
        public string DepartmentName
        {
            get { return _departmentname; }
            set
            {
                SetProperty(ref _departmentname, value, "DepartmentName");
            }
        }

        private string _createusername;
        public string CreateUserName
        {
            get { return _createusername; }
            set
            {
                SetProperty(ref _createusername, value, "CreateUserName");
            }
        }
        /// <summary>
        /// Maps the stored status to a color resource and the IsRemove flag. For example, "Remove"
        /// yields WarningColor and false, while an empty or null status falls to the default branch
        /// and gets MsgColor and false.
        /// </summary>
        public void SetStatus()
        {
            try
            {
                switch (_processstatus)
                {
                    case "Normal":
                        // The resource lookup is cast directly to Color, so a missing key or a
                        // non-Color value throws and ends in the empty catch.
                        ProcessStatusColor = (Color)Application.Current.Resources["SucessColor"];
                        // In every branch the color is assigned before IsRemove, so if the lookup
                        // throws, IsRemove keeps its previous value.
                        IsRemove = true;
                        break;
                    // RemoveSubmited writes this status after a successful cancel, which switches
                    // the row to the warning color and clears IsRemove.
                    case "Remove":
                        ProcessStatusColor = (Color)Application.Current.Resources["WarningColor"];
                        IsRemove = false;
                        break;
                    case "Complete":
                        ProcessStatusColor = (Color)Application.Current.Resources["MsgColor"];
                        IsRemove = true;
                        break;
                    // Any unlisted status, null included, gets the same color as Complete but is
                    // not removable.
                    default:
                        ProcessStatusColor = (Color)Application.Current.Resources["MsgColor"];
                        IsRemove = false;
                        break;
                }
            }catch
            {
            }
        }
    }
}
