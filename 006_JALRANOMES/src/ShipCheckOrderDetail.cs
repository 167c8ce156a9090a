/*
 * Holds one inspection line of a ship check order as a bindable view model: order, quality order,
 * part, site, routing and supplier details, plus the data for a single inspection item such as its
 * rule type, limits, unit and entered value. Every property stores its value through the base
 * class's SetProperty and reads its backing field directly. The RuleType and InputType setters
 * decide whether the view shows a text input or a button, so the order in which those two are set
 * matters. ToMap copies only the inspection-item values from another instance and sets RuleType
 * before InputType so the input-type override is applied last.
 */
using System;
using Xamarin.Forms;

namespace JALRANO.MES {
    /// <summary>
    /// 抽检单明细
    /// </summary>
    public class ShipCheckOrderDetail : JALRANO.Core.BaseViewModel<ShipCheckOrderDetail> {

        #region 字段
        /// <summary>
        /// Kept next to CheckStatus and MCheckStatus, but no code here derives it from either
        /// status, so whoever sets the status must also set the color.
        /// </summary>
        private Color checkstatuscolor;
        /// <summary>
        /// Both visibility flags start false, so a new instance shows neither the input nor the
        /// button until RuleType or InputType is set, or the flags are assigned directly.
        /// </summary>
        private bool isshowinput;
        private bool isshowbutton;
        /// <summary>
        /// Changed only through IsNext; nothing in this class sets it.
        /// </summary>
        private bool isnext;
        private string scatterorderid; //  分货单编号
        private string scatterordernumber;  //  分货单单号
        private string qualityorderid;  //  质检单编号
        private string qualityordernumber;  //  质检单单号
        private decimal qualityqty; //   质检单数量
        private decimal noqualityqty;   //   质检单不合格数量
        /// <summary>
        /// The DateTime fields hold DateTime.MinValue until a value is assigned, so an unset date
        /// cannot be told apart from that value.
        /// </summary>
        private DateTime begindate;  //  开始时间
        private DateTime enddate;    //  结束时间
        private DateTime checkdate;  //  检验日期
        private string pid; //  序列号
        /// <summary>
        /// Changed only through IsFirstComplete; no setter here reads it or sets it.
        /// </summary>
        private bool isfirstcomplete; //  是否第一次评审
        private string checkstatus; //  检验状态
        /// <summary>
        /// The bool result and the display text in mcheckresult are separate fields, and neither
        /// setter updates the other.
        /// </summary>
        private bool checkresult;   //  检验结果
        private string remark;  //  备注
        private string createuser;  //  创建人
        private string createusername;  //  创建人姓名
        private DateTime _createdate;   //  创建时间
        private string updateuser;  //  更新人
        private string updateusername;  //  更新人姓名
        private DateTime updatedate;    //  更新时间
        private string number;  //  序号
        private string mcheckresult;    //  检验结果(用来显示)
        private string mcheckstatus;    //  检验状态(用来显示)
        private string checkorderid;    //  检验单编号
        private string sitecode;    //  工厂
        private string sitename;    //  工厂名称
        private string partcode;    //  规格型号
        private string partname;    //  物料名称
        private string parttype;    //  物料类型
        private string partspec;    //  物料规格
        private string partpicture; //  物料图片位置
        private string routingid;   //  工艺路线编号
        private string routingcode; //  工艺路线
        private string routingdetailid; //  工艺路线明细编号
        private string processstep; //  工序代号
        private string processstepcode; //  工序名称
        private string processstepname; //  名称
        private string processstepdesciption;   //  工序名称及工序描述(用来显示)
        private string processtypename; //  工序类型(用来显示)
        private string suppliercode;//  供应商简码
        private string suppliername;//  供应商名称
        private string lot; //  批号
        private string req; //  Req编号
        /// <summary>
        /// Held as a string while the ok and ng quantities are decimals; no setter converts it or
        /// checks that the two counts add up to it.
        /// </summary>
        private string checkorderqty;   //  检验数量
        private decimal okqty;  //  合格数量
        private decimal ngqty;  //  不合格数量
        private string checkorderpid_id;    //  PID数据集
        private string checkorderdetailpidcheck_id; //  检验单项目编号
        private int sort;   //  检验单明细序号
        private string detaildesc;  //  检验项名称
        private string ruletype;    //  检验规则类型
        /// <summary>
        /// The lower and upper limits are stored as given; nothing here checks that the lower one
        /// is not above the upper one.
        /// </summary>
        private decimal tllimit;    //  下限值
        private decimal tulimit;    //  上限值
        private string unit;    //  单位
        private string matchingstring;  //  匹配字符串
        private string inputtype;   //  输入类型
        private string checkvalue;  //  评价结果
        private string note;    //  备注
        private string inputmethod; //  输入方式
        private string presetarameter;  //  预置参数

