/*
 * Wraps a remote SOAP service for a Xamarin.Forms client. Each public method builds a
 * BasicHttpBinding client, runs the blocking service call on a worker thread through Task.Run, and
 * on failure logs the error back to the server and returns a per-method default value. Calls that
 * need a signed-in user go through the GetDefaultServer overloads, which first ask InitService for
 * a tested client. InitService returns null until Logon has set SessionID and CurrentUser. Logon
 * parses the server's JSON into the user, menu, favorite, domain, company and site lists in a set
 * order. Settings, words, messages, menu captions, list-box rows and loaded plugins live in static
 * dictionaries, so every Session instance reads and fills the same caches.
 */
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.IO;
using Plugin.SimpleAudioPlayer;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;
using System.ServiceModel;
using System.ServiceModel.Channels;
using JALRANO.API.JALRANOService;

namespace JALRANO.Core
{
    /// <summary>
    /// Holds one server address, one profile name and one session number. Several instances can
    /// exist, since LogOff walks AppData.listSessions, but they all share the static caches and the
    /// static isShowError flag.
    /// </summary>
    public class Session
    {
        /// <summary>
        /// Sent as the client kind in UserLogin and in both GetFaceInfo paths.
        /// </summary>
        public const string clientFlag = "Android";
        /// <summary>
        /// Cache for GetSetting and SetSetting, keyed by setting code. It is static and nothing
        /// here clears it, so values stay cached across sessions and users.
        /// </summary>
        private static Dictionary<string, string> Setting = new Dictionary<string, string>();
        /// <summary>
        /// Cache for per-user settings, keyed by the full "Group.Name" code that GetUserSetting and
        /// SetUserSetting build. ClearUserSetting empties it; until then, values fetched for one
        /// user are still served to the next.
        /// </summary>
        private static Dictionary<string, string> UserSetting = new Dictionary<string, string>();
        /// <summary>
        /// Word captions keyed by word code only. GetWord fills it and stores the code itself when
        /// the server gives no text; entries are not refreshed when AppData.Language changes.
        /// </summary>
        private static Dictionary<string, string> Words = new Dictionary<string, string>();
        /// <summary>
        /// Plugins keyed by Plugin_ID. LoadPlugIn fills it, UserLogOff disposes its entries, and
        /// GetPlugins hands out the dictionary itself.
        /// </summary>
        private static Dictionary<string, Plugin> PlugInList = new Dictionary<string, Plugin>();
        /// <summary>
        /// Message texts keyed by message code, filled by GetMsg for whichever language is current
        /// at the first read. A later language change does not refresh entries already cached.
        /// </summary>
        private static Dictionary<string, string> Messages = new Dictionary<string, string>();
        /// <summary>
        /// List-box rows keyed by "code$language" by GetListBox. GetListBoxValue reads only this
        /// cache and never fills it.
        /// </summary>
        private static Dictionary<string, JToken[]> ListSources = new Dictionary<string, JToken[]>();
        /// <summary>
        /// Maps menu ID to caption for the last language GetMenuWord fetched. GetMenuWord replaces
        /// the whole dictionary on each call, and LoadMenu reads it through GetMenuLang.
        /// </summary>
        private static Dictionary<string, string> MenuLang = new Dictionary<string, string>();
        /// <summary>
        /// Passed as the fourth argument of UserLogin on every login.
        /// </summary>
        public readonly string serverPWD = "<server-password>";

        /// <summary>
        /// Base folder under which LoadPlugIn keeps its "Plugin" directory of DLLs and hash files.
        /// </summary>
        public string AppPath { get; set; } = string.Empty;

        /// <summary>
        /// Static guard shared by all instances. While it is true, InitService shows no second
        /// relogin or retry prompt and returns null at once. Each prompt path sets it back to false
        /// when the prompt closes or is answered.
        /// </summary>
        public static bool isShowError = false;
        /// <summary>
        /// When false, InitService gives up after a failed connection test instead of prompting.
        /// </summary>
        public bool isConnection = false;
        /// <summary>
        /// Set by LoadUser during Logon. InitService treats null as not signed in and shows the
        /// relogin prompt instead of making calls.
        /// </summary>
        public Users CurrentUser { get; set; }
        /// <summary>
        /// Profile name sent to UserLogin and to GetFaceInfo.
        /// </summary>
        public string SCFName { get; set; }
        /// <summary>
        /// Endpoint address used by every client that CreateServices builds.
        /// </summary>
        public string serviceurl { get; set; }
        /// <summary>
        /// Server session number. It is 0 until a login response sets it, UserLogOff resets it to
        /// 0, and every authenticated call sends it.
        /// </summary>
        public int SessionID { get; set; }
        /// <summary>
        /// Only stores the address, profile and app folder. No connection is made until a method is
        /// called.
        /// </summary>
        public Session(string ServiceURL, string MyProfile, string appPath, Lang Language)
        {
            this.SCFName = MyProfile;
            this.serviceurl = ServiceURL;
            this.AppPath = appPath;
        }

        #region TestConn
        /// <summary>
        /// Runs the blocking TestConn on a worker thread. It sends the current SessionID when
        /// isLogined is true and 0 otherwise, so the check can be made before a session exists.
        /// Exceptions propagate to TestConn.
        /// </summary>
        private async Task<int> TryConn(JALRANO.API.JALRANOService.IMUYAService Service, bool isLogined)
        {
            int reval;
            if (isLogined)
            {
                reval = await Task.Run(() => { return Service.TestConn(SessionID); });
            }
            else
            {
                reval = await Task.Run(() => { return Service.TestConn(0); });
            }
            return reval;
        }
        /// <summary>
        /// Runs the connection test and, if it throws, tries once more. InitService reads 1 as a
        /// live session and 2 as a request to log in again. GetUserDomain, GetProfiles and
        /// GetLanguage accept only 1.
        /// </summary>
        public async Task<int> TestConn(JALRANO.API.JALRANOService.IMUYAService Service, bool isLogined = true)
        {
            int reval;
            try
            {
                reval = await TryConn(Service, isLogined);
            }
            catch
            {
                this.CreateServices(5);
                try
                {
                    reval = await TryConn(Service, isLogined);
                }
                catch
                {
                    // Both attempts threw. 0 is neither 1 nor 2, so InitService ends up offering
                    // its retry prompt for it.
                    reval = 0;
                }
            }
            return reval;
        }

        /// <summary>
        /// Tests the link with a new 5-second client and the current SessionID. It does not go
        /// through InitService, so no toast or prompt is shown, and the caller gets the raw 0, 1 or
        /// 2.
        /// </summary>
        public async Task<int> TryTestConn()
        {
            var service = CreateServices(5);
            return await TestConn(service);
        }
        #endregion

        #region 底层服务调用
        /// <summary>
        /// Builds a new client for each call, with no transport security. Send and receive timeouts
        /// take the timeout in seconds: 30 gives 30 s and the default 5 in TryTestConn gives 5 s.
        /// Open and close always stay at 15 s.
        /// </summary>
        private JALRANO.API.JALRANOService.IMUYAService CreateServices(int timeout = 30)
        {
            var binding = new BasicHttpBinding(BasicHttpSecurityMode.None);
            // Message size, buffer size and every reader quota are raised to int.MaxValue. Without
            // this, large payloads such as uploaded files, report bytes, images and base64 plugin
            // data would be rejected by the binding's default limits.
            binding.MaxReceivedMessageSize = int.MaxValue;
            binding.ReceiveTimeout = new TimeSpan(0, 0, timeout);
            binding.SendTimeout = new TimeSpan(0, 0, timeout);
            binding.OpenTimeout = new TimeSpan(0, 0, 15);
            binding.CloseTimeout = new TimeSpan(0, 0, 15);
            binding.MaxBufferSize = int.MaxValue;
            XmlDictionaryReaderQuotas quotas = new XmlDictionaryReaderQuotas();
            quotas.MaxStringContentLength = int.MaxValue;
            quotas.MaxArrayLength = int.MaxValue;
            quotas.MaxBytesPerRead = int.MaxValue;
            quotas.MaxDepth = int.MaxValue;
            quotas.MaxNameTableCharCount = int.MaxValue;
            binding.ReaderQuotas = quotas;
            var address = new EndpointAddress(serviceurl);
            return new JALRANO.API.JALRANOService.JALRANOServiceClient(binding, address);
        }
        /// <summary>
        /// Returns a client only for a signed-in session whose connection test passes. Otherwise it
        /// may show a toast, a relogin prompt or a retry prompt, and returns null. The
        /// GetDefaultServer overloads turn that null into their default values without calling the
        /// service.
        /// </summary>
        private async Task<JALRANO.API.JALRANOService.IMUYAService> InitService(int timeout = 30)
        {
            try
            {
                // With no network, a toast is shown and the method stops before any client is
                // built.
                if (!NetHelper.Instance.IsNetWorkConnected())
                {
                    await PageHelper.Instance.ShowToast("无法连接服务器！", 2);
                    return null;
                }
                var Service = CreateServices(timeout);
                // Both a user and a positive SessionID are needed; if either is missing, control
                // goes to the relogin branch below.
                if (CurrentUser != null && SessionID > 0)
                {
                    // Loops only when the user accepts a retry; every other outcome returns.
                    while (true)
                    {
                        int reval = await TestConn(Service);
                        // The checks run in order: success first, then the conditions that end
                        // silently (isConnection false, session gone, another prompt already
                        // open), and only then a prompt.
                        if (reval == 1)
                            return Service;
                        else if (!this.isConnection)
                            return null;
                        else if (SessionID <= 0)
                            return null;
                        else if (isShowError)
                            return null;
                        // The flag is claimed before any prompt, so calls that fail at the same
                        // time return null instead of stacking dialogs.
                        isShowError = true;
                        // A result of 2 from TestConn asks the user to log in again. Both
                        // callbacks clear the flag so that later calls can prompt again, and this
                        // call returns null at once.
                        if (reval == 2)
                        {
                            AppData.ShowRelogin(() => { isShowError = false; }, () =>
                            {
                                isShowError = false;
                            });
                            return null;
                        }
                        // The answer from ShowRetory decides the next step. True clears the flag
                        // and tests again with the same client; false clears it and returns null.
                        if (await AppData.ShowRetory())
                        {
                            isShowError = false;
                            continue;
                        }
                        else
                        {
                            isShowError = false;
                            return null;
                        }
                    }
                }
                else
                {
                    // The user is not signed in. At most one relogin prompt is open at a time, and
                    // this path always returns null.
                    if (isShowError)
                        return null;
                    isShowError = true;
                    AppData.ShowRelogin(() => { isShowError = false; }, () =>
                    {
                        isShowError = false;
                    });
                }
                return null;
            }
            catch (Exception ex)
            {
                // Logged through AppendLog, which only reaches the server when a user and a
                // session exist.
                await AppendLog("InitService", LogOPTTypeEnum.Error, ExceptionHelper.GetMessage(ex), ExceptionHelper.GetStackTrace(ex));
                return null;
            }
        }
        #endregion

