/*
 * Holds one inspection check item as a bindable Xamarin.Forms view model, where each property
 * keeps its value in a private field and sends writes through the base class's SetProperty. Most
 * properties simply pass values through. Setting RuleType, and then InputType, works out the
 * IsShowInput and IsShowButton flags, which choose between a typed entry and an OK/NG button pair.
 * ToMap copies the check-item fields from another instance in an order that lets those worked-out
 * flags match the source's rule and input type, instead of copying the flags directly.
 */
using System;
using Xamarin.Forms;
using JALRANO.Core;
namespace JALRANO.MES
{
	/// <summary>
	/// Passes its own type as the generic argument to BaseViewModel, whose SetProperty every setter
	/// here calls; the constructor does no setup, so every field starts at its type default until a
	/// caller or ToMap fills it.
	/// </summary>
	public class PSCheckOrderDetail : BaseViewModel<PSCheckOrderDetail>
	{
        Color checkstatuscolor;
        /// <summary>
        /// Within this class, isshowinput and isshowbutton are written only by the RuleType and
        /// InputType setters, always as an opposite pair; for a rule type other than "0", "1" or
        /// "2" neither is touched, so both keep what they held, which is false on a fresh instance.
        /// </summary>
        bool isshowinput;
        bool isshowbutton;
        bool isnext;
        string scatterorderid;
        string scatterordernumber;
        string qualityorderid;
        string qualityordernumber;
        decimal qualityqty;
        decimal noqualityqty;
        /// <summary>
        /// These date fields hold DateTime.MinValue until assigned, since the constructor sets
        /// nothing.
        /// </summary>
        DateTime begindate;
        DateTime enddate;
        DateTime checkdate;
        string pid;
        bool isfirstcomplete;
        string checkstatus;
        bool checkresult;
        string remark;
        string createuser;
        string createusername;
        /// <summary>
        /// Backing field of CreateDate like the others despite its leading underscore.
        /// </summary>
        DateTime _createdate;
        string updateuser;
        string updateusername;
        DateTime updatedate;
        string number;
        string mcheckresult;
        string mcheckstatus;
        string checkorderid;
        string sitecode;
        string sitename;
        string partcode;
        string partname;
        string parttype;
        string partspec;
        string partpicture;
        string routingid;
        string routingcode;
        string routingdetailid;
        string processstep;
        string processstepcode;
        string processstepname;
        string processstepdesciption;
        string processtypename;
        string suppliercode;
        string suppliername;
        string lot;
        string req;
        string checkorderqty;
        decimal okqty;
        decimal ngqty;
        string checkorderpid_id;
        string checkorderdetailpidcheck_id;
        int sort;
        string detaildesc;
        string ruletype;
        /// <summary>
        /// Back TLLimit and TULimit, which ToMap copies across; both start at 0 until set.
        /// </summary>
        decimal tllimit;
        decimal tulimit;
        string unit;
        string matchingstring;
        string inputtype;
        string checkvalue;
        string note;
        string inputmethod;
        string presetarameter;

