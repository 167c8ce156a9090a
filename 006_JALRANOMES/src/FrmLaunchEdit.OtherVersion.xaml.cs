/*
 * Xamarin.Forms page code-behind whose XAML is compiled at build time.
 */
using JALRANO.Components;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.MES
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmLaunchEdit : ContentPage
    {
        public FrmLaunchEdit()
        {
            // Creates the controls declared in the page's XAML.
            InitializeComponent();
        }
    }
}
