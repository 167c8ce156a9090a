/*
 * A popup page that offers an update download and animates its close image, download button and
 * progress bar in and out. On appearing, the controls either snap to their final state or are
 * primed for an entrance animation. Pressing the button disables and recolors it, then shows
 * progress from FileHelper.Instance.UpdateProgress on the bar and the button text. At 100 percent,
 * or when the close image is tapped, CloseAllPopup fades the controls, shrinks the frame and pops
 * every popup.
 */
using JALRANO.Core.Popup.Services;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.Core {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmUpdate : JALRANO.Core.Popup.Pages.PopupPage{

        public FrmUpdate(){
            InitializeComponent();
        }

        protected override void OnAppearingAnimationBegin(){
            base.OnAppearingAnimationBegin();
            // Setting -1 clears any fixed height left by an earlier hide animation, so the frame
            // sizes to its content again.
            FrameContainer.HeightRequest = -1;

            if (!IsAnimationEnabled){
                CloseImage.Rotation = 0;
                CloseImage.Scale = 1;
                CloseImage.Opacity = 1;

                DownloadButton.Scale = 1;
                DownloadButton.Opacity = 1;

                LoadingProgress.TranslationX = 0;
                LoadingProgress.Opacity = 1;
            }else{
                // These are the starting values that OnAppearingAnimationEndAsync animates from:
                // rotated 30 degrees, at 30% scale and invisible.
                CloseImage.Rotation = 30;
                CloseImage.Scale = 0.3;
                CloseImage.Opacity = 0;

                DownloadButton.Scale = 0.3;
                DownloadButton.Opacity = 0;

                LoadingProgress.TranslationX = -10;
                LoadingProgress.Opacity = 0;
            }
        }

        protected override async Task OnAppearingAnimationEndAsync(){
            if (!IsAnimationEnabled) return;

            // The progress bar slides in from -10 first; the close image and the button animate
            // together only after it finishes.
            await Task.WhenAll(LoadingProgress.TranslateTo(0, 0, 400, Easing.SpringOut), LoadingProgress.FadeTo(1));

            await Task.WhenAll(CloseImage.FadeTo(1),
							   CloseImage.ScaleTo(1,250,Easing.SpringOut),
                               CloseImage.RotateTo(0),
                               DownloadButton.ScaleTo(1),
                               DownloadButton.FadeTo(1));
        }

        protected override async Task OnDisappearingAnimationBeginAsync(){
            if (!IsAnimationEnabled) return;

            // Animate only reports completion through a callback, so this source lets the method
            // await the shrink plus its 300 ms pause.
            TaskCompletionSource<bool> taskSource = new TaskCompletionSource<bool>();
            var currentHeight = FrameContainer.Height;
            // For example, a 400 frame with a 100 image, a 10 bar and a 50 button shrinks to 240.
            var endHeight = currentHeight - UpdateImage.Height - LoadingProgress.Height - DownloadButton.Height;

            await Task.WhenAll(LoadingProgress.FadeTo(0),
                               DownloadButton.FadeTo(0),
                               UpdateImage.FadeTo(0));

            FrameContainer.Animate("HideAnimation", d => {
                FrameContainer.HeightRequest = d;
            }, currentHeight, endHeight, length: 250, finished: async (d, b) => {
                await Task.Delay(300);
                taskSource.TrySetResult(true);
            });

            await taskSource.Task;
        }

        async private void OnLogin(object sender, EventArgs e){
            if (sender is Button btn){
                if (Application.Current.Resources["BGColor"] is Color bg){
                    btn.BorderColor = bg;
                    btn.BackgroundColor = bg;
                }
                if (Application.Current.Resources["MsgColor"] is Color color)
                    btn.TextColor = color;

                btn.IsEnabled = false;

                // Each callback is sent to the main thread because it changes controls; for
                // example, i = 37 sets Progress to 0.37 and the text to "37/100".
                await FileHelper.Instance.UpdateProgress((i) => {
                    Device.BeginInvokeOnMainThread(() => {
                        // At 100 or more, the popups close and the bar and text are not updated.
                        if (i >= 100) {
                            CloseAllPopup();
                            return;
                        }

                        var progress = (double)i / 100;
                        LoadingProgress.Progress = progress;
                        btn.Text = $"{i}/{100}";
                    });
                });
            }
        }

        private void OnCloseButtonTapped(object sender, EventArgs e){
            CloseAllPopup();
        }

        async private void CloseAllPopup() {
            var currentHeight = FrameContainer.Height;
            // Unlike the disappearing animation, this does not subtract UpdateImage's height.
            var endHeight = currentHeight - LoadingProgress.Height - DownloadButton.Height;

            await Task.WhenAll(DownloadButton.FadeTo(0), CloseImage.FadeTo(0));

            FrameContainer.Animate("HideAnimation", d => {
                FrameContainer.HeightRequest = d;
            }, currentHeight, endHeight, length: 250, finished: async (d, b) => {
                await Task.Delay(300);
                FrameContainer.HeightRequest = endHeight;
                await PopupNavigation.Instance.PopAllAsync(true);
            });
        }
    }
}