        public PSCheckOrderDetail()
		{
		}
        public DateTime BeginDate
        {
            get { return begindate; }
            set { SetProperty(ref begindate, value); }
        }
        public DateTime EndDate
        {
            get { return enddate; }
            set { SetProperty(ref enddate, value); }
        }
        public DateTime CheckDate
        {
            get { return checkdate; }
            set { SetProperty(ref checkdate, value); }
        }
        public string PID
        {
            get { return pid; }
            set { SetProperty(ref pid, value); }
        }
        /// <summary>
        /// A bool, kept apart from the string MCheckResult; ToMap copies this one but not
        /// MCheckResult.
        /// </summary>
        public bool CheckResult
        {
            get { return checkresult; }
            set { SetProperty(ref checkresult, value); }
        }
        public string CheckStatus
        {
            get { return checkstatus; }
            set { SetProperty(ref checkstatus, value); }
        }
        public string Remark
        {
            get { return remark; }
            set { SetProperty(ref remark, value); }
        }
        public string CheckOrderID
        {
            get { return checkorderid; }
            set { SetProperty(ref checkorderid, value); }
        }
        public string PartCode
        {
            get { return partcode; }
            set { SetProperty(ref partcode, value); }
        }
        public string SupplierCode
        {
            get { return suppliercode; }
            set { SetProperty(ref suppliercode, value); }
        }
        public string SupplierName
        {
            get { return suppliername; }
            set { SetProperty(ref suppliername, value); }
        }
        public string Lot
        {
            get { return lot; }
            set { SetProperty(ref lot, value); }
        }
        public string Req
        {
            get { return req; }
            set { SetProperty(ref req, value); }
        }
        public decimal OKQty
        {
            get { return okqty; }
            set { SetProperty(ref okqty, value); }
        }
        public decimal NGQty
        {
            get { return ngqty; }
            set { SetProperty(ref ngqty, value); }
        }
        /// <summary>
        /// Held as text, while OKQty and NGQty are decimals, so any arithmetic across them needs a
        /// parse first.
        /// </summary>
        public string CheckOrderQty
        {
            get { return checkorderqty; }
            set { SetProperty(ref checkorderqty, value); }
        }
        public string SiteCode
        {
            get { return sitecode; }
            set { SetProperty(ref sitecode, value); }
        }
        public string SiteName
        {
            get { return sitename; }
            set { SetProperty(ref sitename, value); }
        }
        public string PartName
        {
            get { return partname; }
            set { SetProperty(ref partname, value); }
        }
        public string PartType
        {
            get { return parttype; }
            set { SetProperty(ref parttype, value); }
        }
        public string PartSpec
        {
            get { return partspec; }
            set { SetProperty(ref partspec, value); }
        }
        public string PartPicture
        {
            get { return partpicture; }
            set { SetProperty(ref partpicture, value); }
        }
        public string CreateUser
        {
            get { return createuser; }
            set { SetProperty(ref createuser, value); }
        }
        public string CreateUserName
        {
            get { return createusername; }
            set { SetProperty(ref createusername, value); }
        }
        public DateTime CreateDate
        {
            get { return _createdate; }
            set { SetProperty(ref _createdate, value); }
        }
        public string UpdateUser
        {
            get { return updateuser; }
            set { SetProperty(ref updateuser, value); }
        }
        public string UpdateUserName
        {
            get { return updateusername; }
            set { SetProperty(ref updateusername, value); }
        }
        public DateTime UpdateDate
        {
            get { return updatedate; }
            set { SetProperty(ref updatedate, value); }
        }
        public string Number
        {
            get { return number; }
            set { SetProperty(ref number, value); }
        }
        public string RoutingID
        {
            get { return routingid; }
            set { SetProperty(ref routingid, value); }
        }
        public string RoutingCode
        {
            get { return routingcode; }
            set { SetProperty(ref routingcode, value); }
        }
        public string RoutingDetailID
        {
            get { return routingdetailid; }
            set { SetProperty(ref routingdetailid, value); }
        }
        public string ProcessStep
        {
            get { return processstep; }
            set { SetProperty(ref processstep, value); }
        }
        public string ProcessStepCode
        {
            get { return processstepcode; }
            set { SetProperty(ref processstepcode, value); }
        }
        public string ProcessStepName
        {
            get { return processstepname; }
            set { SetProperty(ref processstepname, value); }
        }
        public string ProcessStepDesciption
        {
            get { return processstepdesciption; }
            set { SetProperty(ref processstepdesciption, value); }
        }
        public string ProcessTypeName
        {
            get { return processtypename; }
            set { SetProperty(ref processtypename, value); }
        }
        /// <summary>
        /// MCheckResult and MCheckStatus are separate string values, so setting one does not change
        /// CheckResult or CheckStatus.
        /// </summary>
        public string MCheckResult
        {
            get { return mcheckresult; }
            set { SetProperty(ref mcheckresult, value); }
        }
        public bool IsFirstComplete
        {
            get { return isfirstcomplete; }
            set { SetProperty(ref isfirstcomplete, value); }
        }
        public string MCheckStatus
        {
            get { return mcheckstatus; }
            set { SetProperty(ref mcheckstatus, value); }
        }
        /// <summary>
        /// A plain stored colour that nothing in this class works out from CheckStatus, so callers
        /// set the two separately.
        /// </summary>
        public Color CheckStatusColor
        {
            get { return checkstatuscolor; }
            set { SetProperty(ref checkstatuscolor, value); }
        }
        public string ScatterOrderID
        {
            get { return scatterorderid; }
            set { SetProperty(ref scatterorderid, value); }
        }
        public string ScatterorderNumber
        {
            get { return scatterordernumber; }
            set { SetProperty(ref scatterordernumber, value); }
        }
        public string QualityorderID
        {
            get { return qualityorderid; }
            set { SetProperty(ref qualityorderid, value); }
        }
        public string QualityorderNumber
        {
            get { return qualityordernumber; }
            set { SetProperty(ref qualityordernumber, value); }
        }
        public decimal QualityQty
        {
            get { return qualityqty; }
            set { SetProperty(ref qualityqty, value); }
        }
        public decimal NoQualityQty
        {
            get { return noqualityqty; }
            set { SetProperty(ref noqualityqty, value); }
        }
        public string CheckOrderPID_ID
        {
            get { return checkorderpid_id; }
            set { SetProperty(ref checkorderpid_id, value); }
        }
        public string CheckOrderDetailPIDCheck_ID
        {
            get { return checkorderdetailpidcheck_id; }
            set { SetProperty(ref checkorderdetailpidcheck_id, value); }
        }
        public int Sort
        {
            get { return sort; }
            set { SetProperty(ref sort, value); }
        }
        public string DetailDesc
        {
            get { return detaildesc; }
            set { SetProperty(ref detaildesc, value); }
        }
        /// <summary>
        /// Stores the value first, then works out the flags from the stored field; the comparisons
        /// are exact, case-sensitive string matches, so null or "3" falls through both branches and
        /// leaves IsShowInput and IsShowButton as they were.
        /// </summary>
        public string RuleType
        {
            get { return ruletype; }
            set
            {
                //规则类型（0:选择OK/NG 1:文本输入 2:数字输入 3：选择）
                SetProperty(ref ruletype, value);
                // Rule "0" is answered by tapping OK or NG, so the button pair is shown and the
                // entry hidden; on a fresh instance, setting "0" turns IsShowButton from false to
                // true and leaves IsShowInput false.
                if (ruletype == "0")
                {
                    IsShowInput = false;
                    IsShowButton = true;
                }
                else if (ruletype == "1" || ruletype == "2")
                {
                    // Text and number rules need a typed value, so the entry is shown and the
                    // buttons hidden.
                    IsShowInput = true;
                    IsShowButton = false;
                }
            }
        }
        public decimal TLLimit
        {
            get { return tllimit; }
            set { SetProperty(ref tllimit, value); }
        }
        public decimal TULimit
        {
            get { return tulimit; }
            set { SetProperty(ref tulimit, value); }
        }
        public string Unit
        {
            get { return unit; }
            set { SetProperty(ref unit, value); }
        }
        public string MatchingString
        {
            get { return matchingstring; }
            set { SetProperty(ref matchingstring, value); }
        }
        /// <summary>
        /// Overrides the flags in only one combination, and it reads RuleType's current value, so
        /// the outcome depends on RuleType being set first; if RuleType were assigned "0"
        /// afterwards, its setter would show the buttons again and undo this override.
        /// </summary>
        public string InputType
        {
            get { return inputtype; }
            set
            {
                //输入方式（Interface：接口带出数据 Input：检验输入值 Preset：预设参数Batch：批量输入）
                SetProperty(ref inputtype, value);
                // Worked case: RuleType "0" then InputType "Interface" first gives IsShowButton
                // true, then here IsShowInput true and IsShowButton false; with RuleType "2" and
                // "Interface" this test fails, and the entry stays shown from RuleType's own
                // branch.
                if (inputtype == "Interface" && RuleType == "0")
                {
                    // For an OK/NG rule whose value comes through "Interface", the value appears
                    // in the entry, the same layout as rule types "1" and "2".
                    IsShowInput = true;
                    IsShowButton = false;
                }
            }
        }
        public string CheckValue
        {
            get { return checkvalue; }
            set { SetProperty(ref checkvalue, value); }
        }
        public string Note
        {
            get { return note; }
            set { SetProperty(ref note, value); }
        }
        public string InputMethod
        {
            get { return inputmethod; }
            set { SetProperty(ref inputmethod, value); }
        }
        /// <summary>
        /// Backed by the field presetarameter declared above.
        /// </summary>
        public string PresetParameter
        {
            get { return presetarameter; }
            set { SetProperty(ref presetarameter, value); }
        }
        /// <summary>
        /// Set to the opposite of IsShowButton whenever the RuleType or InputType setter changes
        /// it; assigning this property directly skips that pairing.
        /// </summary>
        public bool IsShowInput
        {
            get { return isshowinput; }
            set { SetProperty(ref isshowinput, value); }
        }
        public bool IsShowButton
        {
            get { return isshowbutton; }
            set { SetProperty(ref isshowbutton, value); }
        }
        public bool IsNext
        {
            get { return isnext; }
            set { SetProperty(ref isnext, value); }
        }
        /// <summary>
        /// Copies only the check-item fields from source onto this instance, leaving the order,
        /// part, routing, supplier, audit and status fields untouched; source cannot be null, since
        /// every line reads from it. The display flags are not copied but worked out again by the
        /// RuleType and InputType setters, so a target whose copied rule type is not "0", "1" or
        /// "2" keeps its earlier flag values.
        /// </summary>
        public void ToMap(PSCheckOrderDetail source)
        {
            CheckOrderPID_ID = source.CheckOrderPID_ID;
            CheckOrderDetailPIDCheck_ID = source.CheckOrderDetailPIDCheck_ID;
            Sort = source.Sort;
            DetailDesc = source.DetailDesc;
            // RuleType has to be assigned before InputType: its setter resets the flags, and
            // InputType's setter then reads the newly copied RuleType to apply the interface
            // override.
            RuleType = source.RuleType;
            TLLimit = source.TLLimit;
            TULimit = source.TULimit;
            Unit = source.Unit;
            MatchingString = source.MatchingString;
            // Comes after RuleType so that a source with RuleType "0" and InputType "Interface"
            // leaves the target with the entry shown and the buttons hidden, as the source has
            // them.
            InputType = source.InputType;
            // CheckValue and CheckResult carry the recorded answer across, so a copied item keeps
            // any value already entered on the source.
            CheckValue = source.CheckValue;
            CheckResult = source.CheckResult;
            Note = source.Note;
            InputMethod = source.InputMethod;
            PresetParameter = source.PresetParameter;
        }
    }
}