        #endregion

        #region 构造函数
        /// <summary>
        /// 抽检单明细
        /// </summary>
        public ShipCheckOrderDetail() {
        }

        #endregion

        #region 属性

        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime BeginDate {
            get { return begindate; }
            set {
                // Each setter in this class writes through the base class's SetProperty with a
                // reference to its own field; only RuleType and InputType do anything after that
                // call.
                SetProperty(ref begindate, value);
            }
        }

        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime EndDate {
            get { return enddate; }
            set {
                SetProperty(ref enddate, value);
            }
        }

        /// <summary>
        /// 检验日期
        /// </summary>
        public DateTime CheckDate {
            get { return checkdate; }
            set {
                SetProperty(ref checkdate, value);
            }
        }

        /// <summary>
        /// 序列号
        /// </summary>
        public string PID {
            get { return pid; }
            set {
                SetProperty(ref pid, value);
            }
        }

        /// <summary>
        /// 检验结果
        /// </summary>
        public bool CheckResult {
            get { return checkresult; }
            set {
                // Setting this bool does not change MCheckResult, which keeps its own display
                // text.
                SetProperty(ref checkresult, value);
            }
        }
        /// <summary>
        /// 检验状态
        /// </summary>
        public string CheckStatus {
            get { return checkstatus; }
            set {
                SetProperty(ref checkstatus, value);
            }
        }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark {
            get { return remark; }
            set {
                SetProperty(ref remark, value);
            }
        }
        /// <summary>
        /// 检验单编号
        /// </summary>
        public string CheckOrderID {
            get { return checkorderid; }
            set {
                SetProperty(ref checkorderid, value);
            }
        }
        /// <summary>
        /// 规格型号
        /// </summary>
        public string PartCode {
            get { return partcode; }
            set {
                SetProperty(ref partcode, value);
            }
        }
        /// <summary>
        /// 供应商简码
        /// </summary>
        public string SupplierCode {
            get { return suppliercode; }
            set {
                SetProperty(ref suppliercode, value);
            }
        }
        /// <summary>
        /// 供应商名称
        /// </summary>
        public string SupplierName {
            get { return suppliername; }
            set {
                SetProperty(ref suppliername, value);
            }
        }
        /// <summary>
        /// 批号
        /// </summary>
        public string Lot {
            get { return lot; }
            set {
                SetProperty(ref lot, value);
            }
        }
        /// <summary>
        /// Req编号
        /// </summary>
        public string Req {
            get { return req; }
            set {
                SetProperty(ref req, value);
            }
        }
        /// <summary>
        /// 合格数量
        /// </summary>
        public decimal OKQty {
            get { return okqty; }
            set {
                SetProperty(ref okqty, value);
            }
        }
        /// <summary>
        /// 不合格数量
        /// </summary>
        public decimal NGQty {
            get { return ngqty; }
            set {
                SetProperty(ref ngqty, value);
            }
        }
        /// <summary>
        /// 检验数量
        /// </summary>
        public string CheckOrderQty {
            get { return checkorderqty; }
            set {
                SetProperty(ref checkorderqty, value);
            }
        }
        /// <summary>
        /// 工厂
        /// </summary>
        public string SiteCode {
            get { return sitecode; }
            set {
                SetProperty(ref sitecode, value);
            }
        }
        /// <summary>
        /// 工厂名称
        /// </summary>
        public string SiteName {
            get { return sitename; }
            set {
                SetProperty(ref sitename, value);
            }
        }
        /// <summary>
        /// 物料名称
        /// </summary>
        public string PartName {
            get { return partname; }
            set {
                SetProperty(ref partname, value);
            }
        }
        /// <summary>
        /// 物料类型
        /// </summary>
        public string PartType {
            get { return parttype; }
            set {
                SetProperty(ref parttype, value);
            }
        }
        /// <summary>
        /// 物料规格
        /// </summary>
        public string PartSpec {
            get { return partspec; }
            set {
                SetProperty(ref partspec, value);
            }
        }
        /// <summary>
        /// 物料图片位置
        /// </summary>
        public string PartPicture {
            get { return partpicture; }
            set {
                SetProperty(ref partpicture, value);
            }
        }
        /// <summary>
        /// 创建人
        /// </summary>
        public string CreateUser {
            get { return createuser; }
            set {
                SetProperty(ref createuser, value);
            }
        }
        /// <summary>
        /// 创建人姓名
        /// </summary>
        public string CreateUserName {
            get { return createusername; }
            set {
                SetProperty(ref createusername, value);
            }
        }
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateDate {
            get { return _createdate; }
            set {
                // The backing field is named _createdate, unlike the other fields; the getter and
                // setter both use it.
                SetProperty(ref _createdate, value);
            }
        }
        /// <summary>
        /// 更新人
        /// </summary>
        public string UpdateUser {
            get { return updateuser; }
            set {
                SetProperty(ref updateuser, value);
            }
        }
        /// <summary>
        /// 更新人姓名
        /// </summary>
        public string UpdateUserName {
            get { return updateusername; }
            set {
                SetProperty(ref updateusername, value);
            }
        }
        /// <summary>
        /// 更新时间
        /// </summary>
        public DateTime UpdateDate {
            get { return updatedate; }
            set {
                SetProperty(ref updatedate, value);
            }
        }
        /// <summary>
        /// 序号
        /// </summary>
        public string Number {
            get { return number; }
            set {
                SetProperty(ref number, value);
            }
        }
        /// <summary>
        /// 工艺路线编号
        /// </summary>
        public string RoutingID {
            get { return routingid; }
            set {
                SetProperty(ref routingid, value);
            }
        }
        /// <summary>
        /// 工艺路线
        /// </summary>
        public string RoutingCode {
            get { return routingcode; }
            set {
                SetProperty(ref routingcode, value);
            }
        }
        /// <summary>
        /// 工艺路线明细编号
        /// </summary>
        public string RoutingDetailID {
            get { return routingdetailid; }
            set {
                SetProperty(ref routingdetailid, value);
            }
        }
        /// <summary>
        /// 工序代号
        /// </summary>
        public string ProcessStep {
            get { return processstep; }
            set {
                SetProperty(ref processstep, value);
            }
        }
        /// <summary>
        /// 工序名称
        /// </summary>
        public string ProcessStepCode {
            get { return processstepcode; }
            set {
                SetProperty(ref processstepcode, value);
            }
        }
        /// <summary>
        /// 名称
        /// </summary>
        public string ProcessStepName {
            get { return processstepname; }
            set {
                SetProperty(ref processstepname, value);
            }
        }
        /// <summary>
        /// 工序名称及工序描述(用来显示)
        /// </summary>
        public string ProcessStepDesciption {
            get { return processstepdesciption; }
            set {
                SetProperty(ref processstepdesciption, value);
            }
        }
        /// <summary>
        /// 工序类型(用来显示)
        /// </summary>
        public string ProcessTypeName {
            get { return processtypename; }
            set {
                SetProperty(ref processtypename, value);
            }
        }
        /// <summary>
        /// 检验结果
        /// </summary>
        public string MCheckResult {
            get { return mcheckresult; }
            set {
                // Display text only; it is assigned on its own and is never computed from
                // CheckResult.
                SetProperty(ref mcheckresult, value);
            }
        }

