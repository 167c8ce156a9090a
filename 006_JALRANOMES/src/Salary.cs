/*
 * Loads one staff member's salary records from the server and shapes them for display.
 * GetSalaryList runs a stored procedure with the staff code through AppData.session and passes the
 * returned JSON to BindRows. BindRows copies the first row of the "Table" result into the shared
 * Staff object through SetStaff and turns each "Table1" row into a Salary item in salaryListItems.
 * Salary is a bindable row whose status setter recolors it through SetStatus, the same way
 * ExecutiveOrder does, plus an Inspected state. Empty results and errors are reported through
 * IsShowEmptyListItems and ShowListItemsMsg.
 */
using System;
using Xamarin.Forms;
using JALRANO.Core;
using Newtonsoft.Json.Linq;
using JALRANO;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using JALRANO.Utility;

namespace JALRANO.MES
{
    public class Salary: BaseViewModel<Salary>
    {
        public Salary()
        { }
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
        //订单状态
        private string _scatterorderstatus;
        public string ScatterOrderStatus
        {
            get { return _scatterorderstatus; }
            set
            {
                // SetStatus reads _scatterorderstatus, so it must follow SetProperty; each row the
                // query loads does one resource lookup here.
                SetProperty(ref _scatterorderstatus, value, "ScatterOrderStatus");
                SetStatus();
            }
        }
        private Color _scatterorderstatuscolor;
        public Color ScatterOrderStatusColor
        {
            get { return _scatterorderstatuscolor; }
            set
            {
                SetProperty(ref _scatterorderstatuscolor, value, "ScatterOrderStatusColor");
            }
        }

        private string _processstepcode;
        public string ProcessStepCode
        {
            get { return _processstepcode; }
            set { SetProperty(ref _processstepcode, value, "ProcessStepCode"); }
        }

        private string _processstepname;
        public string ProcessStepName
        {
            get { return _processstepname; }
            set { SetProperty(ref _processstepname, value, "ProcessStepName"); }
        }

        private string _processtypename;
        public string ProcessTypeName
        {
            get { return _processtypename; }
            set { SetProperty(ref _processtypename, value, "ProcessTypeName"); }
        }
        private string _processtype;
        public string ProcessType
        {
            get { return _processtype; }
            set { SetProperty(ref _processtype, value, "ProcessType"); }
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

        private string _workstationcode;
        public string WorkStationCode
        {
            get { return _workstationcode; }
            set
            {
                SetProperty(ref _workstationcode, value, "WorkStationCode");
            }
        }
        private string _workstationname;
        public string WorkStationName
        {
            get { return _workstationname; }
            set
            { SetProperty(ref _workstationname, value, "WorkStationName");
            }
        }
        private decimal _qty;
        /// <summary>
        /// Qty and PriceCost are kept as separate values; nothing in this class multiplies them
        /// into a total.
        /// </summary>
        public decimal  Qty
        {
            get { return _qty; }
            set{  SetProperty(ref _qty, value, "Qty");}
        }

        private decimal _price;
        public decimal PriceCost
        {
            get { return _price; }
            set{  SetProperty(ref _price, value, "PriceCost");}
        }

        private string _pricemodel;
        public string PriceMode
        {
            get { return _pricemodel; }
            set{  SetProperty(ref _pricemodel, value, "PriceMode");}
        }

        //设置颜色
        //订单下达-->投料-->生产-->完工
        //前4为计划系统状态
        public void SetStatus()
        {
            try
            {
                // This is the same mapping as ExecutiveOrder plus "Inspected", which gives
                // SucessColor; an unknown value such as "Paused" falls to default and gives
                // MsgColor.
                switch (_scatterorderstatus)
                {
                    case "Release":
                        ScatterOrderStatusColor = (Color)Application.Current.Resources["WarningColor"];
                        break;
                    case "Register":
                        ScatterOrderStatusColor = (Color)Application.Current.Resources["SucessColor"];
                        break;
                    case "Start":
                        ScatterOrderStatusColor = (Color)Application.Current.Resources["MsgColor"];
                        break;
                    case "Complete":
                        ScatterOrderStatusColor =(Color) Application.Current.Resources["SucessColor"];
                        break;
                    case "Pause":
                        ScatterOrderStatusColor = (Color)Application.Current.Resources["ErrorColor"];
                        break;
                    case "Stop":
                        ScatterOrderStatusColor = (Color)Application.Current.Resources["ErrorColor"];
                        break;
                    case "Inspected":
                        ScatterOrderStatusColor = (Color)Application.Current.Resources["SucessColor"];
                        break;
                    default:
                        ScatterOrderStatusColor = (Color)Application.Current.Resources["MsgColor"];
                        break;
                }
            }
            catch
            {
                // Any failed lookup or cast above ends here and falls back to MsgColor.
                this.ScatterOrderStatusColor = (Color)Application.Current.Resources["MsgColor"];
            }
        }
    }

