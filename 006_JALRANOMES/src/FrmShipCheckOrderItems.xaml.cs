/*
 * A Xamarin.Forms page that binds to a ship-check order detail view model passed in by its caller,
 * and clears the shared AppData close flag whenever it appears with a menu.
 */
using JALRANO.Core;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.MES
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmShipCheckOrderItems : ContentPage
    {
        #region MyRegion
        ShipCheckOrderDetailViewModel viewModel;
        UserMenu CurrUserMenu;
        bool isFirstLoad;
        #endregion

        public FrmShipCheckOrderItems(UserMenu menu, ShipCheckOrderDetailViewModel _viewModel)
        {
            isFirstLoad = true;
            CurrUserMenu = menu;
            InitializeComponent();
            // The caller's view model instance is bound directly, so binding changes show up on
            // that same object.
            this.BindingContext = viewModel = _viewModel;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // With a null menu, OnAppearing leaves AppData.IsAllowClose unchanged.
            if (CurrUserMenu != null)
            {
                AppData.IsAllowClose = false;
                if (isFirstLoad)
                {
                    isFirstLoad = false;
                }
            }
        }
    }
}
