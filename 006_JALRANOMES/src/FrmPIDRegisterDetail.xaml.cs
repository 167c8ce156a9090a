/*
 * Displays a caller-supplied collection of PID register details in a list view on a Xamarin.Forms
 * page.
 */
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.MES
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmPIDRegisterDetail : ContentPage
    {
        public FrmPIDRegisterDetail(ObservableCollection<PIDRegisterDetail> detailPID)
        {
            InitializeComponent();
            // Binding the observable collection itself lets later caller changes to it refresh the
            // list automatically.
            listView.ItemsSource = detailPID;

        }
    }
}
