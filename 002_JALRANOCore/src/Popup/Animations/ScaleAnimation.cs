/*
 * Combines the slide with a zoom and a fade. Preparing puts the content at PositionIn's offset, at
 * scale ScaleIn and fully transparent. Appearing runs translation, scale and opacity back to rest
 * together, and Disappearing runs them to PositionOut's offset, to ScaleOut and to transparent.
 * With the Center defaults, only the zoom and the fade are seen.
 */
using System.Threading.Tasks;
using JALRANO.Core.Popup.Enums;
using JALRANO.Core.Popup.Pages;
using Xamarin.Forms;

namespace JALRANO.Core.Popup.Animations
{
    /// <summary>The content grows in from ScaleIn (from PositionIn's side) and shrinks out to ScaleOut, fading.</summary>
    public class ScaleAnimation : BaseAnimation
    {
        public MoveAnimationOptions PositionIn { get; set; } = MoveAnimationOptions.Center;

        public MoveAnimationOptions PositionOut { get; set; } = MoveAnimationOptions.Center;

        public double ScaleIn { get; set; } = 0.8;

        public double ScaleOut { get; set; } = 0.8;

        public override void Preparing(View content, PopupPage page)
        {
            var from = Offset(PositionIn, page);
            content.TranslationX = from.X;
            content.TranslationY = from.Y;
            content.Scale = ScaleIn;
            content.Opacity = 0;
        }

        public override Task Appearing(View content, PopupPage page)
        {
            // Task.WhenAll ends when the last of the three runs ends. The fade is given no easing,
            // so it is always linear.
            return Task.WhenAll(content.TranslateTo(0, 0, DurationIn, EasingIn), content.ScaleTo(1, DurationIn, EasingIn), content.FadeTo(1, DurationIn));
        }

        public override Task Disappearing(View content, PopupPage page)
        {
            var to = Offset(PositionOut, page);
            return Task.WhenAll(content.TranslateTo(to.X, to.Y, DurationOut, EasingOut), content.ScaleTo(ScaleOut, DurationOut, EasingOut), content.FadeTo(0, DurationOut));
        }
    }
}
