/*
 * Shows special check order items on a page bound to a caller-supplied view model; each time the
 * page appears with a menu, it sets the shared AppData.IsAllowClose flag to false.
 */
using JALRANO.Core;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JALRANO.Utility;

namespace JALRANO.MES
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmSpecialCheckOrderItems : ContentPage
    { 
        SpecialCheckOrderDetailViewModel viewModel;
        UserMenu CurrUserMenu;
        bool isFirstLoad = true;
        public FrmSpecialCheckOrderItems(UserMenu menu,SpecialCheckOrderDetailViewModel _viewModel)
        {
            CurrUserMenu = menu;
            InitializeComponent();

            // The field and BindingContext hold the same view model instance that was passed in.
            BindingContext = viewModel = _viewModel;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // With a null menu, both flags are left unchanged.
            if (CurrUserMenu != null)
            {
                AppData.IsAllowClose = false;
                if (isFirstLoad)
                {
                    // Cleared on the first appearance only.
                    isFirstLoad = false;
                }
            }
        }
        void TrlListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
        }
    }
}
