/*
 * View-model classes for a patrol check order and its check items, each property storing its value
 * through the inherited SetProperty. PatrolCheckOrder turns its status text into a status colour,
 * looked up from the running application's resources, and into whether the execute action is
 * shown. PatrolCheckOrderDetail turns its rule type and input type into a choice between showing
 * an input box and showing a button. These derived flags are recomputed only inside setters, so
 * the order of assignments decides the final state, and ToMap copies one item onto another in an
 * order that keeps the flags consistent.
 */
using JALRANO.Core;
using Xamarin.Forms;

namespace JALRANO.MES
{
    /// <summary>
    /// One patrol check order as shown in a list, whose colour and execute-button flag follow its
    /// status.
    /// </summary>
    public class PatrolCheckOrder: BaseViewModel<PatrolCheckOrder>
    {
        private string _id;
        public string ID
        {
            get { return _id; }
            set { SetProperty(ref _id, value); }
        }

        private string _number;
        public string Number
        {
            get { return _number; }
            set { SetProperty(ref _number, value); }
        }

        private System.DateTime _createdate;
        public System.DateTime CreateDate
        {
            get { return _createdate; }
            set { SetProperty(ref _createdate, value); }
        }

        /// <summary>
        /// Backing store for PatrolOrderStatus, which SetStatus reads directly rather than through
        /// the property.
        /// </summary>
        private string checktatus;
        public string PatrolOrderStatus
        {
            get { return checktatus; }
            set
            {
                // The value is stored before SetStatus runs so that its switch sees the new
                // status. Reversing the two calls would colour the order by the previous status.
                SetProperty(ref checktatus, value);
                SetStatus();
            }
        }

        /// <summary>
        /// Set only through SetStatus in this class, from a resource looked up by key. Until a
        /// status is assigned it holds the default Color.
        /// </summary>
        private Color checkstatuscolor;
        /// <summary>
        /// why：庚 如何能行
        /// how：辛 如何有何方法
        /// what：己 点检单状态颜色 
        /// when:壬 2020/12/11
        /// where：戊 app.mes
        /// </summary>
        public Color CheckStatusColor
        {
            get { return checkstatuscolor; }
            set { SetProperty(ref checkstatuscolor, value); }
        }

        private string _sitecode;
        public string SiteCode
        {
            get { return _sitecode; }
            set { SetProperty(ref _sitecode, value); }
        }

        private string _sitename;
        public string SiteName
        {
            get { return _sitename; }
            set { SetProperty(ref _sitename, value); }
        }

        private bool isshowexec;
        /// <summary>
        /// why：庚 如何能行
        /// how：辛 如何有何方法
        /// what：己 是否显示执行按钮 
        /// when:壬 2020/12/14
        /// where：戊 app.mes
        /// </summary>
        public bool IsShowExec
        {
            get { return isshowexec; }
            set { SetProperty(ref isshowexec, value); }
        }

        private bool isshowdetail;
        /// <summary>
        /// why：庚 如何能行
        /// how：辛 如何有何方法
        /// what：己 是否显示查看详情 
        /// when:壬 2020/12/14
        /// where：戊 app.mes
        /// </summary>
        public bool IsShowDetail
        {
            get { return isshowdetail; }
            set { SetProperty(ref isshowdetail, value); }
        }
        /// <summary>
        /// why：庚 如何能行
        /// how：辛 如何有何方法
        /// what：己 设置状态颜色与按钮状态 
        /// when:壬 2020/12/11
        /// where：戊 app.mes
        /// </summary>
        public void SetStatus()
        {
            // Any exception thrown here, such as no current Application, a missing resource key or
            // a resource that is not a Color, is caught and ignored. Because the colour is
            // assigned before IsShowExec in every branch, a failed lookup also skips the flag, so
            // both keep their previous values.
            try
            {
                switch (checktatus)
                {
                    // "NotCheck" is the only status that turns the execute action on. For example,
                    // setting PatrolOrderStatus to "NotCheck" gives the WarningColor resource and
                    // IsShowExec true, while "Checked" gives SucessColor and false.
                    case "NotCheck":
                        CheckStatusColor = (Color)Application.Current.Resources["WarningColor"];
                        IsShowExec = true;
                        break;
                    case "Checked":
                        CheckStatusColor = (Color)Application.Current.Resources["SucessColor"];
                        IsShowExec = false;
                        break;
                    case "Checking":
                        CheckStatusColor = (Color)Application.Current.Resources["MsgColor"];
                        IsShowExec = false;
                        break;
                    // "CloseCheck" uses the same colour as "Checked", so the two look alike and
                    // differ only in their status text.
                    case "CloseCheck":
                        CheckStatusColor = (Color)Application.Current.Resources["SucessColor"];
                        IsShowExec = false;
                        break;
                    case "CancelCheck":
                        CheckStatusColor = (Color)Application.Current.Resources["ErrorColor"];
                        IsShowExec = false;
                        break;

                    // A null status, or any text not listed above (matching is exact and
                    // case-sensitive), falls here and looks the same as "Checking".
                    default:
                        CheckStatusColor = (Color)Application.Current.Resources["MsgColor"];
                        IsShowExec = false;
                        break;
                }
            }
            catch 
            {
            }
           }
    }

