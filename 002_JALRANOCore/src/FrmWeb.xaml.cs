/*
 * A page holding one WebView. SetUrl hands it a string, which Xamarin.Forms turns into a URL
 * source that the WebView loads.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.Core
{
    /// <summary>
    /// 网页浏览
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmWeb : ContentPage
    {
        public FrmWeb()
        {
            InitializeComponent();
        }

        public void SetUrl(string url)
        {
            webView.Source = url;
        }
    }
}
