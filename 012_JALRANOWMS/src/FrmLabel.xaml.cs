/*
 * Shows a label as two tabs, a main page and a history page, that share one view model. A label
 * can be loaded three ways: by an id passed to the constructor, by a scan from the popup scanner,
 * or by the main tab on its own. Both routes shown here go through the main tab's GetData. The
 * scan button's setup runs the first time the page appears.
 */
using JALRANO.Core;
using JALRANO.Core.Popup.Pages;
using JALRANO.Utility;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;

namespace JALRANO.WMS
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmLabel : TabbedPage
    {
        /// <summary>
        /// Used as this page's binding context and handed to both child tabs, so all three work on
        /// the same state.
        /// </summary>
        LabelViewModel _viewModel;
        FrmLabelBase pagebase;
        FrmLabelHist lhist;
        public frmlabelmodel model;
        public frmlabelmodelhist modelhist;
        public FrmLabel()
        {
            isFirstLoad = true;
            InitializeComponent();
            this.BindingContext = _viewModel = new LabelViewModel();
            pagebase = new FrmLabelBase(_viewModel);
            this.Children.Add(pagebase);
            lhist = new FrmLabelHist(_viewModel);
            this.Children.Add(lhist);
        }
        public FrmLabel(UserMenu userMenu)
        {
            isFirstLoad = true;
            InitializeComponent();
            this.BindingContext = _viewModel = new LabelViewModel();

            pagebase = new FrmLabelBase( _viewModel);
            this.Children.Add(pagebase);
            lhist = new FrmLabelHist(_viewModel);
            this.Children.Add(lhist);
        }
        public FrmLabel(UserMenu userMenu,string labelid)
        {
            isFirstLoad = true;
            InitializeComponent();
            this.BindingContext = _viewModel = new LabelViewModel();

            pagebase = new FrmLabelBase(_viewModel);
            this.Children.Add(pagebase);
            lhist = new FrmLabelHist(_viewModel);
            this.Children.Add(lhist);
            // Queued to the main thread so the load runs after the constructor returns and both
            // tabs have been added.
            Device.BeginInvokeOnMainThread(async () =>
            {
                
                    await pagebase.GetData(labelid);
                
                
            });
        }
        private async void btnScan_Clicked(object sender, EventArgs e)
        {
            FrmScan frmScan = new FrmScan();
            // Runs for each scan result the popup reports. The raw text passes through
            // TkBar.GetLabel before the main tab loads it.
            frmScan.OnScaned += async (result) =>
            {
                result = TkBar.GetLabel(result); ;
                await pagebase.GetData(result);
            };
            await JALRANO.Core.Popup.Services.PopupNavigation.Instance.PushAsync(frmScan);
        }
        bool isFirstLoad=true;
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            // Without this flag the button setup would run again each time the page reappears,
            // such as after the scanner popup closes.
            if (isFirstLoad)
            {
                isFirstLoad = false;
                await PageLanguage.InitBarButton(btnScan, "scanlable");
            }
        }
    }
}
