/*
 * Pages through label transactions that match Filters. When the page is built with a UserMenu, its
 * first appearance loads page 0 under a wait form, and More appends the next page of 30 rows. When
 * the page is built with a shared LabelViewModel, it queries nothing and shows the rows that model
 * already holds. Tapping a row opens its detail page, titled after this page.
 */
using System;
using System.Threading.Tasks;
using JALRANO.Core;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.LabelScan
{
    /// <summary>
    /// 操作历史: the transactions of a label (the tab of FrmLabel, filled by LabelViewModel.GetLabels), or those that match
    /// <see cref="Filters"/> ("and ..." conditions on VW_TransLabel); a row opens FrmTranLabel.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmLabelHist : ContentPage
    {
        /// <summary>
        /// Either handed in by the label page or created here; TrlListItems on it is the bound
        /// list.
        /// </summary>
        readonly LabelViewModel _viewModel;
        readonly UserMenu CurrUserMenu;
        public string Filters = "";
        bool isFirstLoad = true;
        int pageindex;
        const int pagesize = 30;

        public FrmLabelHist(LabelViewModel model)
        {
            InitializeComponent();
            BindingContext = _viewModel = model;
        }

        public FrmLabelHist(UserMenu userMenu)
        {
            CurrUserMenu = userMenu;
            InitializeComponent();
            BindingContext = _viewModel = new LabelViewModel();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // The model-only constructor leaves CurrUserMenu null, so that tab never loads here;
            // later appearances do not reload either.
            if (CurrUserMenu == null || !isFirstLoad) return;
            isFirstLoad = false;
            AppData.IsAllowClose = false;
            await Loaddata(true);
        }

        async Task Loaddata(bool isRefresh)
        {
            await AppData.ShowWaitForm();
            // Filters holds "and ..." conditions, so the leading "1 = 1 " keeps the where clause
            // valid when Filters is empty.
            await _viewModel.GetLabelTrans(isRefresh, "1 = 1 " + Filters, pageindex, pagesize);
            await AppData.CloseWaitForm();
        }

        async void BtnMore_Clicked(object sender, EventArgs e)
        {
            // The page index rises before the load, and isRefresh is false, so the new page is
            // appended to the rows already shown.
            pageindex++;
            await Loaddata(false);
        }

        async void TrlListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (!(e.Item is Label item)) return;
            // The detail page title is this page's title followed by the localized word for
            // Detail.
            var page = new FrmTranLabel(CurrUserMenu, item) { Title = $"{Title}{await AppData.session.GetWord("Detail")}" };
            await Navigation.PushAsync(page);
            ((ListView)sender).SelectedItem = null;
        }
    }
}
