/*
 * A bindable quality-check order model that holds order, part, supplier, site, routing,
 * process-step and quantity values, each stored in a private field through the base view model's
 * SetProperty. Most members are plain data, but CheckStatusColor and IsShowExec are derived.
 * Setting CheckStatus calls SetStatus. SetStatus maps the status text to a color from the running
 * application's resource dictionary and decides whether the execute action is shown. Any failure
 * while doing that lookup is swallowed, so the derived values keep whatever they held before.
 */
using JALRANO.Utility;
using Newtonsoft.Json;
using System;
using Xamarin.Forms;

namespace JALRANO.MES
{
    /// <summary>
    /// The class passes itself as the base view model's type argument. Apart from the status
    /// mapping in SetStatus, it adds no logic of its own.
    /// </summary>
    public class QCSCheckOrder : JALRANO.Core.BaseViewModel<QCSCheckOrder>
    {

        /// <summary>
        /// Written by SetStatus each time CheckStatus is assigned. A value set directly here is
        /// replaced on the next status assignment unless the resource lookup fails.
        /// </summary>
        private Color checkstatuscolor;
        /// <summary>
        /// 检验状态颜色
        /// </summary>
        public Color CheckStatusColor
        {
            get => checkstatuscolor;
            set => SetProperty(ref checkstatuscolor, value);
        }

        /// <summary>
        /// Recomputed by SetStatus on every CheckStatus assignment. It ends up true only for the
        /// exact status "NotCheck" and false for every other case, including null.
        /// </summary>
        private bool isshowexec;
        /// <summary>
        /// 是否显示执行
        /// </summary>
        public bool IsShowExec
        {
            get => isshowexec;
            set => SetProperty(ref isshowexec, value);
        }

        /// <summary>
        /// SetStatus never touches this flag, so it keeps whatever a caller assigns. A new instance
        /// starts at false.
        /// </summary>
        private bool isshowdetail;
        /// <summary>
        /// 是否显示详情
        /// </summary>
        public bool IsShowDetail
        {
            get => isshowdetail; 
            set => SetProperty(ref isshowdetail, value);
        }

        /// <summary>
        /// 转出工位
        /// </summary>
        public string workStation;

        /// <summary>
        /// This field is separate from checkorderid below. Setting ID does not change CheckOrderID,
        /// and setting CheckOrderID does not change ID.
        /// </summary>
        private string id;
        /// <summary>
        /// 检验单ID
        /// </summary>
        public string ID { get => id; set => SetProperty(ref id, value); }

        private string number;
        /// <summary>
        /// 检验单单号
        /// </summary>
        public string Number { get => number;set => SetProperty(ref number, value); }

        private string checkType;
        /// <summary>
        /// 检验类型
        /// </summary>
        public string CheckType { get => checkType; set => SetProperty(ref checkType, value); }

        /// <summary>
        /// Like the other DateTime fields here, this one stays at DateTime.MinValue until something
        /// assigns it.
        /// </summary>
        private DateTime begindate;
        /// <summary>
        /// 开始日期
        /// </summary>
        public DateTime BeginDate { get => begindate;set => SetProperty(ref begindate, value); }

        private DateTime enddate;
        /// <summary>
        /// 结束日期
        /// </summary>
        public DateTime EndDate { get => enddate; set => SetProperty(ref enddate, value); }

        /// <summary>
        /// CheckQty is a decimal with no range check, so zero, negative or fractional values are
        /// stored as given.
        /// </summary>
        private decimal checkqty;
        /// <summary>
        /// 检验数量
        /// </summary>
        public decimal CheckQty { get => checkqty; set => SetProperty(ref checkqty, value); }

        private bool checkresult;
        /// <summary>
        /// 检验结果
        /// </summary>
        public bool CheckResult { get => checkresult; set => SetProperty(ref checkresult, value); }

        /// <summary>
        /// Holds the raw status text that SetStatus switches on. The match is exact and
        /// case-sensitive: "notcheck" falls to the default branch, not to the "NotCheck" case.
        /// </summary>
        private string checkstatus;
        /// <summary>
        /// 检验状态
        /// </summary>
        public string CheckStatus 
        { 
            get => checkstatus;
            // This setter does more than store the value, because it also refreshes the color and
            // the execute flag.
            set 
            {
                 // The field is stored first, because SetStatus reads the checkstatus field rather
                 // than the incoming value. Swapping these two lines would map the previous
                 // status.
                 SetProperty(ref checkstatus, value);
                 // This call runs unconditionally, even when the same status is assigned again.
                 // For example, setting "Checked" twice applies the success color and hides the
                 // execute action both times.
                 SetStatus();
            } 
        }
         
