/*
 * Builds a two-tab label screen whose tabs, a base page and a history page, share one
 * LabelViewModel that is also the page's binding context. A scan button opens a FrmScan popup, and
 * each scanned result is passed to the base tab's InputLabelID. A label ID given to the
 * constructor takes that same InputLabelID path, queued on the main thread. On first appearance
 * the page sets up the scan button and focuses the base tab.
 */
using JALRANO.Core;
using JALRANO.Core.Popup.Pages;
using JALRANO.Core.Popup.Services;
using Newtonsoft.Json;
using Plugin.NFC;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.LabelScan
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmLabel : TabbedPage
    {
        /// <summary>
        /// One instance is handed to both tabs, so changes made through either tab land on the same
        /// state.
        /// </summary>
        LabelViewModel _viewModel;
        FrmLabelBase pagebase;
        FrmLabelHist lhist;

        /// <summary>
        /// OnAppearing runs each time the page is shown, so this flag keeps the button setup and
        /// focus to the first showing.
        /// </summary>
        bool isFirstLoad = true;
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            if (isFirstLoad == true)
            {
                isFirstLoad = false;
                await PageLanguage.InitBarButton(this.btnScan, "scanlable", "");
                pagebase.Focus();
            }
        }

        private async void btnScan_Clicked(object sender, EventArgs e)
        {

            FrmScan p = new FrmScan();
            //set the function after scannning barcode.
            p.OnScaned += new JALRANO.Core.FrmScan.OnEventHandler(async (result) =>
            {
                await pagebase.InputLabelID(result);
            });
            await PopupNavigation.Instance.PushAsync(p, true);
        }

        public FrmLabel()
        {
            InitializeComponent();
            _viewModel = new LabelViewModel();
            this.BindingContext = _viewModel;


            _viewModel.IsShowSearch = false;
            _viewModel.IsMore = false;
           
            pagebase = new FrmLabelBase(_viewModel);
            this.Children.Add(pagebase);

            lhist = new FrmLabelHist(_viewModel);
            this.Children.Add(lhist);
        }


        /// <summary>
        /// Left empty by the parameterless constructor, which also never assigns the view model's
        /// Func_ID.
        /// </summary>
        string Func_ID = "";
        public FrmLabel(UserMenu userMenu)
        {
            InitializeComponent();
            Func_ID = userMenu.Func_ID;
            _viewModel = new LabelViewModel();
            this.BindingContext = _viewModel;


            _viewModel.IsShowSearch = false;
            _viewModel.IsMore = false;
            _viewModel.Func_ID = Func_ID;

            pagebase = new FrmLabelBase(_viewModel);
            this.Children.Add(pagebase);

            lhist = new FrmLabelHist(_viewModel);
            this.Children.Add(lhist);
        }


        public FrmLabel(UserMenu userMenu, string labelid)
        {
            InitializeComponent();
            Func_ID = userMenu.Func_ID;
            _viewModel = new LabelViewModel();
            this.BindingContext = _viewModel;


            _viewModel.IsShowSearch = false;
            _viewModel.IsMore = false;
            _viewModel.Func_ID = Func_ID;
            pagebase = new FrmLabelBase(_viewModel);
            this.Children.Add(pagebase);

            lhist = new FrmLabelHist(_viewModel);
            this.Children.Add(lhist);
            // A constructor cannot await, so the input is queued to run after construction, once
            // both tabs have been added.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await pagebase.InputLabelID(labelid);
            });
        }
    }
}
