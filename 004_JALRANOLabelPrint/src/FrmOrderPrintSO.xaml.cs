/*
 * Lists orders from OrderPrintSOViewModel, lets the user tick rows and sends orders. On first
 * appearance it loads the form's settings for the menu's Func_ID, then fetches data; search, scan,
 * pull-to-refresh and the More button each set the view model's Pageidx or Code and then call
 * loadData. The page's IsBusy flag serializes loads, because loadData returns at once while
 * another load runs. The list field collects the S3 values of ticked rows and is emptied after
 * every load.
 */
using JALRANO.Core;
using JALRANO.Core.Popup.Services;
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
    public partial class FrmOrderPrintSO : ContentPage
    {

        OrderPrintSOViewModel viewModel = null;

        //绑定Func_ID
        UserMenu CurrUserMenu = null;

        //防止重复加载
        private bool isFirstLoad = true;


        /// <summary>
        /// Holds no duplicates; Send_Clicked only checks that it is non-empty.
        /// </summary>
        public List<string> list = new List<string>();//已选择物料集合


        /// <summary>
        /// Without a menu no view model is created, and OnAppearing loads nothing.
        /// </summary>
        public FrmOrderPrintSO()
        {
            InitializeComponent();
        }

        public FrmOrderPrintSO(UserMenu menu)
        {
            CurrUserMenu = menu;
            InitializeComponent();

            viewModel = new OrderPrintSOViewModel();
            BindingContext = viewModel;

        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();
            if (CurrUserMenu != null)
            {
                if (isFirstLoad)
                {
                    isFirstLoad = false;
                    if (IsBusy) return;
                    IsBusy = true;

                    // IsBusy stays set during LoadSetting so no other load starts. The
                    // continuation clears it on the UI thread before calling loadData, which would
                    // otherwise return early.
                    await LoadSetting().ContinueWith(async _ =>
                    {
                        this.IsBusy = false;
                        await loadData();
                    }, TaskScheduler.FromCurrentSynchronizationContext()).Unwrap();
                }
            }
        }

        async Task LoadSetting()
        {
            JObject dt = await PluginLib.Utility.GetFrmAllSetting(CurrUserMenu.Func_ID);

            if (dt != null && dt.Count > 0 && dt.ContainsKey("Table"))
            {
                foreach (var item in PluginLib.Utility.ToArray(dt["Table"]))
                {
                    if (item["FuncType"].ToString() == "Setting")
                    {
                        viewModel.Setting = item.Value<string>("Value");

                        // Only the text before the first '|' is compared: "ASNS+|x" keeps the send
                        // button, "ASN|x" hides it. Nothing here turns the button back on.
                        if (viewModel.Setting.Split('|')[0].ToString() != "ASNS+")
                        {
                            viewModel.IsShowSendBtn = false;
                        }
                    }
                }
            }
            else
            {
                // Reached when the response is null, empty or has no Table entry.
                await AppData.ShowMsg("异常提示", "参数加载失败了！", true, 1500);
            }
        }


        private async void ListView_RefreshingAsync(object sender, EventArgs e)
        {
            ListView lv = sender as ListView;
            if (lv != null)
            {
                viewModel.Pageidx = 0;

                // This continuation runs without the UI scheduler, so EndRefresh is marshalled to
                // the main thread. It still runs when loadData skipped because a load was already
                // in progress.
                await loadData().ContinueWith((_) =>
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        lv.EndRefresh();
                    });
                });
            }
        }

        private void TrlListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null)
            {
                return;
            }

            var item = e.Item as GridModel;

            if (item != null)
            {

                // Tapping flips B1 and keeps list in step: the S3 value is added once when B1
                // becomes true and removed when it becomes false.
                item.B1 = !item.B1;

                if (item.B1)
                {
                    if (!list.Contains(item.S3))
                    {
                        list.Add(item.S3);
                    }
                }
                else
                {
                    if (list.Contains(item.S3))
                    {
                        list.Remove(item.S3);
                    }
                }
            }
        }

        #region 分页处理
        async Task loadData()
        {
            if (IsBusy) return;

            IsBusy = true;

            await AppData.ShowWaitForm(null);

            // The exception is held so that the wait form closes and IsBusy clears before the
            // message is shown.
            Exception error = null;
            try
            {
                await viewModel.GetOrderList();
            }
            catch (Exception ex)
            {
                error = ex;
            }

            // Emptied after every load, whether it succeeded or failed, so no selection from
            // before the reload remains.
            list = new List<string>();

            await AppData.CloseWaitForm();

            this.IsBusy = false;

            if (error != null)
            {
                await AppData.ShowMsg("异常提示", error.Message, true, 1500);
            }
        }
        #endregion

        #region 按钮事件
        async void BtnMore(object sender, EventArgs e)
        {
            if (IsBusy) return;
            // BtnMore checks IsBusy first so that the page index does not move during a running
            // load; it then advances, for example from 0 to 1.
            viewModel.Pageidx++;
            await loadData();
        }
        #endregion

        #region 指令
        async void OkConfirm_Clicked(object sender, EventArgs e)
        {
            // A new search restarts at page 0 with the trimmed text; an empty box gives an empty
            // code.
            viewModel.Pageidx = 0;
            viewModel.Code = (txtSearch.Text ?? string.Empty).Trim();
            await loadData();
        }

        async void Send_Clicked(object sender, EventArgs e)
        {
            // SendOrder runs only with at least one ticked row. On failure the message is shown
            // and nothing is reloaded.
            if (list != null && list.Count > 0)
            {
                try
                {
                    await viewModel.SendOrder();
                }
                catch (Exception ex)
                {
                    await AppData.ShowMsg("异常提示", ex.Message, true, 1500);
                    return;
                }
                await AppData.ShowMsg("系统提示", "发送完成！", false, 1500);
                await loadData();
            }
            else
            {
                await AppData.ShowMsg("系统提示", "请选择至少一条信息发送！", true, 1500);
            }
        }
        #endregion

        #region 扫描
        async void Scan_Clicked(object sender, EventArgs e)
        {
            FrmScan scan = new FrmScan();
            // A scan result replaces the search code and restarts at page 0, like a typed search
            // but without trimming.
            scan.OnScaned += async (string result) =>
            {
                viewModel.Pageidx = 0;
                viewModel.Code = result;
                await loadData();
            };

            await PopupNavigation.Instance.PushAsync(scan, true);
        }
        #endregion

    }
}
