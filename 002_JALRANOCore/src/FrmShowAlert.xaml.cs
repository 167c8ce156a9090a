/*
 * Shows a popup page with a message and an OK button that can be hidden. Each click handler first
 * awaits removing this page from the popup stack with animation, then raises its event, so
 * subscribers run only after the popup is gone.
 */
using JALRANO.Core.Popup.Pages;
using JALRANO.Core.Popup.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.Core
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmShowAlert : PopupPage
    {
       
      
        /// <summary>
        /// 取消窗体事件
        /// </summary>
        public event EventHandler CancelAlter;
        /// <summary>
        /// 确定窗体事件
        /// </summary>
        public event EventHandler OKAlter;
        public FrmShowAlert()
        {
            InitializeComponent();
            // Default message used when the caller supplies none.
            lblMsg.Text = "暂停操作界面";
            // Focus is requested after InitializeComponent, because the named controls exist only
            // once it has run.
            txtFocuse.Focus();
        }

        public FrmShowAlert(string msg)
        {
            InitializeComponent();
            lblMsg.Text = msg;
            txtFocuse.Focus();

        }
        public FrmShowAlert(string msg,bool isShowOK)
        {
            InitializeComponent();
            lblMsg.Text = msg;
            // When false, the OK button is hidden, so OKAlter cannot be raised through it.
            btnOK.IsVisible = isShowOK;
            txtFocuse.Focus();

        }

        /// <summary>
        /// Raises CancelAlter only after removal completes; if RemovePageAsync throws, the event is
        /// not raised.
        /// </summary>
        private async void Button_Clicked(object sender, EventArgs e)
        {
            //退出窗体
            await PopupNavigation.Instance.RemovePageAsync(this, true);

            //发送取消事件
            CancelAlter?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Same order as the cancel handler: the page is removed before OKAlter fires.
        /// </summary>
        private async void btnOK_Clicked(object sender, EventArgs e)
        {
            //退出窗体
            await PopupNavigation.Instance.RemovePageAsync(this, true);

            //发送确定事件
            OKAlter?.Invoke(this, EventArgs.Empty);

        }
    }
}
