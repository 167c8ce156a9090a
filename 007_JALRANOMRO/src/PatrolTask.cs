/*
 * Holds one patrol task's plan and actual times, site, device and check status as bindable
 * properties, and derives a display color from that status. Each setter stores its value through
 * the inherited SetProperty, and only CheckStatus also calls SetStatus afterward, so
 * CheckStatusColor is recomputed on every status assignment. The constructor assigns the status
 * through the property rather than the field, so the color lookup already runs while the object is
 * being built. The color comes from Application.Current.Resources, and any failure in that lookup
 * is swallowed, leaving the previous color in place.
 */
using System;
using Xamarin.Forms;
using JALRANO.Core;

/// <summary>
/// 巡检计划表
/// </summary>
namespace JALRANO.MRO
{
    public class PatrolTask : BaseViewModel<PatrolTask>
    {

        /// <summary>
        /// Assigning CheckStatus here, not the backing field, triggers SetStatus, so a new task
        /// gets a status color right away instead of the default Color value, as long as the
        /// application resources can be reached when the object is built.
        /// </summary>
        public PatrolTask()
        {
            this.CheckStatus = "NotChecked";
        }
       
        /// <summary>
        /// 标识
        /// </summary>
        private string _id;
        public string ID
        {
            get { return this._id; }

            set { SetProperty(ref _id, value); }
        }

        /// <summary>
        /// 巡检任务设备ID
        /// </summary>
        private string patroltaskdevice_id;
        public string PatrolTaskDevice_ID
        {
            get { return this.patroltaskdevice_id; }

            set { SetProperty(ref patroltaskdevice_id, value); }
        }

        /// <summary>
        /// 编号
        /// </summary>
        private string _number;
        public string Number
        {
            get { return this._number; }

            set { SetProperty(ref _number, value); }
        }

        /// <summary>
        /// 检查人
        /// </summary>
        private string checkperson;
        public string CheckPerson
        {
            get { return this.checkperson; }

            set { SetProperty(ref checkperson, value); }
        }

        /// <summary>
        /// 计划开始时间
        /// </summary>
        private DateTime planbegindate;
        /// <summary>
        /// DateTime is a value type, so an unset plan or actual date holds default(DateTime) rather
        /// than null.
        /// </summary>
        public DateTime PlanBeginDate
        {
            get { return this.planbegindate; }

            set { SetProperty(ref planbegindate, value); }
        }

        /// <summary>
        /// 计划结束日期
        /// </summary>
        private DateTime planenddate;
        public DateTime PlanEndDate
        {
            get { return this.planenddate; }

            set { SetProperty(ref planenddate, value); }
        }

        /// <summary>
        /// 检查状态
        /// </summary>
        private string checktatus;
        public string CheckStatus
        {
            get { return checktatus; }

            // The order matters: SetStatus reads the backing field checktatus, not the incoming
            // value, so it must run after SetProperty has been given the field by ref. Swapping
            // the two calls would color the task by the previous status. SetStatus runs on every
            // assignment, even one that repeats the current value.
            set { SetProperty(ref checktatus, value); SetStatus(); }
        }

        /// <summary>
        /// 检查状态颜色
        /// </summary>
        private Color checkstatuscolor;
        /// <summary>
        /// Written by SetStatus from CheckStatus, so a value set directly here is replaced at the
        /// next CheckStatus assignment.
        /// </summary>
        public Color CheckStatusColor
        {
            get { return checkstatuscolor; }
            set { SetProperty(ref checkstatuscolor, value); }
        }

        /// <summary>
        /// 站点
        /// </summary>
        private string _sitecode;
        public string SiteCode
        {
            get { return _sitecode; }
            set { SetProperty(ref _sitecode, value); }
        }

        /// <summary>
        /// 站点
        /// </summary>
        private string _sitename;
        public string SiteName
        {
            get { return _sitename; }
            set { SetProperty(ref _sitename, value); }
        }

        /// <summary>
        /// 巡检计划编号
        /// </summary>
        private string patrolplannumber;
        public string PatrolPlanNumber
        {
            get { return patrolplannumber; }

            set { SetProperty(ref patrolplannumber, value); }
        }

        /// <summary>
        /// 实际开始时间
        /// </summary>
        private DateTime actualbegindate;
        public DateTime ActualBeginDate
        {
            get { return this.actualbegindate; }

            set { SetProperty(ref actualbegindate, value); }
        }

        /// <summary>
        /// 实际结束时间
        /// </summary>
        private DateTime actualenddate;
        public DateTime ActualEndDate
        {
            get { return this.actualenddate; }

            set { SetProperty(ref actualenddate, value); }
        }

        /// <summary>
        /// 备注
        /// </summary>
        private string remark;
        public string Remark
        {
            get { return remark; }

            set { SetProperty(ref remark, value); }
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
        /// 设置状态
        /// </summary>
        public void SetStatus()
        {
            // Looks up a named color for the current status in the application-wide resource
            // dictionary. The empty catch means that a null Application.Current, a missing key or
            // a resource that is not a Color leaves CheckStatusColor unchanged instead of throwing
            // out of the CheckStatus setter.
            try
            {
                // Matching is exact and case-sensitive. Null and any value not listed fall to the
                // default branch.
                switch (checktatus)
                {
                    case "NotCheck":
                        CheckStatusColor = (Xamarin.Forms.Color)Application.Current.Resources["WarningColor"];
                        break;
                    case "Checked":
                        // Checked and CloseCheck use the same resource key, so the two statuses
                        // cannot be told apart by color alone.
                        CheckStatusColor = (Xamarin.Forms.Color)Application.Current.Resources["SucessColor"];
                        break;
                    case "Checking":
                        CheckStatusColor = (Xamarin.Forms.Color)Application.Current.Resources["MsgColor"];
                        break;
                    case "CloseCheck":
                        CheckStatusColor = (Xamarin.Forms.Color)Application.Current.Resources["SucessColor"];
                        break;
                    case "CancelCheck":
                        CheckStatusColor = (Xamarin.Forms.Color)Application.Current.Resources["ErrorColor"];
                        break;
                    // Example: a status of "Pending" or null gets MsgColor, the same color as
                    // "Checking".
                    default:
                        CheckStatusColor = (Xamarin.Forms.Color)Application.Current.Resources["MsgColor"];
                        break;
                }
            }
            catch
            { }
        }
    }
}
