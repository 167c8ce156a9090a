/*
 * Holds one quality-check order detail as a Xamarin.Forms view model, with each property writing
 * its backing field through SetProperty inherited from BaseViewModel. Besides header data such as
 * site, part, supplier, lot, routing and process step, one instance also carries a single check
 * item: its rule type, limits, unit, matching text, input type and entered value. The RuleType and
 * InputType setters derive IsShowInput and IsShowButton, which pick between a free input and a
 * button for that item. ToMap copies only the check-item fields from another instance, and it
 * assigns RuleType before InputType so that the derived flags settle correctly.
 */
using JALRANO.Core;
using JALRANO.MRO;
using System;
using Xamarin.Forms;

namespace JALRANO.MES
{
    /// <summary>
    /// One class serves both as the header row and as a check item. Only the check-item part moves
    /// between instances, through ToMap.
    /// </summary>
    public class QCSCheckOrderDetail : BaseViewModel<QCSCheckOrderDetail>
    {
        private Color checkstatuscolor;
        /// <summary>
        /// isshowinput and isshowbutton both start false. Each branch that sets them makes one true
        /// and the other false. They can only both be false before a matching RuleType or InputType
        /// arrives.
        /// </summary>
        private bool isshowinput;
        private bool isshowbutton;
        /// <summary>
        /// Only the IsNext property reads or writes isnext; nothing else in this class sets it.
        /// </summary>
        private bool isnext;
        private string scatterorderid;
        private string scatterordernumber;
        private string qualityorderid;
        private string qualityordernumber;
        /// <summary>
        /// The two quality quantities start at 0 and are never computed here, only assigned through
        /// their properties.
        /// </summary>
        private decimal qualityqty;
        private decimal noqualityqty;
        /// <summary>
        /// The DateTime fields start at DateTime.MinValue until a caller assigns them, so an unset
        /// date is indistinguishable from that value.
        /// </summary>
        private DateTime begindate;
        private DateTime enddate;
        private DateTime checkdate;
        private string pid;
        private bool isfirstcomplete;
        private string checkstatus;
        private bool checkresult;
        private string remark;
        private string createuser;
        private string createusername;
        private DateTime _createdate;
        private string updateuser;
        private string updateusername;
        private DateTime updatedate;
        private string number;
        private string mcheckresult;
        private string mcheckstatus;
        private string checkorderid;
        private string sitecode;
        private string sitename;
        private string partcode;
        private string partname;
        private string parttype;
        private string partspec;
        private string partpicture;
        private string routingid;
        private string routingcode;
        private string routingdetailid;
        private string processstep;
        private string processstepcode;
        private string processstepname;
        private string processstepdesciption;
        private string processtypename;
        private string suppliercode;
        private string suppliername;
        private string lot;
        private string req;
        /// <summary>
        /// checkorderqty is a string, unlike the decimal okqty and ngqty. Any arithmetic against OK
        /// or NG counts needs a parse first.
        /// </summary>
        private string checkorderqty;
        private decimal okqty;
        private decimal ngqty;
        private string checkorderpid_id;
        private string checkorderdetailpidcheck_id;
        private int sort;
        private string detaildesc;
        /// <summary>
        /// ruletype is compared against the literal strings "0", "1" and "2" in the RuleType
        /// setter. Other values leave the display flags untouched.
        /// </summary>
        private string ruletype;
        /// <summary>
        /// Both limits default to 0. This class never compares tllimit with tulimit or with
        /// checkvalue.
        /// </summary>
        private decimal tllimit;
        private decimal tulimit;
        private string unit;
        private string matchingstring;
        /// <summary>
        /// inputtype matters to the flags only when it equals "Interface" while RuleType is "0".
        /// </summary>
        private string inputtype;
        private string checkvalue;
        private string note;
        private string inputmethod;
        private string presetarameter;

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
        /// CheckResult is a bool, while MCheckResult further down is a separate string. Setting one
        /// does not change the other.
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
        /// CheckOrderQty is a string property, so bindings receive the text as stored, with no
        /// numeric formatting applied.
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

