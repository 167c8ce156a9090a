/*
 * Runs the login popup. It checks the user ID, password and domain fields, treats a user ID
 * containing Cmp, Port and Url as a server configuration string, and otherwise logs on through
 * AppData.session. loadDomain fetches the domains for the typed user, SetDomain splits them into
 * parallel code and name lists, and ShowDomain lets the user pick one, with DomainIndex linking
 * the chosen name to its code. The focus handlers on txtUserID set isChangeUserID so the next
 * login attempt refetches domains. On success the popup is closed, user settings are saved and the
 * main detail page is loaded.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CameraPreview;
using JALRANO.Core.Popup.Pages;
using JALRANO.Core.Popup.Services;

namespace JALRANO.Core
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmLogin : PopupPage
    {
        /// <summary>
        /// Captions and validation messages shown on btnLogin and lblMsg; msgConfigApp replaces the
        /// button text while no server URL is configured.
        /// </summary>
        const string msgLogin = "登 录";
        const string msgConfigApp = "配置服务器";
        const string msgLoging = "登录中...";
        const string msgUserNotNull = "用户不能为空";
        const string msgPwdNotNull = "密码不能为空";
        const string msgDomainNotNull = "域不能为空";

        /// <summary>
        /// Limits the configuration check and field prefill in OnAppearing to the first appearance,
        /// while focusing the user field happens every time.
        /// </summary>
        private bool isFirstLoad = true;

        /// <summary>
        /// Index into both DomainCodeArr and DomainNameArr, which are filled in the same order so
        /// the name at position i maps to the code at position i; -1 marks no valid selection.
        /// </summary>
        private int DomainIndex = 0;
        private List<string> DomainCodeArr = new List<string>();
        private List<string> DomainNameArr = new List<string>();

        //是否改变事件
        private bool isChangeUserID = false;
        /// <summary>
        /// User ID captured when the field gains focus, compared on unfocus to decide whether the
        /// cached domain list is stale.
        /// </summary>
        private string lastUserID = "";

        public FrmLogin()
        {
            InitializeComponent();

            //Entry完成时事件
            this.txtPwd.Completed += TxtPwd_Completed;
            this.txtUserID.Completed += TxtUserID_Completed;
        }

        /// <summary>
        /// Enter moves to the password field, or attempts login directly when the password is
        /// disabled (no URL configured), so ToLogin can apply a typed configuration string.
        /// </summary>
        private async void TxtUserID_Completed(object sender, EventArgs e)
        {
            if (!String.IsNullOrWhiteSpace(txtUserID.Text))
            {
                if (txtPwd.IsEnabled)
                {
                    this.txtPwd.Focus();
                }
                else
                {
                   await ToLogin();
                }
            }
        }

        private async void TxtPwd_Completed(object sender, EventArgs e)
        {
            await ToLogin();
        }

        //重写OnAppearing事件
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            //开指允许户用关闭应用
            AppData.IsAllowClose = true;

            //仅在第一次启动程序时
            if (isFirstLoad == true)
            {
                isFirstLoad = false;

                // Without a URL the password and domain inputs are locked and the button becomes
                // the configuration action, so only a configuration string can be submitted.
                if (String.IsNullOrEmpty(AppData.Url))
                {
                    this.txtPwd.IsEnabled = false;
                    this.txtDomain.IsEnabled = false;
                    this.lblMsg.Text = "请先扫描配置参数！";
                    this.btnLogin.Text = msgConfigApp;
                }
                else
                {
                    //界面连接状态设置为离线
                    AppData.session.isConnection = false;

                    //若上一次使用用户不为空，自动加载用户
                    if (AppData.session.CurrentUser != null)
                    {
                        this.txtUserID.Text = AppData.session.CurrentUser.Code;

                        //加载域
                        await loadDomain();
                    }

                    this.lblServiceName.Text = await AppData.GetProfileDesc();
                }

                this.lblVersion.Text = "MOM Rel" + Xamarin.Essentials.AppInfo.VersionString;
            }

            this.txtUserID.Focus();
        }

        protected override bool OnBackButtonPressed()
        {
            return base.OnBackButtonPressed();
        }

        private async void btnLogin_Clicked(object sender, EventArgs e)
        {
            await ToLogin();
        }

        private async Task ToLogin()
        {
            // Set by txtUserID_Unfocused when the user ID differs from its value on focus;
            // reloading here makes the domain lists match the user being logged in.
            if (isChangeUserID)
            {
                await loadDomain();
            }

            var userID = this.txtUserID.Text;
            var pwd = this.txtPwd.Text;
            var domain = this.txtDomain.Text;

            if (String.IsNullOrEmpty(userID))
            {
                this.txtUserID.Focus();
                this.lblMsg.Text = msgUserNotNull;
            }
            else if (userID.Contains("Cmp") && userID.Contains("Port") && userID.Contains("Url"))
            {
                // This text is applied as configuration instead of logging in, and the field is
                // cleared afterwards.
                await SetAppConfig(userID);

                this.txtUserID.Text = "";
                this.txtUserID.Focus();
            }
            else if (String.IsNullOrEmpty(pwd))
            {
                this.txtPwd.Focus();
                this.lblMsg.Text = msgPwdNotNull;
            }
            else if (String.IsNullOrEmpty(domain))
            {
                this.lblMsg.Text = msgDomainNotNull;
                // Opens the domain sheet using whatever domains loadDomain has cached.
                ShowDomain();
            }
            else
            {
                this.txtPwd.Focus();
                this.btnLogin.Text = msgLoging;
                await AppData.ShowWaitForm(msgLoging);

                // The domain code, not the displayed name, is sent, looked up through DomainIndex
                // in the parallel list.
                var result = await AppData.session.Logon(this.txtUserID.Text, this.txtPwd.Text, "", 0,  DomainCodeArr[DomainIndex]);
                // Only this exact result string counts as success; any other value is mapped to a
                // message by ConvertHelper.LoginInfo.
                if (result == "Sucess")
                {
                    // Applies the user's stored language, falling back to zh_Hans when the setting
                    // cannot be converted.
                    AppData.Language = ConvertHelper.ConvertTo<Lang>(await AppData.session.GetUserSetting("Default.Language"), Lang.zh_Hans);

                    //界面连接状态设置为在线
                    AppData.session.isConnection = true;

                    //登录成功关闭幕布
                    await PopupNavigation.Instance.PopAsync();

                    //保存用户的配置参数
                    await AppData.SaveUserConfig();


                    //转换主窗体
                    var currentMainPage = AppData.mainPage;
                    // Main page loading runs only when the main page is a FrmMainDetail and
                    // closing is allowed; otherwise the popup is just dismissed.
                    if (currentMainPage is FrmMainDetail mainDetail && AppData.IsAllowClose)
                    {
                        //设置主窗体标题
                        mainDetail.Title = await AppData.GetProfileDesc();

                        //加载单据主界面底部树形目录
                        await mainDetail.LoadData();

                        //加载插件
                        await AppData.session.LoadPlugIn();

                        await mainDetail.CheckUpdate();
                    }
                }
                else
                {
                    var msg = ConvertHelper.LoginInfo(result);

                    // The mapped message is used as a format string, so a {0} placeholder in it
                    // receives the user ID.
                    this.lblMsg.Text = string.Format(msg, this.txtUserID.Text);

                    this.btnLogin.Text = msgLogin;
                }
                // Reached after both success and failure, so the wait form opened above is closed
                // either way.
                await AppData.CloseWaitForm();
            }
        }

        private async void BtnScanBar_Clicked(object sender, EventArgs e)
        {
            await SetAppConfig();
        }

        private async Task SetAppConfig()
        {
            // The scan page reports its result through OnScaned, which takes the same path as a
            // typed configuration string.
            var Scan = new FrmScan();
            //订阅事件
            Scan.OnScaned += async (string result) =>
            {
                await SetAppConfig(result);
            };

            Scan.Disappearing += Scan_Disappearing;

            await PopupNavigation.Instance.PushAsync(Scan);
        }

        private async Task SetAppConfig(String values)
        {
            // The raw text is wrapped in braces before saving, so input a becomes {a}.
            var urlDesc = "{" + values + "}";
            var result = await AppData.SaveAppConfig(urlDesc);
            if (!result)
            {
                this.lblMsg.Text = values;
                await AppData.ShowMsg("异常", "配置错误！", true, 1500);
            }
            else
            {
                // The configuration must both save and reload; if either step fails, the raw text
                // goes to lblMsg and an error message is shown.
                result = await AppData.LoadAppConfig();
                if (!result)
                {
                    this.lblMsg.Text = values;
                    await AppData.ShowMsg("异常", "配置错误！", true, 1500);
                    return;
                }

                //配置更改时清空当前会话
                if (AppData.session != null)
                {
                    // Dropping the session and profiles after a configuration change discards
                    // state tied to the previous server.
                    AppData.session = null;
                    AppData.Profiles = null;
                }

                result = await AppData.LoadUserConfig();
                if (!result)
                {
                    this.lblMsg.Text = values;
                }

                // Restores the normal login state that OnAppearing disables when no URL is set.
                this.btnLogin.Text = msgLogin;
                this.txtPwd.IsEnabled = true;
                this.txtDomain.IsEnabled = true;

                this.lblServiceName.Text = await AppData.GetProfileDesc(); ;

                // An empty profile description is treated as an incomplete configuration, and the
                // raw text is shown for checking.
                if (String.IsNullOrWhiteSpace(lblServiceName.Text))
                {
                    this.lblMsg.Text = values;
                }
                else
                {
                    this.lblMsg.Text = "配置完成，请输入账号密码登录！";
                }
            }
        }

        private void Scan_Disappearing(object sender, EventArgs e)
        {
            AppData.IsAllowClose = true;
        }

        /// <summary>
        /// txtDomain获取焦点事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void txtDomain_Focused(object sender, FocusEventArgs e)
        {
            //加载域
            await loadDomain().ContinueWith(
                (task) =>
                {
                    // A faulted load invalidates the selection instead of opening the sheet.
                    if (task.IsFaulted)
                    {
                        DomainIndex = -1;
                        return;
                    }
                    ShowDomain();
                });
        }

        /// <summary>
        /// 显示域选择框
        /// </summary>
        private void ShowDomain()
        {
            // Marshalled to the main thread because ShowDomain is also called from the
            // ContinueWith continuation in txtDomain_Focused, which need not run on the UI thread.
            Device.BeginInvokeOnMainThread(
                async () =>
                {
                    string action = await DisplayActionSheet("请选择域", "取消", null, DomainNameArr.ToArray());
                    // Cancel or an empty choice keeps the previous selection; either way focus
                    // moves to the password.
                    if (!String.IsNullOrWhiteSpace(action) && action != "取消")
                    {
                        DomainIndex = -1;
                        DomainIndex = DomainNameArr.IndexOf(action);
                        this.txtDomain.Text = action;
                    }
                    this.txtPwd.Focus();
                }
            );
        }

        private async Task loadDomain()
        {
            //判断是否正在加载
            if (IsBusy)
                return;
            // IsBusy guards against overlapping focus and login events fetching twice; finally
            // clears it even after the early returns below.
            IsBusy = true;

            try
            {
                if (String.IsNullOrWhiteSpace(this.txtUserID.Text) || String.IsNullOrWhiteSpace(AppData.Cmp))
                    return;

                // Cached domains are reused unless the user ID changed.
                if (DomainCodeArr.Count > 0 && !isChangeUserID)
                    return;

                var list = await AppData.session.GetUserDomain(AppData.Cmp, this.txtUserID.Text);

                if (list != null)
                {
                    SetDomain(list);
                    // The changed flag is cleared only when a list came back, so a null result
                    // causes a retry on the next call.
                    isChangeUserID = false;
                }
                await Task.CompletedTask;
            }
            catch (Exception exc)
            {
                // Errors are logged and swallowed, leaving the previous domain lists in place.
                Logger.Log(exc.GetBaseException().StackTrace, LogLevel.Error);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// /设置域
        /// </summary>
        /// <param name="list"></param>
        private void SetDomain(string[] list)
        {
            if (list == null)
                return;

            lock (DomainCodeArr)
            {
                //清空数据
                DomainCodeArr.Clear();
                DomainNameArr.Clear();
                DomainIndex = -1;

                var itemIndex = 0;
                foreach (var item in list)
                {
                    // Each entry is split at its first semicolon, e.g. A;Main gives code A and
                    // name Main.
                    var index = item.IndexOf(";");
                    var Code = item.Substring(0, index);
                    var Name = item.Substring(index + 1);
                    DomainCodeArr.Add(Code);
                    DomainNameArr.Add(Name);

                    // The current text keeps its selection if it matches one of the newly loaded
                    // names.
                    if (this.txtDomain.Text == Name)
                    {
                        DomainIndex = itemIndex;
                    }

                    itemIndex++;
                }
            }

            // If the typed domain is not among the new names, the field and AppData.Domain are
            // cleared so a stale domain is not used.
            if (DomainIndex < 0 || (DomainNameArr.Count > DomainIndex && DomainNameArr[DomainIndex] != this.txtDomain.Text))
            {
                DomainIndex = -1;
                this.txtDomain.Text = "";
                AppData.Domain = "";
            }

        }

        private async void txtDomain_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Text that matches no loaded name clears the domain and returns focus to the user ID;
            // a match stores its code in AppData.Domain and immediately attempts login.
            var index = DomainNameArr.IndexOf(this.txtDomain.Text);
            if (index < 0)
            {
                DomainIndex = 0;
                this.txtDomain.Text = "";
                AppData.Domain = "";
                this.txtUserID.Focus();
            }
            else
            {
                DomainIndex = index;
                AppData.Domain = DomainCodeArr[DomainIndex];
                await ToLogin();
            }
        }


        private void Button_Clicked(object sender, EventArgs e)
        {
            // Ends the process directly.
            Environment.Exit(0);
        }

        private async void txtUserID_Unfocused(object sender, FocusEventArgs e)
        {
            var values = this.txtUserID.Text == null ? "" : this.txtUserID.Text;
            // A configuration string is applied on leaving the field, and change tracking is reset
            // so the string is not treated as a changed user ID.
            if (values.Contains("Cmp") && values.Contains("Port") && values.Contains("Url"))
            {
                isChangeUserID = false;
                lastUserID = "";

                await SetAppConfig(values);

                this.txtUserID.Text = "";
                this.txtUserID.Focus();
            }
            else if (lastUserID != this.txtUserID.Text)
            {
                isChangeUserID = true;
            }
        }

        private void txtUserID_Focused(object sender, FocusEventArgs e)
        {
            lastUserID = this.txtUserID.Text;
        }
    }
}