    /// <summary>
    /// staff and salaryListItems are created once in the constructor and afterwards only changed in
    /// place, so views bound to them keep seeing the same instances.
    /// </summary>
    public class SalaryQueryViewModel:BaseViewModel<Staff>
    {
        public Staff staff { set; get; }

        public ObservableCollection<Salary> salaryListItems { set; get; }
        public SalaryQueryViewModel()
        {
            this.staff = new Staff();
            this.salaryListItems = new ObservableCollection<Salary>();
        }
        /// <summary>
        /// The empty and error paths set this flag together with ShowListItemsMsg; a load that
        /// yields rows only sets the flag to false and leaves the earlier message as it was.
        /// </summary>
        private bool _isShowEmptyListItems;
        public bool IsShowEmptyListItems
        {
            get { return _isShowEmptyListItems; }
            set { SetProperty(ref _isShowEmptyListItems, value, "IsShowEmptyListItems"); }
        }

        private string _showListItemsMsg;
        public string ShowListItemsMsg
        {
            get { return _showListItemsMsg; }
            set { SetProperty(ref _showListItemsMsg, value, "ShowListItemsMsg"); }
        }

        /// <summary>
        /// Only BindRows sets this; GetSalaryList passes a page size of 0, so on that path it
        /// always ends up false.
        /// </summary>
        private  bool _isshowmore;
        public  bool IsShowMore
        {
            get { return _isshowmore; }
            set { SetProperty(ref _isshowmore, value, "IsShowMore"); }
        }

