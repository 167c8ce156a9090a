using JALRANO.Core;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.MES
{
    /// <summary>One PID registration, new (the list's toolbar) or tapped in FrmPIDRegisterList.</summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmPIDRegisterEdit : ContentPage
    {
        UserMenu CurrUserMenu;

        public FrmPIDRegisterEdit(UserMenu menu, PIDRegister register)
        {
            CurrUserMenu = menu;
            InitializeComponent();
            BindingContext = register;
        }
    }
}
