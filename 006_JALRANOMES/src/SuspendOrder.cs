/*
 * Represents a work order that has been left for a while, for display. It holds identification,
 * site, workstation, user count, card code, reason and a status color. Setting SuspendOrderStatus
 * stores the value and calls SetStatus, which picks the color resource for that status. The class
 * has no access modifier, so it is internal to its assembly.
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
    /// 暂离工单
    /// </summary>
    class SuspendOrder: BaseViewModel<ScatterOrder>
    {
        public SuspendOrder()
        {
           
        }
        #region Private fields

        private string _id;
        private string _number;
        private DateTime _createdate;
        private string _sitecode;
        private string _sitename;
        /// <summary>
        /// Backing field for SuspendOrderStatus. SetStatus switches on this field rather than on
        /// the property.
        /// </summary>
        private string _suspendorderstatus;
        /// <summary>
        /// Only written through SuspendOrderStatusColor, which SetStatus assigns.
        /// </summary>
        private Color _suspendorderstatuscolor;
        private string _workstationcode;
        private string _workstationname;
        private int _usercount;
        private string _cardcode;
        private string _suspendreason;
        #endregion

        #region Public properties

        public string ID
        {
            get { return _id; }
            set { SetProperty(ref _id, value); }
        }

        public string Number
        {
            get { return _number; }
            set { SetProperty(ref _number, value); }
        }

        public DateTime CreateDate
        {
            get { return _createdate; }
            set { SetProperty(ref _createdate, value); }
        }

        public string SiteCode
        {
            get { return _sitecode; }
            set { SetProperty(ref _sitecode, value); }
        }

        public string SiteName
        {
            get { return _sitename; }
            set { SetProperty(ref _sitename, value); }
        }
        public string SuspendOrderStatus
        {
            get { return _suspendorderstatus; }
            // SetProperty runs before SetStatus, so the switch sees the newly stored status.
            set { SetProperty(ref _suspendorderstatus, value);SetStatus(); }
        }
        public Color SuspendOrderStatusColor
        {
            get { return _suspendorderstatuscolor; }
            set { SetProperty(ref _suspendorderstatuscolor,value); }
        }

        public string WorkStationCode
        {
            get { return _workstationcode; }
            set { SetProperty(ref _workstationcode, value); }
        }
        public string WorkStationName
        {
            get { return _workstationname; }
            set { SetProperty(ref _workstationname, value); }
        }
        public int UserCount
        {
            get { return _usercount; }
            set { SetProperty(ref _usercount, value); }
        }
        public string CardCode
        {
            get { return _cardcode; }
            set { SetProperty(ref _cardcode, value); }
        }
        public string SuspendReason
        {
            get { return _suspendreason; }
            set { SetProperty(ref _suspendreason, value); }
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Rest and BreakDown both map to WarningColor. Every other status, including null, maps to
        /// MsgColor. Only the color changes, because this type has no visibility flags.
        /// </summary>
        public  void SetStatus()
        {          
            // A missing resource key, a value that is not a Color or a null Application.Current
            // throws here. The empty catch then keeps the previous SuspendOrderStatusColor, so the
            // display can show an outdated color.
            try
            {
                switch (_suspendorderstatus)
                {
                    case "Rest":
                        SuspendOrderStatusColor =(Color)Application.Current.Resources["WarningColor"];
                        break;
                    case "BreakDown":
                        SuspendOrderStatusColor = (Color)Application.Current.Resources["WarningColor"];
                        break;
                    default:
                        SuspendOrderStatusColor = (Color)Application.Current.Resources["MsgColor"];
                        break;
                }
            }
            catch { }
        }
      
        #endregion

    }
}
