/*
 * Report print page that only loads its XAML layout and has no other behaviour.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;





namespace JALRANO.Utility
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmreportprint : ContentPage
    {
        public frmreportprint()
        {
            InitializeComponent();
        }
 

    }
}