        /// <summary>
        /// 是否已经第一次评审
        /// </summary>
        public bool IsFirstComplete {
            get { return isfirstcomplete; }
            set {
                SetProperty(ref isfirstcomplete, value);
            }
        }
        /// <summary>
        /// 检验状态
        /// </summary>
        public string MCheckStatus {
            get { return mcheckstatus; }
            set {
                // Like MCheckResult, this display value is not kept in step with CheckStatus or
                // CheckStatusColor.
                SetProperty(ref mcheckstatus, value);
            }
        }

        /// <summary>
        /// 检验状态颜色
        /// </summary>
        public Color CheckStatusColor {
            get { return checkstatuscolor; }
            set {
                SetProperty(ref checkstatuscolor, value);
            }
        }
        /// <summary>
        /// 分货单编号
        /// </summary>
        public string ScatterOrderID { 
            get { return scatterorderid; } 
            set {
                SetProperty(ref scatterorderid, value);
            }
        }
        /// <summary>
        /// 分货单单号
        /// </summary>
        public string ScatterorderNumber { 
            get { return scatterordernumber; } 
            set {
                SetProperty(ref scatterordernumber, value);
            }
        }
        /// <summary>
        /// 质检单编号
        /// </summary>
        public string QualityorderID {
            get { return qualityorderid; }
            set {
                SetProperty(ref qualityorderid, value);
            }
        }
        /// <summary>
        /// 质检单单号
        /// </summary>
        public string QualityorderNumber {
            get { return qualityordernumber; }
            set {
                SetProperty(ref qualityordernumber, value);
            }
        }
        /// <summary>
        /// 质检单数量
        /// </summary>
        public decimal QualityQty {
            get { return qualityqty; }
            set {
                SetProperty(ref qualityqty, value);
            }
        }
        /// <summary>
        /// 质检单不合格数量
        /// </summary>
        public decimal NoQualityQty {
            get { return noqualityqty; }
            set {
                SetProperty(ref noqualityqty, value);
            }
        }
        /// <summary>
        /// PID数据集
        /// </summary>
        public string CheckOrderPID_ID {
            get { return checkorderpid_id; }
            set {
                SetProperty(ref checkorderpid_id, value);
            }
        }
        /// <summary>
        /// 检验单项目编号
        /// </summary>
        public string CheckOrderDetailPIDCheck_ID {
            get { return checkorderdetailpidcheck_id; }
            set {
                SetProperty(ref checkorderdetailpidcheck_id, value);
            }
        }
        /// <summary>
        /// 检验单明细序号
        /// </summary>
        public int Sort {
            get { return sort; }
            set {
                SetProperty(ref sort, value);
            }
        }
        /// <summary>
        /// 检验项名称
        /// </summary>
        public string DetailDesc {
            get { return detaildesc; }
            set {
                SetProperty(ref detaildesc, value);
            }
        }
        /// <summary>
        /// 检验规则类型
        /// </summary>
        public string RuleType {
            get { return ruletype; }
            set {
                // SetProperty runs first, so the checks below read the new value of ruletype
                // instead of the old one.
                SetProperty(ref ruletype, value);

                // Rule type "0" switches to button mode. For example, setting RuleType to "0" on a
                // new instance leaves IsShowInput false and sets IsShowButton to true.
                if (ruletype == "0") {
                    IsShowInput = false;
                    IsShowButton = true;

                } else if (ruletype == "1" || ruletype == "2") {
                    // Rule types "1" and "2" switch to input mode. Any other value, including null
                    // or "3", leaves both flags as they were, so a new instance given "3" keeps
                    // both false.
                    IsShowInput = true;
                    IsShowButton = false;
                }
            }
        }
        /// <summary>
        /// 下限值
        /// </summary>
        public decimal TLLimit {
            get { return tllimit; }
            set {
                SetProperty(ref tllimit, value);
            }
        }
        /// <summary>
        /// 上限值
        /// </summary>
        public decimal TULimit {
            get { return tulimit; }
            set {
                SetProperty(ref tulimit, value);
            }
        }
        /// <summary>
        /// 单位
        /// </summary>
        public string Unit {
            get { return unit; }
            set {
                SetProperty(ref unit, value);
            }
        }
        /// <summary>
        /// 匹配字符串
        /// </summary>
        public string MatchingString {
            get { return matchingstring; }
            set {
                SetProperty(ref matchingstring, value);
            }
        }
        /// <summary>
        /// 输入类型
        /// </summary>
        public string InputType {
            get { return inputtype; }
            set {
                // The new value is stored before the check below, so the comparison reads the
                // value just set.
                SetProperty(ref inputtype, value);
                // The override applies only if RuleType is already "0" when InputType is set. If
                // RuleType is set to "0" afterwards, its setter switches back to the button. With
                // RuleType "0" and then InputType "Interface", the result is IsShowInput true and
                // IsShowButton false. Any other input type leaves the flags as RuleType set them.
                if (inputtype == "Interface" && RuleType == "0") {
                    IsShowInput = true;
                    IsShowButton = false;
                }
            }
        }
        /// <summary>
        /// 评定结果
        /// </summary>
        public string CheckValue {
            get { return checkvalue; }
            set {
                SetProperty(ref checkvalue, value);
            }
        }
        /// <summary>
        /// 备注
        /// </summary>
        public string Note {
            get { return note; }
            set {
                SetProperty(ref note, value);
            }
        }

