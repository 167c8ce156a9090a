/*
 * Represents one inspection order in a list, with its ID, number, creation date, site and display
 * flags. Setting PatrolOrderStatus stores the value and then calls SetStatus. SetStatus maps the
 * status to a color from the application resources and decides whether the execute action is
 * shown; only "NotCheck" shows it.
 */
using JALRANO.Core;
using JALRANO.MRO;
using System;
using Xamarin.Forms;

namespace JALRANO.MES
{
    public class MESCheckOrder : BaseViewModel<MESCheckOrder>
    {
        public MESCheckOrder()
        { }

        #region Private fields
        private string _id;
        private string _number;
        private DateTime _createdate;
        /// <summary>
        /// Backing field for PatrolOrderStatus. SetStatus reads this field directly, so it must
        /// already hold the new status.
        /// </summary>
        private string checktatus;
        private Color checkstatuscolor;
        private string _sitecode;
        private string _sitename;
        private bool isshowexec;
        private bool isshowdetail;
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

        public string PatrolOrderStatus
        {
            get { return checktatus; }
            // SetProperty runs first so that SetStatus switches on the new value.
            set { SetProperty(ref checktatus, value);SetStatus(); }
        }

        public Color CheckStatusColor
        {
            get { return checkstatuscolor; }
            set { SetProperty(ref checkstatuscolor, value); }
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

        public bool IsShowExec
        {
            get { return isshowexec; }
            set { SetProperty(ref isshowexec, value); }
        }

        public bool IsShowDetail
        {
            get { return isshowdetail; }
            set { SetProperty(ref isshowdetail, value); }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// NotCheck uses WarningColor. Checked and CloseCheck use SucessColor. Checking and any
        /// unknown value use MsgColor. CancelCheck uses ErrorColor. IsShowDetail is not changed
        /// here.
        /// </summary>
        public void SetStatus()
        {
            // A missing resource key, a non-Color value or a null Application.Current throws. The
            // color is assigned before IsShowExec, so the empty catch leaves IsShowExec, and the
            // color too, at their earlier values.
            try
            {
                switch (checktatus)
                {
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
                    case "CloseCheck":
                        CheckStatusColor = (Color)Application.Current.Resources["SucessColor"];
                        IsShowExec = false;
                        break;
                    case "CancelCheck":
                        CheckStatusColor = (Color)Application.Current.Resources["ErrorColor"];
                        IsShowExec = false;
                        break;
                    default:
                        CheckStatusColor = (Color)Application.Current.Resources["MsgColor"];
                        IsShowExec = false;
                        break;
                }
            }
            catch { }
        }
        #endregion
    }
}
