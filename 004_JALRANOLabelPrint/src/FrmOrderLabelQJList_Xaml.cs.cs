/*
 * XAML code-behind page deriving from FrmOrderLabelMaster; the menu constructor also binds a new
 * list view model.
 */
using JALRANO.Core;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.LabelPrint
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmOrderLabelQJList : FrmOrderLabelMaster
    {
        /// <summary>
        /// This constructor builds the controls but sets no view model or BindingContext.
        /// </summary>
        public FrmOrderLabelQJList()
        {

            InitializeComponent();
        }

        public FrmOrderLabelQJList(UserMenu menu)
        {
            CurrUserMenu = menu;
            InitializeComponent();

            // The same new instance is stored in the inherited field and set as BindingContext.
            viewModel = new FrmOrderLabelQJListViewModel();
            BindingContext = viewModel;
        }
    }
}
