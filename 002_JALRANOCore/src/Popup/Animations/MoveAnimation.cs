/*
 * Holds the timing that all popup animations share, and the slide animation. PopupPage calls
 * Preparing before the page reaches the screen, to move the content off one edge. It then calls
 * Appearing to run the content back to its place, Disappearing to run it off an edge, and
 * Disposing afterwards to reset it. Offset turns a side into a translation as large as the page.
 */
using System.Threading.Tasks;
using JALRANO.Core.Popup.Enums;
using JALRANO.Core.Popup.Interfaces.Animations;
using JALRANO.Core.Popup.Pages;
using Xamarin.Forms;

namespace JALRANO.Core.Popup.Animations
{
    /// <summary>What every popup animation is timed by.</summary>
    public abstract class BaseAnimation : IPopupAnimation
    {
        public uint DurationIn { get; set; } = 200;

        public uint DurationOut { get; set; } = 200;

        public Easing EasingIn { get; set; } = Easing.Linear;

        public Easing EasingOut { get; set; } = Easing.Linear;

        public abstract void Preparing(View content, PopupPage page);

        /// <summary>
        /// Returns translation, scale and opacity to their resting values, so the same content can
        /// be shown again. ScaleAnimation and UserAnimation change these values, so this one reset
        /// covers every subclass.
        /// </summary>
        public virtual void Disposing(View content, PopupPage page)
        {
            content.TranslationX = 0;
            content.TranslationY = 0;
            content.Scale = 1;
            content.Opacity = 1;
        }

        public abstract Task Appearing(View content, PopupPage page);

        public abstract Task Disappearing(View content, PopupPage page);

        /// <summary>Where the content stands off the page when it comes from, or goes to, the given side.</summary>
        protected static Point Offset(MoveAnimationOptions position, PopupPage page)
        {
            // Reads the page's size at the moment of the call. For a page 400 wide and 800 high,
            // Bottom gives (0, 800), which starts the content just below the page. Center, or any
            // other option, gives no offset.
            switch (position)
            {
                case MoveAnimationOptions.Top: return new Point(0, -page.Height);
                case MoveAnimationOptions.Bottom: return new Point(0, page.Height);
                case MoveAnimationOptions.Left: return new Point(-page.Width, 0);
                case MoveAnimationOptions.Right: return new Point(page.Width, 0);
                default: return Point.Zero;
            }
        }
    }

    /// <summary>The content slides in from one side and out to another.</summary>
    public class MoveAnimation : BaseAnimation
    {
        public MoveAnimationOptions PositionIn { get; set; } = MoveAnimationOptions.Bottom;

        public MoveAnimationOptions PositionOut { get; set; } = MoveAnimationOptions.Bottom;

        public override void Preparing(View content, PopupPage page)
        {
            var from = Offset(PositionIn, page);
            content.TranslationX = from.X;
            content.TranslationY = from.Y;
        }

        public override Task Appearing(View content, PopupPage page)
        {
            return content.TranslateTo(0, 0, DurationIn, EasingIn);
        }

        public override Task Disappearing(View content, PopupPage page)
        {
            var to = Offset(PositionOut, page);
            return content.TranslateTo(to.X, to.Y, DurationOut, EasingOut);
        }
    }
}
