/*
 * Holds the data for one check order line as settable properties, each of which stores its value
 * through the inherited SetProperty. The properties cover order-level data (dates, part, supplier,
 * site, routing step, quantities, creating and updating users and times) and per-item check data
 * (limits, unit, matching string, entered value and result). Only two setters do more than store a
 * value. RuleType and InputType together decide the IsShowInput and IsShowButton flags, and
 * InputType's rule reads the current RuleType, so RuleType has to be set first. ToMap copies the
 * per-item check fields from another instance in that same order, so the flags are recomputed
 * rather than copied.
 */
using JALRANO.Core;
using JALRANO.MRO;
using JALRANO.Utility;
using Newtonsoft.Json.Linq;
using System;
using Xamarin.Forms;

namespace JALRANO.MES
{
    /// <summary>
    /// Derives from BaseViewModel with its own type as the type argument. Every property below
    /// writes its private field through SetProperty instead of assigning the field directly.
    /// </summary>
    public class RKCheckOrderDetail : BaseViewModel<RKCheckOrderDetail>
    {
        /// <summary>
        /// The constructor sets nothing, so until a caller assigns them, strings start null,
        /// decimals and ints start at zero, bools start false, DateTime values start at
        /// DateTime.MinValue and CheckStatusColor holds the default Color value.
        /// </summary>
        public RKCheckOrderDetail()
        {

        }
        #region Body
        /// <summary>
        /// BeginDate and EndDate are independent; no setter checks that EndDate falls on or after
        /// BeginDate.
        /// </summary>
        private DateTime begindate;
        public DateTime BeginDate
        {
            get { return begindate; }
            set { SetProperty(ref begindate, value); }
        }

        private DateTime enddate;
        public DateTime EndDate
        {
            get { return enddate; }
            set { SetProperty(ref enddate, value); }
        }

        private DateTime checkdate;
        public DateTime CheckDate
        {
            get { return checkdate; }
            set { SetProperty(ref checkdate, value); }
        }

        private string pid;
        public string PID
        {
            get { return pid; }
            set { SetProperty(ref pid, value); }
        }
        /// <summary>
        /// CheckResult is a bool that ToMap copies, while MCheckResult and MCheckStatus further
        /// down are separate strings that nothing here derives from it.
        /// </summary>
        private bool checkresult;
        public bool CheckResult
        {
            get { return checkresult; }
            set { SetProperty(ref checkresult, value); }
        }
        private string checkstatus;
        public string CheckStatus
        {
            get { return checkstatus; }
            set { SetProperty(ref checkstatus, value); }
        }
        private string remark;
        public string Remark
        {
            get { return remark; }
            set { SetProperty(ref remark, value); }
        }
        #endregion

        private string checkorderid;
        public string CheckOrderID
        {
            get { return checkorderid; }
            set { SetProperty(ref checkorderid, value); }
        }
        private string partcode;
        public string PartCode
        {
            get { return partcode; }
            set { SetProperty(ref partcode, value); }
        }
        private string suppliercode;
        public string SupplierCode
        {
            get { return suppliercode; }
            set { SetProperty(ref suppliercode, value); }
        }
        private string suppliername;
        public string SupplierName
        {
            get { return suppliername; }
            set { SetProperty(ref suppliername, value); }
        }
        private string lot;
        public string Lot
        {
            get { return lot; }
            set { SetProperty(ref lot, value); }
        }
        private string req;
        public string Req
        {
            get { return req; }
            set { SetProperty(ref req, value); }
        }

        /// <summary>
        /// No setter relates OKQty, NGQty and CheckOrderQty to one another. Because CheckOrderQty
        /// is stored as text, a caller must parse it before comparing it with or summing it against
        /// the two decimals.
        /// </summary>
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

        private string checkorderqty;
        public string CheckOrderQty
        {
            get { return checkorderqty; }
            set { SetProperty(ref checkorderqty, value); }
        }
        private string sitecode;
        public string SiteCode
        {
            get { return sitecode; }
            set { SetProperty(ref sitecode, value); }
        }
        private string sitename;
        public string SiteName
        {
            get { return sitename; }
            set { SetProperty(ref sitename, value); }
        }
        private string partname;
        public string PartName
        {
            get { return partname; }
            set { SetProperty(ref partname, value); }
        }

        private string parttype;
        public string PartType
        {
            get { return parttype; }
            set { SetProperty(ref parttype, value); }
        }

