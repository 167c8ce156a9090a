/*
 * Describes a staff member as bindable properties: identity, site, department, an amount and a
 * start and end date. Each setter passes its value and a property-name literal to SetProperty from
 * the base view model, and no setter touches any other property. In the salary query, one shared
 * instance is filled in place from the first staff row, with StaffCode through DepartmentName set
 * there.
 */
using System;
using JALRANO.Core;

namespace JALRANO.MES
{
    public class Staff:BaseViewModel<Staff>
    {
        public Staff()
        { }
        private string _id;
        public string ID
        {
            get { return _id; }
            set { SetProperty(ref _id, value, "ID"); }
        }

        /// <summary>
        /// The backing field names do not follow the property names (_code for StaffCode, amt for
        /// Amount), so search by property name when changing them.
        /// </summary>
        private string _code;
        public string StaffCode
        {
            get { return _code; }
            set { SetProperty(ref _code, value, "StaffCode"); }
        }

        private string _name;
        public string StaffName
        {
            get { return _name; }
            set { SetProperty(ref _name, value, "StaffName"); }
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
        private string departmentcode;
        public string DepartmentCode
        {
            get { return departmentcode; }
            set
            { SetProperty(ref departmentcode, value, "DepartmentCode"); }
        }
        private string departmentname;
        public string DepartmentName
        {
            get { return departmentname; }
            set
            { SetProperty(ref departmentname, value, "DepartmentName"); }
        }
        /// <summary>
        /// Amount is a decimal and starts at 0 until it is set; nothing here computes it from
        /// salary rows.
        /// </summary>
        private decimal amt;
        public decimal Amount
        {
            get { return amt; }
            set
            { SetProperty(ref amt, value, "Amount"); }
        }
        /// <summary>
        /// StartDate and EndDate are stored independently, with no check on their order.
        /// </summary>
        private DateTime _startdate;
        public DateTime StartDate
        {
            get { return _startdate; }
            set { SetProperty(ref _startdate, value, "StartDate"); }
        }
        private DateTime _enddate;
        public DateTime EndDate
        {
            get { return _enddate; }
            set { SetProperty(ref _enddate, value, "EndDate"); }
        }
    }
}
