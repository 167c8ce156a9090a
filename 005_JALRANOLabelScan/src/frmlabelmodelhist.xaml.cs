/*
 * A Xamarin.Forms page that shows a caller-supplied LabelViewModel through its compiled XAML
 * bindings.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.LabelScan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmlabelmodelhist : ContentPage
    {
        LabelViewModel _viewModel = null;

        public frmlabelmodelhist(LabelViewModel model)
        {
            InitializeComponent();

            // The field and BindingContext hold the same instance, so code-behind and bindings
            // share one model.
            BindingContext = _viewModel = model;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}
