/*
 * Holds one inspection detail row as a bindable view model. Every property stores its value in a
 * backing field through the base class's SetProperty. Two setters also work out the display flags
 * IsShowInput and IsShowButton from the rule type and input type. RuleType picks a button for rule
 * "0" and a text input for rules "1" and "2". InputType "Interface" can then switch a rule-"0" row
 * back to input. ToMap copies another instance's values through the same setters, so the display
 * flags are worked out again on the target rather than copied.
 */
using JALRANO.Core;
using JALRANO.MRO;
using System;

namespace JALRANO.MES
{
    public class CheckOrderDetail : BaseViewModel<CheckOrderDetail>
    {
        public CheckOrderDetail()
        {

        }
        private string pid;

        /// <summary>
        ///  PID条码
        /// </summary>
        public string PID
        {
            get { return pid; }
            set { SetProperty(ref pid, value); }
        }
       
        /// <summary>
        /// CheckQty is kept as a string while OKQty and NGQty are decimals, so comparing or adding
        /// them needs a conversion first.
        /// </summary>
        private string checkqty;

        public string CheckQty
        {
            get { return checkqty; }
            set { SetProperty(ref checkqty, value); }
        }

        private decimal okqty;

        public decimal OKQty
        {
            get { return okqty; }
            set { SetProperty(ref okqty, value); }
        }
        private decimal ngqty;

        public decimal NGQty
        {
            get { return ngqty; }
            set { SetProperty(ref ngqty, value); }
        }

        private string checkorder_id;

        public string CheckOrder_ID
        {
            get { return checkorder_id; }
            set { SetProperty(ref checkorder_id, value); }
        }
        private string checkorderdetail_id;

        public string CheckOrderDetail_ID
        {
            get { return checkorderdetail_id; }
            set { SetProperty(ref checkorderdetail_id, value); }
        }
        private string detaildesc;
        /// <summary>
        /// 明细描述
        /// </summary>
        public string DetailDesc
        {
            get { return detaildesc; }
            set { SetProperty(ref detaildesc, value); }
        }
        private int sort;

        public int Sort
        {
            get { return sort; }
            set { SetProperty(ref sort, value); }
        }
        /// <summary>
        /// Only "0", "1" and "2" change the display flags. Any other value, including null, leaves
        /// IsShowInput and IsShowButton as they were.
        /// </summary>
        private string ruletype;

        public string RuleType
        {
            get { return ruletype; }
            set
            {
                SetProperty(ref ruletype, value);
                // Rule "0" hides the input and shows the button. The InputType setter may reverse
                // this afterwards when InputType is "Interface".
                if (ruletype == "0")
                {
                    this.IsShowInput = false;
                    this.IsShowButton = true;
                }
                else if (ruletype == "1" || ruletype == "2")
                {
                    this.IsShowInput = true;
                    this.IsShowButton = false;
                }
            }

        }
        private string checkvalue;

        public string CheckValue
        {
            get { return checkvalue; }
            set { SetProperty(ref checkvalue, value); }
        }
        private bool checkresult;

        public bool CheckResult
        {
            get { return checkresult; }
            set { SetProperty(ref checkresult, value); }
        }
        private DateTime begindate;
        /// <summary>
        /// 检验开始时间
        /// </summary>
        public DateTime BeginDate
        {
            get { return begindate; }
            set { SetProperty(ref begindate, value); }
        }
        private DateTime enddate;
        /// <summary>
        /// 检验结束时间
        /// </summary>
        public DateTime EndDate
        {
            get { return enddate; }
            set { SetProperty(ref enddate, value); }
        }
        private string parttarckmethodval;
        /// <summary>
        /// 追溯值
        /// </summary>
        public string PartTarckMethodVal
        {
            get { return parttarckmethodval; }
            set { SetProperty(ref parttarckmethodval, value); }
        }
        private decimal tllimit;