        private string partspec;
        public string PartSpec
        {
            get { return partspec; }
            set { SetProperty(ref partspec, value); }
        }
        private string partpicture;
        public string PartPicture
        {
            get { return partpicture; }
            set { SetProperty(ref partpicture, value); }
        }

        private string createuser;
        public string CreateUser
        {
            get { return createuser; }
            set { SetProperty(ref createuser, value); }
        }
        private string createusername;
        public string CreateUserName
        {
            get { return createusername; }
            set { SetProperty(ref createusername, value); }
        }
        ///<summary>
        /// 创建时间
        /// </summary>  	
        private DateTime _createdate;
        public DateTime CreateDate
        {
            get { return _createdate; }
            set { SetProperty(ref _createdate, value); }
        }
        private string updateuser;
        public string UpdateUser
        {
            get { return updateuser; }
            set { SetProperty(ref updateuser, value); }
        }
        private string updateusername;
        public string UpdateUserName
        {
            get { return updateusername; }
            set { SetProperty(ref updateusername, value); }
        }
        ///<summary>
        /// 修改时间
        /// </summary>  	
        private DateTime updatedate;
        public DateTime UpdateDate
        {
            get { return updatedate; }
            set { SetProperty(ref updatedate, value); }
        }

        private string number;
        public string Number
        {
            get { return number; }
            set { SetProperty(ref number, value); }
        }

        private string routingid;
        public string RoutingID
        {
            get { return routingid; }
            set { SetProperty(ref routingid, value); }
        }

        private string routingcode;
        public string RoutingCode
        {
            get { return routingcode; }
            set { SetProperty(ref routingcode, value); }
        }

        private string routingdetailid;
        public string RoutingDetailID
        {
            get { return routingdetailid; }
            set { SetProperty(ref routingdetailid, value); }
        }

        private string processstep;
        public string ProcessStep
        {
            get { return processstep; }
            set { SetProperty(ref processstep, value); }
        }
        private string processstepcode;
        public string ProcessStepCode
        {
            get { return processstepcode; }
            set { SetProperty(ref processstepcode, value); }
        }
        private string processstepname;
        public string ProcessStepName
        {
            get { return processstepname; }
            set { SetProperty(ref processstepname, value); }
        }
        private string processstepdesciption;
        public string ProcessStepDesciption
        {
            get { return processstepdesciption; }
            set { SetProperty(ref processstepdesciption, value); }
        }
        private string processtypename;
        public string ProcessTypeName
        {
            get { return processtypename; }
            set { SetProperty(ref processtypename, value); }
        }
        private string mcheckresult;
        public string MCheckResult
        {
            get { return mcheckresult; }
            set { SetProperty(ref mcheckresult, value); }
        }

        private bool isfirstcomplete;
        public bool IsFirstComplete
        {
            get { return isfirstcomplete; }
            set { SetProperty(ref isfirstcomplete, value); }
        }

        private string mcheckstatus;
        public string MCheckStatus
        {
            get { return mcheckstatus; }
            set { SetProperty(ref mcheckstatus, value); }
        }

        /// <summary>
        /// Stored on its own; nothing here recomputes the colour when CheckStatus or MCheckStatus
        /// changes.
        /// </summary>
        private Color checkstatuscolor;
        public Color CheckStatusColor
        {
            get { return checkstatuscolor; }
            set { SetProperty(ref checkstatuscolor, value); }
        }

        private string scatterorderid;
        public string ScatterOrderID
        {
            get { return scatterorderid; }
            set { SetProperty(ref scatterorderid, value); }
        }

        private string scatterordernumber;
        public string ScatterorderNumber
        {
            get { return scatterordernumber; }
            set { SetProperty(ref scatterordernumber, value); }
        }

        private string qualityorderid;
        public string QualityorderID
        {
            get { return qualityorderid; }
            set { SetProperty(ref qualityorderid, value); }
        }

        private string qualityordernumber;
        public string QualityorderNumber
        {
            get { return qualityordernumber; }
            set { SetProperty(ref qualityordernumber, value); }
        }


        private decimal qualityqty;
        public decimal QualityQty
        {
            get { return qualityqty; }
            set { SetProperty(ref qualityqty, value); }
        }

        private decimal noqualityqty;
        public decimal NoQualityQty
        {
            get { return noqualityqty; }
            set { SetProperty(ref noqualityqty, value); }
        }

