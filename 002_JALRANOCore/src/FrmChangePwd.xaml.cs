/*
 * Lets the signed-in user change their password. Each time the page appears, it registers itself
 * as AppData.mainPage and clears AppData.IsAllowClose. The user code is filled in once. On save,
 * three fields are checked locally before the session is asked to change the password, and the
 * page pops only on success.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace JALRANO.Core
{
    // 变更密码
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmChangePwd : ContentPage
    {
        /// <summary>
        /// Limits filling the user code to the first appearance, so returning to this page does not
        /// redo it.
        /// </summary>
        private bool isFirstLoad = true;

        public FrmChangePwd()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            AppData.mainPage = this;
            AppData.IsAllowClose = false;

            if (isFirstLoad)
            {
                isFirstLoad = false;
                lblUserID.Text = AppData.session.CurrentUser.Code;
            }
        }

        private async void SaveItem_Clicked(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(txtOldPwd.Text))
            {
                await AppData.ShowMsg("错误", "【当前密码】不能为空！");
                return;
            }
            if (string.IsNullOrEmpty(txtNewPwd.Text))
            {
                await AppData.ShowMsg("错误", "【变更密码】不能为空！");
                return;
            }
            // Checks run in order and stop at the first failure, so one message shows and the
            // session call happens only after all pass.
            if (txtOldPwd.Text == txtNewPwd.Text)
            {
                await AppData.ShowMsg("错误", "【当前密码】和【变更密码】不能相同！");
                return;
            }
            if (txtNewPwd.Text != txtNewPwd1.Text)
            {
                await AppData.ShowMsg("错误", "【变更密码】必须和【确认密码】保持一致！");
                return;
            }

            // Any false result is reported as a wrong current password.
            if (await AppData.session.ChangePassword(txtOldPwd.Text, txtNewPwd.Text))
            {
                await AppData.ShowMsg("提示", "密码修改成功！", false);
                await Navigation.PopAsync();
            }
            else
                await AppData.ShowMsg("错误", "未能修改密码，原密码错误！");
        }
    }
}