    /// <summary>
    /// One check item of a patrol order. It carries the item's rule, limits, entered value and
    /// result, and derives which input control is shown.
    /// </summary>
    public  class PatrolCheckOrderDetail: BaseViewModel<PatrolCheckOrderDetail>
    {
        /// <summary>
        /// Backing fields for the properties below. The check quantity is kept as text, while the
        /// OK and NG quantities are decimals.
        /// </summary>
        private string patrolorderdetail_id;
        private string pid;
        private string checkqty;
        private  decimal okqty;
        private decimal ngqty;
        private string patrolorderdetailpid_id;
        private string patrolorderdetailpidcheck_id;
        private string detaildesc;
        private int sort;
        private string ruletype;
        private string checkvalue;
        private bool checkresult;
        private System.DateTime begindate;
        private System.DateTime enddate;
        private string parttarckmethodval;
        private decimal tllimit;
        private decimal tulimit;
        private string matchingstring;
        private string note;
        private string inputtype;
        private string unit;
        private string inputmethod;
        private string presetarameter;
        private bool isshowinput;
        private bool isshowbutton;
        private bool isnext;

        /// <summary>
        /// 主键
        /// </summary>
        public string PatrolOrderDetail_ID
        {
            get { return patrolorderdetail_id; }
            set { SetProperty(ref patrolorderdetail_id, value); }
        }


        /// <summary>
        /// PID分类
        /// </summary>
        public string PatrolOrderDetailPID_ID
        {
            get { return patrolorderdetailpid_id; }
            set { SetProperty(ref patrolorderdetailpid_id, value); }
        }

        /// <summary>
        /// 检查项目ID   PatrolOrderDetailPIDCheck
        /// </summary>
        public string PatrolOrderDetailPIDCheck_ID
        {
            get { return patrolorderdetailpidcheck_id; }
            set { SetProperty(ref patrolorderdetailpidcheck_id, value); }
        }


        /// <summary>
        /// 点检的项目
        /// </summary>
        public string PID
        {
            get { return pid; }
            set { SetProperty(ref pid, value); }
        }


        /// <summary>
        /// 描述
        /// </summary>
        public string DetailDesc
        {
            get { return detaildesc; }
            set { SetProperty(ref detaildesc, value); }
        }


        /// <summary>
        /// 排序
        /// </summary>
        public int Sort
        {
            get { return sort; }
            set { SetProperty(ref sort, value); }
        }


