/*
 * Edit page for one registered user, bound directly to a RegisterUser object so that the form
 * fields and the click handlers share the same instance. Save writes the email, name and company
 * back to MAP_RegisterInfo by mobile phone. Send checks that no SYS_Users row already uses the
 * phone as its user ID, then generates a six-digit code and passes an encrypted form of it to
 * SP_SYS_RegisterUser. When the procedure reports success, the page texts the plain code through
 * the session's SMS service and logs the attempt in SYS_SMS_Log. Remove runs a session statement,
 * and if it succeeds the page is swapped for the user list.
 */
using JALRANO.Core;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.SYS
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmRegisterUserEdit : ContentPage
	{

        /// <summary>
        /// The same instance as the BindingContext, so values typed into bound fields are read here
        /// by the save and send handlers.
        /// </summary>
        RegisterUser registerUser;

        public FrmRegisterUserEdit()
		{
			InitializeComponent ();
		}

        private JALRANO.Core.UserMenu CurrUserMenu;

        /// <summary>
        /// The menu is kept so the list page opened after removal gets the same menu, and so
        /// OnAppearing knows the page was opened from one.
        /// </summary>
        public FrmRegisterUserEdit(JALRANO.Core.UserMenu menu, RegisterUser registeruser)
		{
            this.CurrUserMenu = menu;
            InitializeComponent();
            this.registerUser = registeruser;
            this.BindingContext = registeruser;
		}

        private bool isFirstLoad = true;

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (CurrUserMenu != null)
            {
                // Closing is blocked only when a menu was supplied; the parameterless constructor
                // leaves AppData.IsAllowClose untouched.
                AppData.IsAllowClose = false;
                if (isFirstLoad) {
                    isFirstLoad = false;
                }

            }
        }

       
        private async void RemoveItem_Clicked(object sender, EventArgs e)
        {
            string s_SQLText = "";


            int result = await AppData.session.DoSQL(s_SQLText, null);
            if (result > 0)
            {
                // The edit page is removed from the stack before the new list is pushed, so going
                // back does not return to it.
                this.Navigation.RemovePage(this);
                FrmRegisterUserList frm = new FrmRegisterUserList(this.CurrUserMenu);
                frm.Title = this.Title;
                await this.Navigation.PushAsync(frm);
            }
            else
            {
                await AppData.ShowMsg("系统提示", "更新数据失败", true, 1500);
            }
        }

        private async void SaveItem_Clicked(object sender, EventArgs e)
        {

            // The mobile phone is the key in the update's WHERE clause, so an empty value is
            // refused before any SQL runs.
            if (Common.ConvertTo<string>(registerUser.MobilePhone, "") == "")
            {
                await AppData.ShowMsg("系统提示", "手机号不允许为空！", true, 1500);
                return;
            }


            Dictionary<string,object> sqlParameter=new Dictionary<string,object>();
            sqlParameter.Add("MobilePhone", Common.ConvertTo<string>(registerUser.MobilePhone, ""));
            sqlParameter.Add("Email", Common.ConvertTo<string>(registerUser.Email, ""));
            sqlParameter.Add("UserName", Common.ConvertTo<string>(registerUser.UserName, ""));
            sqlParameter.Add("CompanyName", Common.ConvertTo<string>(registerUser.CompanyName, ""));
            sqlParameter.Add("UserID", AppData.session.CurrentUser.UserID);

            string s_SQLText = " update MAP_RegisterInfo set Email=@Email,UserName=@UserName,CompanyName=@CompanyName,UpdateDate=getdate(),UpdateUser=@UserID where MobilePhone=@MobilePhone; ";

            int result = await AppData.session.DoSQL(s_SQLText, sqlParameter);

            // A count of zero means no MAP_RegisterInfo row had this phone, and it is reported the
            // same as a failure.
            if (result <= 0)
            {
                await AppData.ShowMsg("系统提示", "保存失败！", true, 1500);
            }
            else
            {
                await AppData.ShowMsg("系统提示", "保存成功！", false, 1500);

            }
        }

        private async void SendItem_Clicked(object sender, EventArgs e)
        {

            if (Common.ConvertTo<string>(registerUser.MobilePhone, "") == "")
            {
                await AppData.ShowMsg("系统提示", "手机号不允许为空！", true, 1500);
                return;
            }


            Dictionary<string, object> checkParameter = new Dictionary<string, object>();
            // The phone number is used as the SYS_Users UserID, so any returned row means an
            // account already exists and nothing is created.
            checkParameter.Add("UserID", Common.ConvertTo<string>(registerUser.MobilePhone, ""));
            string s_SQLText = " select 1 from SYS_Users where UserID=@UserID ";
            JObject jo = await AppData.session.GetData(s_SQLText, checkParameter);
            if (jo != null && jo.Count > 0 && jo.ContainsKey("Table") && jo["Table"].ToArray().Length > 0)
            {
                await AppData.ShowMsg("系统提示", "用户编码已存在！", true, 1500);
                return;
            }


            // 生成六位数字随机码（100000 至 999998）
            var randomBytes = new byte[4];
            using (var rng = System.Security.Cryptography.RandomNumberGenerator.Create())
            {
                rng.GetBytes(randomBytes);
            }
            // For example, random bytes read as 1,000,000 give 1,000,000 % 899,999 = 100,001, and
            // adding 100,000 yields the code "200001".
            var validCode = (100000 + (int)(BitConverter.ToUInt32(randomBytes, 0) % 899999u)).ToString();

            // Only the encrypted value goes to the procedure as the password. The plain six-digit
            // code is what the SMS receives.
            var password = Cryptography.Encrypt(validCode.ToString(), AppData.session.serverPWD);

            Dictionary<string, object> sqlParameter = new Dictionary<string, object>();
            sqlParameter.Add("MobilePhone", Common.ConvertTo<string>(registerUser.MobilePhone, ""));
            sqlParameter.Add("ValidCode", validCode);
            sqlParameter.Add("Password", password);
            sqlParameter.Add("Email", Common.ConvertTo<string>(registerUser.Email, ""));
            sqlParameter.Add("UserName", Common.ConvertTo<string>(registerUser.UserName, ""));
            sqlParameter.Add("CompanyName", Common.ConvertTo<string>(registerUser.CompanyName, ""));
            sqlParameter.Add("CreateUser", AppData.session.CurrentUser.UserID);

            s_SQLText = "exec [SP_SYS_RegisterUser] @MobilePhone,@PassWord,@UserName,@Email,@CompanyName,@CreateUser;";

            JObject jo2 = await AppData.session.GetData(s_SQLText, sqlParameter);

            // The procedure's outcome is read from the first row of the Table5 result set; a
            // RESULT other than "0" shows its MSG and stops before any SMS is sent.
            if (jo2 != null && jo2.Count > 0 && jo2.ContainsKey("Table"))
            {
                var ts2 = jo2["Table5"].ToArray();
                if (ts2.Length > 0)
                {
                    JToken t3 = ts2.FirstOrDefault();
                    string msg = Common.ConvertTo<string>(t3["MSG"], "");
                    if (Common.ConvertTo<string>(t3["RESULT"], "") != "0")
                    {
                        await AppData.ShowMsg("系统提示", msg, true, 1500);
                        return;
                    }


                    // The bound model is marked as having an account only after the procedure has
                    // accepted the registration.
                    registerUser.IsCreateAccount = "已建账号";
                    string s_Err = "";
                    //发送短信
                    string SignName = await AppData.session.GetSetting("ALSMS.SignName");
                    string TemplateCode_PWD = await AppData.session.GetSetting("ALSMS.TemplateCode_PWD");

                    string MobilePhone = Common.ConvertTo<string>(registerUser.MobilePhone, "");
                    string UserName = Common.ConvertTo<string>(registerUser.UserName, "");

                    // The template parameters carry the user name, the phone as account and the
                    // plain code as pwd, built as a JSON string by concatenation.
                    string TemplateParam_PWD = "{\"name\":\"" + UserName + "\",\"account\":\"" + MobilePhone + "\",\"pwd\":\"" + validCode + "\"}";

                    string sendResult = await AppData.session.SendSMS(SignName, TemplateCode_PWD, MobilePhone, TemplateParam_PWD);

                    s_Err = sendResult;

                    int IsSendFlag = 0;
                    // Only the exact reply "OK" counts as sent; any other reply is logged as an
                    // error and replaced locally by "ERROR".
                    if (s_Err == "OK")
                    {
                        IsSendFlag = 1;
                    }
                    else
                    {
                        await AppData.session.AppendLog("SMY049", LogOPTTypeEnum.SYS_ERR, s_Err, "UserSave_SMS");
                        s_Err = "ERROR";
                    }

                    //记录短信发送记录
                    sqlParameter.Add("Remark", sendResult);
                    // The code is blanked before logging, so the SMS log row stores an empty
                    // ValidCode while Remark keeps the raw send result.
                    sqlParameter["ValidCode"] = "";
                    s_SQLText = "insert into SYS_SMS_Log(ID,MID,MobilePhone,ValidCode,SendDate,IsSendFlag,Remark,CreateUser,CreateDate)" +
                                string.Format("values(newid(),'{0}',@MobilePhone,@ValidCode,getdate(),{1},@Remark,@CreateUser,getdate());", Guid.Empty.ToString(), IsSendFlag);
                    await AppData.session.DoSQL(s_SQLText, sqlParameter);



                    registerUser.IsSendSMS = "已发送短信";

                    await AppData.CloseWaitForm();


                    // The success message is the MSG returned by the procedure, shown whatever the
                    // SMS outcome was.
                    await AppData.ShowMsg("系统提示", msg, false, 1500);
                    return;
                }
            }
        }
    }
}
