/*
 * Shows a list of registered users, lets the user open an edit page for one of them, and sends a
 * user's login details by SMS. The view model loads the list through loadData, which runs on first
 * appearance, on pull-to-refresh and from the "more" button. The page's IsBusy flag is a shared
 * guard: loading, opening the edit page and sending an SMS all return at once while it is set.
 * Sending an SMS needs an existing account, decrypts the stored password and sends it in a JSON
 * template parameter. Every send attempt is written to a log table, and the list is reloaded
 * afterwards.
 */
using JALRANO.Core;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.SYS
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmRegisterUserList : ContentPage
    {
        RegisterUserViewModel _viewModel;
        UserMenu CurrUserMenu;
        bool isFirstLoad = true;
        /// <summary>
        /// Leaves the view model and menu unset, so OnAppearing never loads data for a page built
        /// this way.
        /// </summary>
        public FrmRegisterUserList()
        {
            InitializeComponent();
        }
        public FrmRegisterUserList(UserMenu menu)
        {
            CurrUserMenu = menu;
            InitializeComponent();
            _viewModel = new RegisterUserViewModel();
            BindingContext = _viewModel;
        }

        /// <summary>
        /// Data loads only on the first appearance, so returning from the edit page does not reload
        /// the list. AppData.IsAllowClose is cleared each time the page appears.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (CurrUserMenu != null)
            {
                AppData.IsAllowClose = false;
                if (isFirstLoad)
                {
                    isFirstLoad = false;
                    await loadData();
                }
            }
        }
        /// <summary>
        /// The continuation of loadData may run off the UI thread, so EndRefresh is sent back to
        /// the main thread to stop the list's refresh spinner.
        /// </summary>
        private async void ListView_RefreshingAsync(object sender, EventArgs e)
        {
            ListView userList = sender as ListView;
            if (userList != null)
            {
                await loadData().ContinueWith((a) =>
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        userList.EndRefresh();
                    });
                });
            }
        }
        /// <summary>
        /// The continuation is scheduled on the UI synchronization context, so closing the wait
        /// form and clearing IsBusy happen on the UI thread. It runs whether GetList succeeds or
        /// fails. Unwrap makes the outer await wait for that async continuation as well, not only
        /// until it starts.
        /// </summary>
        async Task loadData()
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            await AppData.ShowWaitForm();
            await _viewModel.GetList().ContinueWith(async (a) =>
            {
                await AppData.CloseWaitForm();
                IsBusy = false;
            }, TaskScheduler.FromCurrentSynchronizationContext()).Unwrap();
        }
        async void BtnMore(object sender, EventArgs e)
        {
            //获取更多
            await loadData();
        }
        /// <summary>
        /// Passes the row's RegisterUser, taken from the button's CommandParameter, and the current
        /// menu to the edit page. IsBusy is cleared once the push completes.
        /// </summary>
        async void Button_Clicked(object sender, EventArgs e)
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            Button btn = sender as Button;
            if (btn != null)
            {
                RegisterUser item = btn.CommandParameter as RegisterUser;
                if (item != null)
                {
                    FrmRegisterUserEdit frmCustomerInfoEdit = new FrmRegisterUserEdit(CurrUserMenu, item);
                    //传值，标题设成按钮文字
                    frmCustomerInfoEdit.Title = btn.Text;
                    await Navigation.PushAsync(frmCustomerInfoEdit);
                }
            }
            IsBusy = false;
        }
        private static string JsonEscape(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return "";
            }
            var sb = new System.Text.StringBuilder(value.Length);
            foreach (char c in value)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    default:
                        if (c < 0x20 || c == '\u2028' || c == '\u2029')
                        {
                            sb.Append("\\u").Append(((int)c).ToString("x4"));
                        }
                        else
                        {
                            sb.Append(c);
                        }
                        break;
                }
            }
            return sb.ToString();
        }
        /// <summary>
        /// The finally block clears IsBusy even if a settings lookup, the send, the log insert or
        /// the reload throws.
        /// </summary>
        async void SendSMSButton_Clicked(object sender, EventArgs e)
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            try
            {
            Button btn = sender as Button;
            if (btn != null)
            {
                object obj = ((Button)sender).CommandParameter;
                RegisterUser RegisterUser = obj as RegisterUser;
                {
                    if (RegisterUser != null)
                    {
                        //检核：是否已建账号
                        if (JALRANO.Core.Common.ConvertTo<string>(RegisterUser.IsCreateAccount, "") == "未建账号")
                        {
                            await AppData.ShowMsg("系统提示", "请先创建账号!");
                            IsBusy = false;
                            return;
                        }
                        //发送短信
                        String SMSRT = "";
                        byte[] randomBytes = new byte[4];
                        using (var rng = System.Security.Cryptography.RandomNumberGenerator.Create())
                        {
                            rng.GetBytes(randomBytes);
                        }
                        // Builds a six-digit code from four random bytes. The remainder is between
                        // 0 and 899998, so the code is between 100000 and 999998.
                        string validCode = (100000 + BitConverter.ToUInt32(randomBytes, 0) % 899999).ToString();
                        // The stored password is decrypted with the session's serverPWD key so the
                        // plain text can go into the SMS.
                        string Password = Cryptography.Decrypt(Common.ConvertTo<string>(RegisterUser.Password, ""),
                            AppData.session.serverPWD as string);
                        //短信参数
                        Dictionary<string, object> sqlParameter = new Dictionary<string, object>();
                        sqlParameter.Add("MobilePhone", Common.ConvertTo<string>(RegisterUser.MobilePhone, ""));
                        sqlParameter.Add("ValidCode", validCode);
                        sqlParameter.Add("Password", Password);
                        sqlParameter.Add("Email", Common.ConvertTo<string>(RegisterUser.Email, ""));
                        sqlParameter.Add("UserName", Common.ConvertTo<string>(RegisterUser.UserName, ""));
                        sqlParameter.Add("CompanyName", Common.ConvertTo<string>(RegisterUser.CompanyName, ""));
                        sqlParameter.Add("CreateUser", AppData.session.CurrentUser.UserID);
                        //发送短信：SignName，TemplateCode，MobilePhone，TemplateParam
                        var SignName = await AppData.session.GetSetting("ALSMS.SignName");
                        var TemplateCode = await AppData.session.GetSetting("ALSMS.TemplateCode_PWD");
                        var phoneMobile = Common.ConvertTo<string>(RegisterUser.MobilePhone, "");
                        var UserName = Common.ConvertTo<string>(RegisterUser.UserName, "");
                        var TemplateParam = "{\"name\":\"" + JsonEscape(UserName) + "\",\"account\":\"" + JsonEscape(phoneMobile)
                                                + "\",\"pwd\":\"" + JsonEscape(Password) + "\"}";
                        var srt = await AppData.session.SendSMS(SignName, TemplateCode,
                                                    phoneMobile, TemplateParam);
                        SMSRT = srt;
                        int isSendFlag = 0;
                        // Only the exact result "OK" counts as sent. Any other result is logged as
                        // an error, and SMSRT is then set to "ERROR".
                        if (SMSRT == "OK")
                        {
                            isSendFlag = 1;
                        }
                        else
                        {
                            await AppData.session.AppendLog("SMY049", LogOPTTypeEnum.Error, SMSRT, "UserSave_SMS");
                            SMSRT = "ERROR";
                        }
                        //日志        
                        string DoInsert_1 = @"insert into SYS_SMS_Log(ID,MID,MobilePhone,ValidCode,SendDate,IsSendFlag,Remark,CreateUser,CreateDate)";
                        // {0} takes the MID value and {1} takes the 0/1 send flag. The other
                        // values are bound from sqlParameter, and the ID and dates come from the
                        // database's newid() and getdate().
                        string DoValues_1 = @"values(newid(),'{0}',@MobilePhone,@ValidCode,getdate(),{1},@Remark,@CreateUser,getdate());";
                        // Remark stores the raw send result, not the replaced "ERROR" text.
                        sqlParameter.Add("Remark", srt);
                        var SQL = DoInsert_1 + string.Format(DoValues_1,
                                                Guid.Empty.ToString(), isSendFlag);
                        await AppData.session.DoSQL(SQL, sqlParameter);
                        if (SMSRT == "OK")
                        {
                            await AppData.ShowMsg("系统提示", "密码已通过短信发送至手机【" + phoneMobile + "】", false);
                            // Updates the in-memory row so its send status changes before the
                            // reload.
                            RegisterUser.IsSendSMS = "已发送短信";
                        }
                        else
                        {
                            await AppData.ShowMsg("系统提示", "短信发送失败");
                        }
                        await loadData();
                    }
                }
            }
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
