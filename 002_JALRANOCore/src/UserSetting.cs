/*
 * Holds a user's profile and working context as string properties: identity, site, domain,
 * company, warehouse, location, department, production line, workstation, page size and language.
 * Every setter goes through SetProperty, so bound views are notified when a value changes.
 */
namespace JALRANO.Core
{
    /// <summary>
    /// Derives from BaseViewModel&lt;UserSetting&gt;, so it also carries IsBusy, Title and a
    /// DataStore resolved as IDataStore&lt;UserSetting&gt;.
    /// </summary>
    public class UserSetting : BaseViewModel<UserSetting>
    {
        #region 属性
        /// <summary>
        /// Each backing field stays null until its property is first set.
        /// </summary>
        private string _userid;
        public string UserID
        {
            get
            {
                return _userid;
            }
            set
            {
                SetProperty(ref _userid, value);
            }
        }
        /// <summary>
        /// Site, domain and company each have an ID, a code and a display name in separate
        /// properties, each set on its own with nothing here tying them together.
        /// </summary>
        private string _siteid;
        public string SiteID
        {
            get
            {
                return _siteid;
            }
            set
            {
                SetProperty(ref _siteid, value);
            }
        }
        private string _sitecode;
        public string SiteCode
        {
            get
            {
                return _sitecode;
            }
            set
            {
                SetProperty(ref _sitecode, value);
            }
        }
        private string _sitename;
        public string SiteName
        {
            get
            {
                return _sitename;
            }
            set
            {
                SetProperty(ref _sitename, value);
            }
        }
        private string _domainid;
        public string DomainID
        {
            get
            {
                return _domainid;
            }
            set
            {
                SetProperty(ref _domainid, value);
            }
        }
        private string _domaincode;
        public string DomainCode
        {
            get { return _domaincode; }
            set { SetProperty(ref _domaincode, value); }
        }
        private string _domainName;
        public string DomainName
        {
            get { return _domainName; }
            set { SetProperty(ref _domainName, value); }
        }
        private string companyid;
        public string CompanyID
        {
            get
            {
                return companyid;
            }
            set
            {
                SetProperty(ref companyid, value);
            }
        }
        private string companycode;

        public string CompanyCode
        {
            get
            {
                return companycode;
            }
            set
            {
                SetProperty(ref companycode, value);
            }
        }
        private string companyName;
        public string CompanyName
        {
            get { return companyName; }
            set { SetProperty(ref companyName, value); }
        }
        /// <summary>
        /// User name and email are plain strings; no format check is made on either.
        /// </summary>
        private string _username;
        public string UserName
        {
            get
            {
                return _username;
            }
            set
            {
                SetProperty(ref _username, value);
            }
        }
        private string _email;
        public string Email
        {
            get
            {
                return _email;
            }
            set
            {
                SetProperty(ref _email, value);
            }
        }
        /// <summary>
        /// The Warehouse property reads and writes this field.
        /// </summary>
        private string _warehousecode;
        public string Warehouse
        {
            get
            {
                return _warehousecode;
            }
            set
            {
                SetProperty(ref _warehousecode, value);
            }
        }
        private string _locationcode;
        public string LocationCode
        {
            get
            {
                return _locationcode;
            }
            set
            {
                SetProperty(ref _locationcode, value);
            }
        }
        private string department;
        public string Department
        {
            get { return department; }
            set
            {
                SetProperty(ref department, value);
            }
        }
        /// <summary>
        /// Page size is kept as a string, so this class does no number or range check on it.
        /// </summary>
        private string pagesize;
        public string PageSize
        {
            get { return pagesize; }
            set
            {
                SetProperty(ref pagesize, value);
            }
        }
        /// <summary>
        /// The Productionline property reads and writes this field.
        /// </summary>
        private string producelinecode;
        public string Productionline
        {
            get { return producelinecode; }
            set
            {
                SetProperty(ref producelinecode, value);
            }
        }
        private string workstation;
        public string WorkStation
        {
            get { return workstation; }
            set
            {
                SetProperty(ref workstation, value);
            }
        }
        /// <summary>
        /// Language is a free string; no value is checked or normalised here.
        /// </summary>
        private string language;
        public string Language
        {
            get { return language; }
            set
            {
                SetProperty(ref language, value);
            }
        }
        #endregion
    }
}
