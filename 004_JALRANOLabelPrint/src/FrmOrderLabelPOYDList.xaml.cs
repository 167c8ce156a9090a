/*
 * Builds a XAML label-printing page on FrmOrderLabelMaster, which, when given a user menu, stores
 * it and binds a new FrmOrderLabelPOYDListViewModel as the page's data source.
 */
using JALRANO.Core;
using JALRANO.PluginLib;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.LabelPrint
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmOrderLabelPOYDList : FrmOrderLabelMaster
    {
        //初始化FrmInitialize
        public FrmOrderLabelPOYDList()
        {
            // This constructor loads only the XAML layout and sets no menu or view model.
            InitializeComponent();
        }
        public FrmOrderLabelPOYDList(UserMenu menu)
        {
            CurrUserMenu = menu;                       //初始化时进行赋值
            InitializeComponent();
            viewModel = new FrmOrderLabelPOYDListViewModel();
            // Bindings declared in the loaded XAML resolve against this view model.
            BindingContext = viewModel;
        }
    }
}
