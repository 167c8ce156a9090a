/*
 * Shows a list of scatter orders to start work on, and opens the editor page for the one the user
 * picks. On its first appearance the page loads the status list box and then the function
 * settings. It then reads the user's workstation or, failing that, the production line, and only
 * then fills the list. Pull-to-refresh, the More button, scanning and confirming all go through
 * loadData, which receives the setting, workstation and production line captured earlier. The
 * page's IsBusy flag is the one shared guard: it stops overlapping loads and double navigation
 * across every handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using JALRANO.Core;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace JALRANO.MES
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmLaunch : ContentPage
    {

        /// <summary>
        /// Only the menu constructor creates this and binds it. With the parameterless constructor,
        /// both it and CurrUserMenu stay null, and OnAppearing then loads nothing.
        /// </summary>
        private ScatterOrderViewModel _viewModel;

        private UserMenu CurrUserMenu;

        /// <summary>
        /// 页面是否首次加载
        /// </summary>
        private bool isFirstLoad = true;

        /// <summary>
        /// When a workstation is set, produceline is never read and stays empty. Both values are
        /// still passed to GetLaunchList.
        /// </summary>
        private string workstation = "", produceline = "";

        /// <summary>
        /// 设置参数集
        /// </summary>
        private string setting = "";

        public FrmLaunch()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 开工作业
        /// </summary>
        public FrmLaunch(UserMenu menu)
        {
            CurrUserMenu = menu;
            InitializeComponent();

            _viewModel = new ScatterOrderViewModel();
            this.BindingContext = _viewModel;
        }

        /// <summary>
        /// 页面初始化加载事件
        /// </summary>
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            if (this.CurrUserMenu != null)
            {
                AppData.IsAllowClose = false;
                if (this.isFirstLoad)
                {
                    // The flag is cleared before any await, so coming back from FrmLaunchEdit does
                    // not load the page a second time.
                    this.isFirstLoad = false;
                    await AppData.session.GetListBox("MES_ScatterOrderStatus");

                    //重复提交则直接中断
                    if (IsBusy) return;
                    // IsBusy is held only while the settings load and is cleared before loadData,
                    // because loadData returns at once if IsBusy is still true.
                    IsBusy = true;
                    //第一次载入时先加载加工设置，然后再启动顺序加载，不然会有冲突
                    await this.LoadSetting();
                    this.IsBusy = false;
                    await this.loadData(true);
                }
            }
        }

        /// <summary>
        /// 刷新列表
        /// </summary>
        private async void ListView_RefreshingAsync(object sender, EventArgs e)
        {
            ListView list = sender as ListView;
            if (list != null)
            {
                // The continuation runs even when loadData returned early because a load was
                // already running. EndRefresh is posted to the main thread, so the refresh spinner
                // always stops.
                await this.loadData(true).ContinueWith((a) =>
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        list.EndRefresh(); //刷新结束
                    });
                });
            }
        }

        private async Task LoadSetting()
        {
            //首先人工加载设置参数
            JObject keyValues = await Utility.Utility.GetFrmAllFuncD(this.CurrUserMenu.FuncID);
            // If the lookup returns nothing or has no "Table" key, the setting, workstation and
            // production line all stay empty. The list still loads afterwards with those empty
            // values.
            if (keyValues != null && keyValues.Count > 0 && keyValues.ContainsKey("Table"))
            {
                #region 设置管理

                var array = keyValues["Table"].ToArray();

                // Each row whose FuncType is "Setting" overwrites the value, so the last such row
                // wins. If there is none, setting stays "".
                foreach (var item in array)
                {
                    if (item["FuncType"].ToString() == "Setting")
                    {
                        this.setting = item.Value<string>("Value");//设置参数集
                    }
                }

                #endregion

                //再自动获取工位或者产线作业单名
                this.workstation = await AppData.session.GetUserSetting("WorkStation");

                object obj;
                // A blank or whitespace workstation makes the check use the production line view
                // instead. For example, a workstation of "" causes the query to run by
                // ProduceLineCode.
                if (string.IsNullOrWhiteSpace(this.workstation))
                {
                    //检查是否有产线开班作业单
                    this.produceline = await AppData.session.GetUserSetting("ProduceLine");
                    //判断是否有生产线开班作业信息
                    obj = await AppData.session.GetValue("select ProcessOrderID from VW_MES_ProduceLineStatus where ProduceLineCode=@ProduceLineCode", new Dictionary<string, object> { { "@ProduceLineCode", this.produceline } });
                }
                else
                {
                    //判断是否有工位开班作业信息
                    obj = await AppData.session.GetValue("select ProcessOrderID from VW_MES_WorkStationStatus where WorkStationCode=@WorkStationCode", new Dictionary<string, object> { { "@WorkStationCode", this.workstation } });
                }
                // The ProcessOrderID is only tested, not kept. After this warning, OnAppearing
                // still goes on to call loadData.
                if (obj == null || string.IsNullOrWhiteSpace(obj.ConvertTo("")))
                {
                    await AppData.ShowMsg("异常提示", "未找到工位开班信息!");
                    return;
                }
            }
            else
            {
                await AppData.ShowMsg("异常提示", "参数加载失败了！");
            }
        }

        /// <summary>
        /// 读取更多加工
        /// </summary>
        private async Task loadData(bool isrefsh)
        {
            //重复提交则直接中断
            if (IsBusy) return;
            IsBusy = true;

            await AppData.ShowWaitForm(null);

            // The continuation runs on the UI context even if GetLaunchList fails, so the wait
            // form closes and IsBusy is reset. Because the lambda is async, the outer await can
            // finish before CloseWaitForm has completed.
            await this._viewModel.GetLaunchList(isrefsh, this.setting, this.workstation, this.produceline).ContinueWith(async (a) =>
              {
                  await AppData.CloseWaitForm();
                  IsBusy = false;
              }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// 读取更多加工
        /// </summary>
        private async void BtnMore(object sender, EventArgs e)
        {
            // Passes false instead of the true used by every other call site.
            await this.loadData(false);
        }

        /// <summary>
        /// 按钮弹出
        /// </summary>
        private async void Button_Clicked(object sender, EventArgs e)
        {
            //重复提交则直接中断
            if (IsBusy) return;
            // This handler and the item tap share the same guard. IsBusy is released only after
            // PushAsync returns, so repeated taps during navigation are ignored.
            IsBusy = true;

            Button btn = sender as Button;
            if (btn != null)
            {
                ScatterOrder order = btn.CommandParameter as ScatterOrder;
                if (order != null)
                {
                    FrmLaunchEdit edit = new FrmLaunchEdit(this.CurrUserMenu, order);
                    string detail = await AppData.session.GetMsg("Detail");
                    // The detail page title is this page's title followed by the message text
                    // returned for the key "Detail".
                    edit.Title = string.Format("{0}{1}", this.Title, detail);
                    await this.Navigation.PushAsync(edit);
                }
            }
            IsBusy = false;
        }

        /// <summary>
        /// 扫描条码
        /// </summary>
        private async void Scan_Clicked(object sender, EventArgs e)
        {
            FrmScan frm = new FrmScan();
            frm.OnScaned += async (string result) =>
            {
                // The scanned text is stored in the view model's Number before a full reload, so
                // it is in place when the list is fetched.
                this._viewModel.Number = result;
                await this.loadData(true);
            };
            await Core.Popup.Services.PopupNavigation.Instance.PushAsync(frm, true);
        }

        /// <summary>
        /// 确认查询
        /// </summary>
        private async void OkConfirm_Clicked(object sender, EventArgs e)
        {
            await this.loadData(true);
        }

        /// <summary>
        /// 打开明细条码
        /// </summary>
        async void scatterList_ItemSelected(object sender, ItemTappedEventArgs e)
        {
            //重复提交则直接中断
            if (IsBusy) return;
            IsBusy = true;

            ScatterOrder order = e.Item as ScatterOrder;
            if (order != null)
            {
                FrmLaunchEdit edit = new FrmLaunchEdit(this.CurrUserMenu, order);
                string detail = await AppData.session.GetMsg("Detail");
                edit.Title = string.Format("{0}{1}", this.Title, detail);
                await this.Navigation.PushAsync(edit);
            }

            IsBusy = false;
        }
    }
}
