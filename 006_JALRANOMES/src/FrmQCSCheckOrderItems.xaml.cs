/*
 * Shows the check items of an incoming-material check order through a view model supplied by its
 * caller, and clears AppData.IsAllowClose whenever it appears with a user menu.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JALRANO.Core;

namespace JALRANO.MES
{
    /// <summary>
    /// 来料检查单检查项目子界面
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmQCSCheckOrderItems : ContentPage
    {
        //界面view模型
        QCSCheckOrderDetailViewModel viewModel;
        //记录当前用户信息
        UserMenu CurrUserMenu;
        //第一次加载
        bool isFirstLoad;

        public FrmQCSCheckOrderItems(UserMenu menu,QCSCheckOrderDetailViewModel _viewModel)
        {
            isFirstLoad = true;

            CurrUserMenu = menu;

            InitializeComponent();

            // The caller's view model instance is bound directly, so changes made through this
            // page reach the caller too.
            BindingContext = viewModel = _viewModel;
        }

        /// <summary>
        /// 界面渲染之前
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (CurrUserMenu != null)
            {
                // This runs on every appearance, not only the first.
                AppData.IsAllowClose = false;

                if (isFirstLoad)
                {
                    isFirstLoad = false;
                }
            }
        }
    }
}
