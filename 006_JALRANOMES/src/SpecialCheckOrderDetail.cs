/*
 * Holds one inspection-sheet detail row as a bindable view model. Every property stores into its
 * private field through the base class's SetProperty, passing its own property name. Only the
 * RuleType and InputType setters carry logic: together they decide whether the row shows a text
 * input or a button, by writing IsShowInput and IsShowButton. ToMap copies another instance's
 * values through the same setters, so the target recomputes that display choice rather than
 * copying it. InputType reads RuleType, so the rule type has to be assigned first for the
 * interface override to hold.
 */
using JALRANO.Core;
using System;

namespace JALRANO.MES
{
    /// <summary>
    /// 巡检单明细
    /// </summary>
    public class SpecialCheckOrderDetail: BaseViewModel<SpecialCheckOrderDetail>
    {
        #region 字段
        private string pid;
        /// <summary>
        /// Kept as text, unlike the decimal OK and NG counts, so no numeric parsing or range check
        /// happens in this class.
        /// </summary>
        private string checkqty;
        private decimal okqty;
        private decimal ngqty;
        private string patrolorderdetailpid_id;
        private string patrolorderdetailpidcheck_id;
        private string detaildesc;
        private int sort;
        private string ruletype;
        private string checkvalue;
        private bool checkresult;
        private DateTime begindate;
        private DateTime enddate;
        private string parttarckmethodval;
        private decimal tllimit;
        private decimal tulimit;
        private string matchingstring;
        private string note;
        private string inputtype;
        private string unit;
        private string inputmethod;
        private string presetarameter;

        /// <summary>
        /// Within this class only the RuleType and InputType setters write these two flags. A fresh
        /// instance starts with both false, so neither control shows until a rule type of 0, 1 or 2
        /// is set.
        /// </summary>
        private bool isshowinput;
        private bool isshowbutton;

        /// <summary>
        /// ToMap does not copy this flag, so a mapped instance keeps its own value.
        /// </summary>
        private bool isnext;

     
        #endregion
        #region 属性

        /// <summary>
        /// Leaves every field at its default: strings null, numbers zero, flags false and both
        /// dates at DateTime.MinValue.
        /// </summary>
        public SpecialCheckOrderDetail() { }

        /// <summary>
        /// 巡回规划明细PID（用于单表数据传输时显示模糊信息，可空）
        /// </summary>
        public string PatrolOrderDetailPID_ID
        {
            get { return patrolorderdetailpid_id; }
            set
            {
                SetProperty(ref patrolorderdetailpid_id, value, nameof(PatrolOrderDetailPID_ID));
            }
        }
        /// <summary>
        /// 巡检规划值检查PID（用于单表数据传输时显示模糊信息，可空）
        /// </summary>
        public string PatrolOrderDetailPIDCheck_ID
        {
            get { return patrolorderdetailpidcheck_id; }
            set { SetProperty(ref patrolorderdetailpidcheck_id, value, nameof(PatrolOrderDetailPIDCheck_ID));
              
            }
        }

