/*
 * Fades only. Preparing makes the content transparent, Appearing fades it in over DurationIn and
 * Disappearing fades it out over DurationOut. Position and scale are left alone.
 */
using System.Threading.Tasks;
using JALRANO.Core.Popup.Pages;
using Xamarin.Forms;

namespace JALRANO.Core.Popup.Animations
{
    /// <summary>The app's own popup animation: the content fades in and out.</summary>
    public class UserAnimation : BaseAnimation
    {
        public override void Preparing(View content, PopupPage page)
        {
            content.Opacity = 0;
        }

        public override Task Appearing(View content, PopupPage page)
        {
            return content.FadeTo(1, DurationIn, EasingIn);
        }

        public override Task Disappearing(View content, PopupPage page)
        {
            return content.FadeTo(0, DurationOut, EasingOut);
        }
    }
}
