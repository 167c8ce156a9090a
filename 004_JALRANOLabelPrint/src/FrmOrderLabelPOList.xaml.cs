/*
 * Purchase label printing page: the menu constructor stores the menu, builds the XAML, then binds
 * a new purchase-list view model as the page's binding context.
 */
using JALRANO.Core;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.LabelPrint
{
    /// <summary>
    /// 采购标签打印
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmOrderLabelPOList : FrmOrderLabelMaster
    {
        /// <summary>
        /// Builds only the XAML; no menu, view model or binding context is set.
        /// </summary>
        public FrmOrderLabelPOList()
        {
            InitializeComponent();
        }

        public FrmOrderLabelPOList(UserMenu menu)
        {
            CurrUserMenu = menu;
            InitializeComponent();
            viewModel = new FrmOrderLabelPOListViewModel();
            this.BindingContext = viewModel;
        }
    }
}