        #region 登录注销
        /// <summary>
        /// Used before login, so it does not use InitService, which demands a session. Instead it
        /// tests a new 10-second client with session 0. A blank cmp, a failed test, an exception or
        /// no network all give null. Exceptions are logged as GetUserDomain or GetUserDomain1,
        /// depending on whether they arise in the service call or around it.
        /// </summary>
        public async Task<string[]> GetUserDomain(string cmp, string userCode)
        {
            if (NetHelper.Instance.IsNetWorkConnected())
            {
                try
                {
                    var service = CreateServices(10);
                    if (!string.IsNullOrWhiteSpace(cmp) && (await TestConn(service, false)) == 1)
                    {
                        try
                        {
                            return await Task.Run(() => { return service.GetUserDomain(cmp, userCode); });
                        }
                        catch (Exception ex)
                        {
                            await AppendLog("GetUserDomain", LogOPTTypeEnum.Error, ExceptionHelper.GetMessage(ex), ExceptionHelper.GetStackTrace(ex));
                        }
                    }
                }
                catch (Exception ex)
                {
                    await AppendLog("GetUserDomain1", LogOPTTypeEnum.Error, ExceptionHelper.GetMessage(ex), ExceptionHelper.GetStackTrace(ex));
                }
            }
            else
            {
                await PageHelper.Instance.ShowToast("无法连接服务器！", 2);
            }
            return null;
        }

        /// <summary>
        /// Same pre-login pattern as GetUserDomain, with no argument to check. Any failure returns
        /// a two-element array of empty strings rather than null, so indexes 0 and 1 exist in that
        /// case.
        /// </summary>
        public async Task<string[]> GetProfiles()
        {
            if (NetHelper.Instance.IsNetWorkConnected())
            {
                try
                {
                    var service = CreateServices(10);
                    if ((await TestConn(service, false)) == 1)
                    {
                        try
                        {
                            return await Task.Run(() => { return service.GetProfiles(); });
                        }
                        catch (Exception ex)
                        {
                            await AppendLog("GetProfiles", LogOPTTypeEnum.Error, ExceptionHelper.GetMessage(ex), ExceptionHelper.GetStackTrace(ex));
                        }
                    }
                }
                catch (Exception ex)
                {
                    await AppendLog("GetProfiles1", LogOPTTypeEnum.Error, ExceptionHelper.GetMessage(ex), ExceptionHelper.GetStackTrace(ex));
                }
            }
            else
            {
                await PageHelper.Instance.ShowToast("无法连接服务器！", 2);
            }
            return new string[] { "", "" };
        }

        /// <summary>
        /// Pre-login language lookup for company cmp. A blank cmp or any failure gives the same two
        /// empty strings as GetProfiles.
        /// </summary>
        public async Task<string[]> GetLanguage(string cmp)
        {
            if (NetHelper.Instance.IsNetWorkConnected())
            {
                try
                {
                    var service = CreateServices(10);
                    if (!string.IsNullOrWhiteSpace(cmp) && (await TestConn(service, false)) == 1)
                    {
                        try
                        {
                            return await Task.Run(() => { return service.GetLanguage(cmp); });
                        }
                        catch (Exception ex)
                        {
                            await AppendLog("GetLanguage", LogOPTTypeEnum.Error, ExceptionHelper.GetMessage(ex), ExceptionHelper.GetStackTrace(ex));
                        }
                    }
                }
                catch (Exception ex)
                {
                    await AppendLog("GetLanguage1", LogOPTTypeEnum.Error, ExceptionHelper.GetMessage(ex), ExceptionHelper.GetStackTrace(ex));
                }
            }
            else
            {
                await PageHelper.Instance.ShowToast("无法连接服务器！", 2);
            }
            return new string[] { "", "" };
        }

        /// <summary>
        /// Does not use InitService, so it shows no prompts. On any failure it returns the device
        /// clock, and the caller cannot tell that from server time.
        /// </summary>
        public async Task<DateTime> GetServerTime()
        {
            try
            {
                var service = CreateServices(5);
                return await Task.Run(() => { return service.GetServerTime(this.SessionID); });
            }
            catch (Exception ex)
            {
                await AppendLog("GetServerTime", LogOPTTypeEnum.Error, ExceptionHelper.GetMessage(ex), ExceptionHelper.GetStackTrace(ex));
            }
            return DateTime.Now;
        }

        /// <summary>
        /// Rebuilds user.ListRole from a JSON array of menu rows. GetMenuWord runs first because
        /// LoadMenu names each entry through GetMenuLang, which reads the MenuLang table that
        /// GetMenuWord replaces. A null token leaves the list as it is. When the method completes
        /// it returns string.Empty; LoadMenu logs its own errors instead of reporting them here.
        /// </summary>
        public async Task<string> LoadUserRole(Users user, JToken tokenRole, bool isOver)
        {
            if (tokenRole != null)
            {
                await GetMenuWord(AppData.Language.ToString());
                // With isOver, the old list is cleared before LoadMenu's new list is assigned in
                // its place.
                if (isOver)
                {
                    if (user.ListRole != null)
                        user.ListRole.Clear();
                }
                var temp = tokenRole.ToArray();
                user.ListRole = await LoadMenu(temp);
            }
            return string.Empty;
        }

        /// <summary>
        /// Same as the JToken overload, for rows already split into an array, as LoadUserMenu
        /// passes them.
        /// </summary>
        public async Task<string> LoadUserRole(Users user, JToken[] array, bool isOver)
        {
            if (array != null)
            {
                await GetMenuWord(AppData.Language.ToString());
                if (isOver)
                {
                    if (user.ListRole != null)
                        user.ListRole.Clear();
                }
                user.ListRole = await LoadMenu(array);
            }
            return string.Empty;
        }

        /// <summary>
        /// Rebuilds user.ListFavored like LoadUserRole but does not refresh MenuLang. Captions
        /// therefore come from whatever table the last GetMenuWord call left; in Logon, that is the
        /// table the role step has just loaded.
        /// </summary>
        public async Task<string> LoadFavoredRole(Users user, JToken tokenRole, bool isOver)
        {
            if (tokenRole != null)
            {
                if (isOver)
                {
                    if (user.ListFavored != null)
                        user.ListFavored.Clear();
                }
                var temp = tokenRole.ToArray();
                user.ListFavored = await LoadMenu(temp);
            }
            return string.Empty;
        }

        /// <summary>
        /// Array form of LoadFavoredRole, used by LoadFavorite.
        /// </summary>
        public async Task<string> LoadFavoredRole(Users user, JToken[] array, bool isOver)
        {
            if (array != null)
            {
                if (isOver)
                {
                    if (user.ListFavored != null)
                        user.ListFavored.Clear();
                }
                user.ListFavored = await LoadMenu(array);
            }
            return string.Empty;
        }

        /// <summary>
        /// Switches the session's domain on the server with a 10-second timeout. Returns false when
        /// no tested client is available or the call throws.
        /// </summary>
        public async Task<bool> ChangeDomain(string domainCode)
        {
            return await GetDefaultServer(async (service) =>
            {
                return await Task.Run(() => { return service.ChangeDomain(SessionID, domainCode); });
            }, false, "ChangeDomainAsync", 10);
        }

        /// <summary>
        /// Switches company and site on the server, with the same 10-second timeout and false on
        /// failure.
        /// </summary>
        public async Task<bool> ChangeUserGroup(string companyID, string siteID)
        {
            return await GetDefaultServer(async (service) =>
            {
                return await Task.Run(() => { return service.ChangeUserGroup(SessionID, companyID, siteID); });
            }, false, "ChangeUserGroupAsync", 10);
        }

        /// <summary>
        /// Maps each JSON row to a UserMenu. Menu_Name comes from MenuLang when that table has the
        /// row's ID, and from the row otherwise. If an exception occurs part-way, it is logged and
        /// the rows read so far are still returned.
        /// </summary>
        public async Task<List<UserMenu>> LoadMenu(JToken[] array)
        {
            var listrole = new List<UserMenu>();
            try
            {
                foreach (JToken item in array)
                {
                    var rest = new UserMenu()
                    {
                        ID = item.Value<string>("ID"),
                        Func_ID = item.Value<string>("Func_ID"),
                        Menu_Name = GetMenuLang(item.Value<string>("ID"), item.Value<string>("Menu_Name")),
                        Menu_Code = item.Value<string>("Menu_Code"),
                        Menu_Remark = item.Value<string>("Menu_Remark"),
                        Object_Item = item.Value<string>("Object_Item"),
                        Upper_ID = item.Value<string>("Upper_ID"),
                        Object_ID = item.Value<string>("Object_ID"),
                        CodeRules_ID = item.Value<string>("CodeRules_ID"),
                        Images_ID = item.Value<string>("Images_ID"),
                        Images_Code = item.Value<string>("Images_Code"),
                        IsDialog = item.Value<bool?>("IsDialog"),
                        Sort = item.Value<int?>("Sort"),
                        EditPlugin_ID = item.Value<string>("EditPlugin_ID"),
                        Object_EditItem = item.Value<string>("Object_EditItem"),
                        Plugin_ID = item.Value<string>("Plugin_ID"),
                    };
                    listrole.Add(rest);
                }
            }
            catch (Exception ex)
            {
                await AppendLog("LoadUserRole", LogOPTTypeEnum.Error, ExceptionHelper.GetMessage(ex), ExceptionHelper.GetStackTrace(ex));
            }
            // Sorted by Sort, ascending. The default comparer for int? puts null first, so rows
            // with Sort 3, null and 1 come back as null, 1, 3.
            return listrole.OrderBy(a => a.Sort).ToList();
        }

