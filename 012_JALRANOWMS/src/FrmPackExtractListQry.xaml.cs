/*
 * Lists pack-extract records for a Xamarin.Forms page through a PackExtractListQryViewModel bound
 * as its binding context, paged by the view model's Pageidx. On the first appearance with a menu,
 * it fetches the WMS_LineStatus list box. It then reads MoveCode and ReportID settings for the
 * menu's FuncID into the view model and loads the first page. Refresh, confirm and scan handlers
 * reset Pageidx to 0 before reloading, while the more button advances it. The page's IsBusy flag
 * stops loads from overlapping.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using JALRANO.Core;
using JALRANO.Core.Popup.Pages;
using JALRANO.Core.Popup.Services;
using JALRANO.Utility;
using Xamarin.Forms;

namespace JALRANO.WMS
{
    public partial class FrmPackExtractListQry : ContentPage
    {
        private PackExtractListQryViewModel viewModel;

        private JALRANO.Core.UserMenu CurrUserMenu;

        /// <summary>
        /// OnAppearing fires again after returning from other pages or popups, so this flag limits
        /// settings and first-page loading to one run.
        /// </summary>
        private bool isFirstLoad = true;
        public FrmPackExtractListQry()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Only this constructor sets the menu and view model; with the parameterless one,
        /// OnAppearing skips all loading.
        /// </summary>
        public FrmPackExtractListQry(JALRANO.Core.UserMenu menu)
        {
            CurrUserMenu = menu;

            InitializeComponent();
            viewModel = new PackExtractListQryViewModel();
            
            this.BindingContext = viewModel;
        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();
            if(this.CurrUserMenu != null)
            { 
                AppData.IsAllowClose = false;

                if (isFirstLoad)
                {
                    isFirstLoad = false;
                    if (IsBusy)
                    {
                        return;
                    }
                    await AppData.session.GetListBox("WMS_LineStatus");
                    // IsBusy stays set while settings load and is cleared on the UI context just
                    // before loadData, which returns at once if IsBusy is still true.
                    IsBusy = true;
                    await LoadSetting().ContinueWith(async a =>
                    {
                        IsBusy = false; await loadData();
                    }, TaskScheduler.FromCurrentSynchronizationContext());
                }
            }
        }

        private async Task LoadSetting()
        {
            var data = await Utility.Utility.GetFrmAllFuncD(this.CurrUserMenu.FuncID);
            // On missing settings the error is shown, but the continuation in OnAppearing still
            // loads data with Functype and ReportID unset.
            if (data!=null && data.Count>0 &&  data.ContainsKey("Table"))
            {
                foreach (var item in data["Table"].ToArray())
                {
                    switch (item["FuncType"].ToString())
                    {
                        case "MoveCode":
                            this.viewModel.Functype = item.Value<string>("Value");
                            break;
                        case "ReportID":
                            this.viewModel.ReportID = item.Value<string>("Value");
                            break;
                        default: break;
                    }
                }
            }
            else
            {
                await AppData.ShowMsg("异常提示", "参数加载失败了！", true);
            }
        }

        private async void ListView_RefreshingAsync(object sender, EventArgs e)
        {
            ListView lst = sender as ListView;
            if (lst != null)
            {
                this.viewModel.Pageidx = 0;
                // The continuation has no scheduler and may run off the UI thread, so EndRefresh
                // is posted back to the main thread.
                await loadData().ContinueWith(a =>
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        lst.EndRefresh();
                    });

                });
            }

        }

        private async Task loadData()
        {
            if (this.IsBusy)
            {
                return;
            }
            this.IsBusy = true;

            await AppData.ShowWaitForm();
            // ContinueWith runs whether GetOrderList succeeds or faults, so the wait form closes
            // and IsBusy clears either way.
            await this.viewModel.GetOrderList().ContinueWith(async a =>
           {
               await AppData.CloseWaitForm();
               this.IsBusy = false;
           }, TaskScheduler.FromCurrentSynchronizationContext());
        }



        private async void BtnMore(object sender, EventArgs e)
        {
            if (IsBusy) return;
            // Skipped while a load is running, so a tap cannot advance Pageidx past the page being
            // fetched.
            this.viewModel.Pageidx++;
            await loadData();
        }

        private async void Scan_Clicked(object sender, EventArgs e)
        {
            var frmScan = new FrmScan();
            frmScan.OnScaned += async (result) =>
            {
                // The scanned text becomes the view model's Code filter, and the list restarts at
                // page 0.
                this.viewModel.Code = result;
                this.viewModel.Pageidx = 0;
                await loadData();
            };
            await PopupNavigation.Instance.PushAsync(frmScan);
        }

        private async void OkConfirm_Clicked(object sender, EventArgs e)
        {
            this.viewModel.Pageidx = 0;
            await loadData();
        }



    }
}
