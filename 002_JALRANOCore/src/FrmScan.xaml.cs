/*
 * Shows a popup that reads barcodes with the camera and reports the decoded text through events.
 * On its first appearance it checks camera permission, builds the scanner view and overlay, puts
 * them in the grid, and starts scanning; later appearances only resume scanning. A result is
 * handled on the main thread and stops the scanner. URLs open in a pushed web page, and any other
 * text is raised through OnScaned before the popup removes itself. The close button and the back
 * key raise OnCancel instead, and disappearing pauses the camera, torch and screen-on.
 */
using CameraPreview;
using System;
using System.Threading.Tasks;
using JALRANO.Core.Popup.Pages;
using JALRANO.Core.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing.Net.Xamarin.Forms;

namespace JALRANO.Core
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmScan : PopupPage
    {
        /// <summary>
        /// Raised with the decoded text for a non-URL code, and with an empty string after a photo
        /// is picked from the gallery.
        /// </summary>
        public event OnEventHandler OnScaned;
        /// <summary>The popup was closed without a scan (its close button or the back key).</summary>
        public event OnEventHandler OnCancel;

        /// <summary>
        /// Both events share this signature, and cancellation passes an empty string.
        /// </summary>
        public delegate void OnEventHandler(string value);

        /// <summary>
        /// Created only after camera permission is granted. It stays null if the request is
        /// refused.
        /// </summary>
        ScannerView zxing;
        /// <summary>
        /// A new instance replaces this each time ChangeScanBar runs. Its isClose flag is set on
        /// every exit path: scan, close, photo pick or back.
        /// </summary>
        MyOverlay overlay;

        /// <summary>
        /// Makes the permission prompt and scanner setup run once. Later appearances take the
        /// resume branch in OnAppearing.
        /// </summary>
        private bool isFirstLoad = true;
        public FrmScan()
        {
            InitializeComponent();
        }


        private async Task InitDate()
        {
            // Asks for permission only when it is not already granted. A refusal shows an alert,
            // opens the app settings and returns with zxing still null, so the grid gets no
            // scanner.
            if (await Permissions.CheckStatusAsync<Permissions.Camera>() != PermissionStatus.Granted)
            {
                if (await Permissions.RequestAsync<Permissions.Camera>() != PermissionStatus.Granted)
                {
                    await DisplayAlert("权限失败", "请设置允许使用摄像头功能！", "确定");
                    AppInfo.ShowSettingsUI();
                    return;
                }
            }
            zxing = new ScannerView
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            zxing.OnScanResult += Zxing_OnScanResult;
            // Runs before scanning starts because it sets zxing.Options and puts the view into the
            // grid. It needs zxing to be non-null.
            await ChangeScanBar();
            zxing.IsScanning = true;
            zxing.IsAnalyzing = true;
        }

        /// <summary>
        /// 更改扫描框样式
        /// </summary>
        /// <returns></returns>
        private async Task ChangeScanBar()
        {
            // Clears the old pair before adding the new one. The scanner is added first so the
            // overlay draws on top of it.
            if (grid != null && grid.Children.Count > 0)
            {
                grid.Children.Remove(overlay);
                grid.Children.Remove(zxing);
            }
            await ChangeOverlay();
            grid.Children.Add(zxing);
            grid.Children.Add(overlay);
            Content = grid;
        }

        /// <summary>
        /// The scanner callback may not arrive on the UI thread, so all handling is marshalled to
        /// the main thread.
        /// </summary>
        private void Zxing_OnScanResult(IScanResult result)
        {
            if (result is ZXingResult zResult)
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    try
                    {
                        Vibration.Vibrate(TimeSpan.FromMilliseconds(100));
                        if (zxing.IsTorchOn)
                        {
                            zxing.IsTorchOn = false;
                        }
                        // Analysis stops before navigating away so later frames don't report the
                        // same code again.
                        zxing.IsAnalyzing = false;
                        zxing.IsScanning = false;
                        // The overlay's scan line stops with the scanner, as when the popup is closed.
                        overlay.isClose = true;
                        // A URL takes a separate path: a web page is pushed and the method
                        // returns. OnScaned is not raised and the popup is not removed.
                        if (ConvertHelper.IsUrl(zResult.Text))
                        {
                            FrmWeb frmWeb = new FrmWeb();
                            frmWeb.SetUrl(zResult.Text);
                            await Navigation.PushAsync(frmWeb);
                            return;
                        }
                        OnScaned?.Invoke(zResult.Text);
                        overlay.isClose = true;
                        await PopupNavigation.Instance.RemovePageAsync(this, true);
                    }
                    catch
                    {
                    }
                });
            }
        }

        private async Task<MyZXingOverlay> InitZxingOverlay()
        {
            var topView = new MyZXingOverlay();
            topView.TopText = "请扫描条形码";
            // The one-millisecond delay only makes this method awaitable; the overlay is already
            // built by then.
            await Task.Delay(1);
            return topView;
        }


        /// <summary>
        /// 更改扫描选项和覆盖层
        /// </summary>
        /// <returns></returns>
        private async Task ChangeOverlay()
        {
            zxing.Options = new ZXingOptions { TryHarder = true, AutoRotate = false, TryInverted = false, PureBarcode = false, CharacterSet = "utf-8", UseCode39ExtendedMode = false };
            overlay = await InitZxingOverlay();
            // Handlers are attached to each new overlay's buttons, and the previous overlay has
            // already been taken out of the grid.
            overlay.BtnClosed.Clicked += BtnClosed_Clicked;
            overlay.BtnSelectImage.Clicked += BtnSelectImage_Clicked;
        }

        private async void BtnClosed_Clicked(object sender, EventArgs e)
        {
            overlay.isClose = true;
            OnCancel?.Invoke("");
            await PopupNavigation.Instance.RemovePageAsync(this, true);
        }

        private async void BtnSelectImage_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (zxing.IsTorchOn)
                {
                    zxing.IsTorchOn = false;
                }
                // A cancelled picker returns null and leaves the popup open. Any stream that opens
                // leads to OnScaned with an empty string and the popup closing.
                FileResult result = await MediaPicker.PickPhotoAsync();
                if (result == null)
                {
                    return;
                }
                var stream = await result.OpenReadAsync();
                if (stream != null)
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        OnScaned?.Invoke("");
                        overlay.isClose = true;
                        await PopupNavigation.Instance.RemovePageAsync(this, true);
                    });
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 更改扫描切换扫描框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void BtnChange_Clicked(object sender, EventArgs e)
        {
            // Stops a scan-bar change while permission has not produced a scanner.
            if (zxing == null)
            {
                return;
            }
            await ChangeScanBar();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Set to false every time this page appears.
            AppData.IsAllowClose = false;
            if (isFirstLoad)
            {
                isFirstLoad = false;
                // Awaited inside an async void override, so setup finishes after the base
                // appearing logic has returned.
                await InitDate();
            }
            else if (zxing != null)
            {
                zxing.IsScanning = true;
                zxing.IsAnalyzing = true;
            }
            DeviceDisplay.KeepScreenOn = true;
        }

        protected override void OnDisappearing()
        {
            // Each flag is cleared only if it is set. Pushing the web page also triggers this, and
            // OnAppearing resumes scanning afterwards.
            if (zxing != null)
            {
                if (zxing.IsAnalyzing)
                {
                    zxing.IsAnalyzing = false;
                }
                if (zxing.IsScanning)
                {
                    zxing.IsScanning = false;
                }
                if (zxing.IsTorchOn)
                {
                    zxing.IsTorchOn = false;
                }
            }
            DeviceDisplay.KeepScreenOn = false;
            base.OnDisappearing();
        }

        protected override bool OnBackButtonPressed()
        {
            if (overlay != null)
            {
                overlay.isClose = true;
            }
            // Cancellation is reported before the base handling, whose return value decides
            // whether the key press is consumed.
            OnCancel?.Invoke("");
            return base.OnBackButtonPressed();
        }
    }
}
