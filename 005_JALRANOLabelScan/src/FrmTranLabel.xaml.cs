/*
 * A Xamarin.Forms page that binds to the Label passed as its key, or to a new one otherwise, and
 * turns off AppData.IsAllowClose each time it appears.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JALRANO.Core;

namespace JALRANO.LabelScan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmTranLabel : ContentPage
    {
        UserMenu CurrUserMenu;
        Label item;
        public FrmTranLabel(UserMenu userMenu, object key)
        {
            isFirstLoad = true;

            CurrUserMenu = userMenu;
            InitializeComponent();
            // A null key or a key of another type falls through to a new Label, so this
            // constructor always sets a binding context.
            if (key is Label)
            {
                BindingContext = item = key as Label;
            }
            else
            {
                BindingContext = item = new Label ();
            }
        }
        bool isFirstLoad = true;
        public FrmTranLabel()
        {
            InitializeComponent();
            BindingContext = item;
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // This runs on every appearance, not only the first.
            AppData.IsAllowClose = false;
            if (isFirstLoad)
            {
                isFirstLoad = false;
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }
    }
}
