using Xamarin.Forms.Platform.Android;

namespace JALRANO.Client.Droid.Extensions
{
    // Inside JALRANO.Client.Droid the bare name Platform is 001's own class: name the Forms one here.
    using Platform = Xamarin.Forms.Platform.Android.Platform;

    internal static class PlatformExtension
    {
        /// <summary>
        /// Extension for VisualElement that returns IVisualElementRenderer or creates new with its Renderer property's setter method.
        /// </summary>
        /// <returns>Returns IVisualElementRenderer.</returns>
        public static IVisualElementRenderer GetOrCreateRenderer(this Xamarin.Forms.VisualElement bindable)
        {
            var result = Platform.GetRenderer(bindable);
            if (result == null)
            {
                // Only reached when no renderer is attached yet.
                result = Platform.CreateRendererWithContext(bindable, Popup.Context);
                // Storing the new renderer on the element makes later calls return it through
                // GetRenderer, so each element keeps a single renderer instead of getting a fresh
                // one per call.
                Platform.SetRenderer(bindable, result);
            }
            return result;
        }
    }
}
