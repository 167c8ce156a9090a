/*
 * Keeps the app's one list of open popups and moves pages on and off the screen through the
 * registered IPopupPlatform, on the main thread. Push adds the page to the list at once, then
 * prepares, adds and animates it. Removing animates the page out, removes it from the platform and
 * only then drops it from the list. Pop and PopAll work from the top, newest first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JALRANO.Core.Popup.Contracts;
using JALRANO.Core.Popup.Pages;
using Xamarin.Forms;

namespace JALRANO.Core.Popup.Services
{
    /// <summary>
    /// The popup stack of the app. Pages go to the screen through the IPopupPlatform that the platform
    /// head registers with DependencyService.
    /// </summary>
    public static class PopupNavigation
    {
        static readonly Lazy<IPopupNavigation> instance = new Lazy<IPopupNavigation>(() => new PopupNavigationImpl());

        public static IPopupNavigation Instance => instance.Value;

        class PopupNavigationImpl : IPopupNavigation
        {
            readonly List<PopupPage> popupStack = new List<PopupPage>();

            public IReadOnlyList<PopupPage> PopupStack => popupStack;

            /// <summary>
            /// Looked up again on every use. When nothing is registered, the failure comes here
            /// with a message.
            /// </summary>
            static IPopupPlatform Platform => DependencyService.Get<IPopupPlatform>()
                ?? throw new InvalidOperationException("No IPopupPlatform is registered: the platform head must register one.");

            static bool CanBeAnimated(bool animate, PopupPage page)
            {
                // Animation needs all three: the caller asks for it, the page allows it, and the
                // platform reports system animations as on.
                return animate && page.IsAnimationEnabled && Platform.IsSystemAnimationEnabled;
            }

            public Task PushAsync(PopupPage page, bool animate = true)
            {
                if (popupStack.Contains(page))
                {
                    throw new InvalidOperationException("The page has been pushed already. Pop or remove the page before to push it again");
                }
                // The page is listed before the main-thread work runs, so pushing it a second time
                // hits the Contains check even before the first push has shown it.
                popupStack.Add(page);
                return Device.InvokeOnMainThreadAsync(async () =>
                {
                    animate = CanBeAnimated(animate, page);
                    page.PreparingAnimation(animate);
                    await Platform.AddAsync(page);
                    await page.AppearingAnimation(animate);
                });
            }

            public Task PopAsync(bool animate = true)
            {
                return Device.InvokeOnMainThreadAsync(async () =>
                {
                    if (popupStack.Count == 0)
                    {
                        throw new IndexOutOfRangeException("No Page in PopupStack");
                    }
                    await RemovePageAsync(popupStack.Last(), animate);
                });
            }

            public Task PopAllAsync(bool animate = true)
            {
                return Device.InvokeOnMainThreadAsync(async () =>
                {
                    // Works on a reversed copy of the list because each removal changes
                    // popupStack. Pages close one after another, topmost first.
                    foreach (var page in popupStack.AsEnumerable().Reverse().ToList())
                    {
                        await RemovePageAsync(page, animate);
                    }
                });
            }

            public Task RemovePageAsync(PopupPage page, bool animate = true)
            {
                return Device.InvokeOnMainThreadAsync(async () =>
                {
                    if (!popupStack.Contains(page))
                    {
                        throw new InvalidOperationException("The page has not been pushed yet or has been removed already");
                    }
                    // A page that is already being dismissed is skipped, so a second pop during
                    // its exit animation returns without removing it twice.
                    if (page.IsBeingDismissed)
                    {
                        return;
                    }
                    page.IsBeingDismissed = true;
                    try
                    {
                        animate = CanBeAnimated(animate, page);
                        await page.DisappearingAnimation(animate);
                        await Platform.RemoveAsync(page);
                        // The page leaves the list only after the platform has removed it. If a
                        // step throws, the page stays listed and the finally clears the flag, so
                        // it can be removed again.
                        popupStack.Remove(page);
                    }
                    finally
                    {
                        page.IsBeingDismissed = false;
                    }
                });
            }
        }
    }
}
