/*
 * A compiled XAML page whose bindings read from the ModelBase of the LabelViewModel handed to its
 * constructor.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.LabelScan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmlabelmodel : ContentPage
    {
        LabelViewModel _viewModel;

        public frmlabelmodel(LabelViewModel model)
        {
            InitializeComponent();
            _viewModel = model;
            // XAML bindings on this page resolve against ModelBase, not against the view model
            // object itself.
            this.BindingContext = _viewModel.ModelBase;
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}