        /// <summary>
        /// Sets CurrentUser from a tbUser row and copies the current SessionID into it. On an
        /// exception, the message goes to AppData.CurrentMsg, null is returned and CurrentUser
        /// keeps its previous value.
        /// </summary>
        public Users LoadUser(JToken tokenuser)
        {
            try
            {
                CurrentUser = new Users
                {
                    SessionID = SessionID,
                    ID = tokenuser.Value<string>("ID"),
                    Code = tokenuser.Value<string>("Code"),
                    Name = tokenuser.Value<string>("Name"),
                    Password = tokenuser.Value<string>("Password"),
                    Remark = tokenuser.Value<string>("Remark"),
                    IsEnable = tokenuser.Value<Boolean?>("IsEnable"),
                };
                return CurrentUser;
            }
            catch (Exception ex)
            {
                AppData.CurrentMsg = ExceptionHelper.GetMessage(ex);
            }
            return null;
        }

        /// <summary>
        /// Signs in and returns a status string. "NOUSER", "SelectDomain" and "NotConnectNet" come
        /// from local checks. "NoCommunication", "TimeOut" and "ex" come from failures, with the
        /// detail in AppData.CurrentMsg. Otherwise it returns the server's Msg text, or an error
        /// message from a load step.
        /// </summary>
        public async Task<string> Logon(string username, string password, string certValue, int sessionid, string domain)
        {
            if (string.IsNullOrEmpty(username))
            {
                return "NOUSER";
            }
            if (string.IsNullOrEmpty(domain))
            {
                return "SelectDomain";
            }
            if (!NetHelper.Instance.IsNetWorkConnected())
            {
                return "NotConnectNet";
            }
            //登陆状态
            var service = CreateServices(15);
            string reval = "ex";
            try
            {
                // A blank certValue is replaced by Xamarin.Essentials' DeviceInfo.VersionString,
                // the device's operating-system version.
                if (string.IsNullOrWhiteSpace(certValue)) certValue = DeviceInfo.VersionString;
                var result = await Task.Run(() => { return service.UserLogin(username, password, certValue, serverPWD, SCFName, 2, false, sessionid, clientFlag, domain); });
                // A null reply counts as a failure: the result is "ex", with a fixed note in
                // AppData.CurrentMsg.
                if (result == null)
                {
                    AppData.CurrentMsg = "返回结果为空";
                    reval = "ex";
                }
                else
                {
                    JObject jsonRt = JObject.Parse(result.ToString());
                    // Five or more top-level properties mean a full login payload: tbMessage,
                    // tbUser, tbUserRole, tbUserFavored and tbDomain. With fewer, only tbMessage
                    // is read, for the session number and the server's message.
                    if (jsonRt.Count >= 5)
                    {
                        // SessionID is set before LoadUser runs, because LoadUser copies it into
                        // the new Users object.
                        SessionID = jsonRt["tbMessage"].First.Value<int>("SessionID");
                        JToken tokenuser = jsonRt["tbUser"].First;
                        Users taguser = LoadUser(tokenuser);
                        CurrentUser.Password = password;
                        if (taguser != null)
                        {
                            // The order of the three steps matters. Roles load the MenuLang that
                            // favorites reuse, and the domain step needs CurrentUser and a
                            // positive SessionID so that GetUserGroupInfo passes InitService. Each
                            // step overwrites reval, so the method returns the server's Msg unless
                            // LoadUserDomain reports an error message.
                            string message = await LoadUserRole(CurrentUser, jsonRt["tbUserRole"], true);
                            if (message == string.Empty)
                            {
                                reval = jsonRt["tbMessage"].First.Value<string>("Msg");
                            }
                            else
                            {
                                reval = message;
                            }
                            message = await LoadFavoredRole(CurrentUser, jsonRt["tbUserFavored"], true);
                            if (message == string.Empty)
                            {
                                reval = jsonRt["tbMessage"].First.Value<string>("Msg");
                            }
                            else
                            {
                                reval = message;
                            }

                            message = await LoadUserDomain(CurrentUser, jsonRt["tbDomain"], true);
                            if (message == string.Empty)
                            {
                                reval = jsonRt["tbMessage"].First.Value<string>("Msg");
                            }
                            else
                            {
                                reval = message;
                            }
                        }
                        else
                        {
                            // LoadUser failed, and its message is already in AppData.CurrentMsg.
                            reval = "ex";
                        }
                    }
                    else
                    {
                        // Short reply: the session number is still taken from tbMessage, so
                        // SessionID holds what the server sent even though no user was loaded.
                        SessionID = jsonRt["tbMessage"].First.Value<int>("SessionID");
                        reval = jsonRt["tbMessage"].First.Value<string>("Msg");
                    }
                }
            }
            catch (CommunicationObjectFaultedException ex)
            {
                AppData.CurrentMsg = ExceptionHelper.GetMessage(ex);
                reval = "NoCommunication";
            }
            catch (TimeoutException ex)
            {
                AppData.CurrentMsg = ExceptionHelper.GetMessage(ex);
                reval = "TimeOut";
            }
            catch (Exception ex)
            {
                AppData.CurrentMsg = ExceptionHelper.GetMessage(ex);
                reval = "ex";
            }
            return reval;
        }

