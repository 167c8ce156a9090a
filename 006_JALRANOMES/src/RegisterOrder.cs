/*
 * Holds the bindable fields of a registration order: the dispatch order number, process step,
 * workstation and line, card, status, rule, user count and a list of registered RegisterStuff
 * entries. The RegisterType setter derives the three display titles, so the page shows staff or
 * device headings from that one value. The other properties only store and report their values
 * through SetProperty.
 */
using System;
using System.Collections.ObjectModel;

namespace JALRANO.MES
{
    public class RegisterOrder : JALRANO.Core.BaseViewModel<RegisterOrder>
    {
        private string _id;
        private string _scatterordernumber;
        private int _usercount;
        private string _setting;
        private DateTime _createdate;
        private string _workstationcode;
        private string _workstationname;
        private string _producelinecode;
        /// <summary>
        /// Public backing field of RegisterStuffList; assigning it directly skips the property
        /// setter and its SetProperty call, and it starts as null because the constructor does not
        /// create it.
        /// </summary>
        public ObservableCollection<RegisterStuff> registerstufflistitems;
        private string _cardcode;
        private string _registertype;
        private string _registerstatus;
        private string _processstepname;
        private string _registerrule;
        private string registertypetitle;
        private string registercodetitle;
        private string registernametitle;
        /// <summary>
        /// Set by the RegisterType setter; the three title properties are meant to change together
        /// with it.
        /// </summary>
        public string RegisterTypeTitle
        {
            get { return registertypetitle; }
            set { SetProperty(ref registertypetitle, value); }
        }
        public string RegisterCodeTitle
        {
            get { return registercodetitle; }
            set { SetProperty(ref registercodetitle, value); }
        }
        public string RegisterNameTitle
        {
            get { return registernametitle; }
            set { SetProperty(ref registernametitle, value); }
        }
        public string ID
        {
            get { return _id; }
            set { SetProperty(ref _id, value); }
        }
        public string Setting
        {
            get { return _setting; }
            set { SetProperty(ref _setting, value); }
        }
        public string ScatterOrderNumber
        {
            get { return _scatterordernumber; }
            set { SetProperty(ref _scatterordernumber, value); }
        }
        public string ProcessStepName
        {
            get { return _processstepname; }
            set { SetProperty(ref _processstepname, value); }
        }
        public int UserCount
        {
            get { return _usercount; }
            set { SetProperty(ref _usercount, value); }
        }
        public DateTime CreateDate
        {
            get { return _createdate; }
            set { SetProperty(ref _createdate, value); }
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
        public string ProduceLineCode
        {
            get { return _producelinecode; }
            set { SetProperty(ref _producelinecode, value); }
        }
        public string CardCode
        {
            get { return _cardcode; }
            set { SetProperty(ref _cardcode, value); }
        }
        /// <summary>
        /// Whole-list replacement goes through SetProperty; adding or removing entries changes the
        /// collection itself instead.
        /// </summary>
        public ObservableCollection<RegisterStuff> RegisterStuffList
        {
            get { return registerstufflistitems; }
            set { SetProperty(ref registerstufflistitems, value); }
        }
        public string RegisterType
        {
            get { return _registertype; }
            set
            {
                SetProperty(ref _registertype, value);
                // Only the exact, case-sensitive string "Staff" selects the staff titles.
                if (_registertype == "Staff")
                {
                    RegisterTypeTitle = "员工";
                    RegisterCodeTitle = "员工编码";
                    RegisterNameTitle = "员工姓名";
                }
                else
                {
                    // Any other value, including null or the empty string, selects the device
                    // titles, so a registration is treated as staff or device with nothing in
                    // between.
                    RegisterTypeTitle = "设备";
                    RegisterCodeTitle = "设备编码";
                    RegisterNameTitle = "设备名称";
                }
            }
        }
        public string RegisterStatus
        {
            get { return _registerstatus; }
            set { SetProperty(ref _registerstatus, value); }
        }
        public string RegisterRule
        {
            get { return _registerrule; }
            // Stored as given; nothing in this class reads or checks it.
            set { SetProperty(ref _registerrule, value); }
        }
        public RegisterOrder()
        {

        }
    }
}
