/*
 * Shows a paged list fetched by the view model's GetOrderList, with search by a typed or scanned
 * code. On first appearance the page loads the "WMS_LineStatus" list box, copies the menu's
 * function settings into the view model, then fetches the first page. Refresh, confirm and scan
 * reset Pageidx to zero before loading, while the more button advances it by one. Every fetch goes
 * through loadData, which uses the page's IsBusy flag to drop overlapping requests and keeps a
 * wait form open until the fetch ends.
 */
using JALRANO.Utility;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static JALRANO.Utility.Utility;
using JALRANO.Core;
using static JALRANO.Core.AppData;
using Newtonsoft.Json.Linq;

namespace JALRANO.WMS
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmPackListQry : ContentPage 
    {
        /// <summary>
        /// Keeps settings and the first page from loading again each time the page reappears, for
        /// example after the scan popup closes.
        /// </summary>
        bool isFirstLoad = true;
        private PackListQryViewModel viewModel;
        private UserMenu CurrUserMenu;
        public FrmPackListQry()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Only this constructor creates the view model; with the parameterless one, CurrUserMenu
        /// stays null and OnAppearing loads nothing.
        /// </summary>
        public FrmPackListQry(UserMenu menu)
        {
            CurrUserMenu = menu;
            InitializeComponent();
            viewModel = new PackListQryViewModel();
            BindingContext = viewModel;

        }
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            if (CurrUserMenu != null)
            {
                AppData.IsAllowClose = false;
                if (isFirstLoad)
                {
                    isFirstLoad = false;
                    // isFirstLoad is already cleared here, so returning while busy skips the
                    // initial load for good.
                    if (IsBusy) return;
                    await AppData.session.GetListBox("WMS_LineStatus");//还是需要加载一次，但是加载逻辑修改为加载一次即可，不用每次都加载

                    // IsBusy is cleared again before loadData, because loadData returns at once
                    // while IsBusy is true.
                    IsBusy = true;
                    await LoadSetting();
                    IsBusy = false;
                    await loadData();

                }

            }
        }

        #region 加载参数

        /// <summary>
        /// 加载参数
        /// </summary>
        /// <returns></returns>
        private async Task LoadSetting()
        {
            // Each row under "Table" carries a FuncType and a Value; rows of any FuncType other
            // than MoveCode or ReportID are ignored.
            JObject DtParam = await Utility.Utility.GetFrmAllFuncD(CurrUserMenu.FuncID);

            //判断DtParam是否含有数据，如果有数据则赋值给对应的变量
            if (DtParam != null && DtParam.Count > 0 && DtParam.ContainsKey("Table"))
            {
                foreach (var jt in DtParam["Table"].ToArray())
                {
                    switch (jt["FuncType"].ToString())
                    {
                        case "MoveCode":
                            viewModel.Functype = jt.Value<string>("Value");
                            break;
                        case "ReportID":
                            viewModel.ReportID = jt.Value<string>("Value");
                            break;

                    }
                }
            }
            else
            {
                // Only a message is shown, so the first page still loads, without Functype and
                // ReportID being set.
                await AppData.ShowMsg("异常提示", "参数加载失败了！");
            }
        }


        #endregion


        #region 列表刷新事件

        async void ListView_RefreshingAsync(object sender, EventArgs e)
        {
            var _listview = sender as ListView;
            if (_listview != null)
            {
                viewModel.Pageidx = 0; //重新加载

                //加载――箱号列表
                await loadData().ContinueWith(a => Xamarin.Forms.Device.BeginInvokeOnMainThread(() => {
                    _listview.EndRefresh();
                }));
            }

        }


        #endregion

        #region 加载数据

        private async Task loadData()
        {
            if (IsBusy)
                return;
            IsBusy = true;
            //显示等待对话框
            await AppData.ShowWaitForm();
            // The inner lambda is not awaited, so IsBusy clears and the wait form closes only
            // after GetOrderList completes, on the UI thread.
            await viewModel.GetOrderList().ContinueWith(async (a) =>
            {
                await AppData.CloseWaitForm();
                IsBusy = false;
            }, TaskScheduler.FromCurrentSynchronizationContext());


        }

        #endregion

        #region 加载更多

        /// <summary>
        /// 加载更多单据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void BtnMore(object sender, EventArgs e)
        {
            // A click while a load is still running is ignored, so the index cannot skip a
            // page.
            if (IsBusy)
                return;
            viewModel.Pageidx += 1;
            await loadData();
        }

        #endregion

        #region 扫描

        private async void Scan_Clicked(object sender, EventArgs e)
        {
            FrmScan Frm = new FrmScan();
            Frm.OnScaned += async (result) =>
            {
                // Scanning sets the code and starts the search again from the first page.
                viewModel.Code = result;
                viewModel.Pageidx = 0;
                await loadData();
            };
            await JALRANO.Core.Popup.Services.PopupNavigation.Instance.PushAsync(Frm);

        }
        #endregion

        async void OkConfirm_Clicked(object sender, System.EventArgs e)
        {
            // Searches again from the first page with the criteria now held by the view model.
            viewModel.Pageidx = 0; //重新加载
            await loadData();
        }


    }
}
