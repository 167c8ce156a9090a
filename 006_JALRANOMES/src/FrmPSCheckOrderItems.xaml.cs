/*
 * Xamarin.Forms page bound to a check-order detail view model supplied by its caller; when shown
 * with a menu, it clears the app-wide close flag.
 */
using Xamarin.Forms;

using JALRANO.Core;

namespace JALRANO.MES
{
    public partial class FrmPSCheckOrderItems : ContentPage
    {
        PSCheckOrderDetailViewModel viewModel;
        UserMenu CurrUserMenu;
        bool isFirstLoad = true;
        public FrmPSCheckOrderItems(UserMenu menu, PSCheckOrderDetailViewModel _viewModel)
        {
            CurrUserMenu = menu;
            InitializeComponent();
            // Set after InitializeComponent so bindings declared in the XAML resolve against this
            // view model.
            BindingContext = viewModel = _viewModel;
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // A null menu skips this block and leaves AppData.IsAllowClose unchanged.
            if (CurrUserMenu != null)
            {
                //工序完工检验
                AppData.IsAllowClose = false;
                if (isFirstLoad == true)
                {
                    isFirstLoad = false;                    
                }
            }
        }
        private void TrlListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            
        }
    }
}