        private string remark;
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get => remark; set => SetProperty(ref remark, value); }


        /// <summary>
        /// Ratio and CheckRatio are independent decimals. Nothing in this class computes one from
        /// the other or from the quantities.
        /// </summary>
        private decimal ratio;
        /// <summary>
        /// 抽检比例
        /// </summary>
        public decimal Ratio { get => ratio; set => SetProperty(ref ratio, value); }

        private decimal checkratio;
        /// <summary>
        /// 实际抽检比例
        /// </summary>
        public decimal CheckRatio { get => checkratio; set => SetProperty(ref checkratio, value); }


        /// <summary>
        /// CheckOrderID has its own backing field, independent of ID above.
        /// </summary>
        private string checkorderid;
        /// <summary>
        /// 检验单ID
        /// </summary>
        public string CheckOrderID { get => checkorderid; set => SetProperty(ref checkorderid, value); }

        private string checkruleinspectionid;
        /// <summary>
        /// 校验单抽检规则ID
        /// </summary>
        public string CheckRuleInspectionID { get => checkruleinspectionid; set => SetProperty(ref checkruleinspectionid, value); }


        private string checkmethod;

        /// <summary>
        /// 检验方式
        /// </summary>
        public string CheckMethod { get => checkmethod; set => SetProperty(ref checkmethod, value); }


        private string partcode;
        /// <summary>
        /// 物料号
        /// </summary>
        public string PartCode { get => partcode; set => SetProperty(ref partcode, value); }

        private string suppliercode;
        /// <summary>
        /// 供应商代码
        /// </summary>
        public string SupplierCode { get => suppliercode; set => SetProperty(ref suppliercode, value); }

        private string suppliername;
        /// <summary>
        /// 供应商名称
        /// </summary>
        public string SupplierName { get => suppliername; set => SetProperty(ref suppliername, value); }

        private string lot;
        /// <summary>
        /// 批次
        /// </summary>
        public string Lot { get => lot; set => SetProperty(ref lot, value); }

        private string req;
        /// <summary>
        /// 入库单
        /// </summary>
        public string Req { get => req; set => SetProperty(ref req, value); }

        /// <summary>
        /// PIDQty is the only quantity stored as int; the other counts here are decimal.
        /// </summary>
        private int pidqty;
        /// <summary>
        /// PID数量
        /// </summary>
        public int PIDQty { get => pidqty; set => SetProperty(ref pidqty, value); }

        /// <summary>
        /// OKQty, NGQty and SurplusQty are stored separately. No code here keeps them consistent
        /// with CheckQty or with each other.
        /// </summary>
        private decimal okqty;
        /// <summary>
        /// OK数量
        /// </summary>
        public decimal OKQty { get => okqty; set => SetProperty(ref okqty, value); }

        private decimal ngqty;
        /// <summary>
        /// NG数量
        /// </summary>
        public decimal NGQty { get => ngqty; set => SetProperty(ref ngqty, value); }

        private decimal surplusqty;
        /// <summary>
        /// 剩余数量
        /// </summary>
        public decimal SurplusQty { get => surplusqty; set => SetProperty(ref surplusqty, value); }

        private decimal labeldetailqty;
        /// <summary>
        /// 标签明细数量
        /// </summary>
        public decimal LabelDetailQty { get => labeldetailqty; set => SetProperty(ref labeldetailqty, value); }

        private decimal arrivalqty;
        /// <summary>
        /// 收货数量
        /// </summary>
        public decimal ArrivalQty { get => arrivalqty; set => SetProperty(ref arrivalqty, value); }

        private decimal rejectionqty;
        /// <summary>
        /// 退货数量
        /// </summary>
        public decimal RejectionQty { get => rejectionqty; set => SetProperty(ref rejectionqty, value); }

        /// <summary>
        /// CheckOrderQty is held as text, unlike the decimal quantities, and no parsing or
        /// validation happens in this class.
        /// </summary>
        private string checkorderqty;
        /// <summary>
        /// 计划检验量
        /// </summary>
        public string CheckOrderQty { get => checkorderqty; set => SetProperty(ref checkorderqty, value); }

        private string sitecode;
        /// <summary>
        /// 工厂代码
        /// </summary>
        public string SiteCode { get => sitecode; set => SetProperty(ref sitecode, value); }

        private string sitename;
        /// <summary>
        /// 工厂名称
        /// </summary>
        public string SiteName { get => sitename; set => SetProperty(ref sitename, value); }

