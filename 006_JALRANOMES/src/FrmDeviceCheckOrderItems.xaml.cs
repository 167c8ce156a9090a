/*
 * Shows a XAML page bound to a device check order detail view model and user menu passed in by the
 * caller. Whenever the page appears with a menu set, it sets the shared AppData.IsAllowClose flag
 * to false, and it clears the first-load flag on the first such appearance.
 */
using JALRANO.Core;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace JALRANO.MES
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmDeviceCheckOrderItems : ContentPage
    {
        DeviceCheckOrderDetailViewModel viewModel;
        UserMenu CurrUserMenu;
        bool isFirstLoad;
        #region 初始化
        public FrmDeviceCheckOrderItems(UserMenu menu,DeviceCheckOrderDetailViewModel _viewModel)
        {
                        isFirstLoad = true;
            CurrUserMenu = menu;
            InitializeComponent();
            // The caller's instance is both stored and used as BindingContext, so bindings reflect
            // that same object.
            BindingContext = viewModel = _viewModel;
        }
        #endregion
        #region 页面呈现时执行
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
        #endregion

       

      
        #region 监控事件
        private void TrlListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
        }
        #endregion
    }
}
