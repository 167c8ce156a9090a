/*
 * Lists orders page by page, lets the user tick entries, and sends them through the view model. On
 * first appearance the page loads its form settings, which decide whether the send button shows,
 * and then loads the first page. Search, scan, pull-to-refresh and load-more each set the view
 * model's Code or Pageidx and then call loadData. The page's IsBusy flag stops loadData runs from
 * overlapping, and list holds the S3 values of ticked rows until the next load replaces it with an
 * empty list.
 */
using JALRANO.Core;
using JALRANO.Core.Popup.Pages;
using JALRANO.Core.Popup.Services;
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
    public partial class FrmOrderPrintWO : ContentPage
    {
        //本地内存变量
        OrderPrintWOViewModel viewModel;

        // 页面载入信息
        JALRANO.Core.UserMenu CurrUserMenu;

        // 是否首次加载
        private bool isFirstLoad = true;

        // 已经选择的单据编码
        public List<string> list = new List<string>();

        // 无参数构造--默认执行这个
        public FrmOrderPrintWO()
        {
            // Leaves CurrUserMenu and viewModel null, so OnAppearing skips all loading.
            InitializeComponent();
        }

        // 有参数构造--动态菜单执行这个
        public FrmOrderPrintWO(JALRANO.Core.UserMenu menu)
        {
            this.CurrUserMenu = menu;
            InitializeComponent();
            // The view model is both the binding context and the holder of the Setting, Code and
            // Pageidx values that the handlers change.
            this.viewModel = new OrderPrintWOViewModel();
            BindingContext = viewModel;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // isFirstLoad makes this run once, so coming back to the page neither reloads nor
            // clears the ticked rows.
            if (this.CurrUserMenu != null && this.isFirstLoad == true)
            {
                this.isFirstLoad = false;
                if (IsBusy == true)
                {
                    return;
                }
                // IsBusy is set before the settings load and cleared in the continuation just
                // before loadData, because loadData returns at once while IsBusy is true; the
                // continuation runs on the captured UI context.
                IsBusy = true;
                // 加载参数
                await this.LoadSetting().ContinueWith(async a =>
                {
                    IsBusy = false;
                     await this.loadData();
                }, TaskScheduler.FromCurrentSynchronizationContext());
            }
        }

        // 加载参数
        private async Task LoadSetting()
        {
            // Rows of Table whose FuncType is "Setting" supply viewModel.Setting, and with several
            // such rows the last one wins. Any of them whose first '|' segment differs from the
            // fixed marker hides the send button, and nothing here shows it again.
            JObject data = await Utility.GetFrmAllSetting(this.CurrUserMenu.Func_ID);
            if (data != null && data.Count > 0 && data.ContainsKey("Table") == true)
            {
                foreach (var item in Utility.ToArray(data["Table"]))
                {
                    if (item["FuncType"].ToString() == "Setting")
                    {
                        viewModel.Setting = item.Value<string>("Value");
                        if (viewModel.Setting.Split('|')[0].ToString() != "ASNS+")
                        {
                            viewModel.IsShowSendBtn = false;
                        }
                    }
                }
                return;
            }
            else
            {
                // The failure is only reported, not thrown, so OnAppearing still goes on to
                // loadData.
                await AppData.ShowMsg("异常提示", "参数加载失败了！", true);
            }
        }

        #region ListView触发事件

        // 下拉刷新
        async void ListView_RefreshingAsync(object sender, EventArgs e)
        {
            ListView lis = sender as ListView;
            if (lis != null)
            {
                // Refresh restarts from the first page. EndRefresh is marshalled to the main
                // thread because this continuation has no scheduler and may run off that thread;
                // it runs even when loadData returned early or caught an error.
                viewModel.Pageidx = 0;
                await this.loadData().ContinueWith((a) =>
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        lis.EndRefresh();
                    });
                });
            }
        }

        //选中项
        private void TrlListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null)
            {
                return;
            }
            var model = e.Item as GridModel;
            if (model != null)
            {
                // Each tap flips B1 and keeps list in step: ticking adds S3 once and unticking
                // removes it, so two taps on a row leave list as it was.
                model.B1 = !model.B1;
                if (model.B1)
                {
                    if (!list.Contains(model.S3))
                    {
                        list.Add(model.S3);
                    }
                }
                else
                {
                    if (list.Contains(model.S3))
                    {
                        list.Remove(model.S3);
                    }
                }
            }
        }
        #endregion


        #region 数据操作--加载数据

        // 初始载入数据
        private async Task loadData()
        {
            // While IsBusy is true, the call returns without showing the wait form or clearing
            // list.
            if (IsBusy == true)
            {
                return;
            }
            IsBusy = true;
            await AppData.ShowWaitForm();
            // Errors from GetOrderList are shown as a message. On success or failure, the finally
            // block clears the ticked list, closes the wait form and releases IsBusy.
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
                // 清空选择明细
                this.list = new List<string>();
                await AppData.CloseWaitForm();
                IsBusy = false;
            }
        }
        #endregion


        #region 按钮点击事件
        // 加载更多
        private async void BtnMore(object sender, EventArgs e)
        {
            // A tap while a load is running is dropped, so no page is skipped.
            if (IsBusy == true)
            {
                return;
            }
            // Pageidx is raised before loading, e.g. from 0 to 1 after the first page; the load
            // then clears ticks made on earlier pages.
            viewModel.Pageidx++;
            await this.loadData();
        }
        // 查询
        private async void OkConfirm_Clicked(object sender, EventArgs e)
        {
            viewModel.Pageidx = 0;
            // A null search box becomes an empty string and spaces are trimmed, so "  ab "
            // searches for "ab" starting again at page 0.
            viewModel.Code = (this.txtSearch.Text ?? string.Empty).Trim();
            await this.loadData();
        }
        // 发送数据
        private async void Send_Clicked(object sender, EventArgs e)
        {
            // Sending needs at least one ticked row. On an error the message is shown and the
            // ticks are kept for another try; on success the page reloads, which clears them.
            if (this.list != null && this.list.Count > 0)
            {
                try
                {
                    await viewModel.SendOrder();
                }
                catch (Exception ex)
                {
                    await AppData.ShowMsg("异常提示", ex.Message, true);
                    return;
                }
                await AppData.ShowMsg("系统提示", "发送完成！", false, 1500);
                await this.loadData();
            }
            else
            {
                await AppData.ShowMsg("系统提示", "请选择至少一条信息发送！", true);
                return;
            }
        }


        /// <summary>
        /// 扫描事件，不要自己定义
        /// </summary>
        private async void Scan_Clicked(object sender, EventArgs e)
        {
            FrmScan popPage = new FrmScan();
            popPage.OnScaned += new FrmScan.OnEventHandler(async (string result) =>
            {
                viewModel.Pageidx = 0;
                // The scanned text goes into Code untrimmed and the list reloads from the first
                // page, as a typed search would.
                viewModel.Code = result;
                await this.loadData();
            });
            await PopupNavigation.Instance.PushAsync(popPage);
        }
        #endregion

    }
}