        /// <summary>
        ///巡检规划值检查
        /// </summary>
        public string PID
        {
            get { return pid; }
            set { SetProperty(ref pid, value, nameof(PID)); }
        }
        /// <summary>
        ///检查项说明
        /// </summary>
        public string DetailDesc
        {
            get { return detaildesc; }
            set { SetProperty(ref detaildesc, value, nameof(DetailDesc)); }
        }
        /// <summary>
        ///排序编号
        /// </summary>
        public int Sort
        {
            get { return sort; }
            set { SetProperty(ref sort, value, nameof(Sort)); }
        }
        /// <summary>
        ///取值规则
        ///0=点检，1=自动带入值（来自接口），2=需要输入的值
        /// </summary>
        public string RuleType
        {
            get { return ruletype; }
            set
            {
                // The value is stored before the comparisons below, so they test the new rule
                // type.
                SetProperty(ref ruletype, value, nameof(RuleType));
                // Rule type 0 (spot check) gets a button and no text box, while 1 and 2 get a text
                // box and no button. Any other value, including null, leaves both flags as they
                // were. For example, a row that was "1" and becomes "5" still shows the input.
                if (ruletype == "0")
                {
                    IsShowInput = false;
                    IsShowButton = true;
                }
                else if (ruletype == "1" || ruletype == "2")
                {
                    IsShowInput = true;
                    IsShowButton = false;
                }
            }
        }
        /// <summary>
        ///检查值
        /// </summary>
        public string CheckValue
        {
            get { return checkvalue; }
            set { SetProperty(ref checkvalue, value, nameof(CheckValue)); }
        }
        /// <summary>
        ///检查结果
        /// 0:是（正确、符合要求的结果，没有问题），1：否（不正确、不符合要求的结果，有问题）
        /// </summary>
        public bool CheckResult
        {
            get { return checkresult; }
            set { SetProperty(ref checkresult, value, nameof(CheckResult)); }
        }
        /// <summary>
        ///LOT数
        /// </summary>
        public string CheckQty
        {
            get { return checkqty; }
            set { SetProperty(ref checkqty, value, nameof(CheckQty)); }
        }
        /// <summary>
        ///OK数
        /// </summary>
        public decimal OKQty
        {
            get { return okqty; }
            set { SetProperty(ref okqty, value, nameof(OKQty)); }
        }
        /// <summary>
        ///NG数
        /// </summary>
        public decimal NGQty
        {
            get { return ngqty; }
            set { SetProperty(ref ngqty, value, nameof(NGQty)); }
        }
        /// <summary>
        ///起始时间
        /// </summary>
        public DateTime BeginDate
        {
            get { return begindate; }
            set { SetProperty(ref begindate, value, nameof(BeginDate)); }
        }
        /// <summary>
        ///结束时间
        /// </summary>
        public DateTime EndDate
        {
            get { return enddate; }
            set { SetProperty(ref enddate, value, nameof(EndDate)); }
        }
        /// <summary>
        ///巡检方式
        ///1：对比规则、2：SPC、3：通过&不通过
        /// </summary>
        public string PartTarckMethodVal
        {
            get { return parttarckmethodval; }
            set { SetProperty(ref parttarckmethodval, value, nameof(PartTarckMethodVal)); }
        }
        /// <summary>
        ///参考下限
        /// </summary>
        public decimal TLLimit
        {
            get { return tllimit; }
            set { SetProperty(ref tllimit, value, nameof(TLLimit)); }
        }
        /// <summary>
        ///参考上限
        /// </summary>
        public decimal TULimit
        {
            get { return tulimit; }
            set { SetProperty(ref tulimit, value, nameof(TULimit)); }
        }
        /// <summary>
        ///匹配字符串
        /// </summary>
        public string MatchingString
        {
            get { return matchingstring; }
            set { SetProperty(ref matchingstring, value, nameof(MatchingString)); }
        }
        /// <summary>
        ///备注
        /// </summary>
        public string Note
        {
            get { return note; }
            set { SetProperty(ref note, value, nameof(Note)); }
        }
        /// <summary>
        /// 输入方式
        ///Keypad:键盘输入，Interface:系统读取，INSTOCKQty：报工量，BACK_QTY：不良数量，YIELD_QTY：良品数量
        ///1001 = 来自设备、1002 = 来自工序
        /// </summary>
        public string InputType
        {
            get { return inputtype; }
            set
            {
                // Stored first so the check below sees the new input type.
                SetProperty(ref inputtype, value, nameof(InputType));
                // Overrides the RuleType result only for spot-check rows read from the interface.
                // With RuleType "0" and InputType "Interface", the row shows an input instead of
                // the button. Other input types do not reset the flags, and setting RuleType to
                // "0" afterwards switches the row back to the button.
                if (inputtype == "Interface" && RuleType =="0")
                {
                    IsShowInput = true;
                    IsShowButton = false;
                }
            }
        }
        /// <summary>
        ///单位
        /// </summary>
        public string Unit
        {
            get { return unit; }
            set { SetProperty(ref unit, value, nameof(Unit)); }
        }
        /// <summary>
        ///输入方法
        ///NumberKeyPad：仅输入数字、FullKeypad：全键盘
        /// </summary>
        public string InputMethod
        {
            get { return inputmethod; }
            set { SetProperty(ref inputmethod, value, nameof(InputMethod)); }
        }
        /// <summary>
        ///预设参数
        /// </summary>
        public string PresetParameter
        {
            get { return presetarameter; }
            set { SetProperty(ref presetarameter, value, nameof(PresetParameter)); }
        }
        /// <summary>
        /// 显示文本输入框
        /// </summary>
        public bool IsShowInput
        {
            get { return isshowinput; }
            set { SetProperty(ref isshowinput, value, nameof(IsShowInput)); }
        }
        /// <summary>
        /// 显示按钮
        /// </summary>
        public bool IsShowButton
        {
            get { return isshowbutton; }
            set { SetProperty(ref isshowbutton, value, nameof(IsShowButton)); }
        }
        /// <summary>
        /// 正确—下一项;错误—覆盖颜色
        /// </summary>
        public bool IsNext
        {
            get { return isnext; }
            set { SetProperty(ref isnext, value, nameof(IsNext)); }
        }

        #endregion

        #region 映射
        /// <summary>
        /// Copies the source's data properties onto this instance one by one through the public
        /// setters. IsShowInput, IsShowButton and IsNext are not copied: the first two are rebuilt
        /// by the RuleType and InputType setters, and IsNext keeps this instance's value. A null
        /// source throws NullReferenceException at the first read.
        /// </summary>
        public void ToMap(SpecialCheckOrderDetail source)
        {
            CheckQty = source.CheckQty;
            PatrolOrderDetailPIDCheck_ID = source.PatrolOrderDetailPIDCheck_ID;
            PatrolOrderDetailPID_ID = source.PatrolOrderDetailPID_ID;
            Sort = source.Sort;
            DetailDesc = source.DetailDesc;
            // Must stay ahead of the InputType assignment. With source RuleType "0" and InputType
            // "Interface", this line first selects the button and the later InputType line
            // switches to the input. In the reverse order, the row would end up showing the
            // button.
            RuleType = source.RuleType;
            BeginDate = source.BeginDate;
            EndDate = source.EndDate;
            CheckValue = source.CheckValue;
            CheckResult = source.CheckResult;
            PID = source.PID;
            CheckQty = source.CheckQty;
            OKQty = source.OKQty;
            NGQty = source.NGQty;
            PartTarckMethodVal = source.PartTarckMethodVal;
            TLLimit = source.TLLimit;
            TULimit = source.TULimit;
            MatchingString = source.MatchingString;
            Note = source.Note;
            // Runs after RuleType, so its interface override is the last word on the display flags
            // for this copy.
            InputType = source.InputType;
            Unit = source.Unit;
            InputMethod = source.InputMethod;
            PresetParameter = source.PresetParameter;

        }
        #endregion
    }
}
