/*
 * Shows a paged, searchable order list and lets the user tick rows and send them. On first
 * appearance it reads the form's settings for the menu's function id, which can hide the send
 * button, and then loads the first page through the view model. Search, scan, pull-to-refresh and
 * the more button each set the page index or code on the view model and rerun loadData. loadData
 * is guarded by the page's IsBusy flag and clears the selection list after each load. Tapping a
 * row toggles its B1 flag and keeps its S3 value in list.
 */
using Microsoft.Win32;
using JALRANO.Core;
using JALRANO.PluginLib;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.LabelPrint
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmOrderPrintPK : ContentPage
    {
        /// <summary>
        /// Both fields stay null when the parameterless constructor is used, so OnAppearing then
        /// loads nothing.
        /// </summary>
        private OrderPrintPKViewModel viewModel;
        private UserMenu CurrUserMenu;

        /// <summary>
        /// Limits the settings and data load to the first appearance, not every time the page comes
        /// back into view.
        /// </summary>
        private bool isFirstLoad = true;

        /// <summary>
        /// Holds the S3 values of tapped rows, without duplicates; Send_Clicked requires at least
        /// one entry, and every load replaces it with an empty list.
        /// </summary>
        public List<string> list = new List<string>();
        public FrmOrderPrintPK()
        {
            InitializeComponent();
        }
        public FrmOrderPrintPK(UserMenu menu)
        {
            CurrUserMenu = menu;

            InitializeComponent();
             
            viewModel = new OrderPrintPKViewModel();
            BindingContext = viewModel;
        }
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            if (CurrUserMenu != null && isFirstLoad == true)
            {
                isFirstLoad = false;
                if (IsBusy) { return; }
                IsBusy = true;
                await LoadSetting();
                // IsBusy must be cleared before loadData, because loadData returns at once while
                // IsBusy is true.
                IsBusy = false;
                await loadData();
            }
        }

        private async Task LoadSetting()
        {
            JObject jobject = await Utility.GetFrmAllSetting(CurrUserMenu.Func_ID);
            if (jobject != null && jobject.Count > 0 && jobject.ContainsKey("Table"))
            {
                JToken[] jarray = jobject["Table"].ToArray();
                // For each Table row whose FuncType is Setting, its Value is stored; any value
                // other than "PK+" hides the send button, and later rows overwrite Setting but
                // never show the button again.
                foreach (var item in jarray)
                {
                    if (item["FuncType"].ToString() == "Setting")
                    {
                        viewModel.Setting = item.Value<string>("Value");
                        if (viewModel.Setting != "PK+")
                        {
                            viewModel.IsShowSendBtn = false;
                        }
                    }
                }
            }
            else
            {
                // A null, empty or Table-less response only shows this message, so the view model
                // keeps its defaults.
                await AppData.ShowMsg("异常提示", "参数加载失败了！", true);
                return;
            }
        }
        private async void ListView_RefreshingAsync(object sender, EventArgs e)
        {
            ListView listView = sender as ListView;
            if (listView != null)
            {
                viewModel.Pageidx = 0;
                // The continuation runs off the UI thread, so EndRefresh is posted to the main
                // thread to stop the refresh spinner.
                await loadData().ContinueWith((a) =>
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        listView.EndRefresh();
                    });
                });
            }
        }


        /// <summary>
        /// 获取选择行
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TrlListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null) { return; }
            GridModel gridModel = e.Item as GridModel;
            if (gridModel != null)
            {
                // Tapping the same row twice, for example one with S3 "A1", adds "A1" and then
                // removes it, which leaves list as it was.
                gridModel.B1 = !gridModel.B1;
                if (gridModel.B1)
                {
                    if (!list.Contains(gridModel.S3))
                    {
                        list.Add(gridModel.S3);
                    }
                }
                else
                {
                    if (list.Contains(gridModel.S3))
                    {
                        list.Remove(gridModel.S3);
                    }
                }
            }
        }


        /// <summary>
        /// 加载数据
        /// </summary>
        /// <returns></returns>
        private async Task loadData()
        {
            // A load requested while another load or the settings read is running is dropped.
            if (IsBusy) { return; }
            IsBusy = true;
            await AppData.ShowWaitForm();
            // The continuation is async, so the awaited task completes once the continuation
            // reaches CloseWaitForm's await, and loadData can return before IsBusy is reset; the
            // scheduler keeps the continuation on the UI context.
            await viewModel.GetOrderList().ContinueWith(async (a) =>
            {
                list = new List<string>();
                await AppData.CloseWaitForm();
                IsBusy = false;
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        private async void BtnMore(object sender, EventArgs e)
        {
            if (IsBusy) { return; }
            // The page index advances only when no load is running, because of the check above.
            viewModel.Pageidx++;
            await loadData();
        }

        private async void OkConfirm_Clicked(object sender, EventArgs e)
        {
            viewModel.Pageidx = 0;
            // A null search box counts as an empty code, and the search restarts at page 0.
            viewModel.Code = (txtSearch.Text ?? string.Empty).Trim();
            await loadData();
        }
        /// <summary>
        /// 选取+发送给AGV
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void Send_Clicked(object sender, EventArgs e)
        {
            if (list != null && list.Count > 0)
            {
                // The message and reload run after SendOrder finishes; a failed send shows an error
                // message instead.
                try
                {
                    await viewModel.SendOrder();
                }
                catch (Exception)
                {
                    await AppData.ShowMsg("异常提示", "发送失败！", true);
                    return;
                }
                await AppData.ShowMsg("系统提示", "发送完成！", false);
                await loadData();
            }
            else
            {
                await AppData.ShowMsg("系统提示", "请选择至少一条信息发送！", true);
            }
        }

        private async void Scan_Clicked(object sender, EventArgs e)
        {
            FrmScan frmScan = new FrmScan();
            // Each scan result restarts the list at page 0, with the scanned text as the code.
            frmScan.OnScaned += async (string result) =>
            {
                viewModel.Pageidx = 0;
                viewModel.Code = result;
                await loadData();
            };
            await JALRANO.Core.Popup.Services.PopupNavigation.Instance.PushAsync(frmScan, true);
        }
    }

}