        /// <summary>
        /// From this field down, most values are the per-item check fields that ToMap copies;
        /// IsShowInput, IsShowButton and IsNext are the exceptions.
        /// </summary>
        private string checkorderpid_id;
        public string CheckOrderPID_ID
        {
            get { return checkorderpid_id; }
            set { SetProperty(ref checkorderpid_id, value); }
        }


        private string checkorderdetailpidcheck_id;
        public string CheckOrderDetailPIDCheck_ID
        {
            get { return checkorderdetailpidcheck_id; }
            set { SetProperty(ref checkorderdetailpidcheck_id, value); }
        }

        private int sort;
        public int Sort
        {
            get { return sort; }
            set { SetProperty(ref sort, value); }
        }
        private string detaildesc;
        public string DetailDesc
        {
            get { return detaildesc; }
            set { SetProperty(ref detaildesc, value); }
        }
        private string ruletype;
        public string RuleType
        {
            get { return ruletype; }
            set
            {
                SetProperty(ref ruletype, value);
                // The comparison is ordinal and case-sensitive. "0" shows the button and hides the
                // input, and "1" or "2" do the opposite. Any other value, including null, leaves
                // both flags as they were. The branch runs on every assignment, even when the same
                // value is assigned again.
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
        /// No setter checks TLLimit against TULimit, and both default to zero, so an item whose
        /// limits are never set carries a range of 0 to 0.
        /// </summary>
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
        private string unit;
        public string Unit
        {
            get { return unit; }
            set { SetProperty(ref unit, value); }
        }
        private string matchingstring;
        public string MatchingString
        {
            get { return matchingstring; }
            set { SetProperty(ref matchingstring, value); }
        }
        private string inputtype;
        public string InputType
        {
            get { return inputtype; }
            set
            {
                SetProperty(ref inputtype, value);
                // The override reads RuleType as it stands at this moment, so it only takes effect
                // if RuleType is already "0". For example, RuleType "0" followed by InputType
                // "Interface" ends with the input shown and the button hidden. Assigning InputType
                // another value later does not undo this, and a later RuleType assignment of "0"
                // switches the flags back to button shown.
                if (inputtype == "Interface" && RuleType == "0")
                {
                    IsShowInput = true;
                    IsShowButton = false;
                }
            }
        }
        /// <summary>
        /// Kept as text; nothing here parses it or checks it against TLLimit, TULimit or
        /// MatchingString.
        /// </summary>
        private string checkvalue;
        public string CheckValue
        {
            get { return checkvalue; }
            set { SetProperty(ref checkvalue, value); }
        }
        private string note;
        public string Note
        {
            get { return note; }
            set { SetProperty(ref note, value); }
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
        /// IsShowInput and IsShowButton are written by the RuleType and InputType setters and are
        /// not copied by ToMap. After a copy they therefore reflect the rules recomputed from the
        /// copied values, not the flags the source held.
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
        /// Nothing in this class sets IsNext. It starts false, and ToMap leaves it unchanged.
        /// </summary>
        private bool isnext;
        public bool IsNext
        {
            get { return isnext; }
            set { SetProperty(ref isnext, value); }
        }
        /// <summary>
        /// Copies the per-item check fields from source into this instance through the property
        /// setters, so each assignment goes through the same setter logic as any other. Order-level
        /// fields such as part, supplier, dates, quantities and users keep their current values. A
        /// null source throws NullReferenceException on the first read.
        /// </summary>
        public void ToMap(RKCheckOrderDetail source)
        {
            CheckOrderPID_ID = source.CheckOrderPID_ID;
            CheckOrderDetailPIDCheck_ID = source.CheckOrderDetailPIDCheck_ID;
            Sort = source.Sort;
            DetailDesc = source.DetailDesc;
            // RuleType must be assigned before InputType, because InputType's setter reads
            // RuleType. In the reverse order the Interface override would be tested against the
            // old RuleType, and the RuleType branch would then overwrite the flags.
            RuleType = source.RuleType;
            TLLimit = source.TLLimit;
            TULimit = source.TULimit;
            Unit = source.Unit;
            MatchingString = source.MatchingString;
            InputType = source.InputType;
            CheckValue = source.CheckValue;
            // CheckResult is declared among the order-level fields, yet it is copied here together
            // with the item values.
            CheckResult = source.CheckResult;
            Note = source.Note;
            InputMethod = source.InputMethod;
            PresetParameter = source.PresetParameter;
        }
    }
}
