/*
 * A Xamarin.Forms page that keeps the view model it is given and binds its XAML to that model's
 * ModelBase.
 */
using JALRANO.Utility;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.WMS
{
    /// <summary>
    /// 展示标签详细信息的页面
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class frmlabelmodel : ContentPage
    {
        LabelViewModel _viewModel;

        /// <summary>
        /// 标签详细信息、构造函数
        /// </summary>
        public frmlabelmodel(LabelViewModel model)
        {
            InitializeComponent();

            _viewModel = model;
            // XAML binding paths resolve against ModelBase rather than the view model itself, and
            // a null model throws here.
            this.BindingContext = _viewModel.ModelBase;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}
