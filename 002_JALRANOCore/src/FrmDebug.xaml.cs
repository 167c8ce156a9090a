/*
 * A debug page that sends test print jobs through FileHelper: text over Bluetooth, a bundled
 * image's bytes over Bluetooth, a picked file to a local target and the text box to a network
 * address. Each print handler shows a busy caption while the call is awaited, shows a two-second
 * failure message when it returns false, then restores the caption. Scanning replaces the text box
 * content, so a scanned value can be printed as text.
 */
using JALRANO.Core.Popup.Pages;
using JALRANO.Core.Popup.Services;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.Core
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmDebug : ContentPage
    {
        /// <summary>
        /// Set only by the local-print handler's picking step and read on a later click.
        /// </summary>
        string filepath;
        /// <summary>
        /// OnAppearing runs each time the page is shown, so this flag keeps the scan button setup
        /// to the first appearance.
        /// </summary>
        bool isFirstLoad = true;
        public FrmDebug()
        {
            InitializeComponent();
            
            picImg.Source = ImageSource.FromFile("app.png");
            txtContent.Text = "^XA^CWK,E:000.TTF^FS^LH15,40^FO10,10," +
                "^AKN,30,30^CI28^FD123456789ABCDEFG中国^FS^FO50,60^BQR,2,6" +
                "^FH^FDMM,A123456789ABCDEFG中国^FS^XZ";
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            AppData.IsAllowClose = false;
            if (isFirstLoad)
            {
                isFirstLoad = false;
                await PageLanguage.InitBarButton(btnScan, "scanlable", "");
            }

        }
        private async void btnScan_Clicked(object sender, EventArgs e)
        {
            FrmScan win = new FrmScan();
            // Each click creates a new popup, so this handler is attached once per popup instance.
            win.OnScaned += (string result) =>
            {
                txtContent.Text = result;
            };

            await PopupNavigation.Instance.PushAsync(win, true);
        }
        private async void Button_Clicked(object sender, EventArgs e)
        {
            btnDebug.Text = "蓝牙文本打印中...";
            // Empty or whitespace text skips the send with no message, but the caption is still
            // restored.
            if (!string.IsNullOrWhiteSpace(txtContent.Text))
            {
                bool result = await FileHelper.Instance.BLESendText(txtContent.Text, "");
                if (!result)
                {
                    await AppData.ShowMsg("打印失败！", "失败提示", true, 2000);
                }
            }
            btnDebug.Text = "蓝牙文本打印";
        }

        private async void btnPrintP_Clicked(object sender, EventArgs e)
        {
            btnDebugp.Text = "蓝牙图片打印中...";
            var content = await FileHelper.Instance.ReadAllByte("app.png");
            bool result = await FileHelper.Instance.BLESendStream(content, "");
            if (!result)
            {
                await AppData.ShowMsg("打印失败！", "失败提示", true, 2000);
            }
            btnDebugp.Text = "蓝牙图片打印";
        }

        private async void btnLocalPrint_Clicked(object sender, EventArgs e)
        {
            // The first click only picks a file and returns; once an image is shown, later clicks
            // print it. Cancelling the picker leaves Source null, so the next click picks again.
            if (picImg1.Source == null)
            {
                var result = await FilePicker.PickAsync(null);
                if (result != null)
                {
                    filepath = result.FullPath;
                    picImg1.Source = ImageSource.FromFile(result.FullPath);
                }
                return;
            }

            btnDebugp.Text = "本地打印服务打印中...";
            bool flag = await FileHelper.Instance.PrintFile("LocalHost:test", filepath);
            if (!flag)
            {
                await AppData.ShowMsg("打印失败！", "失败提示", true, 2000);
            }
            btnDebugp.Text = "本地打印服务";
        }
        private async void btnWebPrint_Clicked(object sender, EventArgs e)
        {
            btnDebugp.Text = "本地打印服务打印中...";
            // Unlike the local target, this passes the text box content as the second argument
            // rather than a file path.
            bool flag = await FileHelper.Instance.PrintFile("Network:" + txtIPp.Text, txtContent.Text);
            if (!flag)
            {
                await AppData.ShowMsg("打印失败！", "失败提示", true, 2000);
            }
            btnDebugp.Text = "本地打印服务";
        }
    }
}