        /// <summary>
        /// 输入方式
        /// </summary>
        public string InputMethod {
            get { return inputmethod; }
            set {
                SetProperty(ref inputmethod, value);
            }
        }

        /// <summary>
        /// 预置参数
        /// </summary>
        public string PresetParameter {
            get => presetarameter;
            set {
                // The property is PresetParameter but its backing field is spelled presetarameter;
                // both accessors use that field.
                SetProperty(ref presetarameter, value);
            }
        }

        /// <summary>
        /// 是否需要显示输入框
        /// </summary>
        public bool IsShowInput {
            get => isshowinput;
            set {
                // Can be assigned directly, but a later set of RuleType or InputType may overwrite
                // it according to the rules in those setters.
                SetProperty(ref isshowinput, value);
            }
        }

        /// <summary>
        /// 是否需要显示Button
        /// </summary>
        public bool IsShowButton {
            get => isshowbutton;
            set {
                // Always set together with IsShowInput by the RuleType and InputType setters,
                // which give the two flags opposite values; a direct assignment can break that
                // pairing.
                SetProperty(ref isshowbutton, value);
            }
        }

        /// <summary>
        /// 是否需要 有下一个按钮
        /// </summary>
        public bool IsNext {
            get => isnext;
            set {
                // Not set by any other member of this class, and ToMap does not copy it.
                SetProperty(ref isnext, value);
            }
        }


