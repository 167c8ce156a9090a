/*
 * Runs a Xamarin.Forms page that loads per-menu settings, lists records from the view model page
 * by page, and lets the user filter by scanned number or location, run operations on list items,
 * and create a record for a location. The page and its view model share state: handlers write
 * Pageidx, Number, LocCode or Model onto the view model, then call loadData, which asks the view
 * model to fetch the list. The page's IsBusy flag serialises the work, so each handler clears it
 * before calling loadData, which returns at once while it is set.
 */
using JALRANO.Core;
using JALRANO.Core.Popup.Services;
using JALRANO.PluginLib;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.LabelCnt
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmCntSet : ContentPage
    {
        private CntLocViewModel viewModel;
        /// <summary>
        /// Stays null when the parameterless constructor is used, and OnAppearing then does
        /// nothing.
        /// </summary>
        private UserMenu CurrUserMenu = null;
        public FrmCntSet()
        {
            InitializeComponent();
        }
        public FrmCntSet(UserMenu menu)
        {
            CurrUserMenu = menu;
            InitializeComponent();
            viewModel = new CntLocViewModel(menu);
            BindingContext = viewModel;
        }
        /// <summary>
        /// Limits the setup below to the first time the page appears; later appearances do not
        /// reload.
        /// </summary>
        bool isFirstLoad = true;
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (CurrUserMenu != null)
            {
                AppData.IsAllowClose = false;
                if (isFirstLoad)
                {
                    isFirstLoad = false;
                    txtSearch.Focus();
                    // isFirstLoad is already false here, so an early return skips the setup for
                    // good.
                    if (IsBusy)
                        return;
                    await AppData.session.GetListBox("SetCntStatus");
                    IsBusy = true;
                    try
                    {
                        await LoadSetting();
                    }
                    catch (Exception ex)
                    {
                        await AppData.ShowMsg("异常提示", ex.Message);
                    }
                    // Cleared before loadData, which would otherwise return without fetching; the
                    // list is still loaded even when LoadSetting failed.
                    IsBusy = false;
                    await loadData();
                }
            }
        }
        /// <summary>
        /// Copies each settings row into the view model by its FuncType, ignoring types it does not
        /// know. If the call returns null or no entries, only a message is shown and the view model
        /// keeps its prior values.
        /// </summary>
        async Task LoadSetting()
        {
            var jObj = await Utility.GetFrmAllSetting(CurrUserMenu.Func_ID);
            if (jObj != null && jObj.Count > 0)
            {
                var jarr = Utility.ToArray(jObj["Table"]);
                foreach (var item in jarr)
                {
                    var FuncType = item["FuncType"].ToString();
                    switch (FuncType)
                    {
                        case "Setting":
                            viewModel.Setting = ConvertHelper.ConvertTo<string>(item["Value"], "");
                            break;
                        case "IsVARConfirm":
                            viewModel.IsVARConfirm = ConvertHelper.ConvertTo<string>(item["Value"], "");
                            break;
                        case "IsEdit":
                            viewModel.IsEdit = ConvertHelper.GetBool(item["Value"]);
                            break;
                        default:
                            break;
                    }
                }
                // The create button shows only for the exact string "0"; for example, a Setting of
                // "1" or "" hides it.
                viewModel.IsShowCrateBtn = viewModel.Setting == "0";
            }
            else
            {
                await AppData.ShowMsg("异常提示", "参数加载失败了！");
            }

        }
        private async void ListView_RefreshingAsync(object sender, EventArgs e)
        {
            var lst = sender as ListView;
            if (lst != null)
            {
                viewModel.Pageidx = 0;
                // The continuation runs after loadData ends, even if it faulted, and may run off
                // the UI thread, so EndRefresh is marshalled back to stop the spinner.
                await loadData().ContinueWith(a =>
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        lst.EndRefresh();
                    });
                });
            }
        }
        /// <summary>
        /// The error is kept rather than shown in the catch so the wait form is closed and IsBusy
        /// cleared before the message box appears.
        /// </summary>
        private async Task loadData()
        {
            if (IsBusy)
                return;
            IsBusy = true;
            await AppData.ShowWaitForm();
            Exception err = null;
            try
            {
                await viewModel.GetCntLocList();
            }
            catch (Exception ex)
            {
                err = ex;
            }
            await AppData.CloseWaitForm();
            IsBusy = false;
            if (err != null)
                await AppData.ShowMsg("异常提示", err.Message);
        }

        async void BtnMore(object sender, EventArgs e)
        {
            if (IsBusy)
                return;
            // Pageidx stays advanced even if the load fails or is skipped.
            viewModel.Pageidx++;
            await loadData();
        }

        /// <summary>
        /// Applies the non-reverse operation (false) to the CntLoc bound to the tapped button, then
        /// reloads the list. IsBusy is cleared before loadData for the same reason as in
        /// OnAppearing; if the sender or its parameter has an unexpected type, only the flag is
        /// reset.
        /// </summary>
        private async void Operation_Clicked(object sender, EventArgs e)
        {
            if (IsBusy)
                return;
            IsBusy = true;
            var btn = sender as Button;
            if (btn != null)
            {
                var cl = btn.CommandParameter as CntLoc;
                if (cl != null)
                {
                    viewModel.Model = cl;
                    try
                    {
                        await viewModel.CntOperation(false);
                    }
                    catch (Exception ex)
                    {
                        await AppData.ShowMsg("异常提示", ex.Message);
                    }
                    IsBusy = false;
                    await loadData();
                    return;
                }
            }
            IsBusy = false;
        }

        private void D_Disappearing(object sender, EventArgs e)
        {
            // This reloads on the UI thread when the watched page closes, so the list shows
            // changes made there.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await loadData();
            });
        }

        /// <summary>
        /// Opens the scanner popup; each scan becomes the Number filter and reloads from the first
        /// page.
        /// </summary>
        private async void Scan_Clicked(object sender, EventArgs e)
        {
            var frm = new FrmScan();
            frm.OnScaned += new FrmScan.OnEventHandler(async (result) =>
            {
                viewModel.Pageidx = 0;
                viewModel.Number = result;
                await loadData();
            });
            await PopupNavigation.Instance.PushAsync(frm, true);
        }

        private async void OkConfirm_Clicked(object sender, EventArgs e)
        {
            viewModel.Pageidx = 0;
            await loadData();
        }

        /// <summary>
        /// Same as Scan_Clicked, but the scan becomes the LocCode filter.
        /// </summary>
        private async void ScanLoc_Clicked(object sender, EventArgs e)
        {
            var frm = new FrmScan();
            frm.OnScaned += new FrmScan.OnEventHandler(async (result) =>
            {
                viewModel.Pageidx = 0;
                viewModel.LocCode = result;
                await loadData();
            });
            await PopupNavigation.Instance.PushAsync(frm, true);
        }

        private async void LocConfirm_Clicked(object sender, EventArgs e)
        {
            viewModel.Pageidx = 0;
            await loadData();
        }

        /// <summary>
        /// Checks the location before the busy check, so the message shows even during other work.
        /// Unlike the item operations, a successful create does not reload the list.
        /// </summary>
        private async void LocCreate_Clicked(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(viewModel.LocCode))
            {
                viewModel.ShowListItemsMsg = "创建盘点的库位不能为空！";
                await AppData.ShowMsg(viewModel.ShowListItemsMsg, viewModel.ShowListItemsMsg, true);
                txtSearch.Focus();
                return;
            }
            if (IsBusy)
                return;
            IsBusy = true;
            await AppData.ShowWaitForm();
            Exception err = null;
            try
            {
                await viewModel.CreateCntLoc();
            }
            catch (Exception ex)
            {
                err = ex;
            }
            await AppData.CloseWaitForm();
            IsBusy = false;
            if (err != null)
                await AppData.ShowMsg("异常提示", err.Message);

        }

        /// <summary>
        /// Mirrors Operation_Clicked but passes true to CntOperation.
        /// </summary>
        private async void OperationBack_Clicked(object sender, EventArgs e)
        {
            if (IsBusy)
                return;
            IsBusy = true;
            var btn = sender as Button;
            if (btn != null)
            {
                var cl = btn.CommandParameter as CntLoc;
                if (cl != null)
                {
                    viewModel.Model = cl;
                    try
                    {
                        await viewModel.CntOperation(true);
                    }
                    catch (Exception ex)
                    {
                        await AppData.ShowMsg("异常提示", ex.Message);
                    }
                    IsBusy = false;
                    await loadData();
                    return;
                }
            }
            IsBusy = false;
        }
    }
}
