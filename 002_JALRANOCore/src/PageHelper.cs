/*
 * Opens app pages from menu entries: an entry, found by name, ID or code in the current user's
 * role list, is resolved to a type in a plug-in assembly, instantiated with the menu as its first
 * constructor argument, and pushed onto the navigation or popup stack. GetFromType checks the
 * connection and manages the wait form, GetForm builds the page, and InvkForm shows it. Failures
 * come back as short status strings, and a successful open returns an empty string. The class also
 * forwards status messages to a platform IPageHelper, refreshes menu icons against a cached MD5
 * list, runs one-time init methods and reflective plug-in calls, and shows the login popup.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using JALRANO.Core.Popup.Enums;
using JALRANO.Core.Popup.Pages;
using JALRANO.Core.Popup.Services;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;

namespace JALRANO.Core
{
    public class PageHelper
    {
        /// <summary>
        /// Created lazily by Instance on first read and then reused for the life of the process.
        /// </summary>
        static PageHelper _instance;
        public static PageHelper Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new PageHelper();
                }
                return _instance;
            }
        }
        /// <summary>
        /// Resolved once, when the single instance is built, so the platform IPageHelper must be
        /// registered with DependencyService before Instance is first read; every Show* method
        /// below only forwards to it.
        /// </summary>
        private IPageHelper pageHelper = DependencyService.Get<IPageHelper>(DependencyFetchTarget.GlobalInstance);
        #region =============================界面类============================
        public Task Show(string msg)
        {
            return pageHelper.Show(msg);
        }
        public Task ShowProgress(string msg, int value)
        {
            return pageHelper.ShowProgress(msg, value);
        }
        public Task ShowSuccess(string msg, int fromSeconds)
        {
            return pageHelper.ShowSuccess(msg, fromSeconds);
        }
        public Task ShowError(string msg, int fromSeconds)
        {
            return pageHelper.ShowError(msg, fromSeconds);
        }
        public Task ShowToast(string msg, int fromSeconds)
        {
            return pageHelper.ShowToast(msg, fromSeconds);
        }
        public Task ShowImage(string msg, byte[] image)
        {
            return pageHelper.ShowImage(msg, image);
        }
        public Task Dismiss()
        {
            return pageHelper.Dismiss();
        }
        #endregion
        #region =============用指定的菜单类型打开页面==============
        /// <summary>
        /// 用指定菜单ID打开一个新的界面
        /// </summary>
        /// <returns>打开结果</returns>
        /// <param name="pluginID">菜单ID(PlugIn_ID)</param>
        /// <param name="sucessAction">找到类型后的回调</param>
        public static async Task<string> GetFromType(string pluginID, string itemname, Func<Type, Task<string>> sucessAction)
        {
            string result = "";
            try
            {
                // Values above 1 block the open. A value of 2 asks for a new login; any other such
                // value offers a retry.
                int isConn = await AppData.session.TryTestConn();
                if (isConn > 1)
                {
                    // isShowError lets only one relogin or retry prompt appear at a time; while it
                    // is set, later calls just return the code as text, e.g. "3".
                    if (Session.isShowError == true)
                    {
                        return isConn.ToString();
                    }
                    else
                    {
                        Session.isShowError = true;
                        if (isConn == 2)
                        {
                            // Both callbacks clear the flag, so a new prompt can appear once the
                            // relogin dialog closes either way.
                            AppData.ShowRelogin(
                                () => { Session.isShowError = false; },
                                () => { Session.isShowError = false; }
                            );
                            return "NotLogin";
                        }
                        else
                        {
                            // If the user accepts the retry, nothing is opened; result stays empty
                            // and the wait form is closed below. The early returns above leave
                            // before CloseWaitForm.
                            if (await AppData.ShowRetory() == false) return "Cancel";
                        }
                    }
                }
                else
                {
                    await AppData.ShowWaitForm();

                    Plugin plugin = AppData.session.GetPlugin(pluginID);
                    if (plugin == null)
                    {
                        await AppData.session.AppendLog("OpenFormError", LogOPTTypeEnum.Error, itemname, "NotPlugIn", "");
                        result = "NotPlugIn";
                    }
                    else
                    {
                        var assembly = plugin.DLL;
                        // The class is looked up by full name in the plug-in's DLL, e.g. namespace
                        // "A.B" and item "FrmX" give "A.B.FrmX"; a null type is passed on to the
                        // callback, which reports it.
                        string typeName = plugin.Namespace + "." + itemname;
                        Type type = await FileHelper.Instance.GetAssemblyType(assembly, typeName);
                        result=await sucessAction(type);
                    }
                }
            }
            catch(Exception ex)
            {
                // Any exception from the lookup or the callback is logged and its message becomes
                // the result, so callers see text rather than an exception.
                await AppData.session.AppendLog("OpenFormError", LogOPTTypeEnum.Error, ExceptionHelper.GetMessage(ex), ExceptionHelper.GetStackTrace(ex), "");
                result = ExceptionHelper.GetMessage(ex);
            }
            await AppData.CloseWaitForm();
            return result;
        }

        /// <summary>
        /// 用指定菜单ID打开一个新的界面
        /// </summary>
        /// <returns>The form.</returns>
        /// <param name="userMenu">菜单对象</param>
        static async Task<string> OpenForm(UserMenu userMenu, params object[] paramas)
        {
            // Chains the three steps: resolve the plug-in type, build the page, then show it with
            // InvkForm.
            return await GetFromType(userMenu.Plugin_ID, userMenu.Object_Item, async (type) =>
            {
                return await GetForm(type, userMenu,
                    (frm,f)=> InvkForm(frm, f),
                    paramas
                );
            });
        }


        public static async Task<string> GetForm(Type type, UserMenu func, Func<Page, UserMenu, Task<string>> sucessAction, params object[] paramas)
        {
            if (type == null)
            {
                await AppData.session.AppendLog("OpenFormError", LogOPTTypeEnum.Error, func.Object_Item, "NotClass", "");
                return "NotClass";
            }
            else
            {
                // The menu entry always goes first, ahead of the caller's extra arguments, so a
                // page type needs a constructor whose first parameter takes a UserMenu.
                List<object> listparam = new List<object>();
                listparam.Add(func);
                listparam.AddRange(paramas);
                object objs = await FileHelper.Instance.GetInstance(type, listparam.ToArray());
                if (objs == null)
                {
                    await AppData.session.AppendLog("OpenFormError", LogOPTTypeEnum.Error, func.Menu_Name, "NotForm", "");
                    return "NotForm";
                }
                else
                {
                    // The created object is used as a Page, and its title is set from the menu
                    // before the callback sees it.
                    Page frm = objs as Page;
                    frm.Title = func.Menu_Name;
                  return await sucessAction(frm, func);
                }
            }
        }
        public static async Task<string> OpenThisForm(UserMenu userMenu)
       {
            // Looks the class up in the main page's own assembly and namespace instead of a
            // plug-in; when Assembly.GetType finds nothing it returns null, which GetForm reports
            // as "NotClass".
            string strType= AppData.mainPage.GetType().Namespace + "."+ userMenu.Object_Item;
            return await GetForm(AppData.mainPage.GetType().Assembly.GetType(strType), userMenu, (frm, f) => InvkForm(frm, f));
        }
        public static async Task<string> InvkForm(Page page, UserMenu userMenu)
        {
            string result = "";
            try
            {

                // Without a main page there is nothing to navigate from, so the page is not shown.
                if(AppData.mainPage == null)
                {
                    result = "NotMainForm";
                }
                else
                {
                        page.Title = userMenu.Menu_Name;
                        // The push is queued on the UI thread and not awaited, so logging and
                        // CloseWaitForm run before the page appears, and an exception during the
                        // push is not caught by this try block.
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            if (userMenu.IsDialog == true)
                            {
                                // A dialog entry goes on the popup stack only when the page really
                                // is a PopupPage; otherwise it is pushed like a normal page.
                                if (page is PopupPage)
                                {
                                    await PopupNavigation.Instance.PushAsync(page as PopupPage);
                                }
                                else
                                {
                                    await Application.Current.MainPage.Navigation.PushAsync(page);
                                }
                            }
                            else
                            {
                                await Application.Current.MainPage.Navigation.PushAsync(page);
                            }
                            
                        });

                        AppData.session.AppendLog("OpenForm", LogOPTTypeEnum.Message, userMenu.Menu_Name, userMenu.ID.ToString(), userMenu.Object_Item);
                   
                }
            }

            catch (Exception ex)
            {
                await AppData.session.AppendLog("OpenFormError", LogOPTTypeEnum.Error, ExceptionHelper.GetMessage(ex), ExceptionHelper.GetStackTrace(ex), "");
                result = ExceptionHelper.GetMessage(ex);
            }
            await AppData.CloseWaitForm();
            return result;

        }

        /// <summary>
        /// async void: callers cannot await it or see InvkForm's status string. It builds a minimal
        /// UserMenu so that pages created in code follow the same display path as menu pages.
        /// </summary>
        public static async void OpenForm( Page frm, string title,string menuid,bool isDialog)
        {
            frm.Title = title;
            UserMenu userMenu = new UserMenu
            {
                ID=menuid,
                Menu_Name=title,
                IsDialog=isDialog

            };
               await InvkForm(frm, userMenu);
        }
        #endregion
        #region ==================根据条件打开界面方法==========================
        public static async Task<string> OpenFrmByName(string frmName)
        {
            try
            {
                // Matches by substring, so "Order" also finds an entry whose item is "OrderList";
                // the first match in role order wins.
                UserMenu mn = AppData.session.CurrentUser.ListRole.Find(a => a.Object_Item.IndexOf(frmName) >= 0);
                if (mn != null && mn.ID.Length > 0)
                {
                    return await OpenForm(mn);
                }
                else
                    await AppData.CloseWaitForm();
            }
            catch(Exception ex)
            {
                return ExceptionHelper.GetMessage(ex);
            }
            return "";



        }
        #endregion

        #region 
        public static async Task<string> OpenFrmByID(string menuid)
        {
            try
            {
                UserMenu mn = AppData.session.CurrentUser.ListRole.Find(a => a.ID == menuid );
                // An ID equal to the all-zero Guid text is treated as having no entry, the same as
                // a missing or blank ID.
                if (mn != null && !string.IsNullOrWhiteSpace(mn.ID) && mn.ID != Guid.Empty.ToString() )
                {
                    return await OpenForm(mn);
                }
                else
                    await AppData.CloseWaitForm();
            }
            catch (Exception ex)
            {
                return ExceptionHelper.GetMessage(ex);
            }
            return "";



        }
        public static async Task<string> OpenFrmByCode(string Code)
        {
            try
            {
                // Menu codes are compared exactly, with case, unlike the substring match in
                // OpenFrmByName.
                UserMenu mn = AppData.session.CurrentUser.ListRole.Find(a => a.Menu_Code == Code);
                if (mn != null && !string.IsNullOrWhiteSpace(mn.ID) && mn.ID != Guid.Empty.ToString())
                {
                    return await OpenForm(mn);
                }
                else
                    await AppData.CloseWaitForm();
            }
            catch (Exception ex)
            {
                return ExceptionHelper.GetMessage(ex);
            }
            return "";



        }

        #endregion

        #region ===================图象部分代码==============================
        /// <summary>
        /// 根据image的ID获得图象数据
        /// </summary>
        /// <returns>The image.</returns>
        /// <param name="imageID">Image I.</param>
        public static async Task<ImageSource> GetImage(string imageID)
        {
            ImageSource imgs = null;
            // Icons are cached as "image/<id>.png" relative to the app path; the download is used
            // only when that file is missing.
            string tempFile = Path.Combine("image", imageID + ".png");
            if (!FileHelper.Instance.GetFileExists(tempFile))
            {
                tempFile = await AppData.session.DownloadSysIcon("image", imageID);
            }

            // An empty path from the download means no icon was obtained, and the method then
            // returns null.
            if (!string.IsNullOrEmpty(tempFile))
                imgs = Xamarin.Forms.ImageSource.FromFile(Path.Combine(AppData.session.AppPath, tempFile));

            return imgs;
        }

        #region ===========更新image 部分====================
        /// <summary>
        /// Holds a JSON object that maps image code to the MD5 of the copy last downloaded;
        /// UpdatImage reads it to skip unchanged icons and writes it back after any download.
        /// </summary>
        const string imageList = "imagelist.json";
        /// <summary>
        /// 异步从web上更新所有的Image图像
        /// 异步任务
        /// 需要特别注意的是images是菜单对象与图像对象的键值对
        /// </summary>
        public static async Task UpdatImage(string where, Dictionary<UserMenu, Image> images)
        {
            // where must already be a list of values for SQL IN, e.g. "'A','B'" becomes "where
            // Code in ('A','B')"; an empty string makes the method return without doing anything.
            if (where.Length > 0)
                where = string.Format("where Code in ({0})", where);
            else
                return;
            Dictionary<string, string> listImageMd5 = new Dictionary<string, string>();
            string sql = string.Format("select ID,Code,MD5 from VW_Images with(nolock) {0}", where);
            string jsonImg = await FileHelper.Instance.ReadAllText(imageList);
            JToken[] tks = await AppData.session.GetData1(sql, null);
            if (jsonImg != null && jsonImg.Length > 0)
            {
                listImageMd5 = JsonConvert.DeserializeObject<Dictionary<string, string>>(jsonImg);
            }
            if (tks != null && tks.Length > 0)
            {
                bool isUpdate = false;
                foreach (JToken tk in tks)
                {
                    string imageCode = ConvertHelper.ConvertTo<string>(tk["Code"], "");
                    string imageMD5 = ConvertHelper.ConvertTo<string>(tk["MD5"], "");
                    // An icon is downloaded when there is no cache, when its code is not in the
                    // cache, or when the server MD5 differs from the cached one.
                    if (listImageMd5 == null || !listImageMd5.ContainsKey(imageCode) || listImageMd5.ContainsKey(imageCode) && listImageMd5[imageCode] != imageMD5)
                    {
                            string filePath = await AppData.session.DownloadSysIcon("image", imageCode);
                            if (!string.IsNullOrEmpty(filePath))
                            {

                                var imgsrc = Xamarin.Forms.ImageSource.FromFile(filePath);
                                foreach (var menu in images)
                                {
                                    // Only Image controls whose IsOpaque is false get the new
                                    // source; each one is shrunk to 0.1 and animated back to full
                                    // size over 100 ms, one after another.
                                    if (menu.Key.Images_Code == imageCode && !menu.Value.IsOpaque)
                                    {
                                        menu.Key.MenuImage = imgsrc;
                                        menu.Value.Scale = 0.1;
                                       await menu.Value.ScaleTo(1,100);
                                }
                                }


                                // The cache is updated only after a successful download, so a
                                // failed download is tried again on the next call.
                                if (listImageMd5.ContainsKey(imageCode))
                                {
                                    listImageMd5[imageCode] = imageMD5;
                                }
                                else
                                {
                                    listImageMd5.Add(imageCode, imageMD5);
                                }
                                isUpdate = true;
                            }

                        
                    }

                }
                // The cache file is rewritten only when at least one icon changed.
                if (isUpdate)
                {
                    string json = JsonConvert.SerializeObject(listImageMd5);
                    await FileHelper.Instance.WriteAllText(imageList, json);
                }
            }
        }
        #endregion
        #endregion
        #region 用反射的方法,初始化界面
        public static async void InvkInit(Type type, string key)
        {
            // Each key runs once per process: it is recorded in listInit at once, before the
            // queued call has run, so a second call with the same key does nothing.
            if (!AppData.listInit.ContainsKey(key))
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    // key must name a public static method with no parameters, because it is
                    // called with no target and no arguments.
                    type.GetRuntimeMethod(key, new Type[] { })
                        .Invoke(null, null);
                });
                AppData.listInit.Add(key, true);
            }
            await Task.Delay(1);
        }

        /// <summary>
        /// Calls a method of a loaded plug-in by name: "Plugin..Class..Method(arg,arg)" (the arguments are strings; omitted
        /// trailing ones take their defaults). The class is Namespace.Class in the plug-in whose code is Plugin, else in the
        /// first loaded plug-in that has it (the plug-ins of another Core generation name their code with another prefix).
        /// Answers the method's result, awaited when it is a task; a result that is a (value, msg) pair is answered as it is.
        /// </summary>
        public static async Task<(object value, string msg)> InvokeMethod(string call)
        {
            // The call is split on ".." into at most three parts, so it needs two separators. For
            // example "P..C..M(x,y)" gives plug-in "P", class "C", name "M", and arguments "x" and
            // "y".
            var parts = call.Split(new[] { ".." }, 3, StringSplitOptions.None);
            int open = parts[2].IndexOf('(');
            string name = open < 0 ? parts[2] : parts[2].Substring(0, open);
            string inner = open < 0 ? "" : parts[2].Substring(open + 1, parts[2].LastIndexOf(')') - open - 1);
            string[] args = inner.Length == 0 ? new string[0] : inner.Split(',');
            // Plug-ins whose code equals the first part are ordered first, and the first one whose
            // DLL has the class is used.
            var type = AppData.session.GetPlugins().Values.OrderBy(p => p.Plugin_Code == parts[0] ? 0 : 1)
                .Select(p => p.DLL?.GetType(p.Namespace + "." + parts[1])).FirstOrDefault(t => t != null);
            // The first method with this name that has at least as many parameters as there are
            // arguments is chosen; arguments are passed as strings, so the parameters they fill
            // must accept strings.
            var method = type?.GetMethods().FirstOrDefault(m => m.Name == name && m.GetParameters().Length >= args.Length);
            if (method == null) return (null, "NotMethod");
            var values = method.GetParameters().Select((p, i) => i < args.Length ? (object)args[i] : p.DefaultValue).ToArray();
            // An instance method needs a public parameterless constructor, since a new object is
            // created for each call.
            object result = method.Invoke(method.IsStatic ? null : Activator.CreateInstance(type), values);
            if (result is Task task)
            {
                await task;
                // The value is read through the Task's Result property; if the task type has no
                // such property, the result is null.
                result = task.GetType().GetProperty("Result")?.GetValue(task);
            }
            // Only a result whose type is exactly (object, string) is passed through as it is; any
            // other value is paired with an empty message.
            return result is ValueTuple<object, string> pair ? pair : (result, "");
        }
        #endregion

        #region ===============显示登录界面===============
        public static async void ShowLogin(bool isCloseWait = true)
        {
            // If a login popup is already open, every popup is removed, not just the login one, so
            // that only one fresh login page is shown.
            if (PopupNavigation.Instance.PopupStack.Where(a => a is FrmLogin).Any())
            {
                await PopupNavigation.Instance.PopAllAsync();
            }
            await PopupNavigation.Instance.PushAsync(new FrmLogin());
            if (isCloseWait)
            {
                await AppData.CloseWaitForm();
            }
        }
        #endregion
    }
}