        public async System.Threading.Tasks.Task GetSalaryList(bool isRefsh, string staffCode)
        {
            try
            {
                // The staff code goes in as the named parameter @StaffCode instead of being pasted
                // into the SQL text, and a null code is sent as an empty string.
                string sql = "exec SP_MES_GetStaffSalary @StaffCode";
                Dictionary<string, object> parameters = new Dictionary<string, object>();
                parameters.Add("@StaffCode", staffCode ?? string.Empty);
                JObject sqlvalue = await AppData.session.GetData(sql, parameters);
                // BindRows is async void and is not awaited, so the task returned here can finish
                // before BindRows has set the message it gets from GetMsg.
                BindRows(sqlvalue, isRefsh, 0);

            }
            catch (Exception e)
            {
                // This catch covers failures of the GetData call; failures while binding rows are
                // caught inside BindRows.
                IsShowEmptyListItems = true;
                ShowListItemsMsg = e.Message;
            }
        }
        private async void BindRows(JObject sqlvalue, bool isRefsh, int psize)
        {
            // Both result sets must be present. A null result, or one without "Table" or "Table1",
            // goes to the else branch and shows the "NotContext" message.
            if (sqlvalue != null && sqlvalue.Count > 0 && sqlvalue.ContainsKey("Table") && sqlvalue.ContainsKey("Table1"))
            {
                try
                {
                    var staffitems = sqlvalue["Table"].ToArray();
                    // Only the first staff row is used. With an empty "Table", FirstOrDefault
                    // gives null and SetStaff empties the staff values but the code typed.
                    SetStaff(staffitems.FirstOrDefault());

                    var salaryItems = sqlvalue["Table1"].ToArray();
                    // A refresh replaces the list; otherwise the new rows are appended after the
                    // existing ones, as for a further page.
                    if (isRefsh)
                    {
                        salaryListItems.Clear();
                    }
                    // IsShowMore is true only for a full page; with psize 20, 20 rows give true
                    // and 19 give false, and psize 0 always gives false.
                    if (psize > 0 && salaryItems.Length == psize)
                    { IsShowMore = true; }
                    else
                    { IsShowMore = false; }
                    foreach (var item in salaryItems)
                    {
                        Salary basevm = new Salary();
                        basevm.ID = item["ID"].ConvertTo<string>(string.Empty);
                        basevm.Number = item["Number"].ConvertTo<string>(string.Empty);
                        // Setting the status here also sets ScatterOrderStatusColor through
                        // SetStatus, so this needs the application resources to be loaded.
                        basevm.ScatterOrderStatus = item["ScatterOrderStatus"].ConvertTo<string>(string.Empty);

                        basevm.PartCode = item["PartCode"].ConvertTo<string>(string.Empty);
                        basevm.PartName = item["PartName"].ConvertTo<string>(string.Empty);

                        basevm.SiteCode = item["SiteCode"].ConvertTo<string>(string.Empty);
                        basevm.SiteName = item["SiteName"].ConvertTo<string>(string.Empty);

                        basevm.PartSpec = item["PartSpec"].ConvertTo<string>(string.Empty);
                        basevm.WorkStationCode= item["WorkStationCode"].ConvertTo<string>(string.Empty);
                        basevm.WorkStationName= item["WorkStationName"].ConvertTo<string>(string.Empty);
                        // The fallback handed to ConvertTo for CreateDate is DateTime.Now, the
                        // time of loading, not a fixed date.
                        basevm.CreateDate = item["CreateDate"].ConvertTo<DateTime>(DateTime.Now);

                        basevm.ProcessStepCode = item["ProcessStepCode"].ConvertTo<string>(string.Empty);
                        basevm.ProcessStepName = item["ProcessStepName"].ConvertTo<string>(string.Empty);

                        basevm.ProcessType = item["ProcessType"].ConvertTo<string>(string.Empty);
                        basevm.ProcessTypeName= item["ProcessTypeName"].ConvertTo<string>(string.Empty);

                        basevm.Qty = item["Qty"].ConvertTo<decimal>(0);
                        basevm.PriceCost = item["PriceCost"].ConvertTo<decimal>(0);
                        basevm.PriceMode = item["PriceMode"].ConvertTo<string>(string.Empty);
                        salaryListItems.Add(basevm);
                    }

                    // The count is taken after appending, so when appending, an empty "Table1"
                    // still counts as non-empty if earlier rows remain.
                    if (salaryListItems.Count > 0)
                    {
                        IsShowEmptyListItems = false;
                    }
                    else
                    {
                        IsShowEmptyListItems = true;
                        // The empty-list text is fetched from the session by the key "NotContext".
                        ShowListItemsMsg = await AppData.session.GetMsg("NotContext");
                    }
                }
                catch (Exception e)
                {
                    IsShowEmptyListItems = true;
                    ShowListItemsMsg = e.Message;
                }
            }
            else
            {
                IsShowEmptyListItems = true;
                ShowListItemsMsg = await AppData.session.GetMsg("NotContext");
            }
        }
        /// <summary>
        /// SetStaff writes into the existing staff instance instead of replacing it.
        /// </summary>
        private void SetStaff(JToken item)
        {
            if (item != null)
            {
                try
                {
                    // If a conversion throws partway, the exception is swallowed and the fields
                    // assigned before it keep their new values while the rest keep their old ones;
                    // if SiteCode fails, StaffCode and StaffName are updated and SiteCode through
                    // DepartmentName are not.
                    staff.StaffCode = item["StaffCode"].ConvertTo("");
                    staff.StaffName = item["StaffName"].ConvertTo("");
                    staff.SiteCode = item["SiteCode"].ConvertTo("");
                    staff.SiteName = item["SiteName"].ConvertTo("");
                    staff.DepartmentCode = item["DepartmentCode"].ConvertTo("");
                    staff.DepartmentName = item["DepartmentName"].ConvertTo("");
                }
                catch (Exception)
                {

                }
            }
            else
                staff.StaffName = staff.SiteCode = staff.SiteName = staff.DepartmentCode = staff.DepartmentName = "";
        }
    }
}