        private string partname;
        /// <summary>
        /// 物料名称
        /// </summary>
        public string PartName { get => partname; set => SetProperty(ref partname, value); }

        private string parttype;
        /// <summary>
        /// 产品类型
        /// </summary>
        public string PartType { get => parttype; set => SetProperty(ref parttype, value); }

        private string partspec;
        /// <summary>
        /// 规格型号
        /// </summary>
        public string PartSpec { get => partspec; set => SetProperty(ref partspec, value); }

        /// <summary>
        /// PartPicture is stored as a string and is not loaded or checked here.
        /// </summary>
        private string partpicture;
        /// <summary>
        /// 物料图片
        /// </summary>
        public string PartPicture { get => partpicture; set => SetProperty(ref partpicture, value); }


        private string createuser;
        /// <summary>
        /// 创建人
        /// </summary>
        public string CreateUser { get => createuser ; set => SetProperty(ref createuser , value); }

        private string createusername;
        /// <summary>
        /// 创建人名称
        /// </summary>
        public string CreateUserName { get => createusername; set => SetProperty(ref createusername , value); }

        /// <summary>
        /// This is the only backing field with a leading underscore. It behaves the same as the
        /// others.
        /// </summary>
        private DateTime _createdate;
        /// <summary>
        /// 创建日期
        /// </summary>
        public DateTime CreateDate { get => _createdate; set => SetProperty(ref _createdate, value); }

        private string updateuser;
        /// <summary>
        /// 更新人
        /// </summary>
        public string UpdateUser { get => updateuser; set => SetProperty(ref updateuser, value); }

        private string updateusername;
        /// <summary>
        /// 更新人名称
        /// </summary>
        public string UpdateUserName { get => updateusername; set => SetProperty(ref updateusername, value); }

        private DateTime updatedate;
        /// <summary>
        /// 更新日期
        /// </summary>
        public DateTime UpdateDate { get => updatedate; set => SetProperty(ref updatedate, value); }


        private string routingid;
        /// <summary>
        /// 工艺路线ID
        /// </summary>
        public string RoutingID { get => routingid; set => SetProperty(ref routingid, value); }


        private string routingcode;
        /// <summary>
        /// 工艺路线编号
        /// </summary>
        public string RoutingCode { get => routingcode; set => SetProperty(ref routingcode, value); }


        private string routingdetailid;
        /// <summary>
        /// 工艺路线明细编号
        /// </summary>
        public string RoutingDetailID { get => routingdetailid; set => SetProperty(ref routingdetailid, value); }



        private string processstep;
        /// <summary>
        /// 工序
        /// </summary>
        public string ProcessStep { get => processstep; set => SetProperty(ref processstep, value); }

        private string processstepcode;
        /// <summary>
        /// 工序代码
        /// </summary>
        public string ProcessStepCode { get => processstepcode; set => SetProperty(ref processstepcode, value); }

        private string processstepname;
        /// <summary>
        /// 工序名称
        /// </summary>
        public string ProcessStepName { get => processstepname; set => SetProperty(ref processstepname, value); }

        private string processstepdesciption;
        /// <summary>
        /// 工序描述
        /// </summary>
        public string ProcessStepDesciption { get => processstepdesciption; set => SetProperty(ref processstepdesciption, value); }

        private string processtypename;
        /// <summary>
        /// 工序类型
        /// </summary>
        public string ProcessTypeName { get => processtypename; set => SetProperty(ref processtypename, value); }

        /// <summary>
        /// IsCompletion and IsAllCompleteFlag are separate flags. Setting one does not affect the
        /// other.
        /// </summary>
        private bool iscompletion;
        /// <summary>
        /// 工序完成标志
        /// </summary>
        public bool IsCompletion { get => iscompletion; set => SetProperty(ref iscompletion, value); }

        private bool isprocessstepcheck;
        /// <summary>
        /// 工序报检标志
        /// </summary>
        public bool IsProcessStepCheck { get => isprocessstepcheck;  set => SetProperty(ref isprocessstepcheck, value); }

        private bool isallcompleteflag;
        /// <summary>
        /// 工序完成标志
        /// </summary>
        public bool IsAllCompleteFlag { get => isallcompleteflag;  set => SetProperty(ref isallcompleteflag, value); }

        private string executiveordernumber;
        /// <summary>
        /// 执行单单号
        /// </summary>
        public string ExecutiveOrderNumber { get => executiveordernumber;  set => SetProperty(ref executiveordernumber, value); }

        private string scatterorderid;
        /// <summary>
        /// 散件收集单ID
        /// </summary>
        public string ScatterOrderID { get => scatterorderid;  set => SetProperty(ref scatterorderid, value); }