        #endregion


        #region 方法
        /// <summary>
        /// 转换为Map
        /// </summary>
        /// <param name="source">从TMS解析出来的对象</param>
        public void ToMap(ShipCheckOrderDetail source) {
            
            // Copies the inspection-item values from source into this instance through the public
            // setters, so the visibility side effects of RuleType and InputType run just as they
            // would for any assignment. A null source throws NullReferenceException on this first
            // read, before anything is copied. Order, quality order, part, site, routing,
            // supplier, date and user fields are left as they were.
            CheckOrderPID_ID = source.CheckOrderPID_ID;
            CheckOrderDetailPIDCheck_ID = source.CheckOrderDetailPIDCheck_ID;
            Sort = source.Sort;
            DetailDesc = source.DetailDesc;
            // RuleType has to be copied before InputType: its setter sets both visibility flags
            // from the rule type alone, and the InputType setter that follows may then switch a
            // "0" rule back to input mode.
            RuleType = source.RuleType;
            TLLimit = source.TLLimit;
            TULimit = source.TULimit;
            Unit = source.Unit;
            MatchingString = source.MatchingString;
            // Setting this after RuleType keeps the "Interface" override. If the two lines were
            // swapped, a source with RuleType "0" and InputType "Interface" would end up showing
            // the button instead of the input.
            InputType = source.InputType;
            CheckValue = source.CheckValue;
            // CheckResult is copied, but MCheckResult, CheckStatus, MCheckStatus,
            // CheckStatusColor, IsShowInput, IsShowButton and IsNext are not; the two visibility
            // flags come only from the setters above.
            CheckResult = source.CheckResult;
            Note = source.Note;
            InputMethod = source.InputMethod;
            // Last copied value; none of the setters used here depends on it, so its position in
            // the list does not matter.
            PresetParameter = source.PresetParameter;
        }
        #endregion
    }
}
