using Android.Content;
using Xamarin.Forms.Platform.Android;

namespace JALRANO.Client.Droid.Renderers
{
    /// <summary>
    /// The renderer of a popup page (Rg.Plugins.Popup's PopupPageRenderer): a page renderer whose
    /// view PopupPlatformDroid puts on the window; the page appears when it is attached.
    /// </summary>
    public class PopupPageRenderer : PageRenderer
    {
        public PopupPageRenderer(Context context) : base(context)
        {
        }
    }
}
