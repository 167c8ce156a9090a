/*
 * Shows a paged list of check orders filtered by a check type taken from the menu's function
 * settings, and lets the user open an order or run an operation on it. On the first appearance
 * with a menu, the page loads two list boxes and that setting, and every appearance then reloads
 * the first page. Pull-to-refresh and the "more" button also go through loadData. IsBusy is the
 * shared guard: loadData, ShowDetail, ShowEdit and ExecOpearton each return at once while it is
 * set, so overlapping taps or loads are dropped. Operations run a stored procedure with the check
 * type, operation, order number and user, and show the message it returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JALRANO.Core;
using JALRANO.Utility;
using Newtonsoft.Json.Linq;

namespace JALRANO.MES
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmPSCheckOrder : ContentPage
    {
        /// <summary>
        /// Stays null when the parameterless constructor is used; OnAppearing then skips all
        /// loading because CurrUserMenu is also null.
        /// </summary>
        PSCheckOrderViewModel viewModel;
        private UserMenu CurrUserMenu;
        /// <summary>
        /// Empty until LoadSetting finds a matching row, and an empty value still yields the filter
        /// CheckType=''.
        /// </summary>
        public string CheckType = "";
        bool isFirstLoad = true;
        /// <summary>
        /// Zero-based page index: reset to 0 on refresh and incremented by one for each "more"
        /// request.
        /// </summary>
        int idx;
        public int pageSize = 20;
        //过滤参数
        public string Filters = "";

        /// <summary>
        /// Creates the page without a menu or view model, so OnAppearing only calls the base
        /// method.
        /// </summary>
        public FrmPSCheckOrder()
        {
            InitializeComponent();

        }
        public FrmPSCheckOrder(UserMenu menu)
        {
            CurrUserMenu = menu;
            InitializeComponent();
            viewModel = new PSCheckOrderViewModel();
            BindingContext = viewModel;            
        }
        /// <summary>
        /// isFirstLoad is cleared before the first await, so an appearance during setup does not
        /// run the setup twice; returning from a pushed detail page reloads the first page.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (CurrUserMenu != null)
            {
                //设置导航栏不允许退出程序
                AppData.IsAllowClose = false;
                if (isFirstLoad)
                {
                    isFirstLoad = false;
                    await AppData.session.GetListBox("MES_CheckStatus");
                    await AppData.session.GetListBox("WMS_CheckMethod");
                    await LoadSetting();
                }
                await loadData(true);
            }
        }

        /// <summary>
        /// When several "Table" rows have FuncType MES_CheckType, the last one wins; when none
        /// match, CheckType keeps its value. A failed load only shows a message, and OnAppearing
        /// still goes on to loadData.
        /// </summary>
        async Task LoadSetting()
        {
            var r = await Utility.Utility.GetFrmAllFuncD(CurrUserMenu.FuncID);
            if (r != null && r.Count > 0 && r.ContainsKey("Table"))
            {
                foreach (var it in r["Table"].ToArray())
                {
                    if (it["FuncType"].ToString() == "MES_CheckType")
                    {
                        this.CheckType = it.Value<string>("Value");
                    }
                    
                }
            }
            else
            {
                await AppData.ShowMsg("异常提示", "参数加载失败了，请退出重进！");
            }
        }

        /// <summary>
        /// Selection is cleared after navigation so the same row can be tapped again. The
        /// continuation may run off the UI thread, so the clear is posted to the main thread.
        /// </summary>
        private async void TrlListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null) return;
            var Obj = e.Item as QCSCheckOrder;
            if (Obj != null)
            {
                await ShowDetail(Obj).ContinueWith((a) => {
                    Device.BeginInvokeOnMainThread(() => { ListView lv = sender as ListView; if (lv != null) lv.SelectedItem = null; });
                });
            }
        }

        async void ListView_RefreshingAsync(object sender, EventArgs e)
        {
            var listView = sender as ListView;
            if (listView != null)
            {
                // EndRefresh also runs when loadData returned early because the page was busy, so
                // the refresh spinner still stops.
                await loadData(true).ContinueWith((a) => { Device.BeginInvokeOnMainThread(() => listView.EndRefresh()); });
            }
        }

        /// <summary>
        /// The busy check comes before idx changes, so a dropped "more" request does not skip a
        /// page.
        /// </summary>
        async Task loadData(bool isrefsh)
        {            
            #region 处理ListView加载事件
            if (IsBusy) return;
            IsBusy = true;
            if (isrefsh)
            {
                idx = 0;
            }
            else
            {
                idx++;
            }
            await AppData.ShowWaitForm();
            // Single quotes are doubled before the value is spliced into the filter. For example,
            // CheckType A'B gives " and CheckType='A''B'" and the where text "IsDelete = 0  and
            // CheckType='A''B'".
            this.Filters = string.Format(" and CheckType='{0}'", (this.CheckType ?? "").Replace("'", "''"));
            // Rows are sorted by Number descending, and pageSize rows are requested for page idx.
            // The continuation uses the current synchronization context so that closing the wait
            // form and resetting IsBusy run on the UI thread.
            await viewModel.ExecuteGetItemsCommand(isrefsh, string.Format("IsDelete = 0 {0}", Filters), "Number Desc", idx, pageSize).ContinueWith(async (a) =>
            {
                await AppData.CloseWaitForm();
                IsBusy = false;                
            }, TaskScheduler.FromCurrentSynchronizationContext());
            #endregion
        }
        private async void BtnMore(object sender, EventArgs e)
        {
            await loadData(false);
        }

        private async void btnExec_Clicked(object sender, EventArgs e)
        {
            var BtnObj = sender as Button;
            if (BtnObj != null)
            {
                var Obj = BtnObj.CommandParameter as QCSCheckOrder;
                if (Obj != null)
                {
                    await ShowEdit(Obj);
                }
            }          
        }

        /// <summary>
        /// Opens the same detail page as ShowEdit; the two differ only in the title suffix.
        /// </summary>
        async Task ShowDetail(QCSCheckOrder qcsCheckOrder)
        {
            if (IsBusy) return;
            IsBusy = true;
            var frmDetail = new FrmPSCheckOrderDetail(this.CurrUserMenu, qcsCheckOrder);
            frmDetail.Title = $"{Title}{"详细内容"}";//设置详细页面标题
            //异步推入导航
            await Navigation.PushAsync(frmDetail).ContinueWith((a) =>
            {
                IsBusy = false;
            });
        }

        async Task ShowEdit(QCSCheckOrder qcsCheckOrder)
        {
            if (IsBusy) return;
            IsBusy = true;
            var frmDetail = new FrmPSCheckOrderDetail(this.CurrUserMenu, qcsCheckOrder);
            frmDetail.Title = $"{Title}{"执行"}";//设置详细页面标题
            //异步推入导航
            await Navigation.PushAsync(frmDetail)
                .ContinueWith((a) =>
                {
                    IsBusy = false;                  
                });
        }

        private async void btnRepeatCheck_Clicked(object sender, EventArgs e)
        {
            var BtnObj = sender as Button;
            if (BtnObj != null)
            {
                var Obj = BtnObj.CommandParameter as QCSCheckOrder;
                if (Obj != null)
                {
                    await this.ExecOpearton("RepeatCheck", "重检",Obj);
                }
            }
        }

        private async void btnCompleteCheck_Clicked(object sender, EventArgs e)
        {
            var BtnObj = sender as Button;
            if (BtnObj != null)
            {
                var Obj = BtnObj.CommandParameter as QCSCheckOrder;
                if (Obj != null)
                {
                    await this.ExecOpearton("CompleteCheck", "让步接收", Obj);
                }
            }
        }

        private async void btnExemptCheck_Clicked(object sender, EventArgs e)
        {
            var BtnObj = sender as Button;
            if (BtnObj != null)
            {
                var Obj = BtnObj.CommandParameter as QCSCheckOrder;
                if (Obj != null)
                {
                    await this.ExecOpearton("ExemptCheck", "免检", Obj);
                }
            }
        }

        /// <summary>
        /// The confirmation comes before the busy check, so cancelling leaves IsBusy untouched.
        /// When the user confirms while the page is busy, nothing is sent.
        /// </summary>
        public async Task ExecOpearton(string operationType, string OTCaption,QCSCheckOrder qcsCheckOrder)
        {
            var ret = await DisplayAlert("系统提示", "您确定" + OTCaption + "吗？\r\n", "确定" + OTCaption, "取消");
            if (!ret) return;
            if (IsBusy) return;
            IsBusy = true;

            try
            {
                String Msg = "";
                Dictionary<String, Object> dict = new Dictionary<String, Object>();
                dict.Add("CheckType", this.CheckType);                
                dict.Add("OperationType", operationType);
                dict.Add("Number", qcsCheckOrder.Number);
                dict.Add("UserID", AppData.session.CurrentUser.UserID);
                // The four @ parameters are bound by name from dict.
                string sqlExec = string.Format(@"exec [SP_QCS_CheckOrderOperation_CompletePS] @CheckType,@OperationType,@Number,@UserID");
                var ret_Exec = await AppData.session.GetData(sqlExec, dict);               
                // A null or empty result shows the generic data error. A result with more than two
                // sets matches neither branch and shows nothing.
                if (ret_Exec != null && ret_Exec.Count > 0)
                {                   
                    //只有单据状态数据集的情况
                    if (ret_Exec.Count == 1)
                    {
                        var dt_Statu = ret_Exec["Table"].ToArray();
                        if (dt_Statu.Length > 0)
                        {
                            var dr_Statu = dt_Statu.FirstOrDefault();
                            var States = Common.ConvertTo<int>(dr_Statu["States"], 1);
                            Msg = Common.ConvertTo<string>(dr_Statu["Msg"]);
                            var Text = await AppData.session.GetMsg(Msg);
                            await AppData.ShowMsg("系统提醒", string.Format(Text));
                            return;
                        }
                    }
                    //带有单据状态数据集和错误提示数据集的情况
                    else if (ret_Exec.Count == 2)
                    {
                        //错误提示数据集
                        var dt_Error = ret_Exec["Table"].ToArray();
                        if (dt_Error.Length > 0)
                        {
                            Msg = Common.ConvertTo<string>(dt_Error.FirstOrDefault()["Msg"]);
                            //单据状态数据集
                            var dt_Statu = ret_Exec["Table1"].ToArray();
                            if (dt_Statu.Length > 0)
                            {
                                var dr_Statu = dt_Statu.FirstOrDefault();
                            }
                            var ErrText = await AppData.session.GetMsg(Msg);
                            await AppData.ShowMsg("系统提醒", ErrText);
                        }
                    }
                }
                else
                {
                    await AppData.ShowMsg("系统提醒", "数据异常");
                }
            }
            catch (Exception ex)
            {
                // Any exception from the call or the message lookups is shown as its message text
                // instead of propagating out of the button handler.
                await AppData.ShowMsg("异常提示", ex.Message);
            }
            finally
            {
                // Runs on every exit path after IsBusy was set, including the early return after a
                // status message and any caught exception, so the page is never left locked.
                this.IsBusy = false;
            }
        }
    }
}
