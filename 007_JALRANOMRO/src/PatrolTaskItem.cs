/*
 * Holds one inspection item of a patrol task device as bindable properties: what to check, its
 * order, the rule type with its numeric limits or match string, the recorded value and result, and
 * the timing. Every setter goes through the inherited SetProperty. ToMap copies the item's check
 * fields from another instance onto this one, property by property. Because it assigns through the
 * setters, whatever SetProperty does on assignment also happens for each copied value.
 */
using System;
using JALRANO.Utility;
using JALRANO.Core;

namespace JALRANO.MRO
{
    /// <summary>
    /// 项目类
    /// </summary>
    public class PatrolTaskItem : BaseViewModel<PatrolTaskItem>
    {
        /// <summary>
        /// Leaves every field at its type default: strings null, Sort and DecimalPlace 0, both
        /// limits 0m, CheckResult false, and both dates default(DateTime).
        /// </summary>
        public PatrolTaskItem() { }

        /// <summary>
        /// 巡检任务设备ID
        /// </summary>
        private string patrolorderdetailpid_id;
        public string PatrolTaskDevice_ID
        {
            get { return this.patrolorderdetailpid_id; }

            set { SetProperty(ref patrolorderdetailpid_id, value); }
        }

        /// <summary>
        /// 巡检任务项目ID
        /// </summary>
        private string patrolorderdetailpidcheck_id;
        public string PatrolTaskItem_ID
        {
            get { return patrolorderdetailpidcheck_id; }
            set { SetProperty(ref patrolorderdetailpidcheck_id, value); }
        }

        /// <summary>
        /// 项目描述
        /// </summary>
        private string detaildesc;
        public string DetailDesc
        {
            get { return this.detaildesc; }

            set { SetProperty(ref detaildesc, value); }
        }

        /// <summary>
        /// 项目顺序
        /// </summary>
        private int sort;
        public int Sort
        {
            get { return this.sort; }

            set { SetProperty(ref sort, value); }
        }

        /// <summary>
        /// 检查方式(-1-无，0-上下限，1-匹配字符， 2-周期，3-合理性，)
        /// </summary>
        private string ruletype;
        /// <summary>
        /// The rule kind is kept as text, not as a number or enum, so code elsewhere must compare
        /// it in the same string form. Nothing in this class parses or validates it.
        /// </summary>
        public string RuleType
        {
            get { return this.ruletype; }

            set { SetProperty(ref ruletype, value); }
        }

        /// <summary>
        /// 检查值
        /// </summary>
        private string checkvalue;
        public string CheckValue
        {
            get { return this.checkvalue; }

            set { SetProperty(ref checkvalue, value); }
        }

        /// <summary>
        /// 检查结果
        /// </summary>
        private bool checkresult;
        /// <summary>
        /// A plain bool has no unset state, so an item that has not been checked reads the same as
        /// one whose check is false.
        /// </summary>
        public bool CheckResult
        {
            get { return this.checkresult; }

            set { SetProperty(ref checkresult, value); }
        }

        /// <summary>
        /// 开始时间
        /// </summary>
        private DateTime begindate;
        public DateTime BeginDate
        {
            get { return this.begindate; }

            set { SetProperty(ref begindate, value); }
        }

        /// <summary>
        /// 结束时间
        /// </summary>
        private DateTime enddate;
        public DateTime EndDate
        {
            get { return this.enddate; }

            set { SetProperty(ref enddate, value); }
        }

        /// <summary>
        /// 小数点精度
        /// </summary>
        private int decimalplace;
        /// <summary>
        /// The precision is only stored. Nothing in this class rounds TLLimit, TULimit or
        /// CheckValue by it.
        /// </summary>
        public int DecimalPlace
        {
            get { return decimalplace; }
            set { SetProperty(ref decimalplace, value); }
        }

        /// <summary>
        /// 下限值
        /// </summary>
        private decimal tllimit;
        /// <summary>
        /// Both limits are stored exactly as given. Nothing in this class relates TLLimit to
        /// TULimit.
        /// </summary>
        public decimal TLLimit
        {
            get { return tllimit; }
            set { SetProperty(ref tllimit, value); }
        }

        /// <summary>
        /// 上限值
        /// </summary>
        private decimal tulimit;
        public decimal TULimit
        {
            get { return tulimit; }
            set { SetProperty(ref tulimit, value); }
        }

        /// <summary>
        /// 字符串表达式
        /// </summary>
        private string matchingstring;
        public string MatchingString
        {
            get { return matchingstring; }
            set { SetProperty(ref matchingstring, value); }
        }

        /// <summary>
        /// 设备编号
        /// </summary>
        private string devicecode;
        public string DeviceCode
        {
            get { return devicecode; }
            set { SetProperty(ref devicecode, value); }
        }

        /// <summary>
        /// 设备名称
        /// </summary>
        private string devicename;
        public string DeviceName
        {
            get { return devicename; }
            set { SetProperty(ref devicename, value); }
        }

        /// <summary>
        /// Copies thirteen properties from source onto this instance through their setters, one at
        /// a time in the order listed. DeviceCode and DeviceName are not copied and keep this
        /// instance's values. A null source throws NullReferenceException at the first assignment,
        /// before any property changes. Passing this instance as its own source reassigns each
        /// property to itself.
        /// </summary>
        public void ToMap(PatrolTaskItem source)
        {
            this.PatrolTaskItem_ID = source.PatrolTaskItem_ID;
            this.PatrolTaskDevice_ID = source.PatrolTaskDevice_ID;
            this.Sort = source.Sort;
            this.DetailDesc = source.DetailDesc;
            this.RuleType = source.RuleType;
            this.BeginDate = source.BeginDate;
            this.EndDate = source.EndDate;
            this.CheckValue = source.CheckValue;
            // CheckValue and CheckResult are copied together with the rule fields, so the target
            // carries the source's recorded outcome as well as its rule definition.
            this.CheckResult = source.CheckResult;
            this.DecimalPlace = source.DecimalPlace;
            this.TLLimit = source.TLLimit;
            this.TULimit = source.TULimit;
            this.MatchingString = source.MatchingString;
        }

    }
}