        private string scatterordernumber;
        /// <summary>
        /// 散件收集单单号
        /// </summary>
        public string ScatterorderNumber { get => scatterordernumber;  set => SetProperty(ref scatterordernumber, value); }

        /// <summary>
        /// The scatter order quantities are plain stored values. Nothing checks that OK plus NG
        /// equals ScatterOrderQty.
        /// </summary>
        private decimal scatterorderqty;
        /// <summary>
        /// 散件单或工序单数
        /// </summary>
        public decimal ScatterOrderQty { get => scatterorderqty;  set => SetProperty(ref scatterorderqty, value); }


        private decimal scatterorderokqty;
        /// <summary>
        /// 散件收集单或工序合格数
        /// </summary>
        public decimal ScatterOrderOKQty { get => scatterorderokqty;  set => SetProperty(ref scatterorderokqty, value); }

        private decimal scatterorderngqty;
        /// <summary>
        /// 散件收集单或工序不合格数
        /// </summary>
        public decimal ScatterOrderNGQty { get => scatterorderngqty;  set => SetProperty(ref scatterorderngqty, value); }


        private string qualityorderid;
        /// <summary>
        /// 质量反馈单ID
        /// </summary>
        public string QualityorderID { get => qualityorderid;  set => SetProperty(ref qualityorderid, value); }

        private string qualityordernumber;
        /// <summary>
        /// 质量反馈单单号
        /// </summary>
        public string QualityorderNumber { get => qualityordernumber;  set => SetProperty(ref qualityordernumber, value); }

        /// <summary>
        /// QualityQty and NoQualityQty are independent decimals with no derived total.
        /// </summary>
        private decimal qualityqty;
        /// <summary>
        /// 制程反馈合格数
        /// </summary>
        public decimal QualityQty { get => qualityqty;  set => SetProperty(ref qualityqty, value); }

        private decimal noqualityqty;
        /// <summary>
        /// 制程反馈不合格数
        /// </summary>
        public decimal NoQualityQty { get => noqualityqty;  set => SetProperty(ref noqualityqty, value); }

        /// <summary>
        /// Maps checkstatus to a color and an execute-visibility flag. CheckStatus's setter calls
        /// it, and it is public, so callers can also re-run it directly. It relies on
        /// Application.Current and on resource keys that are looked up by name at call time.
        /// </summary>
        public void SetStatus()
        {
            // Any exception is swallowed and leaves the previous values in place. Examples are a
            // missing resource key, a resource that is not a Color, or Application.Current being
            // null. Each case assigns the color before the flag, so a failed lookup also skips the
            // IsShowExec update.
            try
            {
                // The switch reads the field, not the property. A null status matches no case
                // label and goes to default.
                switch (checkstatus)
                {
                    // "NotCheck" is the only status that turns on the execute action.
                    case "NotCheck":
                        //待检
                        CheckStatusColor = (Color)Application.Current.Resources["WarningColor"];
                        // Only this branch sets IsShowExec to true.
                        this.IsShowExec = true;
                        break;
                    // A completed check hides the execute action and uses the "SucessColor" key,
                    // spelled exactly as the resource dictionary must contain it.
                    case "Checked":
                        //已检
                        CheckStatusColor = (Color)Application.Current.Resources["SucessColor"];
                        this.IsShowExec = false;
                        break;
                    // The "Checking" status shares the "MsgColor" resource with the default
                    // branch, so it looks the same as an unrecognized status.
                    case "Checking":
                        //检验中
                        CheckStatusColor = (Color)Application.Current.Resources["MsgColor"];
                        this.IsShowExec = false;
                        break;
                    // A closed check uses the "SelectBGColor" resource and hides execution.
                    case "CloseCheck":
                        //已关闭
                        CheckStatusColor = (Color)Application.Current.Resources["SelectBGColor"];
                        this.IsShowExec = false;
                        break;
                    // A cancelled check uses the "ErrorColor" resource and hides execution.
                    case "CancelCheck":
                        //已取消
                        CheckStatusColor = (Color)Application.Current.Resources["ErrorColor"];
                        this.IsShowExec = false;
                        break;
                    // Any other text, an empty string, or null lands here. For example, "Checked "
                    // with a trailing space gets "MsgColor" and IsShowExec false.
                    default:
                        // A cast from a resource of another type throws here and is caught by the
                        // empty catch below.
                        CheckStatusColor = (Color)Application.Current.Resources["MsgColor"];
                        this.IsShowExec = false;
                        break;
                }

            }
            catch
            {
            }
        }
    }
}