        #region ui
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
        /// No code in this class sets CheckStatusColor, so it holds the default Color until a
        /// caller assigns one.
        /// </summary>
        public Color CheckStatusColor { get => checkstatuscolor; set => SetProperty(ref checkstatuscolor, value); }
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

        public decimal QualityQty { get => qualityqty; set => SetProperty(ref qualityqty, value); }

        public decimal NoQualityQty { get => noqualityqty; set => SetProperty(ref noqualityqty, value); }
        #endregion

        #region 检验小项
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
        /// Besides storing the value, the setter chooses how the item is shown. The test runs on
        /// the stored field right after SetProperty, so the flags follow the new value.
        /// </summary>
        public string RuleType
        {
            get { return ruletype; }
            set
            {
                SetProperty(ref ruletype, value);
                // Rule type "0" shows the button and hides the input. A later InputType of
                // "Interface" can reverse this.
                if (ruletype == "0")
                {
                    IsShowInput = false;
                    IsShowButton = true;
                }
                else if (ruletype == "1"|| ruletype == "2")
                {
                    // Rule types "1" and "2" show the input and hide the button. Any other value,
                    // including null or an empty string, keeps whatever flags were already set.
                    // The comparison is an exact, case-sensitive string match.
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
        /// The setter reads RuleType, so its effect depends on which of the two was assigned first.
        /// </summary>
        public string InputType
        {
            get { return inputtype; }
            set
            {
                SetProperty(ref inputtype, value);
                // This case applies only when RuleType is already "0". For example, if RuleType is
                // set to "0" and InputType then to "Interface", the button hides and the input
                // shows. In the reverse order, the InputType test fails because RuleType is not
                // yet "0", and RuleType "0" then shows the button.
                if (inputtype== "Interface"&&RuleType=="0")
                {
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

        public string PresetParameter
        {
            get { return presetarameter; }
            set { SetProperty(ref presetarameter, value); }
        }
        /// <summary>
        /// The flag has a public setter, so a caller can override what RuleType and InputType
        /// derived. A later assignment to either of those can override it again.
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
        /// <summary>
        /// IsNext is a plain stored flag with no link to the other properties.
        /// </summary>
        public bool IsNext
        {
            get { return isnext; }
            set { SetProperty(ref isnext, value); }
        }

        #endregion
        /// <summary>
        /// Copies the check-item fields from source onto this instance, going through the property
        /// setters rather than the fields. That way the derived display flags are recomputed, not
        /// copied. Header fields such as PartCode, the dates and the routing data stay unchanged,
        /// as do IsShowInput, IsShowButton and IsNext. They are not copied directly.
        /// </summary>
        public void ToMap(QCSCheckOrderDetail source)
        {
            // A null source throws NullReferenceException on this first read, before anything on
            // this instance has changed.
            this.CheckOrderPID_ID = source.CheckOrderPID_ID;
            this.CheckOrderDetailPIDCheck_ID = source.CheckOrderDetailPIDCheck_ID;
            this.Sort = source.Sort;
            this.DetailDesc = source.DetailDesc;
            // RuleType must be copied before InputType. The InputType setter checks the RuleType
            // already on this instance, so the reverse order would test the old rule type.
            this.RuleType = source.RuleType;
            this.TLLimit = source.TLLimit;
            this.TULimit = source.TULimit;
            this.Unit = source.Unit;
            this.MatchingString = source.MatchingString;
            // The InputType setter now sees the copied RuleType. A "0" rule with "Interface" input
            // ends with the input shown. If neither setter matches, the flags keep their earlier
            // values on this instance rather than the source's.
            this.InputType = source.InputType;
            this.CheckValue = source.CheckValue;
            // CheckResult is declared outside the check-item group but is still copied with it.
            this.CheckResult = source.CheckResult;
            this.Note = source.Note;
            this.InputMethod = source.InputMethod;
            // Assigning source to itself rewrites each property with its own value, and RuleType
            // and InputType reapply their flag logic.
            this.PresetParameter = source.PresetParameter;
        }
    }
}