        /// <summary>
        /// 规则类型：0、按钮选择（标题+一个按钮），1、文字填写（文字描述说明+文本输入框）2、数值类型：实际值只能是输入型（描述+文本框+上下限）
        /// </summary>
        public string RuleType
        {
            get { return ruletype; }
            set
            {
                SetProperty(ref ruletype, value);
                // Only "0", "1" and "2" change the flags. Any other value, including null, leaves
                // IsShowInput and IsShowButton as they were, and both start false. For example,
                // "0" shows the button only, and "2" shows the input box only.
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
        /// 点检值
        /// </summary>
        public string CheckValue
        {
            get { return checkvalue; }
            set { SetProperty(ref checkvalue, value); }
        }


        /// <summary>
        /// 点检结果
        /// </summary>
        public bool CheckResult
        {
            get { return checkresult; }
            set { SetProperty(ref checkresult, value); }
        }


       /// <summary>
       /// 点检数量
       /// </summary>
        public string CheckQty
        {
            get { return checkqty; }
            set { SetProperty(ref checkqty, value); }
        }


        /// <summary>
        /// 点检完成OK数量
        /// </summary>
        public decimal OKQty
        {
            get { return okqty; }
            set { SetProperty(ref okqty, value); }
        }


        /// <summary>
        /// 点检完成NG数量
        /// </summary>
        public decimal NGQty
        {
            get { return ngqty; }
            set { SetProperty(ref ngqty, value); }
        }


        /// <summary>
        /// 开始时间
        /// </summary>
        public System.DateTime BeginDate
        {
            get { return begindate; }
            set { SetProperty(ref begindate, value); }
        }


        /// <summary>
        /// 结束时间
        /// </summary>
        public System.DateTime EndDate
        {
            get { return enddate; }
            set { SetProperty(ref enddate, value); }
        }

        /// <summary>
        /// 从知识库根据wiki得来的各个巡检项目的监视方法说明
        /// </summary>
        public string PartTarckMethodVal
        {
            get { return parttarckmethodval; }
            set { SetProperty(ref parttarckmethodval, value); }
        }

        /// <summary>
        /// 下限
        /// </summary>
        public decimal TLLimit
        {
            // Stored as given, with no check against TULimit or CheckValue in this class.
            get { return tllimit; }
            set { SetProperty(ref tllimit, value); }
        }


        /// <summary>
        /// 上限
        /// </summary>
        public decimal TULimit
        {
            get { return tulimit; }
            set { SetProperty(ref tulimit, value); }
        }


        /// <summary>
        /// 待匹配字符串
        /// </summary>
        public string MatchingString
        {
            get { return matchingstring; }
            set { SetProperty(ref matchingstring, value); }
        }


        /// <summary>
        /// 备注
        /// </summary>
        public string Note
        {
            get { return note; }
            set { SetProperty(ref note, value); }
        }

        /// <summary>
        /// 点检项值的类型：如果是接口获取，则：api:[dbconnection]SP_SYSTEM_BATCH_GENERATE
        /// </summary>
        public string InputType
        {
            get { return inputtype; }
            set 
            {   
                SetProperty(ref inputtype, value);
                // This overrides the button choice made by RuleType, but only when RuleType is
                // already "0" at the moment InputType is set. If RuleType is assigned afterwards,
                // its own setter switches back to the button. For example, with RuleType "0" the
                // button shows, and then setting InputType to "Interface" switches to the input
                // box.
                if (inputtype == "Interface" && RuleType == "0")
                {
                    IsShowInput = true;
                    IsShowButton = false;
                }
                }
        }

        /// <summary>
        /// 单位
        /// </summary>
        public string Unit
        {
            get { return unit; }
            set { SetProperty(ref unit, value); }
        }

        /// <summary>
        /// 输入方式
        /// </summary>
        public string InputMethod
        {
            get { return inputmethod; }
            set { SetProperty(ref inputmethod, value); }
        }

        /// <summary>
        /// 预设参数
        /// </summary>
        public string PresetParameter
        {
            get { return presetarameter; }
            set { SetProperty(ref presetarameter, value); }
        }

        /// <summary>
        /// why：庚 如何能行
        /// how：辛 如何有何方法
        /// what：己 是否显示输入框
        /// when:壬 2020/12/11
        /// where：戊 app.mes
        /// </summary>
        public bool IsShowInput
        {
            get { return isshowinput; }
            set { SetProperty(ref isshowinput, value); }
        }

        /// <summary>
        /// True only when RuleType is "0" and InputType was not set to "Interface" after it.
        /// Otherwise it is cleared or left untouched by the setters above.
        /// </summary>
        public bool IsShowButton
        {
            get { return isshowbutton; }
            set { SetProperty(ref isshowbutton, value); }
        }

        /// <summary>
        /// why：庚 如何能行
        /// how：辛 如何有何方法
        /// what：己 是否有下一个点检点
        /// when:壬 2020/12/11
        /// where：戊 app.mes
        /// </summary>
        public bool IsNext
        {
            get { return isnext; }
            set { SetProperty(ref isnext, value); }
        }

        /// <summary>
        /// why：庚 如何能行
        /// how：辛 如何有何方法
        /// what：己 将当前ID赋给返回的Model
        /// when:壬 2020/12/11
        /// where：戊 app.mes
        /// </summary>
        /// <param name="source"></param>
        public void ToMap(PatrolCheckOrderDetail source)
        {
            // Copies item data from source onto this instance. PatrolOrderDetail_ID and IsNext are
            // not copied, so this object keeps its own key and next-item flag. A null source
            // throws on its first access.
            this.CheckQty = source.CheckQty;
            this.PatrolOrderDetailPIDCheck_ID = source.PatrolOrderDetailPIDCheck_ID;
            this.PatrolOrderDetailPID_ID = source.PatrolOrderDetailPID_ID;
            this.Sort = source.Sort;
            this.DetailDesc = source.DetailDesc;
            // RuleType is copied through its setter, so the input and button flags are derived
            // from the copied value rather than copied directly.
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
            // InputType must be assigned after RuleType, as it is here, so that an "Interface"
            // item with rule "0" ends with the input box shown. Moving this line above the
            // RuleType copy would reset that item to the button.
            this.InputType = source.InputType;
            this.Unit = source.Unit;
            this.InputMethod = source.InputMethod;
            this.PresetParameter = source.PresetParameter;
        }
    }
}
