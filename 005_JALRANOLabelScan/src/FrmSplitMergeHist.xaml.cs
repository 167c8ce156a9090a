/*
 * Lists split and merged labels that match Filters, newest update first, 30 at a time. The first
 * appearance counts the matching labels once and then loads page 0. More appends later pages.
 * After each load the page itself sets the empty message and whether More stays available. A
 * tapped row opens its reprint page and passes on this page's ReportID and isCSUpdLabel.
 */
using System;
using System.Threading.Tasks;
using JALRANO.Core;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.LabelScan
{
    /// <summary>
    /// 拆分合并历史: the labels split or merged (VW_SplitPrintLabel) that match <see cref="Filters"/> ("and ..." conditions), with the
    /// count of today's; a row opens FrmSplitMergeLabel, which prints it again.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmSplitMergeHist : ContentPage
    {
        readonly UserMenu CurrUserMenu;
        readonly SplitMergeViewModel _viewModel = new SplitMergeViewModel();
        /// <summary>
        /// Set by the opening page before this page appears; Filters is "and ..." conditions and
        /// ReportID is passed to the reprint page.
        /// </summary>
        public string Filters = "", ReportID = "";
        public bool isCSUpdLabel;
        bool isFirstLoad = true;
        int pageindex;
        const int pagesize = 30;

        public FrmSplitMergeHist(UserMenu userMenu)
        {
            CurrUserMenu = userMenu;
            InitializeComponent();
            BindingContext = _viewModel;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Set on every appearance, so returning from a reprint page leaves closing disallowed
            // again.
            AppData.IsAllowClose = false;
            if (!isFirstLoad) return;
            isFirstLoad = false;
            // The count uses the same filter as the list but runs only on the first appearance, so
            // it is not refreshed by More.
            await _viewModel.GetLabelCount("1 = 1 " + Filters);
            await Loaddata(true);
        }

        async Task Loaddata(bool isRefresh)
        {
            await AppData.ShowWaitForm();
            await _viewModel.GetLabelTrans(isRefresh, "1 = 1 " + Filters, "UpdateTime desc", pageindex, pagesize);
            // Computed from the whole accumulated list, so a later empty page still counts as not
            // empty.
            _viewModel.IsShowEmptyTrlListItems = _viewModel.TrlListItems.Count == 0;
            if (_viewModel.IsShowEmptyTrlListItems) _viewModel.ShowTrlListItemsMsg = "什么数据都没有找到！";
            // More stays on only while every page came back full: with pageindex 1, exactly 60
            // rows means more may follow, while 45 means the end.
            _viewModel.IsMore = _viewModel.TrlListItems.Count == (pageindex + 1) * pagesize;
            await AppData.CloseWaitForm();
        }

        async void BtnMore_Clicked(object sender, EventArgs e)
        {
            pageindex++;
            await Loaddata(false);
        }

        async void TrlListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (!(e.Item is SplitMergeLabel item)) return;
            // The row goes to FrmSplitMergeLabel together with the report and label-update
            // settings loaded by the calling page.
            var page = new FrmSplitMergeLabel(CurrUserMenu, item) { ReportID = ReportID, isCSUpdLabel = isCSUpdLabel, Title = $"{Title}{await AppData.session.GetWord("Detail")}" };
            await Navigation.PushAsync(page);
            ((ListView)sender).SelectedItem = null;
        }
    }
}
