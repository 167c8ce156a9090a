/*
 * Holds the app-wide static state: server connection settings, the lazily built Session, language,
 * domain and user profile data, plus helpers for wait forms, message popups and retry prompts.
 * Connection settings come from Preferences (moved there once from a legacy file) or from launch
 * parameters. The session property builds a Session from them only once Url, Port and Cmp are all
 * set. After a settings change, clearing session and Profiles forces both to be rebuilt on next
 * use. User data is read from and written to a local file and fed into session.LoadUser. Captions
 * are translated through session.GetMsg only while a user is logged in.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using CameraPreview;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using JALRANO.Core.Popup.Services;
using JALRANO.Core.Popup.Pages;
using System.Web;
using System.IO;
using JALRANO.Core.Popup;
using System.Collections.Generic;
using JALRANO.Core;
using Xamarin.Essentials;

namespace JALRANO.Core
{
    public class AppData
    {
        /// <summary>
        /// Backing field for session; it stays null until the getter builds it, and the setter can
        /// reset it to null so the next access rebuilds it from the current settings.
        /// </summary>
        private static Session _session;
        /// <summary>
        /// Url, Port and Cmp together decide whether the session getter can build a Session; Url
        /// and Port also form ServiceURL.
        /// </summary>
        public static string Url = string.Empty;
        public static string Port = string.Empty;
        public static string Cmp = string.Empty;
        public static string CPara = string.Empty;
        public static string APKUrl = string.Empty;
        public static Lang Language = Lang.zh_Hans;

        // 当前所属地域
        public static string Domain { get; set; }
        // 当前地域ID
        public static Guid Domain_ID { get; set; }
        // 当前地域显示的Caption
        public static string DomainDisplayName { get; set; }
        // 用户配置文件的文件名
        private const string userconfigname = "userconfig.cfg";
        //用户参数
        public static UserConfig config;

        //当前报表页的选择列表
        public static string[] Profiles = null;

        //连接池
        public static Dictionary<string, Session> listSessions = new Dictionary<string, Session>();
        public static Dictionary<string, bool> listInit = new Dictionary<string, bool>();

        /// <summary>
        /// 当前显示的消息推送
        /// </summary>
        public static string CurrentMsg = null;

        // 设置返回时能否直接关闭窗口
        public static bool IsAllowClose = true;


        public static Page mainPage = null;
        public delegate bool OnEventHandler(string value);
        public static event OnEventHandler OnPageScaned;

        /// <summary>
        /// Returns null when nobody subscribed to OnPageScaned; with several subscribers the
        /// multicast call returns the last handler's result.
        /// </summary>
        public static bool? SendPageInput(string val)
        {
            return OnPageScaned?.Invoke(val);
        }

        /// <summary>
        /// Parsed as a URL query string by ShowLinkFrom (key "cpara") and ChangeAppConfig (keys
        /// "cmp", "port", "url", "apkurl").
        /// </summary>
        public static string LaunchParameters { get; set; }


        //------------------------ 用户信息 -----------------------------------
        // 加载本地用户信息，通过用户信息和权限服务授权
        public static async Task<bool> LoadUserConfig()
        {
            try
            {
                // A user already loaded counts as success without touching the file; otherwise the
                // file must parse and LoadUser must return a user for the result to be true.
                if (session.CurrentUser == null)
                {
                    string userconfig = await FileHelper.Instance.ReadAllText(userconfigname);
                    if (userconfig != null && userconfig.Length > 0)
                    {
                        JObject o = JObject.Parse(userconfig);
                        if (o!= null)
                        {
                            // session here is the lazy property and is null when the connection
                            // settings are incomplete; the resulting exception lands in the catch
                            // below, which logs it and returns false.
                            session.SessionID = o["SessionID"].Value<int>();
                            AppData.Domain = o["Domain_Code"].Value<string>();

                            var user = session.LoadUser(o);
                            // The language comes from the loaded user's "Default.Language"
                            // setting, with zh_Hans passed to ConvertTo as the fallback.
                            AppData.Language = ConvertHelper.ConvertTo<Lang>(await session.GetUserSetting("Default.Language"), Lang.zh_Hans);
                            if (user != null)
                            {
                                return true;
                            }
                        }
                    }
                    return false;
                }
                return true;
            }
            catch (Exception e)
            {
                Logger.Log(ExceptionHelper.GetInnerException(e).StackTrace, LogLevel.Error);
            }
            return false;
        }

        public static async Task SaveUserConfig()
        {
            try
            {
                // Writes the same file LoadUserConfig reads, as CurrentUser serialized to JSON;
                // with no current user nothing is written and the old file stays.
                if (session.CurrentUser != null)
                {
                    var json = Newtonsoft.Json.JsonConvert.SerializeObject(session.CurrentUser);
                    await FileHelper.Instance.WriteAllText(userconfigname, json);
                }
            }
            catch (Exception e)
            {
                Logger.Log(ExceptionHelper.GetInnerException(e).StackTrace, LogLevel.Error);
            }
        }

        public static async  Task<string> GetProfileDesc()
        {
            // The cached Profiles are reused only when they hold exactly two entries and the first
            // is not blank; anything else refetches them from the session.
            if (Profiles!=null && Profiles.Length==2 && string.IsNullOrWhiteSpace(Profiles[0])==false)
            {
                return GetTitleValue(Profiles);
            }

            Profiles = await session.GetProfiles();
            return GetTitleValue(Profiles);
          }

        static string GetTitleValue(string[] pfl)
        {
            // Each entry has the form "name;title"; e.g. with SCFName "A", the entry "A;Sales"
            // yields "Sales". If no entry matches, the result is an empty string.
            foreach (string item in pfl)
            {
                string[] arr = item.Split(';');
                if (arr[0] == _session.SCFName)
                {
                    return arr[1];
                }
            }
            return string.Empty;
        }

        public static Session session
        {
            get
            {
                if (AppData._session == null)
                {
                    // Returns null without caching anything, so a later call can still build the
                    // session once LoadAppConfig or ChangeAppConfig has filled in the settings.
                    if (string.IsNullOrWhiteSpace(AppData.Url) || string.IsNullOrWhiteSpace(AppData.Port) || string.IsNullOrWhiteSpace(AppData.Cmp) )
                    {
                        return null;  //配置文件确实
                    }

                    // Each Cmp value gets its own folder under the documents folder.
                    var cpath = Path.Combine(FileHelper.Instance.GetDocsFolder(), AppData.Cmp);
                    AppData._session = new Session(ServiceURL, Cmp, cpath, AppData.Language);
                    return AppData._session;
                }
                return AppData._session;
            }
            set
            {
                AppData._session = value;
            }
        }
        public static string ServiceURL
        {
            get
            {
                if (string.IsNullOrEmpty(Url) == false)
                {
                    return String.Format("http://{0}:{1}/{2}", Url, Port, "JALRANOService");

                }
                return string.Empty;
            }
        }

        public static async Task  ShowWaitForm(string caption = null)
        {
            try
            {
                // The caption is treated as a message key and translated only when a logged-in
                // session exists; any exception is swallowed, so showing the wait form never
                // throws to callers.
                if (caption !=null && session !=null && session.SessionID>0 && session.CurrentUser!=null)
                {
                    caption = await session.GetMsg(caption);
                }
                await PageHelper.Instance.Show(caption);
                return;
            }
            catch 
            {
                return;
            }
        }

        /// <summary>
        /// Counts consecutive retries the user has chosen; choosing give up resets it to zero, so
        /// the count in the message only covers the current run of failures.
        /// </summary>
        private static int msgRetryCount=0;
        internal static async Task<bool> ShowRetory()
        {
            var msg = "当前链接出现异常,服务器未响应";
            if (msgRetryCount > 0)
            {
                msg += String.Format(",已重试{0}次！", msgRetryCount);
            }
            await AppData.CloseWaitForm();
            // DisplayAlert returns true for the accept button "重试". E.g. after two retries the
            // message ends with the count 2, and a third retry raises the count to 3.
            bool ret= await Application.Current.MainPage.DisplayAlert("系统异常", msg, "重试", "放弃");
            if (ret)
            {
                msgRetryCount = msgRetryCount + 1;
            }
            else
            {
                msgRetryCount = 0;
            }
            return ret;
         }

        public static async Task CloseWaitForm()
        {
            try
            {
                // Exceptions from Dismiss are swallowed, which lets ShowMsg and ShowRetory call
                // this unconditionally before showing their own dialogs.
                await PageHelper.Instance.Dismiss();
            }
            catch 
            {
            }
        }


        /// <summary>The form the plug-ins of another Core generation call ShowMsg in (is_alert: isError, TimeSpan: times).</summary>
        public static Task ShowMsg(string caption, string content, int TimeSpan, bool is_alert) => ShowMsg(caption, content, is_alert, TimeSpan);
        /// <summary>
        /// Closes any wait form first so the popup is not left beneath it; times and isError are
        /// passed on to AlterPopup, and any failure while translating or pushing is swallowed.
        /// </summary>
        public static async Task ShowMsg(string caption,string content, bool isError=true, int times=1500)
        { 
            await AppData.CloseWaitForm();
            try
            {
                var title = caption;
                if (session != null && session.SessionID > 0 && session.CurrentUser != null)
                {
                    title = await session.GetMsg(caption);
                }
                AlterPopup msgpopup = new AlterPopup(title, times, isError);
                msgpopup.SetContent(content);
                await PopupNavigation.Instance.PushAsync(msgpopup, true);
            }
            catch
            {
            }

        }

        internal static void ShowRelogin(Action p1, Action p2)
        {
            // Shows the login page, then runs p1 and then p2 synchronously, in that order.
            PageHelper.ShowLogin(true);
            p1();
            p2();
        }


        public static async Task<bool> LoadAppConfig()
        {
            try
            {
                // The "appconfig" preference wins. Only when it is blank is the legacy file read,
                // copied into preferences and then deleted, so this move happens at most once.
                string data = Preferences.Get("appconfig", string.Empty);
                 if (string.IsNullOrWhiteSpace(data))
                {
                    data = await FileHelper.Instance.ReadAppConfig();
                    if (string.IsNullOrWhiteSpace(data) == false)
                    {
                        await SaveAppConfig(data);
                        await FileHelper.Instance.DeleteAppConfig();
                    }
                }

                if (string.IsNullOrWhiteSpace(data) == false)
                {
                    JObject o = JObject.Parse(data);
                    if (o!=null)
                    {
                        // Only keys present in the JSON overwrite current values; a valid JSON
                        // object with none of these keys still returns true.
                        if (o.ContainsKey("Cmp"))
                        {
                            AppData.Cmp = o.Value<string>("Cmp");
                        }
                        if (o.ContainsKey("Port"))
                        {
                            AppData.Port = o.Value<string>("Port");
                        }
                        if (o.ContainsKey("Url"))
                        {
                            AppData.Url = o.Value<string>("Url");
                        }

                        if (o.ContainsKey("APKUrl"))
                        {
                            AppData.APKUrl = o.Value<string>("APKUrl");
                        }
                        return true;
                    }
                }
                return false;
            }
            catch (Exception e)
            {
                Logger.Log(ExceptionHelper.GetInnerException(e).StackTrace, LogLevel.Error);
            }
            return false;
        }
        public static Task<bool> SaveAppConfig(string jsonString)
        {
            try
            {
                // The work is synchronous; the result is wrapped in an already completed Task so
                // callers can await it.
                Preferences.Set("appconfig", jsonString);
                return Task.FromResult<bool>(true);
            }
            catch (Exception e)
            {
                Logger.Log(ExceptionHelper.GetInnerException(e).StackTrace, LogLevel.Error);
            }
            return Task.FromResult<bool>(false);
        }

        /// <summary>
        /// Declared async void, so callers cannot await it or observe its exceptions. A non-empty
        /// string from OpenFrmByCode is treated as a message key, translated and shown as an error.
        /// </summary>
        public static async void ShowLinkFrom()
        {
            string code = HttpUtility.ParseQueryString(AppData.LaunchParameters).Get("cpara");
            if (string.IsNullOrWhiteSpace(code))
            {
                return ;
            }
            string ret = await PageHelper.OpenFrmByCode(code);
            if (ret != "")
            {
                ret = await AppData.session.GetMsg(ret);
                await AppData.ShowMsg("Error", ret);
            }
            return;
        }

        public static async Task<bool> ChangeAppConfig()
        {
            if (string.IsNullOrWhiteSpace(AppData.LaunchParameters) == false)
            {
                var nvc = HttpUtility.ParseQueryString(AppData.LaunchParameters);
                var Cmp = nvc.Get("cmp");
                var Port = nvc.Get("port");
                var Url = nvc.Get("url");
                var APKUrl = nvc.Get("apkurl");
                // All four parameters must be non-blank; otherwise nothing changes and the method
                // returns false.
                if (string.IsNullOrWhiteSpace(Cmp) == false
                    && string.IsNullOrWhiteSpace(Port) == false
                    && string.IsNullOrWhiteSpace(Url) == false
                    && string.IsNullOrWhiteSpace(APKUrl) == false
                    )
                {
                    // The user is asked to confirm only when the new settings differ from the
                    // current ones or no Cmp is set yet; declining leaves everything as it was.
                    if (string.IsNullOrWhiteSpace(AppData.Cmp)
                        || !string.Equals(AppData.Cmp, Cmp)
                        || !string.Equals(AppData.Url, Url)
                        || !string.Equals(AppData.Port, Port)
                        || !string.Equals(AppData.APKUrl, APKUrl))
                    {
                        if (await Application.Current.MainPage.DisplayAlert("环境更改", "确定要从变更环境吗？", "变更", "取消")== false)
                        {
                            return false;
                        }
                    }

                    // The settings are assigned before saving, so they take effect for this run
                    // even if SaveAppConfig fails.
                    AppData.Cmp = Cmp;
                    AppData.Port = Port;
                    AppData.Url = Url;
                    AppData.APKUrl = APKUrl;

                    bool rct = await AppData.SaveAppConfig("{\"Cmp\":\"" + Cmp + "\",\"Port\":\"" + Port + "\",\"Url\":\"" + Url + "\",\"APKUrl\":\"" + APKUrl + "\"}");
                    // Clearing session makes the getter build a new Session with the new settings,
                    // and clearing Profiles makes GetProfileDesc fetch them again.
                    AppData.session = null;
                    AppData.Profiles = null;
                    return rct;
                }
            }
            return false;
        }
    }
}
