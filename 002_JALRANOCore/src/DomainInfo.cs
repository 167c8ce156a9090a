/*
 * Three view models form a chain of location data: a SiteInfo holds a CompanyInfo, and a
 * CompanyInfo holds a DomainInfo. Each keeps an ID, Code and Name, and company and site also keep
 * an IsDefault flag. Every setter goes through SetProperty of BaseViewModel.
 */
using Xamarin.Forms;

namespace JALRANO.Core
{
    /// <summary>
    /// 域信息
    /// </summary>
    public class DomainInfo : BaseViewModel<DomainInfo>
    {
        /// <summary>
        /// Unlike BaseDataObject, no ID is generated; ID, Code and Name stay null until assigned.
        /// </summary>
        public DomainInfo()
        {

        }
        private string _id;

        public string ID
        {
            get { return _id; }
            set { SetProperty(ref _id, value); }
        }
        private string _code;

        public string Code
        {
            get { return _code; }
            set { SetProperty(ref _code, value); }
        }
        private string _name;

        public string Name
        {
            get { return _name; }
            set { SetProperty(ref _name, value); }
        }
    }

    /// <summary>
    /// 公司信息
    /// </summary>
    public class CompanyInfo: BaseViewModel<CompanyInfo>
    {
        public CompanyInfo()
        {
         
        }
        private string _id;

        public string ID
        {
            get { return _id; }
            set { SetProperty(ref _id, value); }
        }
        private string _code;

        public string Code
        {
            get { return _code; }
            set { SetProperty(ref _code, value); }
        }
        private string _name;

        public string Name
        {
            get { return _name; }
            set { SetProperty(ref _name, value); }
        }
        private bool _isDefault;

        /// <summary>
        /// Nothing here keeps IsDefault unique among companies; any number of them may have it set.
        /// </summary>
        public bool IsDefault
        {
            get { return _isDefault; }
            set { SetProperty(ref _isDefault, value); }
        }
        private DomainInfo _domaininfo;

        /// <summary>
        /// Holds the DomainInfo object itself, so companies given the same instance share it and
        /// see each other's changes to it.
        /// </summary>
        public DomainInfo DomainInfo
        {
            get { return _domaininfo; }
            set { SetProperty(ref _domaininfo, value); }
        }
    }

    /// <summary>
    /// 地点信息
    /// </summary>
    public class SiteInfo: BaseViewModel<SiteInfo>
    {
        public SiteInfo()
        {

        }
        private string _id;

        public string ID
        {
            get { return _id; }
            set { SetProperty(ref _id, value); }
        }
        private string _code;

        public string Code
        {
            get { return _code; }
            set { SetProperty(ref _code, value); }
        }

        private string _name;

        public string Name
        {
            get { return _name; }
            set { SetProperty(ref _name, value); }
        }
        private bool _isDefault;

        /// <summary>
        /// Same flag as on CompanyInfo, kept per site and not checked against other sites.
        /// </summary>
        public bool IsDefault
        {
            get { return _isDefault; }
            set { SetProperty(ref _isDefault, value); }
        }
        private CompanyInfo _companyinfo;

        /// <summary>
        /// A site reaches its domain only through CompanyInfo.DomainInfo, which may be null at
        /// either step.
        /// </summary>
        public CompanyInfo CompanyInfo
        {
            get { return _companyinfo; }
            set { SetProperty(ref _companyinfo, value); }
        }
    }
}