        /// <summary>
        /// Rebuilds user.ListDomain from tbDomain rows. For the row whose Code matches
        /// AppData.Domain, it refreshes AppData's domain ID, code and display name. It then asks
        /// GetUserGroupInfo for the user's companies and sites. Returns string.Empty on success or
        /// when tokenDomain is null, and the exception message when mapping fails.
        /// </summary>
        public async Task<string> LoadUserDomain(Users user, JToken tokenDomain, bool isOver)
        {
            if (tokenDomain != null)
            {
                if (isOver)
                {
                    if (user.ListDomain != null)
                        user.ListDomain.Clear();
                }
                var temp = tokenDomain.ToArray();
                var lists = new List<DomainInfo>();
                try
                {
                    foreach (var item in temp)
                    {
                        var domian = new DomainInfo()
                        {
                            ID = item.Value<string>("ID"),
                            Code = item.Value<string>("Code"),
                            Name = item.Value<string>("Name")
                        };
                        lists.Add(domian);
                        // The match ignores case: AppData.Domain "hq" matches a row coded "HQ" and
                        // is rewritten to the server's spelling, "HQ".
                        if (AppData.Domain.ToLower().Equals(domian.Code.ToLower()))
                        {
                            // Guid.Empty is the fallback passed to ConvertHelper.ConvertTo for the
                            // row's ID.
                            AppData.Domain_ID = ConvertHelper.ConvertTo(domian.ID, Guid.Empty);
                            AppData.Domain = domian.Code;
                            AppData.DomainDisplayName = domian.Name;
                        }
                    }
                    user.ListDomain = lists;

                    // The company and site lists are replaced before the lookup, so they end up
                    // empty when the lookup returns null.
                    user.ListCompany = new List<CompanyInfo>();
                    user.ListSite = new List<SiteInfo>();
                    await GetUserGroupInfo(user.Code).ContinueWith((a) =>
                    {
                        if (a.IsCompleted)
                        {
                            var result = a.Result;
                            // The reply must have exactly two properties, read as UserCompany and
                            // UserSite. Any other shape leaves both lists empty.
                            if (result != null && result.Count == 2)
                            {
                                foreach (var item in result["UserCompany"].ToArray())
                                {
                                    var cmp = new CompanyInfo()
                                    {
                                        ID = item.Value<string>("Company_ID"),
                                        Code = item.Value<string>("Company_Code"),
                                        Name = item.Value<string>("Company_Name"),
                                        IsDefault = item.Value<bool>("IsDefault"),
                                        DomainInfo = new DomainInfo()
                                        {
                                            ID = item.Value<string>("Domain_ID"),
                                            Code = item.Value<string>("Domain_Code"),
                                            Name = item.Value<string>("Domain_Name")
                                        }
                                    };
                                    // When ListDomain has an entry with the same code, the
                                    // company's DomainInfo is replaced by it, so both lists share
                                    // one object; otherwise the copy built from the row stays.
                                    // This code comparison is case-sensitive, unlike the one
                                    // above.
                                    var domainInfos = user.ListDomain.Where(e => e.Code.Equals(item.Value<string>("Domain_Code")));
                                    if (domainInfos.Count() > 0)
                                    {
                                        cmp.DomainInfo = domainInfos.First();
                                    }
                                    user.ListCompany.Add(cmp);
                                    // Picks the default company of the current domain. If several
                                    // rows qualify, each later one overwrites the earlier, so the
                                    // last one wins.
                                    if (AppData.Domain.Equals(cmp.DomainInfo.Code) && cmp.IsDefault)
                                    {
                                        user.Company_Name = cmp.Name;
                                        user.Company_Code = cmp.Code;
                                        user.Company_ID = cmp.ID;
                                    }
                                }
                                // Sites are read after companies because each site links to a
                                // ListCompany entry by Company_Code, and the default site must
                                // belong to the default company chosen above.
                                foreach (var item in result["UserSite"].ToArray())
                                {
                                    var st = new SiteInfo()
                                    {
                                        ID = item.Value<string>("Site_ID"),
                                        Code = item.Value<string>("Site_Code"),
                                        Name = item.Value<string>("Site_Name"),
                                        IsDefault = item.Value<bool>("IsDefault")
                                    };
                                    var comany = user.ListCompany.Where(r => r.Code.Equals(item.Value<string>("Company_Code")));
                                    if (comany.Count() > 0)
                                    {
                                        st.CompanyInfo = comany.First();
                                    }
                                    user.ListSite.Add(st);
                                    // Example: with default company C1, a site flagged IsDefault
                                    // under C1 becomes the user's site, while a default site under
                                    // C2 is ignored.
                                    if (st.IsDefault && user.Company_Code != null && user.Company_Code.Equals(st.CompanyInfo.Code))
                                    {
                                        user.Site_Name = st.Name;
                                        user.Site_Code = st.Code;
                                        user.Site_ID = st.ID;
                                    }
                                }
                            }
                        }
                    });
                    return string.Empty;
                }
                catch (Exception ex)
                {
                    await AppendLog("LoadUserDomain", LogOPTTypeEnum.Error, ExceptionHelper.GetMessage(ex), ExceptionHelper.GetStackTrace(ex));
                    return ExceptionHelper.GetMessage(ex);
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Signs off this session, then every session in AppData.listSessions. A failure in one
        /// session is ignored, so the loop goes on to the rest.
        /// </summary>
        public async Task LogOff()
        {
            await UserLogOff();
            foreach (var item in AppData.listSessions.Keys)
            {
                try
                {
                    await AppData.listSessions[item].UserLogOff();
                }
                catch { }
            }
        }

        /// <summary>
        /// Disposes every plugin in the shared PlugInList. Then, if CurrentUser holds a session, it
        /// tells the server and sets both SessionID copies to 0. All exceptions are swallowed, so
        /// if the server call fails, SessionID keeps its value.
        /// </summary>
        private async Task UserLogOff()
        {
            try
            {
                foreach (var item in PlugInList.Values)
                {
                    item.Dispose();
                }
                if (CurrentUser != null && CurrentUser.SessionID > 0)
                {
                    var service = CreateServices(30);
                    await Task.Run(() => { service.UserLogoff(SessionID); });
                    this.SessionID = 0;
                    CurrentUser.SessionID = 0;
                }
            }
            catch { }
        }

        /// <summary>
        /// Sends a log entry under the current user and session. Without both, it returns at once.
        /// It builds its own client rather than using InitService, so logging an InitService
        /// failure does not call InitService again. Failures are ignored, so it never throws to its
        /// caller.
        /// </summary>
        public async System.Threading.Tasks.Task AppendLog(string LogSource, LogOPTTypeEnum LogType, string LogMessage, string LogText, string LogRemark = "")
        {
            if (this.CurrentUser == null || this.SessionID <= 0)
                return;
            try
            {
                var service = CreateServices(10);
                await Task.Run(() => { service.AppendLog(this.SessionID, CurrentUser.Code, LogSource, (int)LogType, LogMessage, LogText, LogRemark); });
            }
            catch { }
        }
        #endregion

        #region 基础服务

        /// <summary>
        /// Cached read: the first call for keycode asks the server and stores the answer in lists,
        /// and later calls return the stored text. isAllowAddNull decides what a blank answer
        /// means. When true, the blank is stored as it is. When false, the key itself is stored, so
        /// GetWord("Save") with an empty reply caches and returns "Save". An exception here returns
        /// the key.
        /// </summary>
        private async Task<string> GetDefaultServer(Dictionary<string, string> lists, string keycode, Func<JALRANO.API.JALRANOService.IMUYAService, Task<string>> func, string logName, bool isAllowAddNull = true)
        {
            try
            {
                if (!lists.ContainsKey(keycode))
                {
                    // A failed call (no service or an exception) gives null. It is not cached, so the next read asks the server again.
                    var value = await GetDefaultServer(func, null, logName, 30);
                    if (value == null) return isAllowAddNull ? string.Empty : keycode;
                    if (!isAllowAddNull && string.IsNullOrWhiteSpace(value))
                    {
                        // Storing the key means later reads show the code rather than an empty
                        // caption, and the server is not asked again.
                        lists.DictionaryAdd(keycode, keycode);
                    }
                    else
                    {
                        lists.DictionaryAdd(keycode, value);
                    }
                }
                return lists[keycode];
            }
            catch (Exception ex)
            {
                await AppendLog(logName, LogOPTTypeEnum.Error, ExceptionHelper.GetMessage(ex), ExceptionHelper.GetStackTrace(ex));
            }
            return keycode;
        }
        /// <summary>
        /// Writes to the server first and updates the cache only when the call returns true. An
        /// exception is logged and removes the key, so the next read fetches it again. Returns
        /// false when no client is available.
        /// </summary>
        private async Task<bool> SetDefaultServer(Dictionary<string, string> lists, string keycode, string SetValue, Func<JALRANO.API.JALRANOService.IMUYAService, Task<bool>> func, string logName)
        {
            try
            {
                var service = await InitService(30);
                if (service != null)
                {
                    var result = await func(service);
                    if (result)
                    {
                        if (lists.ContainsKey(keycode))
                        {
                            lists[keycode] = SetValue;
                        }
                        else
                        {
                            lists.DictionaryAdd(keycode, SetValue);
                        }
                    }
                    return result;
                }
            }
            catch (Exception ex)
            {
                await AppendLog(logName, LogOPTTypeEnum.Error, ExceptionHelper.GetMessage(ex), ExceptionHelper.GetStackTrace(ex));
                lists.Remove(keycode);
            }
            return false;
        }

        /// <summary>
        /// Reads a JSON object from the server and returns its "Table" property as an array. No
        /// client, a reply without Table, or any parse error gives an empty array, never null, so
        /// callers can test Length directly.
        /// </summary>
        private async Task<JToken[]> GetDefaultServer(Func<JALRANO.API.JALRANOService.IMUYAService, Task<object>> func, string logName)
        {
            try
            {
                var value = await GetDefaultServer(func, (object)string.Empty, logName, 30);
                if (value != null)
                {
                    JObject result = JObject.Parse(value.ToString());
                    if (result != null)
                    {
                        if (result.ContainsKey("Table"))
                        {
                            return result["Table"].ToArray();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                await AppendLog(logName, LogOPTTypeEnum.Error, ExceptionHelper.GetMessage(ex), ExceptionHelper.GetStackTrace(ex));
            }
            return new JToken[0];
        }

        /// <summary>
        /// Core wrapper: gets a tested client from InitService, passing the timeout in seconds down
        /// to the binding, and runs func on it. If there is no client or func throws, defaultValue
        /// is returned, and the exception is logged under logName.
        /// </summary>
        private async Task<T> GetDefaultServer<T>(Func<JALRANO.API.JALRANOService.IMUYAService, Task<T>> func, T defaultValue, string logName, int timeout = 30)
        {
            try
            {
                var service = await InitService(timeout);
                if (service != null)
                {
                    return await func(service);
                }
            }
            catch (Exception ex)
            {
                await AppendLog(logName, LogOPTTypeEnum.Error, ExceptionHelper.GetMessage(ex), ExceptionHelper.GetStackTrace(ex));
            }
            return defaultValue;
        }
        /// <summary>
        /// Same as the generic wrapper, for calls without a result. Failures are logged and
        /// dropped.
        /// </summary>
        private async Task GetDefaultServer(Func<JALRANO.API.JALRANOService.IMUYAService, Task> func, string logName, int timeout = 30)
        {
            try
            {
                var service = await InitService(timeout);
                if (service != null)
                {
                    await func(service);
                }
            }
            catch (Exception ex)
            {
                await AppendLog(logName, LogOPTTypeEnum.Error, ExceptionHelper.GetMessage(ex), ExceptionHelper.GetStackTrace(ex));
            }
        }

        /// <summary>
        /// 更改用户密码
        /// </summary>
        /// <param name="OldPwd"></param>
        /// <param name="NewPwd"></param>
        /// <returns></returns>
        public async Task<bool> ChangePassword(string OldPwd, string NewPwd)
        {
            // False when no tested client is available or the call throws.
            return await GetDefaultServer(async (service) =>
            {
                return await Task.Run(() => { return service.ChangePassword(SessionID, OldPwd, NewPwd); });
            }, false, "ChangePassword");
        }

        /// <summary>
        /// 发送短信，成功返回 OK
        /// </summary>
        public async Task<string> SendSMS(string SignName, string TemplateCode, string phoneMobile, string TemplateParam)
        {
            // Returns "" when no tested client is available or the call throws.
            return await GetDefaultServer(async (service) =>
            {
                return await Task.Run(() => { return service.SendSMS(SessionID, SignName, TemplateCode, phoneMobile, TemplateParam); });
            }, "", "SendSMS");
        }

        /// <summary>
        /// Empties the shared per-user setting cache, so the next GetUserSetting for each code asks
        /// the server again.
        /// </summary>
        public void ClearUserSetting()
        {
            UserSetting.Clear();
        }

        /// <summary>
        /// Returns the parsed JSON only when it has at least one property. An empty object, a null
        /// reply or any failure gives null, which LoadUserDomain treats as no companies or sites.
        /// </summary>
        public async Task<JObject> GetUserGroupInfo(string userCode)
        {
            return await GetDefaultServer(async (service) =>
            {
                var value = await Task.Run(() => { return service.GetUserGroupInfo(SessionID, userCode); });
                if (value != null)
                {
                    JObject result = JObject.Parse(value.ToString());
                    if (result.Count > 0)
                    {
                        return result;
                    }
                }
                return null;
            }, null, "GetUserGroupInfo");
        }

        /// <summary>
        /// 获取参数
        /// </summary>
        /// <param name="SetCode"></param>
        /// <returns></returns>
        public async Task<string> GetUserSetting(string SetCode)
        {
            // A blank code is returned unchanged without calling the server. A code without a dot
            // goes into the "Default" group: "Theme" becomes "Default.Theme", while "UI.Theme"
            // stays as it is. The full code is both the cache key and the code the server
            // receives.
            if (string.IsNullOrWhiteSpace(SetCode)) return SetCode;
            if (!SetCode.Contains(".")) SetCode = "Default." + SetCode;
            return await GetDefaultServer(UserSetting, SetCode, async (service) =>
            {
                return await Task.Run(() => { return service.GetSetting(SessionID, SetCode, true, string.Empty); });
            }, "GetUserSetting");
        }

        /// <summary>
        /// 获取参数
        /// </summary>
        /// <param name="SetCode"></param>
        /// <returns></returns>
        public async Task<string> GetSetting(string SetCode)
        {
            // Same server call as GetUserSetting, but with the flag set to false and the shared
            // Setting cache. The code is used exactly as given, with no "Default." prefix. Blank
            // replies are cached as blank, and a failed call returns "".
            return await GetDefaultServer(Setting, SetCode, async (service) =>
            {
                return await Task.Run(() => { return service.GetSetting(SessionID, SetCode, false, string.Empty); });
            }, "GetSetting");
        }

        /// <summary>
        /// 设置参数
        /// </summary>
        /// <param name="SetCode"></param>
        /// <param name="SetValue"></param>
        /// <returns></returns>
        public async Task<bool> SetUserSetting(string SetCode, string SetValue)
        {
            // Same "Default." rule as GetUserSetting, so a value written for "Theme" is found
            // again by GetUserSetting("Theme").
            if (!SetCode.Contains(".")) SetCode = "Default." + SetCode;
            return await SetDefaultServer(UserSetting, SetCode, SetValue, async (service) =>
            {
                return await Task.Run(() => { return service.SetSetting(SessionID, SetCode, SetValue, true, string.Empty); });
            }, "SetUserSetting");
        }

        /// <summary>
        /// 设置参数
        /// </summary>
        /// <param name="SetCode"></param>
        /// <param name="SetValue"></param>
        /// <returns></returns>
        public async Task<bool> SetSetting(string SetCode, string SetValue)
        {
            // SetCode gets the "Default." prefix here too. The cache is updated only when the
            // server confirms the write.
            if (!SetCode.Contains(".")) SetCode = "Default." + SetCode;
            return await SetDefaultServer(Setting, SetCode, SetValue, async (service) =>
            {
                return await Task.Run(() => { return service.SetSetting(SessionID, SetCode, SetValue, false, string.Empty); });
            }, "SetSetting");
        }

        /// <summary>
        /// 获取消息文本
        /// </summary>
        /// <param name="MessageCode"></param>
        /// <returns></returns>
        public async Task<string> GetMsg(string MessageCode)
        {
            // Cached per MessageCode only, not per language, so the first text fetched is kept
            // after AppData.Language changes.
            if (!Messages.ContainsKey(MessageCode))
            {
                var value = await GetDefaultServer(async (service) =>
                 {
                     return await Task.Run(() => { return service.GetMsg(SessionID, MessageCode, AppData.Language.ToString()); });
                 }, null, "GetMessage");
                // A failed call gives null and is not cached, as in GetDefaultServer.
                if (value == null) return MessageCode;
                // A blank server text caches the code itself: an empty reply for "SaveOk" caches
                // and returns "SaveOk".
                if (!string.IsNullOrWhiteSpace(value))
                {
                    Messages.DictionaryAdd(MessageCode, value);
                }
                else
                {
                    Messages.DictionaryAdd(MessageCode, MessageCode);
                }
            }
            return Messages[MessageCode];
        }

        /// <summary>
        /// 改变菜单标题使用语言
        /// </summary>
        /// <param name="langValue"></param>
        /// <returns></returns>
        public async Task ChangeMenuLang(string langValue)
        {
            // Reloads MenuLang for langValue and renames each matching entry in
            // CurrentUser.ListRole. Entries with no caption in the new language keep their current
            // names, and ListFavored is left as it is. CurrentUser must be set before this is
            // called.
            foreach (var item in await GetMenuWord(langValue))
            {
                // Only the first menu with a given ID is renamed.
                var menus = CurrentUser.ListRole.Where(a => a.ID.Equals(item.Key));
                if (menus.Any())
                {
                    var menu = menus.First();
                    menu.Menu_Name = GetMenuLang(menu.ID, menu.Menu_Name);
                }
            }
        }

        /// <summary>
        /// Scans MenuLang for menuID. With no match, or an empty table, it returns the caller's
        /// default, which in LoadMenu is the row's own Menu_Name.
        /// </summary>
        public string GetMenuLang(string menuID, string defaultValue = "")
        {
            if (MenuLang.Count > 0)
            {
                var values = MenuLang.Where(a => a.Key == menuID);
                if (values.Any())
                {
                    return values.First().Value;
                }
            }
            return defaultValue;
        }

        /// <summary>
        /// 获取单词文本
        /// </summary>
        /// <param name="WordCode"></param>
        /// <returns></returns>
        public async Task<string> GetWord(string WordCode)
        {
            // A server reply of exactly four elements gives its first element as the text, or the
            // code when that element is null. A reply of any other length gives the code. Because
            // isAllowAddNull is false here, blank or failed results also give the code. Entries
            // are cached by word code only, whatever the language.
            return await GetDefaultServer(Words, WordCode, async (service) =>
            {
                return await Task.Run(() =>
                {
                    var rts = service.GetWord(SessionID, WordCode, AppData.Language.ToString());
                    if (rts != null && rts.Length == 4)
                    {
                        return rts[0] ?? WordCode;
                    }
                    else
                    {
                        return WordCode;
                    }
                });
            }, "GetWord", false);
        }

        /// <summary>
        /// 获取菜单自定义文本
        /// </summary>
        /// <param name="deflang"></param>
        /// <returns></returns>
        public async Task<Dictionary<string, string>> GetMenuWord(string deflang)
        {
            // An empty row array, from no client or an error, still replaces MenuLang with an
            // empty table. Captions then fall back to each menu's own name.
            var result = await GetDefaultServer(
                Service => Task.Run(() => { return Service.GetMenuWord(SessionID, deflang); })
                , "GetMenuWord");
            MenuLang = new Dictionary<string, string>();
            foreach (var item in result)
            {
                MenuLang.DictionaryAdd(item.Value<string>("ID"), item.Value<string>("Name"));
            }
            return MenuLang;
        }

        /// <summary>
        /// 获取指定页面文本配置
        /// </summary>
        /// <returns></returns>
        public async Task<JToken[]> GetPageWord(string func_ID, string[] words)
        {
            // Rows of text for one page in the current language. These results are not cached.
            return await GetDefaultServer(service =>
            {
                return Task.Run(() => { return service.GetPageWord(SessionID, func_ID, AppData.Language.ToString(), words); });
            }, "GetPageWord");
        }

        /// <summary>
        /// 获取系统菜单集
        /// </summary>
        /// <returns></returns>
        public async Task LoadUserMenu()
        {
            // Replaces CurrentUser.ListRole with the server's menu rows. When the fetch fails, the
            // empty array yields an empty list.
            var array = await GetDefaultServer(service =>
            {
                return Task.Run(() => { return service.LoadUserFunctions(SessionID); });
            }, "LoadUserFunctions");
            await LoadUserRole(CurrentUser, array, true);
        }

        /// <summary>
        /// 获取收藏集
        /// </summary>
        /// <returns></returns>
        public async Task LoadFavorite()
        {
            // Same as LoadUserMenu for favorites, replacing ListFavored. A failed fetch likewise
            // leaves an empty list.
            var array = await GetDefaultServer(async service =>
            {
                return await Task.Run(() => { return service.LoadUserFavored(SessionID); });
            }, "LoadUserFavored");
            await LoadFavoredRole(CurrentUser, array, true);
        }

        /// <summary>
        /// 获取插件列表
        /// </summary>
        /// <param name="existsImages"></param>
        /// <returns></returns>
        private async Task<JToken[]> GetPlugInList(Dictionary<string, string> existsImages)
        {
            // existsImages maps each local hash file name to its stored hash, as LoadPlugIn builds
            // it, and is sent along with the session.
            return await GetDefaultServer(async service =>
            {
                return await Task.Run(() => { return service.GetPlugInList(SessionID, existsImages); });
            }, "GetPlugInList");
        }

        /// <summary>
        /// Null when the ID has not been loaded.
        /// </summary>
        public Plugin GetPlugin(string pluginid)
        {
            if (PlugInList.ContainsKey(pluginid))
            {
                return PlugInList[pluginid];
            }
            return null;
        }

        /// <summary>
        /// Returns the shared static dictionary, not a copy, so changes made through it are seen by
        /// every Session.
        /// </summary>
        public Dictionary<string, Plugin> GetPlugins()
        {
            return PlugInList;
        }
        /// <summary>
        /// 加载插件
        /// </summary>
        /// <returns></returns>
        public async Task LoadPlugIn()
        {
            // Keeps plugins in AppPath/Plugin, where each plugin has a DLL and a text file holding
            // its MD5. The current hashes are sent to the server. Rows that come back with
            // Storage_Data are written to disk together with their new hash, and every plugin
            // whose DLL then exists is loaded.
            var pluginLocalPath = Path.Combine(AppPath, "Plugin");
            var existPlugins = new Dictionary<string, string>();
            if (!Directory.Exists(pluginLocalPath))
                Directory.CreateDirectory(pluginLocalPath);
            var files = Directory.GetFiles(pluginLocalPath, "*.txt", SearchOption.TopDirectoryOnly);
            foreach (var item in files)
            {
                var fileInfo = new FileInfo(item);
                var md5String = await FileHelper.Instance.ReadAllText(fileInfo.FullName);
                // Keyed by file name with its extension, such as "Demo.Report.txt", with the
                // stored hash as the value.
                existPlugins.Add(fileInfo.Name, md5String);
            }
            var plugins = await GetPlugInList(existPlugins);
            foreach (var item in plugins)
            {
                var pl = new Plugin()
                {
                    Plugin_ID = item.Value<string>("Plugin_ID"),
                    Plugin_Name = item.Value<string>("Plugin_Name"),
                    Namespace = item.Value<string>("Namespace"),
                    Plugin_Code = item.Value<string>("Plugin_Code"),
                    MD5 = item.Value<string>("MD5"),
                };
                // With no file name, the DLL is named after the namespace: Namespace "Demo.Report"
                // gives "Demo.Report.dll", and its hash file is "Demo.Report.txt".
                if (string.IsNullOrWhiteSpace(pl.Filename))
                {
                    pl.Filename = pl.Namespace + ".dll";
                }
                pl.FilePath = Path.Combine(pluginLocalPath, pl.Filename);
                var pluginPath = Path.Combine(pluginLocalPath, pl.Filename);
                string recoTempData = item.Value<string>("Storage_Data");
                // Only rows that carry base64 data rewrite the DLL, and FileMode.Create truncates
                // any existing file. The hash file is written after the DLL, so it describes the
                // bytes now on disk.
                if (!string.IsNullOrWhiteSpace(recoTempData))
                {
                    var data = Convert.FromBase64String(recoTempData);
                    if (data != null && data.Length > 0)
                    {
                        using (FileStream fs = new FileStream(pluginPath, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite))
                        {
                            fs.Write(data, 0, data.Length);
                            fs.Close();
                        }
                        await FileHelper.Instance.WriteAllText(Path.Combine(pluginLocalPath, pl.Namespace + ".txt"), pl.MD5);
                    }
                }
                // A row without data still loads a DLL already on disk. For an ID already in
                // PlugInList, the existing object reloads its DLL and the new Plugin built here is
                // dropped.
                if (File.Exists(pluginPath))
                {
                    if (PlugInList.ContainsKey(pl.Plugin_ID))
                    {
                        PlugInList[pl.Plugin_ID].LoadDLLData();
                    }
                    else
                    {
                        pl.LoadDLLData();
                        PlugInList.Add(pl.Plugin_ID, pl);
                    }
                }
            }
        }

        /// <summary>
		/// 获取图片列表
		/// </summary>
		/// <returns></returns>
		public async Task<JToken[]> GetImages(Dictionary<string, string> existsImages)
        {
            // Sends existsImages with the session and returns the rows from the reply. Nothing is
            // cached, and failure gives an empty array.
            return await GetDefaultServer(async service =>
            {
                return await Task.Run(() => { return service.GetImages(SessionID, existsImages); });
            }, "GetImages");
        }

        /// <summary>
		/// 锁定指定表记录
		/// </summary>
		/// <returns></returns>
		public async Task<string[]> LockRecord(string TableID, string RecordID)
        {
            // Without a client, or on failure, the result is {"0", "NotSession"}.
            return await GetDefaultServer(async service =>
            {
                return await Task.Run(() => { return service.LockRecord(SessionID, TableID, RecordID); });
            }, new string[2] { "0", "NotSession" }, "LockRecord");
        }

        /// <summary>
		/// 释放指定表记录
		/// </summary>
		/// <returns></returns>
		public async Task<bool> UnlockRecord(string TableID, string RecordID)
        {
            // False when no client is available or the call fails.
            return await GetDefaultServer(async service =>
            {
                return await Task.Run(() => { return service.UnlockRecord(SessionID, TableID, RecordID); });
            }, false, "UnlockRecord");
        }

        /// <summary>
        /// 执行SQL语句,成功返回条数,失败返回-1
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public async Task<int> DoSQL(string sql, Dictionary<string, object> parameter = null)
        {
            // Null parameter values are replaced with "" in the caller's own dictionary before
            // sending, and a null dictionary becomes an empty one. The result is -1 when no client
            // is available or the call fails.
            if (parameter == null)
                parameter = new Dictionary<string, object>();
            else
            {
                foreach (var item in parameter.ToList())
                {
                    if (item.Value == null)
                        parameter[item.Key] = string.Empty;
                }
            }
            return await GetDefaultServer(async service =>
            {
                return await Task.Run(() => { return service.DoSQL(SessionID, sql, parameter); });
            }, -1, "DoSQL");
        }

        /// <summary>
        /// 执行事务SQL语句,成功返回条数,失败返回-1
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public async Task<int> DoTranSQL(string sql, Dictionary<string, object> parameter)
        {
            // Unlike DoSQL, null parameter values are sent as they are; only a null dictionary is
            // replaced. Returns -1 on failure.
            return await GetDefaultServer(async service =>
            {
                if (parameter == null)
                    parameter = new Dictionary<string, object>();
                return await Task.Run(() => { return service.DoTranSQL(SessionID, sql, parameter); });
            }, -1, "DoTranSQL");
        }

        #region 编码规则
        /// <summary>
        /// Starts an update on the server, then runs action. ContinueWith runs it whether or not
        /// the call succeeded, and GetDefaultServer has already swallowed any failure.
        /// </summary>
        public async Task BeginUpdate(Action action)
        {
            await GetDefaultServer(service => { return Task.Run(() => { service.BeginUpdate(SessionID); }); }, "BeginUpdate").ContinueWith((a) =>
            {
                action?.Invoke();
            });
        }
        /// <summary>
        /// The matching end call, passing success. Because it is async void, callers cannot await
        /// it, and action is the only sign that it has finished.
        /// </summary>
        public async void EndUpdate(bool success, Action action)
        {
            await GetDefaultServer(service => { return Task.Run(() => { service.EndUpdate(SessionID, success); }); }, "BeginUpdate").ContinueWith((a) =>
            {
                action?.Invoke();
            });
        }
        /// <summary>
        /// 获取ID值
        /// </summary>
        /// <returns></returns>
        public async Task<int> GetIDValue(string tbCode)
        {
            // -1 when no value could be fetched.
            return await GetDefaultServer(async service =>
            {
                return await Task.Run(() => { return service.GetIDValue(SessionID, tbCode); });
            }, -1, "GetIDValue");
        }
        /// <summary>
        /// 获取编码
        /// </summary>
        /// <returns></returns>
        public async Task<string> GetNextID(string CodeRuleID)
        {
            // Single code for a rule with no row data. Returns "" when nothing comes back.
            var result = await GetNextID(CodeRuleID, null, 1, "");
            if (result != null && result.Length > 0)
            {
                return result[0];
            }
            return string.Empty;
        }

        /// <summary>
        /// 获取编码
        /// </summary>
        /// <returns></returns>
        public async Task<string> GetNextID(string SerID, Dictionary<string, object> CurrDr)
        {
            // Single code using the row data in CurrDr. Returns "" when nothing comes back.
            var result = await GetNextID(SerID, CurrDr, 1, "");
            if (result != null && result.Length > 0)
            {
                return result[0];
            }
            return string.Empty;
        }

        /// <summary>
        /// 获取编码
        /// </summary>
        /// <returns></returns>
        public async Task<string[]> GetNextID(string CodeRuleID, Dictionary<string, object> CurrDr, int count, string CustExpression)
        {
            // A count of zero or less is raised to 1, so GetNextID(id, null, 0, "") asks for one
            // code. Returns null on failure.
            if (count <= 0)
                count = 1;
            return await GetDefaultServer(async service =>
            {
                return await Task.Run(() => { return service.GetNextID(SessionID, CodeRuleID, CurrDr, count, CustExpression); });
            }, null, "GetNextID");
        }

        /// <summary>
        /// 获取编码
        /// </summary>
        /// <returns></returns>
        public async Task<string> GetNextID(UserMenu from, Dictionary<string, object> CurrDr)
        {
            // Single code from the code rule of a menu. Returns "" when the menu has no rule or
            // nothing comes back.
            var result = await GetNextID(from, CurrDr, 1);
            if (result != null && result.Length > 0)
            {
                return result[0];
            }
            return string.Empty;
        }

        /// <summary>
        /// 获取编码
        /// </summary>
        /// <returns></returns>
        public async Task<string[]> GetNextID(UserMenu from, Dictionary<string, object> CurrDr, int count)
        {
            // The rule is read from the CurrentUser.ListRole entry with the same ID, not from the
            // object passed in. A blank rule ID, or one equal to the text of Guid.Empty, means no
            // rule, and null is returned without a server call.
            var v = CurrentUser.ListRole.Where(a => a.ID == from.ID);
            var codeRuleID = string.Empty;
            if (v.Count() > 0) codeRuleID = v.FirstOrDefault().CodeRules_ID;
            if (!string.IsNullOrWhiteSpace(codeRuleID) && !Guid.Empty.ToString().Equals(codeRuleID))
                return await this.GetNextID(codeRuleID, CurrDr, count, "");
            return null;
        }
        #endregion

        /// <summary>
        /// 获取值
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public async Task<object> GetValue(string sql, Dictionary<string, object> parameter = null)
        {
            // A failed call is marked by DBNull.Value rather than null. A null dictionary is
            // replaced inside the call.
            return await GetDefaultServer(async service =>
            {
                if (parameter == null) parameter = new Dictionary<string, object>();
                return await Task.Run(() => { return service.GetValue(SessionID, sql, parameter); });
            }, DBNull.Value, "GetValue");
        }

        /// <summary>
        /// 获取系统Session列表
        /// </summary>
        /// <returns></returns>
        public async Task<JToken[]> GetSessionList()
        {
            // Rows of the server's session list, or an empty array on failure.
            return await GetDefaultServer(async service =>
            {
                return await Task.Run(() => { return service.GetSessionList(SessionID); });
            }, "GetSessionList");
        }

        /// <summary>
        /// The SessionID parameter hides the property, so the request is for the given session, not
        /// this one.
        /// </summary>
        public async Task<JToken[]> GetSessionLock(int SessionID)
        {
            return await GetDefaultServer(async service =>
            {
                return await Task.Run(() => { return service.GetLockList(SessionID); });
            }, "GetLockList");
        }
        /// <summary>
        /// Also passes the given SessionID rather than the property.
        /// </summary>
        public async Task<JToken[]> GetNotice(int SessionID)
        {
            return await GetDefaultServer(async service =>
            {
                return await Task.Run(() => { return service.GetNotice(SessionID); });
            }, "GetNotice");
        }

        /// <summary>
        /// The parameter hides the property, so this.SessionID is the current session. Asking to
        /// delete it returns "NotDelete" without a call. Otherwise the result is "" on success and
        /// "Error" when the server refuses or anything fails.
        /// </summary>
        public async Task<string> DeleteSession(int SessionID)
        {
            return await GetDefaultServer(async service =>
            {
                if (this.SessionID != SessionID)
                {
                    var result = await Task.Run(() => { return service.DeleteSession(SessionID); });
                    if (result) return string.Empty;
                    return "Error";
                }
                else
                    return "NotDelete";
            }, "Error", "DeleteSession");
        }

        /// <summary>
        /// 获取相关数据集
        /// </summary>
        /// <returns></returns>
        public async Task<JObject> GetData(string sql, Dictionary<string, object> parameter = null)
        {
            // Uses a 120-second timeout, four times the 30-second default of the other calls.
            return await GetData(sql, 120, parameter);
        }

        /// <summary>
        /// 获取相关数据集
        /// </summary>
        /// <returns></returns>
        public async Task<JObject> GetData(string sql, int timeout, Dictionary<string, object> parameter = null)
        {
            // Null parameter values become "" in the caller's dictionary, and the timeout in
            // seconds is passed through to the binding.
            if (parameter == null)
                parameter = new Dictionary<string, object>();
            else
            {
                foreach (var item in parameter.ToList())
                {
                    if (item.Value == null)
                        parameter[item.Key] = string.Empty;
                }
            }
            return await GetDefaultServer(async service =>
            {
                var value = await Task.Run(() => { return service.GetData(SessionID, sql, parameter); });
                // The reply is returned as JSON only when it has at least one property. An empty,
                // null or failed reply gives null.
                if (value != null)
                {
                    JObject result = JObject.Parse(value.ToString());
                    if (result.Count > 0)
                    {
                        return result;
                    }
                }
                return null;
            }, null, "GetData", timeout);
        }

        /// <summary>
        /// 获取相关数据集1
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public async Task<JToken[]> GetData1(string sql, Dictionary<string, object> parameter = null)
        {
            // Same query and null handling as GetData, but returns the "Table" rows, or an empty
            // array on failure, with the default 30-second timeout.
            if (parameter == null)
                parameter = new Dictionary<string, object>();
            else
            {
                foreach (var item in parameter.ToList())
                {
                    if (item.Value == null)
                        parameter[item.Key] = string.Empty;
                }
            }
            return await GetDefaultServer(async service =>
            {
                return await Task.Run(() => { return service.GetData(SessionID, sql, parameter); });
            }, "GetData");
        }

        /// <summary>
        /// 获取相关数据集
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="filter"></param>
        /// <param name="orderby"></param>
        /// <param name="page"></param>
        /// <param name="pagesize"></param>
        /// <returns></returns>
        public async Task<JObject> GetData(string sql, string filter, string orderby, int page, int pagesize, Dictionary<string, object> parameter = null)
        {
            // Paged form: filter, orderby, page and pagesize go to GetDataByPage unchanged. The
            // result is handled as in GetData.
            if (parameter == null)
                parameter = new Dictionary<string, object>();
            else
            {
                foreach (var item in parameter.ToList())
                {
                    if (item.Value == null)
                        parameter[item.Key] = string.Empty;
                }
            }
            return await GetDefaultServer(async service =>
            {
                var value = await Task.Run(() => { return service.GetDataByPage(SessionID, sql, filter, orderby, page, pagesize, parameter); });
                if (value != null)
                {
                    JObject result = JObject.Parse(value.ToString());
                    if (result.Count > 0)
                    {
                        return result;
                    }
                }
                return null;
            }, null, "GetData");
        }

        /// <summary>
        /// 获取相关数据集
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="filter"></param>
        /// <param name="orderby"></param>
        /// <param name="page"></param>
        /// <param name="pagesize"></param>
        /// <returns></returns>
        public async Task<JToken[]> GetData1(string sql, string filter, string orderby, int page, int pagesize, Dictionary<string, object> parameter = null)
        {
            // Paged form that returns the "Table" rows, or an empty array on failure.
            if (parameter == null)
                parameter = new Dictionary<string, object>();
            else
            {
                foreach (var item in parameter.ToList())
                {
                    if (item.Value == null)
                        parameter[item.Key] = string.Empty;
                }
            }
            return await GetDefaultServer(async service =>
            {
                return await Task.Run(() => { return service.GetDataByPage(SessionID, sql, filter, orderby, page, pagesize, parameter); });
            }, "GetData");
        }

        /// <summary>
        /// 获取相关数据集记录数
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="filter"></param>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public async Task<int> SelectCountOfData(string sql, string filter, Dictionary<string, object> parameter)
        {
            // Returns -1 on failure. The parameter dictionary is sent as given, without the null
            // replacement that GetData does.
            return await GetDefaultServer(async service =>
            {
                return await Task.Run(() =>
                {
                    return service.GetCount(SessionID, sql, filter, parameter);
                });
            }, -1, "SelectCountOfData");
        }

        /// <summary>
        /// 上传文件
        /// </summary>
        /// <param name="FileSourcePath"></param>
        /// <param name="Folder"></param>
        /// <param name="FileName"></param>
        /// <returns></returns>
        public async Task<bool> UploadFile(string Folder, string FileName, string FileSourcePath)
        {
            // Reads the whole file into memory and sends it in one message, casting its length to
            // int. A missing file throws inside func, which GetDefaultServer logs and turns into
            // false.
            return await GetDefaultServer(async service =>
            {
                byte[] loadbyte;
                //以文件流的形式打开需要上传的文件
                using (System.IO.FileStream fs = new System.IO.FileStream(FileSourcePath, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                {
                    System.IO.BinaryReader br = new System.IO.BinaryReader(fs);
                    br.BaseStream.Seek(0, System.IO.SeekOrigin.Begin);
                    loadbyte = br.ReadBytes((int)br.BaseStream.Length);
                    var result = await Task.Run(() => { return service.UploadFile(SessionID, Folder, FileName, loadbyte); });
                    fs.Close();
                    return result;
                }
            }, false, "UploadFile");
        }

        /// <summary>
        /// 上传文件(byte[])
        /// </summary>
        /// <returns></returns>
        public async Task<bool> UploadFile(string Folder, string FileName, byte[] loadbyte)
        {
            // Byte-array form. Returns false on failure.
            return await GetDefaultServer(async service =>
            {
                return await Task.Run(() => { return service.UploadFile(SessionID, Folder, FileName, loadbyte); });
            }, false, "UploadFile");
        }

        /// <summary>
        /// 下载文件
        /// </summary>
        /// <param name="Folder"></param>
        /// <param name="FileName"></param>
        /// <returns></returns>
        public async Task<byte[]> DownloadFile(string Folder, string FileName)
        {
            // Null when no client is available or the call fails.
            return await GetDefaultServer(async service =>
            {
                return await Task.Run(() => { return service.DownloadFile(SessionID, Folder, FileName); });
            }, null, "DownloadFile");
        }

        /// <summary>
        /// 下载系统中的图标
        /// </summary>
        /// <param name="ImagePath"></param>
        /// <param name="imagePK"></param>
        /// <returns></returns>
        public async Task<string> DownloadSysIcon(string ImagePath, string imagePK)
        {
            // Builds a query for one image row, by ID or by Code. A GUID is inserted as it is. Any
            // other key has its single quotes doubled, so "a'b" becomes "a''b", and a null key
            // becomes "".
            var sql = "select top 1 Code,Storage_Data from VW_Images";
            if (ConvertHelper.IsGuid(imagePK))
            {
                sql += " where ID='" + imagePK + "'";
            }
            else
            {
                sql += " where Code='" + (imagePK ?? string.Empty).Replace("'", "''") + "'";
            }
            // Returns the saved path only when the row has a Code and its Storage_Data decodes
            // from base64. The file is Code + ".png" under ImagePath. Bad base64 throws into the
            // catch below, and every other case gives "".
            var value = await GetData1(sql);
            if (value != null && value.Length > 0)
            {
                try
                {
                    var code = value.FirstOrDefault().Value<string>("Code");
                    var data = Convert.FromBase64String(value.FirstOrDefault().Value<string>("Storage_Data"));
                    if (!string.IsNullOrEmpty(code) && data != null)
                    {
                        var path = Path.Combine(ImagePath, code + ".png");
                        path = await FileHelper.Instance.WriteAllByte(path, data);
                        return path;
                    }
                }
                catch (Exception ex)
                {
                    await AppendLog("DownloadSysIcon", LogOPTTypeEnum.Error, ExceptionHelper.GetMessage(ex), ExceptionHelper.GetStackTrace(ex));
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// 获取ListBox数据源
        /// </summary>
        /// <returns></returns>
        public async Task<JToken[]> GetListBox(string ListBoxDetailCode, string language = null)
        {
            // The cache key joins code and language with "$": code "Unit" in language "xx" becomes
            // "Unit$xx", so each language keeps its own rows.
            if (string.IsNullOrWhiteSpace(language)) language = AppData.Language.ToString();
            var key = ListBoxDetailCode + "$" + language;
            if (!ListSources.ContainsKey(key))
            {
                var array = await GetDefaultServer(async service =>
                {
                    return await Task.Run(() => { return service.GetListBox(SessionID, ListBoxDetailCode, language); });
                }, "GetListBox");
                // A failed call gives no rows, as an empty list does. Neither is cached, so the next read asks the server again.
                if (array.Length == 0) return array;
                ListSources.DictionaryAdd(key, array);
            }
            return ListSources[key];
        }

        /// <summary>
        /// 获取ListBox中的值
        /// </summary>
        /// <param name="ListBoxDetailCode"></param>
        /// <param name="code"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public string GetListBoxValue(string ListBoxDetailCode, string code, string name = null)
        {
            // A code takes precedence: given one, the method returns the matching Name; given only
            // a name, it returns the matching Code. It reads only rows GetListBox has already
            // cached and never calls the server. No cache entry, no match, or an exception such as
            // a row without the field gives null.
            try
            {
                // GetListBox caches under "code$language": a bare code names the current language's list.
                if (!ListBoxDetailCode.Contains("$")) ListBoxDetailCode += "$" + AppData.Language;
                if (code != null)
                {
                    if (ListSources.ContainsKey(ListBoxDetailCode))
                    {
                        var array = ListSources[ListBoxDetailCode];
                        if (array != null && array.Length > 0)
                        {
                            // Values are compared as strings, so a row whose Code is the number 10
                            // matches code "10".
                            var value = array.FirstOrDefault(a => a["Code"].ToString() == code);
                            if (value != null)
                            {
                                return value["Name"].ToString();
                            }
                        }
                    }
                }
                else if (name != null)
                {
                    if (ListSources.ContainsKey(ListBoxDetailCode))
                    {
                        var array = ListSources[ListBoxDetailCode];
                        if (array != null && array.Length > 0)
                        {
                            var value = array.FirstOrDefault(a => a["Name"].ToString() == name);
                            if (value != null)
                            {
                                return value["Code"].ToString();
                            }
                        }
                    }
                }
            }
            catch { }
            return null;
        }

        /// <summary>
        /// 发送邮件
        /// </summary>
        /// <param name="MailTos"></param>
        /// <param name="MailTitle"></param>
        /// <param name="MailContent"></param>
        /// <param name="files"></param>
        /// <returns></returns>
        public async Task<bool> SendMail(List<string> MailTos, List<string> MailToCCs, string MailTitle, string MailContent, List<string> files)
        {
            // Sends mail through the server, using the Email.* settings from the shared Setting
            // cache. With no recipients, or with any of mail type, server, user or password blank,
            // it returns false without sending. Port and SSL are read only after that check; a
            // value Convert cannot parse throws, which GetDefaultServer logs and returns as false.
            return await GetDefaultServer(async service =>
            {
                if (MailTos.Count > 0)
                {
                    var mailtype = await GetSetting("Email.MailType");
                    var mailserver = await GetSetting("Email.Server");
                    var mailuser = await GetSetting("Email.UserID");
                    var mailpwd = await GetSetting("Email.Password");
                    // Attachments and CC lists default to empty arrays, so the service receives
                    // arrays rather than null for them.
                    var fis = new string[] { };
                    if (files != null && files.Count > 0)
                    {
                        fis = files.ToArray();
                    }
                    var mailCC = new string[] { };
                    if (MailToCCs != null && MailToCCs.Count > 0)
                    {
                        mailCC = MailToCCs.ToArray();
                    }
                    if (mailtype.Length > 0 && mailserver.Length > 0 && mailuser.Length > 0 && mailpwd.Length > 0)
                    {
                        var mailport = Convert.ToInt32(await GetSetting("Email.Port"));
                        var isEnableSsl = Convert.ToBoolean(await GetSetting("Email.EnableSsl"));
                        return await Task.Run(() => { return service.SendMail(SessionID, mailtype, mailserver, mailport, isEnableSsl, mailuser, mailpwd, MailTos.ToArray(), mailCC, MailTitle, MailContent, fis); });
                    }
                    else
                        return false;
                }
                else
                    return false;
            }, false, "SendMail");
        }

        /// <summary>
        /// 获取人脸信息
        /// </summary>
        /// <param name="ImageData"></param>
        /// <returns></returns>
        public async Task<JToken[]> GetFaceInfo(byte[] ImageData, bool isLogin)
        {
            // A login lookup has no session yet, which InitService needs, so it asks a new client as GetUserDomain does.
            if (isLogin)
            {
                try
                {
                    var value = await Task.Run(() => { return CreateServices(30).GetFaceInfo(ImageData, SCFName, 0, isLogin, true, clientFlag); });
                    // Parsed as in the Table reader of GetDefaultServer: the rows when the JSON
                    // has a Table, otherwise an empty array.
                    if (value != null && JObject.Parse(value.ToString()) is JObject result && result.ContainsKey("Table"))
                        return result["Table"].ToArray();
                }
                catch (Exception ex)
                {
                    await AppendLog("GetFaceInfo", LogOPTTypeEnum.Error, ExceptionHelper.GetMessage(ex), ExceptionHelper.GetStackTrace(ex));
                }
                return new JToken[0];
            }
            // Signed-in lookup through the usual wrapper, with the same fixed arguments as the
            // login path. Returns an empty array on failure.
            return await GetDefaultServer(async service =>
            {
                return await Task.Run(() => { return service.GetFaceInfo(ImageData, SCFName, 0, isLogin, true, clientFlag); });
            }, "GetFaceInfo");
        }

        /// <summary>
        /// 保存人脸信息
        /// </summary>
        /// <param name="ImageData"></param>
        /// <returns></returns>
        public async Task<bool> SetFaceInfo(byte[] ImageData, string name)
        {
            // Stores ImageData under name for the current session. Returns false on failure.
            return await GetDefaultServer(async service =>
            {
                return await Task.Run(() => { return service.SetFaceInfo(SessionID, ImageData, name); });
            }, false, "SetFaceInfo");
        }

        #region OPC服务
        public async Task<string[]> GetOPCValues(string opcCode, string[] nodename)
        {
            // Null when no client is available or the call fails.
            return await GetDefaultServer(async service =>
            {
                return await Task.Run(() => { return service.GetOPCValues(SessionID, opcCode, nodename); });
            }, null, "GetOPCValues");
        }
        /// <summary>
        /// Single-node wrapper: sends a one-element array and returns the first value, or "" when
        /// nothing comes back.
        /// </summary>
        public async Task<string> GetOPCValue(string opcCode, string nodename)
        {
            try
            {
                var result=await GetOPCValues(opcCode, new string[] { nodename }); 
                            if (result != null && result.Length > 0)
                {
                            return result[0];
                }
            }
            catch { }
            return string.Empty;
        }
        #endregion

        #region 报表服务
        /// <summary>
		/// 获取报表PDF
		/// </summary>
		/// <returns></returns>
		public async Task<List<byte[]>> GetFileByReport(string ReportID, string sql, Dictionary<string, object> paras, string codeType, int dpi, string coding)
        {
            // The same list serves as the default value and as the holder of results, so a failure
            // returns it empty rather than null.
            var result = new List<byte[]>();
            return await GetDefaultServer(async service =>
            {
                if (paras == null) paras = new Dictionary<string, object>();
                var reval = await Task.Run(() => { return service.GetFileByReportCMD(SessionID, ReportID, sql, paras, codeType, dpi, coding); });
                if (reval != null)
                    result.AddRange(reval);
                return result;
            }, result, "GetFileByReport");
        }

        /// <summary>
		/// 获取报表PDF
		/// </summary>
		/// <returns></returns>
		public async Task<List<byte[]>> GetFileByReport(string ReportID, byte[] dataSet, int fileType, int dpi)
        {
            // Report built from data the caller supplies. Returns an empty list on failure.
            var result = new List<byte[]>();
            return await GetDefaultServer(async service =>
            {
                var reval = await Task.Run(() => { return service.GetFileByReportData(SessionID, ReportID, dataSet, fileType, dpi); });
                if (reval != null)
                    result.AddRange(reval);
                return result;
            }, result, "GetFileByReport");
        }

        /// <summary>
		/// 获取报表PDF
		/// </summary>
		/// <returns></returns>
		public async Task<List<byte[]>> GetFileByReport(string ReportID, string sql, Dictionary<string, object> paras, int fileType, int dpi)
        {
            // Variant that takes a file type number instead of codeType and coding. Returns an
            // empty list on failure.
            var result = new List<byte[]>();
            return await GetDefaultServer(async service =>
            {
                if (paras == null) paras = new Dictionary<string, object>();
                var reval = await Task.Run(() => { return service.GetFileByReport(SessionID, ReportID, sql, paras, fileType, dpi); });
                if (reval != null)
                    result.AddRange(reval);
                return result;
            }, result, "GetFileByReport");
        }

        /// <summary>
        /// 获取报表PDF,直接在服务端发送到打印机
        /// </summary>
        /// <returns></returns>
        public async Task<bool> SendReportToPrinter(string ReportID, string sql, Dictionary<string, object> paras, string szPrinterName)
        {
            // Printing done on the server from a query. A null paras becomes empty, and the result
            // is false on failure.
            return await GetDefaultServer(async service =>
            {
                if (paras == null) paras = new Dictionary<string, object>();
                return await Task.Run(() => { return service.SendReportDataToPrinter(SessionID, ReportID, sql, paras, szPrinterName); });
            }, false, "SendReportToPrinter");
        }

        /// <summary>
		/// 获取报表PDF,直接在服务端发送到打印机
		/// </summary>
		/// <returns></returns>
		public async Task<bool> SendReportToPrinter(string ReportID, byte[] dataSet, string szPrinterName)
        {
            // Printing done on the server from supplied data. Returns false on failure.
            return await GetDefaultServer(async service =>
            {
                return await Task.Run(() => { return service.SendReportToPrinter(SessionID, ReportID, dataSet, szPrinterName); });
            }, false, "SendReportToPrinter");
        }
        #endregion

        #region 打印服务
        public async Task<string[]> GetPrintList()
        {
            // Returns an empty array, not null, when the list cannot be fetched.
            return await GetDefaultServer(async service =>
            {
                return await Task.Run(() => { return service.GetPrintList(SessionID); });
            }, new string[0], "GetPrintList");
        }



        public async Task<bool> SendStringToPrinter(string szPrinterName, string szString, string docName)
        {
            // False when no client is available or the call fails.
            return await GetDefaultServer(async service =>
            {
                return await Task.Run(() => { return service.SendStringToPrinter(SessionID, szPrinterName, szString, docName); });
            }, false, "SendStringToPrinter");
        }

        public async Task<bool> SendFileToPrinter(string szPrinterName, byte[] FileData, string docName)
        {
            // False when no client is available or the call fails.
            return await GetDefaultServer(async service =>
            {
                return await Task.Run(() => { return service.SendFileToPrinter(SessionID, szPrinterName, FileData, docName); });
            }, false, "SendFileToPrinter");
        }
        #endregion

        #endregion
    }
}
