using System;
using System.Threading.Tasks;
using Android.App;
using Android.Views;
using JALRANO.Client.Droid.Extensions;
using JALRANO.Core.Popup.Contracts;
using JALRANO.Core.Popup.Pages;
using XApplication = Xamarin.Forms.Application;
using XFPlatform = Xamarin.Forms.Platform.Android.Platform;

namespace JALRANO.Client.Droid.Impl
{
    /// <summary>
    /// The popup library's platform on Android (the part of Rg.Plugins.Popup that was missing): a
    /// popup page's renderer view is added to the activity window's decor view, above the Forms
    /// content, and is removed when the page is popped.
    /// </summary>
    public class PopupPlatformDroid : IPopupPlatform
    {
        private static ViewGroup DecorView => (Popup.Context as Activity)?.Window?.DecorView as ViewGroup;

        public event EventHandler OnInitialized
        {
            add => Popup.OnInitialized += value;
            remove => Popup.OnInitialized -= value;
        }

        public bool IsInitialized => Popup.IsInitialized;

        public bool IsSystemAnimationEnabled => true;

        public Task AddAsync(PopupPage page)
        {
            page.Parent = XApplication.Current;
            var renderer = page.GetOrCreateRenderer();
            DecorView?.AddView(renderer.View);
            return Task.CompletedTask;
        }

        public Task RemoveAsync(PopupPage page)
        {
            var renderer = XFPlatform.GetRenderer(page);
            if (renderer != null)
            {
                DecorView?.RemoveView(renderer.View);
                renderer.Dispose();
                page.Parent = null;
            }
            return Task.CompletedTask;
        }
    }
}
