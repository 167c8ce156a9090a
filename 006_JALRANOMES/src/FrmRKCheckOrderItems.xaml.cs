/*
 * A Xamarin.Forms page that binds a given detail view model to its controls and, on each
 * appearance when a menu was passed in, sets AppData.IsAllowClose to false.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JALRANO.Core;
namespace JALRANO.MES
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmRKCheckOrderItems : ContentPage
    {
        RKCheckOrderDetailViewModel viewModel;
        UserMenu CurrUserMenu;
        bool isFirstLoad;
        public FrmRKCheckOrderItems(UserMenu menu, RKCheckOrderDetailViewModel _viewModel)
        {
            // Set true here and cleared only by the first appearance with a non-null menu.
            isFirstLoad = true;
            CurrUserMenu = menu;
            InitializeComponent();
            // The field and the bindings share the same view model instance.
            BindingContext = viewModel = _viewModel;
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (CurrUserMenu != null)
            {
                AppData.IsAllowClose = false;
                if (isFirstLoad)
                {
                    isFirstLoad = false;

                }
            }
        }
        void TrlListView_ItemTapped(System.Object sender, Xamarin.Forms.ItemTappedEventArgs e)
        {
        }
    }
}
