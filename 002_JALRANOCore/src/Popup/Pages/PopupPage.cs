/*
 * A content page that PopupNavigation shows above the current page. Its bindable properties hold
 * the page's popup options: closing on a background tap, system padding, keyboard offset and the
 * animation. PopupNavigation drives the animation in a fixed order: PreparingAnimation before the
 * platform adds the page, AppearingAnimation after that, and DisappearingAnimation before the page
 * is removed. Subclasses hook into this sequence through the three virtual methods.
 */
using System.Threading.Tasks;
using JALRANO.Core.Popup.Animations;
using JALRANO.Core.Popup.Interfaces.Animations;
using Xamarin.Forms;

namespace JALRANO.Core.Popup.Pages
{
    /// <summary>
    /// A page shown above the current page through PopupNavigation; the platform (IPopupPlatform) puts it on
    /// the screen and takes it off.
    /// </summary>
    public class PopupPage : ContentPage
    {
        public static readonly BindableProperty CloseWhenBackgroundIsClickedProperty = BindableProperty.Create(nameof(CloseWhenBackgroundIsClicked), typeof(bool), typeof(PopupPage), true);
        public static readonly BindableProperty HasSystemPaddingProperty = BindableProperty.Create(nameof(HasSystemPadding), typeof(bool), typeof(PopupPage), true);
        public static readonly BindableProperty SystemPaddingProperty = BindableProperty.Create(nameof(SystemPadding), typeof(Thickness), typeof(PopupPage), default(Thickness));
        public static readonly BindableProperty BackgroundInputTransparentProperty = BindableProperty.Create(nameof(BackgroundInputTransparent), typeof(bool), typeof(PopupPage), false);
        public static readonly BindableProperty HasKeyboardOffsetProperty = BindableProperty.Create(nameof(HasKeyboardOffset), typeof(bool), typeof(PopupPage), true);
        public static readonly BindableProperty KeyboardOffsetProperty = BindableProperty.Create(nameof(KeyboardOffset), typeof(double), typeof(PopupPage), 0d);
        /// <summary>
        /// defaultValueCreator runs once for each page, so every page gets its own ScaleAnimation
        /// rather than one shared instance. Setting null turns animation off, because the three
        /// animation methods skip a null Animation.
        /// </summary>
        public static readonly BindableProperty AnimationProperty = BindableProperty.Create(nameof(Animation), typeof(IPopupAnimation), typeof(PopupPage), null, defaultValueCreator: b => new ScaleAnimation());
        public static readonly BindableProperty IsAnimationEnabledProperty = BindableProperty.Create(nameof(IsAnimationEnabled), typeof(bool), typeof(PopupPage), true);

        public bool CloseWhenBackgroundIsClicked
        {
            get => (bool)GetValue(CloseWhenBackgroundIsClickedProperty);
            set => SetValue(CloseWhenBackgroundIsClickedProperty, value);
        }

        public bool HasSystemPadding
        {
            get => (bool)GetValue(HasSystemPaddingProperty);
            set => SetValue(HasSystemPaddingProperty, value);
        }

        /// <summary>The room the system bars take; the platform sets it.</summary>
        public Thickness SystemPadding
        {
            get => (Thickness)GetValue(SystemPaddingProperty);
            set => SetValue(SystemPaddingProperty, value);
        }

        public bool BackgroundInputTransparent
        {
            get => (bool)GetValue(BackgroundInputTransparentProperty);
            set => SetValue(BackgroundInputTransparentProperty, value);
        }

        public bool HasKeyboardOffset
        {
            get => (bool)GetValue(HasKeyboardOffsetProperty);
            set => SetValue(HasKeyboardOffsetProperty, value);
        }

        public double KeyboardOffset
        {
            get => (double)GetValue(KeyboardOffsetProperty);
            set => SetValue(KeyboardOffsetProperty, value);
        }

        public IPopupAnimation Animation
        {
            get => (IPopupAnimation)GetValue(AnimationProperty);
            set => SetValue(AnimationProperty, value);
        }

        public bool IsAnimationEnabled
        {
            get => (bool)GetValue(IsAnimationEnabledProperty);
            set => SetValue(IsAnimationEnabledProperty, value);
        }

        /// <summary>True while PopupNavigation takes the page off the screen.</summary>
        public bool IsBeingDismissed { get; internal set; }

        /// <summary>The platform's back key: true when the page keeps itself open.</summary>
        public bool SendBackButtonPressed()
        {
            // Lets code outside the page reach the protected OnBackButtonPressed, so a subclass's
            // override makes the decision.
            return OnBackButtonPressed();
        }

        /// <summary>The back key closes a popup unless the page says otherwise.</summary>
        protected override bool OnBackButtonPressed()
        {
            return false;
        }

        protected virtual void OnAppearingAnimationBegin()
        {
        }

        /// <summary>
        /// Awaited before AppearingAnimation returns, so the task from PushAsync completes only
        /// after this hook has finished.
        /// </summary>
        protected virtual Task OnAppearingAnimationEndAsync()
        {
            return Task.CompletedTask;
        }

        protected virtual Task OnDisappearingAnimationBeginAsync()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// OnAppearingAnimationBegin runs even when nothing animates. OnAppearingAnimationEndAsync
        /// runs only after the appearing animation has finished, so a subclass sees the content at
        /// rest there.
        /// </summary>
        internal async Task AppearingAnimation(bool animate)
        {
            OnAppearingAnimationBegin();
            if (animate && Animation != null && Content != null)
            {
                await Animation.Appearing(Content, this);
            }
            await OnAppearingAnimationEndAsync();
        }

        /// <summary>
        /// Disposing resets the content's translation, scale and opacity, and it runs only after an
        /// animated exit. After an exit without animation, the content is left as it was.
        /// </summary>
        internal async Task DisappearingAnimation(bool animate)
        {
            await OnDisappearingAnimationBeginAsync();
            if (animate && Animation != null && Content != null)
            {
                await Animation.Disappearing(Content, this);
                Animation.Disposing(Content, this);
            }
        }

        /// <summary>
        /// Runs before the page is added to the screen, so the first frame shown is already the
        /// animation's starting state.
        /// </summary>
        internal void PreparingAnimation(bool animate)
        {
            if (animate && Animation != null && Content != null)
            {
                Animation.Preparing(Content, this);
            }
        }
    }
}
