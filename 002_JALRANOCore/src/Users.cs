/*
 * View model for the logged-in user. It holds identity, password, e-mail, state, session number,
 * the chosen company and site, and lists of menus, favourites, domains, companies and sites.
 * Replacing a list raises one of three events after SetProperty; changes made inside a list raise
 * nothing, since List<T> has no notifications. UserID and SiteCode are second names over Code and
 * Site_Code, and Domain_Code is read live from AppData.Domain.
 */
using System;
using System.Collections.Generic;

namespace JALRANO.Core
{
    /// <summary>
    /// 系统用户登录信息
    /// </summary>
    public class Users : BaseViewModel<UserMenu>
    {
        /// <summary>
        /// 用户登录信息初始化
        /// </summary>
        public Users()
        {
            // ID, Site_ID and Company_ID start as the Guid.Empty text rather than null, so code
            // reading them before they are assigned gets a string. Every other value starts at its
            // type default.
            id = Guid.Empty.ToString();
            site_id = Guid.Empty.ToString();
            company_id = Guid.Empty.ToString();
        }

        /// <summary>
        /// Raised by the list setters with empty EventArgs; handlers have to read the list back
        /// from the sender.
        /// </summary>
        public event EventHandler ListRoleChanged;
        public event EventHandler ListFavoredChanged;
        public event EventHandler ListDomainChanged;



        private string id;

        private string code;

        private string _password;

        private string name;

        private string _email;

        private bool? isenable;

        private int _sessionid;

        /// <summary>
        /// All five lists start null; the constructor does not create them, so readers must check
        /// before iterating.
        /// </summary>
        private List<UserMenu> listRole;

        private List<UserMenu> listfavored;

        private List<DomainInfo> listDomain;

        private List<CompanyInfo> listCompany;

        private List<SiteInfo> listSite;

        private string remark;

        private string company_name;

        private string site_name;

        private string site_code;

        private string site_id;

        private string company_code;

        private string company_id;

        /// <summary>
        /// 用户管理的菜单
        /// </summary>
        public List<UserMenu> ListRole
        {
            get { return listRole; }
            // The event fires after every assignment, unconditionally, even when the same list is
            // set again or null is assigned.
            set { SetProperty(ref listRole, value); ListRoleChanged?.Invoke(this, new EventArgs()); }
        }
        /// <summary>
        /// 保存收藏菜单
        /// </summary>
        public List<UserMenu> ListFavored
        {
            get { return listfavored; }
            set { SetProperty(ref listfavored, value); ListFavoredChanged?.Invoke(this, new EventArgs()); }
        }
        /// <summary>
        /// 保存域
        /// </summary>
        public List<DomainInfo> ListDomain
        {
            get { return listDomain; }
            set { SetProperty(ref listDomain, value); ListDomainChanged?.Invoke(this, new EventArgs()); }
        }
    
        /// <summary>
        /// 保存公司
        /// </summary>
        public List<CompanyInfo> ListCompany
        {
            get { return listCompany; }
            // Company and site lists reuse ListDomainChanged, so one handler on it sees all three
            // list replacements and cannot tell them apart by event.
            set { SetProperty(ref listCompany, value); ListDomainChanged?.Invoke(this, new EventArgs()); }
        }
        /// <summary>
        /// 保存地点
        /// </summary>
        public List<SiteInfo> ListSite
        {
            get { return listSite; }
            set { SetProperty(ref listSite, value); ListDomainChanged?.Invoke(this, new EventArgs()); }
        }

       
        /// <summary>
        /// 当前用户登录离线标识
        /// </summary>
        public int SessionID
        {
            // Plain int, 0 until a session number is assigned.
            get { return _sessionid; }
            set { SetProperty(ref _sessionid, value); }
        }

        public string Domain_Code
        {
            // Read-only and read from AppData.Domain on each get; there is no field here, so a
            // change of AppData.Domain raises nothing on this object.
            get { return AppData.Domain; }
        }



        /// <summary>
        /// 用户ID
        /// </summary>
        public string ID
        {
            get
            {
                return id;
            }

            set
            {
                SetProperty(ref id, value);

            }
        }

        /// <summary>The name the plug-ins of another Core generation give Code.</summary>
        public string UserID { get => Code; set => Code = value; }
        /// <summary>
        /// 用户编号
        /// </summary>
        public string Code
        {
            get
            {
                return code;
            }

            set
            {
                // UserID goes through this setter too, so Code and UserID never differ, and both
                // appear in JSON written by Newtonsoft.
                SetProperty(ref code, value);

            }
        }

        /// <summary>
        /// 登录密码
        /// </summary>
        public string Password
        {
            get
            {
                return _password;
            }

            set
            {
                SetProperty(ref _password, value);

            }
        }


        /// <summary>
        /// 用户名称
        /// </summary>
        public string Name
        {
            get
            {
                return name;
            }

            set
            {
                SetProperty(ref name, value);

            }
        }
        /// <summary>
        /// 邮件
        /// </summary>
        public string EMail
        {
            get
            {
                return _email;
            }

            set
            {
                // Unlike the other setters, this assigns the field directly and bypasses
                // SetProperty.
                _email = value;

            }
        }


        /// <summary>
        /// 用户状态
        /// </summary>
        public bool? IsEnable
        {
            get
            {
                // Nullable, so a user whose state was never set reads null rather than false.
                return isenable;
            }

            set
            {
                SetProperty(ref isenable, value);

            }
        }


        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get
            {
                return remark;
            }

            set
            {
                SetProperty(ref remark, value);

            }
        }
        /// <summary>
        /// 地点名称
        /// </summary>
        public string Site_Name
        {
            get
            {
                return site_name;
            }

            set
            {
                SetProperty(ref site_name, value);

            }
        }

        /// <summary>
        /// 地点编码
        /// </summary>
        public string Site_Code
        {
            get
            {
                return site_code;
            }

            set
            {
                // SiteCode writes through to this setter, so both names hold the same site code.
                SetProperty(ref site_code, value);

            }
        }
        /// <summary>The name the plug-ins of another Core generation give Site_Code.</summary>
        public string SiteCode { get => Site_Code; set => Site_Code = value; }

        /// <summary>
        /// 地点ID
        /// </summary>
        public string Site_ID
        {
            get
            {
                return site_id;
            }
            set
            {
                // Keeps the Guid.Empty text from the constructor until a site is assigned.
                SetProperty(ref site_id, value);

            }
        }

        /// <summary>
        /// 公司名称
        /// </summary>
        public string Company_Name
        {
            get
            {
                return company_name;
            }

            set
            {
                SetProperty(ref company_name, value);

            }
        }

        /// <summary>
        /// 公司编码
        /// </summary>
        public string Company_Code
        {
            get
            {
                return company_code;
            }

            set
            {
                SetProperty(ref company_code, value);

            }
        }

        /// <summary>
        /// 公司ID
        /// </summary>
        public string Company_ID
        {
            get
            {
                return company_id;
            }
            set
            {
                // Same start value as Site_ID; Company_Code and Company_Name have no such default
                // and start null.
                SetProperty(ref company_id, value);

            }
        }
    }
}
