/*
 * Shows a green or red message popup that removes itself through PopupNavigation once it appears.
 * The parameterless constructor keeps the 2000 ms delay, while the message constructor sets
 * timeHide, whose default of 0 closes the popup right away.
 */
using JALRANO.Core.Popup.Services;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.Core
{
    public partial class SucessPopup : JALRANO.Core.Popup.Pages.PopupPage
    {

        int timeSpan = 2000;
        public SucessPopup()
        {
            InitializeComponent();
            slBG.BackgroundColor = Color.Green;
            lblMsg.Text = "Sucessed";
        }
        public SucessPopup(string msg, int timeHide = 0, bool isSucessed = true)
        {
            InitializeComponent();
            lblMsg.Text = msg;
            timeSpan = timeHide;
            if (isSucessed)
            {
                slBG.BackgroundColor = Color.Green;
            }
            else
            {
                slBG.BackgroundColor = Color.Red;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The close is started but not awaited, so OnAppearing returns at once.
            HidePopup();
        }
        public void SetContent(string strContent)
        {
            // The label update goes to the main thread, so callers may be on any thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                lblContent.Text = strContent;
            });
        }
        public async void HidePopup()
        {
            // A zero or negative delay skips the wait.
            if (timeSpan > 0)
            {
                await Task.Delay(timeSpan);
            }
            await PopupNavigation.Instance.RemovePageAsync(this, true);
        }
    }
}
