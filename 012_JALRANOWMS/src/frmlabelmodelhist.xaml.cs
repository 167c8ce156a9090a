/*
 * A Xamarin.Forms page whose XAML bindings resolve against a LabelViewModel passed in by the
 * caller.
 */
using JALRANO.Utility;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.WMS
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmlabelmodelhist : ContentPage
    {
        private LabelViewModel _viewModel;

        public frmlabelmodelhist(LabelViewModel model)
        {
            InitializeComponent();
            // Runs after InitializeComponent, so the XAML elements exist before they bind; the
            // field and BindingContext hold the same instance.
            this.BindingContext = this._viewModel = model;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}
