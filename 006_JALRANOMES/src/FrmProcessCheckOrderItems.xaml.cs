/*
 * Displays a check order's detail items as a Xamarin.Forms page, binding its XAML to the view
 * model supplied by the caller.
 */
using JALRANO.Core;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.MES
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmProcessCheckOrderItems : ContentPage
    {
        CheckOrderDetailViewModel viewModel = null;
        UserMenu CurrUserMenu = null;
        bool isFirstLoad = false;
        public FrmProcessCheckOrderItems(UserMenu menu, CheckOrderDetailViewModel _viewModel)
        {
            isFirstLoad = true;

            CurrUserMenu = menu;
            InitializeComponent();
            // The view model becomes the binding context only after InitializeComponent has built
            // the XAML elements, and it is also kept in the viewModel field.
            this.BindingContext = viewModel = _viewModel;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (CurrUserMenu != null)
            {
                // This runs on every appearance when a menu was given; with a null menu,
                // AppData.IsAllowClose keeps whatever value it had.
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
