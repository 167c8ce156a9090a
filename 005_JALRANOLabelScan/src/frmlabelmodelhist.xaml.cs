using Microsoft.CSharp.RuntimeBinder;
using JALRANO.LabelScan.Code;
using JALRANO.LabelScan.UserTask;
using JALRANO.LabelScan.UserMessage;
using JALRANO.TencentAILab.Tool;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using JALRANO.CustomControl;
using JALRANO.CustomControl.OSD;

namespace JALRANO.LabelScan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmlabelmodelhist : ContentPage
    {
        LabelViewModel _viewModel = null;

        public frmlabelmodelhist(LabelViewModel model)
        {
            InitializeComponent();

            // The page's XAML binds ModelHist, IsShowEmptyModelHist and ShowEmptyModelHistMsg to
            // this model, so it must expose them.
            BindingContext = _viewModel = model;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}
