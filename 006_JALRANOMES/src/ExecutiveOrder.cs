/*
 * Holds one production order as a set of bindable properties and turns its status text into a
 * display color. Every setter hands its value and a property-name literal to SetProperty from the
 * base view model. Only the ExecutiveOrderStatus setter does more: it calls SetStatus right after,
 * so ExecutiveOrderStatusColor follows every status write. SetStatus finds the color by key in the
 * running application's resource dictionary, so it needs Application.Current to exist and those
 * keys to hold Color values.
 */
using System;
using Xamarin.Forms;
using JALRANO.Core;
using Newtonsoft.Json.Linq;
using JALRANO;
using JALRANO.Utility;

namespace JALRANO.MES
{
    public class ExecutiveOrder : BaseViewModel<ExecutiveOrder>
    {

        public ExecutiveOrder()
        { }
        /// <summary>
        /// The literal passed to SetProperty in each setter matches the property name; renaming a
        /// property means changing that string too.
        /// </summary>
        private string _id;
        public string ID
        {
            get { return _id; }
            set { SetProperty(ref _id, value, "ID"); }
        }
        private string _number;
        public string Number
        {
            get { return _number; }
            set { SetProperty(ref _number, value, "Number"); }
        }

        private DateTime _createdate;
        public DateTime CreateDate
        {
            get { return _createdate; }
            set { SetProperty(ref _createdate, value, "CreateDate"); }
        }
        //订单状态
        private string _executivestatus;
        public string ExecutiveOrderStatus
        {
            get { return _executivestatus; }
            set
            {
                SetProperty(ref _executivestatus, value, "ExecutiveOrderStatus");
                // SetStatus reads the backing field _executivestatus, not the incoming value, so
                // it has to run after SetProperty has written the field.
                SetStatus();
            }
        }
        private Color _executivestatuscolor;
        /// <summary>
        /// In this class only SetStatus assigns the color, so a value written here directly is
        /// replaced on the next status write.
        /// </summary>
        public Color ExecutiveOrderStatusColor
        {
            get
            { return _executivestatuscolor; }
            set
            {
                SetProperty(ref _executivestatuscolor, value, "ExecutiveOrderStatusColor");
            }
        }

        private string _sitecode;
        public string SiteCode
        {
            get { return _sitecode; }
            set { SetProperty(ref _sitecode, value, "SiteCode"); }
        }

        private string _sitename;
        public string SiteName
        {
            get { return _sitename; }
            set { SetProperty(ref _sitename, value, "SiteName"); }
        }

        private string _planproducelinecode;
        public string PlanProduceLineCode
        {
            get { return _planproducelinecode; }
            set { SetProperty(ref _planproducelinecode, value, "PlanProduceLineCode"); }
        }

        private string _planproducelinename;
        public string PlanProduceLineName
        {
            get { return _planproducelinename; }
            set { SetProperty(ref _planproducelinename, value, "PlanProduceLineName"); }
        }

        private string _partCode;
        public string PartCode
        {
            get { return _partCode; }
            set { SetProperty(ref _partCode, value, "PartCode");
            }
        }


        private string _partName;
        public string PartName
        {
            get { return _partName; }
            set { SetProperty(ref _partName, value, "PartName"); }
        }

        private string _partSpec;
        public string PartSpec
        {
            get { return _partSpec; }
            set { SetProperty(ref _partSpec, value, "PartSpec"); }
        }


        private DateTime begindate;
        /// <summary>
        /// BeginDate and EndDate are stored independently; nothing here checks that the end falls
        /// after the begin.
        /// </summary>
        public DateTime BeginDate
        {
            get { return begindate; }
            set
            {
                SetProperty(ref begindate, value, "BeginDate");
            }
        }

        private DateTime enddate;
        public DateTime EndDate
        {
            get { return enddate; }
            set
            {
                SetProperty(ref enddate, value, "EndDate");
            }
        }

        private decimal qty;
        /// <summary>
        /// Qty and PrintQty are separate decimals with no rule tying one to the other, such as
        /// PrintQty not exceeding Qty.
        /// </summary>
        public decimal Qty
        {
            get { return qty; }
            set
            {
                SetProperty(ref qty, value, "Qty");
            }
        }

        private decimal printqty;
        public decimal PrintQty
        {
            get { return printqty; }
            set
            {
                SetProperty(ref printqty, value, "PrintQty");
            }
        }


        //设置颜色
        //订单下达-->投料-->生产-->完工
        //前4为计划系统状态
        public void SetStatus()
        {
            try
            {
                // The match is exact and case-sensitive, and a null status falls to default;
                // "Release" gives WarningColor, but "release" or null gives MsgColor.
                switch (_executivestatus)
                {
                    case "Release":
                        ExecutiveOrderStatusColor = (Color)Application.Current.Resources["WarningColor"];
                        break;
                    // Register and Complete share the key "SucessColor", spelled this way, and the
                    // lookup only succeeds if the resource dictionary uses the same spelling.
                    case "Register":
                        ExecutiveOrderStatusColor = (Color)Application.Current.Resources["SucessColor"];
                        break;
                    case "Start":
                        ExecutiveOrderStatusColor = (Color)Application.Current.Resources["MsgColor"];
                        break;
                    case "Complete":
                        ExecutiveOrderStatusColor =(Color) Application.Current.Resources["SucessColor"];
                        break;
                    // Pause and Stop both map to ErrorColor, so the two states look the same on
                    // screen.
                    case "Pause":
                        ExecutiveOrderStatusColor = (Color)Application.Current.Resources["ErrorColor"];
                        break;
                    case "Stop":
                        ExecutiveOrderStatusColor = (Color)Application.Current.Resources["ErrorColor"];
                        break;
                    default:
                        ExecutiveOrderStatusColor = (Color)Application.Current.Resources["MsgColor"];
                        break;
                }
            }
            catch
            {
                // Reached when the lookup or cast fails, for example a missing key or a resource
                // that is not a Color; the lookup is then retried with MsgColor.
                this.ExecutiveOrderStatusColor = (Color)Application.Current.Resources["MsgColor"];
            }
           
        }
    }

   
}
