/*
 * Shows a short message popup that takes itself off the popup navigation stack after a delay. The
 * message constructor styles it: errors slide in and out at the top with the ErrorColor resource,
 * other messages at the bottom with SucessColor. OnAppearing starts the timer, so the delay counts
 * from display, not construction.
 */
using JALRANO.Core.Popup.Pages;
using JALRANO.Core.Popup.Services;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.Core
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AlterPopup : PopupPage
    {
        const int _defaultTimeSpan = 2000;
        /// <summary>
        /// Milliseconds before removal; stays 2000 unless a positive timeHide is passed, e.g.
        /// timeHide 0 or -5 keeps 2000.
        /// </summary>
        int timeSpan = _defaultTimeSpan;

        public AlterPopup()
        {
            InitializeComponent();
        }

        public AlterPopup(string msg, int timeHide = 0, bool isError = true)
        {
            InitializeComponent();
            lblMsg.Text = msg;
            if (timeHide > 0)
                timeSpan = timeHide;
            if (isError)
            {
                slBG.VerticalOptions = LayoutOptions.Start;
                animation.PositionOut = Popup.Enums.MoveAnimationOptions.Top;
                animation.PositionIn = Popup.Enums.MoveAnimationOptions.Top;
                // The background changes only if the resource holds a Color; otherwise the XAML
                // background stays.
                var errorColor = Application.Current.Resources["ErrorColor"];
                if (errorColor is Color color)
                    slBG.BackgroundColor = color;
            }
            else
            {
                slBG.VerticalOptions = LayoutOptions.End;

                animation.PositionOut = Popup.Enums.MoveAnimationOptions.Bottom;
                animation.PositionIn = Popup.Enums.MoveAnimationOptions.Bottom;

                var sucessColor = Application.Current.Resources["SucessColor"];
                if (sucessColor is Color color)
                    slBG.BackgroundColor = color;

            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Not awaited, so appearing finishes at once while the delay runs.
            HidePopup();
        }

        #region Public Methods

        /// <summary>
        /// Thiết lập nội dung thông báo
        /// </summary>
        /// <param name="strContent">Nội dung thông điệp</param>
        public void SetContent(string strContent)
        {
            // Runs the label update on the UI thread, so callers on background threads can use it.
            Device.BeginInvokeOnMainThread(() =>
            {
                lblContent.Text = strContent;
            });
        }


        #endregion

        public async void HidePopup()
        {
            if (timeSpan > 0)
                await Task.Delay(timeSpan);
            await PopupNavigation.Instance.RemovePageAsync(this, true);
        }
    }
}
