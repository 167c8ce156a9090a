/*
 * Xamarin.Forms page showing a patrol check order's detail items, with XAML bound to a view model
 * the caller supplies. Each appearance with a menu set sets AppData.IsAllowClose to false.
 */
using JALRANO.Core;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.MES
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmPatrolTaskItems : ContentPage
    {

        PatrolCheckOrderDetailViewModel viewModel;
        /// <summary>
        /// 当前页面菜单
        /// </summary>
        UserMenu CurrUserMenu;
        /// <summary>
        /// 是否第一次加载
        /// </summary>
        bool isFirstLoad;
        public FrmPatrolTaskItems(UserMenu menu, PatrolCheckOrderDetailViewModel _viewModel)
        {
            isFirstLoad = true;
            CurrUserMenu = menu;
            InitializeComponent();
            // The view model is kept in a field and set as BindingContext after
            // InitializeComponent, so the XAML bindings resolve against it.
            BindingContext = viewModel = _viewModel;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (CurrUserMenu != null)
            {
                AppData.IsAllowClose = false;
                // Only the first appearance enters here, since the flag is then cleared.
                if (isFirstLoad)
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