        public decimal TLLimit
        {
            get { return tllimit; }
            set { SetProperty(ref tllimit, value); }
        }
        private decimal tulimit;

        public decimal TULimit
        {
            get { return tulimit; }
            set { SetProperty(ref tulimit, value); }
        }

        private string matchingstring;

        public string MatchingString
        {
            get { return matchingstring; }
            set { SetProperty(ref matchingstring, value); }
        }
        private string note;

        public string Note
        {
            get { return note; }
            set { SetProperty(ref note, value); }
        }
        private string inputtype;

        public string InputType
        {
            get { return inputtype; }
            set
            {
                SetProperty(ref inputtype, value);
                // Only InputType "Interface" together with RuleType "0" changes the flags. Every
                // other combination leaves them alone. Example: setting RuleType "0" and then
                // InputType "Interface" ends with the input shown. Setting InputType "Interface"
                // while RuleType is still something else, and then RuleType "0", ends with the
                // button shown, because the rule setter runs last.
                if (inputtype == "Interface" && this.RuleType == "0")
                {
                    this.IsShowInput = true;
                    this.IsShowButton = false;
                }
            }
        }

        private string unit;

        public string Unit
        {
            get { return unit; }
            set { SetProperty(ref unit, value); }
        }


        private string inputmethod;

        public string InputMethod
        {
            get { return inputmethod; }
            set { SetProperty(ref inputmethod, value); }
        }

        private string presetarameter;

        public string PresetParameter
        {
            get { return presetarameter; }
            set { SetProperty(ref presetarameter, value); }
        }

        /// <summary>
        /// Written by the RuleType and InputType setters. A value set here directly is overwritten
        /// the next time either of those is given a recognised value.
        /// </summary>
        private bool isshowinput;

        public bool IsShowInput
        {
            get { return isshowinput; }
            set { SetProperty(ref isshowinput, value); }
        }

        private bool isshowbutton;

        public bool IsShowButton
        {
            get { return isshowbutton; }
            set { SetProperty(ref isshowbutton, value); }
        }
        /// <summary>
        /// Not set anywhere in this class, and ToMap leaves it unchanged on the target.
        /// </summary>
        private bool isnext;

        public bool IsNext
        {
            get { return isnext; }
            set { SetProperty(ref isnext, value); }
        }

        /// <summary>
        /// 数据映射
        /// </summary>
        /// <param name="source"></param>
        public void ToMap(CheckOrderDetail source) {
            // Copies each value through its setter. IsShowInput, IsShowButton and IsNext are not
            // read from the source; the first two are worked out again from RuleType and
            // InputType. A null source throws NullReferenceException at this first read.
            this.CheckQty = source.CheckQty;
            this.CheckOrder_ID = source.CheckOrder_ID;
            this.CheckOrderDetail_ID = source.CheckOrderDetail_ID;
            this.Sort = source.Sort;
            this.DetailDesc = source.DetailDesc;
            // RuleType must be assigned before InputType, because the InputType setter tests the
            // current RuleType. If the source RuleType is not "0", "1" or "2", the target keeps
            // whatever flags it already had.
            this.RuleType = source.RuleType;
            this.BeginDate = source.BeginDate;
            this.EndDate = source.EndDate;
            this.CheckValue = source.CheckValue;
            this.CheckResult = source.CheckResult;
            this.PID = source.PID;
            this.CheckQty = source.CheckQty;
            this.OKQty = source.OKQty;
            this.NGQty = source.NGQty;
            this.PartTarckMethodVal = source.PartTarckMethodVal;
            this.TLLimit = source.TLLimit;
            this.TULimit = source.TULimit;
            this.MatchingString = source.MatchingString;
            this.Note = source.Note;
            this.InputType = source.InputType;
            this.Unit = source.Unit;
            this.InputMethod = source.InputMethod;
            this.PresetParameter = source.PresetParameter;
        }
    }
}
