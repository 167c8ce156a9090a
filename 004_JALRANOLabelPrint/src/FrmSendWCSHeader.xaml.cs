/*
 * Lists orders page by page through the view model, lets the user tick rows, and sends the ticked
 * rows. When the page first appears with a menu, it reads that menu's settings into the view model
 * and then loads the first page. Pull-to-refresh, the search button and a scan result reset the
 * page index to 0 before reloading, while the more button moves to the next page. Every load goes
 * through loadData, which uses the page's IsBusy flag to drop overlapping calls and clears the
 * selection list when it finishes.
 */
using JALRANO.Core;
using JALRANO.Core.Popup.Pages;
using JALRANO.Core.Popup.Services;
using JALRANO.PluginLib;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.LabelPrint
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmSendWCSHeader : ContentPage
    {
        private SendWCSHeaderViewModel viewModel;
        private UserMenu CurrUserMenu;
        /// <summary>
        /// Makes the settings read and the first load run once, even though OnAppearing fires every
        /// time the page comes back into view.
        /// </summary>
        bool isFirstLoad = true;
        //记录选中的资料
        public List<string> list = new List<string>();
        /// <summary>
        /// This constructor leaves CurrUserMenu and viewModel unset, so OnAppearing loads nothing.
        /// </summary>
        public FrmSendWCSHeader()
        {
            InitializeComponent();
        }
        public FrmSendWCSHeader(UserMenu menu)
        {
            CurrUserMenu = menu;
            InitializeComponent();
            viewModel = new SendWCSHeaderViewModel();
            BindingContext = viewModel;
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (CurrUserMenu != null && isFirstLoad)
            {
                isFirstLoad = false;
                if (IsBusy)
                    return;
                // IsBusy blocks other loads while the settings are read. It must be cleared in the
                // continuation before loadData runs, because loadData returns at once while IsBusy
                // is true.
                IsBusy = true;
                // The continuation runs on the UI context even when reading the settings failed
                // and showed an error. Awaiting it resumes here once loadData has started, not
                // once it has finished.
                await LoadSetting().ContinueWith(async a =>
                {
                    IsBusy = false;
                    await loadData();
                }, TaskScheduler.FromCurrentSynchronizationContext());
            }
        }
        async Task LoadSetting()
        {
            JObject objs = await Utility.GetFrmAllSetting(CurrUserMenu.Func_ID);
            // Settings are applied only when the result has a "Table" entry. Rows with any other
            // FuncType are skipped, and a later row with the same FuncType overwrites an earlier
            // one.
            if (objs != null && objs.Count > 0 && objs.ContainsKey("Table"))
            {
                //载入参数
                foreach (var item in Utility.ToArray(objs["Table"]))
                {
                    switch (item["FuncType"].ToString())
                    {
                        case "ReqType":
                            viewModel.ReqType = item.Value<string>("Value");
                            break;
                        case "Setting":
                            viewModel.Setting = item.Value<string>("Value");
                            break;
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
            ListView listView = sender as ListView;
            if (listView != null)
            {
                viewModel.Pageidx = 0;
                // This continuation has no scheduler, so EndRefresh is sent to the main thread. It
                // also runs when loadData returned early because of IsBusy, so the refresh spinner
                // always stops.
                await loadData().ContinueWith(a =>
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        listView.EndRefresh();
                    });
                });
            }
        }
        private void TrlListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null)
                return;
            // Tapped items that are not GridModel are ignored.
            var model = e.Item as GridModel;
            if (model != null)
            {
                model.B1 = !model.B1;
                //记录下选中和未选中
                if (model.B1)
                {
                    // The selection key joins S3 and S9 with a comma, so S3 "A01" and S9 "3" give
                    // "A01,3". The Contains check keeps each key in the list only once.
                    if (!list.Contains(model.S3 + "," + model.S9))
                    {
                        list.Add(model.S3 + "," + model.S9);
                    }
                }
                else
                {
                    if (list.Contains(model.S3 + "," + model.S9))
                    {
                        list.Remove(model.S3 + "," + model.S9);
                    }
                }
            }
        }

        async Task loadData()
        {
            if (IsBusy)
                return;
            IsBusy = true;
            await AppData.ShowWaitForm();
            try
            {
                await viewModel.GetOrderList();
            }
            catch (Exception ex)
            {
                await AppData.ShowMsg("异常提示", ex.Message, true);
            }
            finally
            {
                // Because this runs in finally, every load clears the recorded selection, whether
                // it succeeded or failed.
                list = new List<string>();
                await AppData.CloseWaitForm();
                IsBusy = false;
            }
        }
        /// <summary>
        /// 加载更多
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        async void BtnMore(object sender, EventArgs e)
        {
            if (IsBusy)
                return;
            // The IsBusy check above means the page index only advances when this load will
            // actually run.
            viewModel.Pageidx = viewModel.Pageidx + 1;
            await loadData();
        }
        /// <summary>
        /// 条码查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        async void OkConfirm_Clicked(object sender, EventArgs e)
        {
            viewModel.Pageidx = 0;
            viewModel.Code = (txtSearch.Text ?? "").Trim();
            await loadData();
        }
        /// <summary>
        /// 发送
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        async void Send_Clicked(object sender, EventArgs e)
        {
            if (list != null && list.Count > 0)
            {
                try
                {
                    await viewModel.SendOrder();
                }
                catch (Exception ex)
                {
                    await AppData.ShowMsg("异常提示", ex.Message, true);
                    // On failure the method returns without reloading, so the current selection is
                    // kept for another try.
                    return;
                }
                await AppData.ShowMsg("系统提示", "发送完成！");
                await loadData();
            }
            else
            {
                await AppData.ShowMsg("系统提示", "请选择至少一条信息发送！", true);
            }
        }
        /// <summary>
        /// 扫码
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        async void Scan_Clicked(object sender, EventArgs e)
        {
            FrmScan fs = new FrmScan();
            // Each tap creates a new popup with its own handler. The scanned text replaces the
            // search code untrimmed and reloads from page 0.
            fs.OnScaned += new FrmScan.OnEventHandler(async delegate (string result)
            {
                viewModel.Pageidx = 0;
                viewModel.Code = result;
                await loadData();
            });
            await PopupNavigation.Instance.PushAsync(fs);
        }
    }
}
