/*
 * Shows a paged history of label moves. When the page is opened from a menu, its first appearance
 * shows a wait form, loads the order-status list and the user's page size, then asks the view
 * model for history rows of that menu's move function, newest number first. Tapping a row opens a
 * detail page for that item.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JALRANO.Utility;
using JALRANO.Core;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace JALRANO.WMS
{
    /// <summary>
    /// 标签移库历史记录单
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmLabelHist : ContentPage
    {
        bool isFirstLoad = true;
        private LabelViewModel _viewModel;
        public int pageSize = 30;
        /// <summary>
        /// Appended verbatim after the function condition, so a non-empty value must begin with a
        /// connective such as "and".
        /// </summary>
        public string Filters = "";
        private UserMenu CurrUserMenu;

        /// <summary>
        /// 标签移库历史记录单
        /// </summary>
        public FrmLabelHist(LabelViewModel model)
        {
            InitializeComponent();
            BindingContext = _viewModel = model;
        }

        private int idx;

        public FrmLabelHist(UserMenu menu)
        {
            CurrUserMenu = menu;
            InitializeComponent();
            _viewModel = new LabelViewModel();
            BindingContext = _viewModel;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Pages built from a view model have no menu, so they skip both the close flag and the
            // initial load.
            if (CurrUserMenu != null)
            {
                AppData.IsAllowClose = false;
                if (isFirstLoad)
                {
                    isFirstLoad = false;
                    await InitFrm();
                }
            }
        }

        private async Task InitFrm()
        {
            await AppData.ShowWaitForm();
            await AppData.session.GetListBox("WMS_TranOrderStatus");
            string s = await AppData.session.GetUserSetting("PageSize");
            pageSize = s.ConvertTo<int>(pageSize);
            // ContinueWith runs whether the load succeeds or faults, so the wait form is closed
            // either way, on the UI context.
            await _viewModel.ExecuteGetHistCommand(true, $"FuncType in (select top 1 Value from SYS_FuncD with(nolock) where FuncID = '{SqlEscape(CurrUserMenu.FuncID)}' and FuncType = 'MoveCode') {Filters}", "Number Desc", idx, pageSize).ContinueWith(async (a) =>
            {
                await AppData.CloseWaitForm();
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        private static string SqlEscape(object value)
        {
            // Doubles single quotes so the value stays inside its SQL string literal; for example,
            // a'b becomes a''b.
            return Convert.ToString(value)?.Replace("'", "''");
        }

        private async void TrlListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null)
                return;
            // A second tap during navigation is ignored, so no duplicate detail page is pushed.
            if (IsBusy)
                return;
            IsBusy = true;
            var pg = new FrmTranLabel(CurrUserMenu, e.Item);
            string Detail = await AppData.session.GetMsg("Detail");
            pg.Title = $"{Title}{Detail}";
            await Navigation.PushAsync(pg);
            ((ListView)sender).SelectedItem = null;
            IsBusy = false;
        }
    }
}
