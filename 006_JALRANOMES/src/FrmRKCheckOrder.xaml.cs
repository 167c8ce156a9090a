/*
 * Shows a paged list of inspection orders for one menu entry and lets the user open an order or
 * run an inspection action on it. The first time the page appears it loads two lookup lists and
 * the menu's settings, which supply CheckType. Every time it appears it reloads the first page.
 * Each load filters by that CheckType. The page's IsBusy flag is shared by loading, navigation and
 * actions, so only one of them runs at a time. The action buttons send the order number and
 * CheckType to a stored procedure and show the message it returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using JALRANO.Core;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JALRANO.Utility;

namespace JALRANO.MES
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmRKCheckOrder : ContentPage
    {
        /// <summary>
        /// Created only by the menu constructor; with the parameterless constructor it stays null,
        /// and OnAppearing skips loading because CurrUserMenu is also null.
        /// </summary>
        private RKCheckOrderViewModel viewModel;
        /// <summary>
        /// 当前菜单
        /// </summary>
        private UserMenu CurrUserMenu = null;
        /// <summary>
        /// 检验类型
        /// </summary>
        public string CheckType = ""; 
        /// <summary>
        /// 第一次加载
        /// </summary>
        private bool isFirstLoad = true;
        /// <summary>
        /// 当前页码
        /// </summary>
        private int idx = 0;
        /// <summary>
        /// 每页行数
        /// </summary>
        public int pageSize = 20;
        /// <summary>
        /// 附加查询条件
        /// </summary>
        public string Filters = "";

        /// <summary>
        /// Builds only the XAML; no view model or menu is set, so the page loads no data.
        /// </summary>
        public FrmRKCheckOrder()
        {
            InitializeComponent();
        }
        /// <summary>
        /// 指定菜单
        /// </summary>
        /// <param name="menu"></param>
        public FrmRKCheckOrder(UserMenu menu)
        {
            this.CurrUserMenu = menu;
            InitializeComponent();
            // The view model becomes the binding context, so the list bound in XAML shows the
            // items that ExecuteGetItemsCommand fills.
            viewModel = new RKCheckOrderViewModel();
            this.BindingContext = viewModel;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Nothing loads unless a menu was given, because LoadSetting reads its FuncID.
            if (CurrUserMenu != null)
            {
                AppData.IsAllowClose = false;
                // Lookup lists and settings are fetched once per page instance; later appearances,
                // such as returning from the detail page, only reload the list.
                if (isFirstLoad)
                {
                    isFirstLoad = false;
                    await AppData.session.GetListBox("MES_CheckStatus");
                    await AppData.session.GetListBox("WMS_CheckMethod");
                    // Must finish before loadData, since the list filter and the actions use the
                    // CheckType it sets.
                    await LoadSetting();
                }
                await loadData(true);
            }
        }
        /// <summary>
        /// 加载当前菜单设置参数
        /// </summary>
        /// <returns></returns>
        private async Task LoadSetting()
        {
            // Reads the function settings for this menu; each row of Table carries a FuncType and
            // a Value.
            JObject jo = await Utility.Utility.GetFrmAllFuncD(CurrUserMenu.FuncID);
            if (jo != null && jo.Count > 0 && jo.ContainsKey("Table"))
            {
                JToken[] jArrDefArr = jo["Table"].ToArray();
                foreach (var jToken in jArrDefArr)
                {
                    // Only the MES_CheckType row is used; if several rows have it, the last one
                    // wins, and if none has it CheckType stays empty.
                    switch (jToken["FuncType"].ToString())
                    {
                        case "MES_CheckType"://检验类型
                            CheckType = jToken.Value<string>("Value");
                            break;
                    }
                }
            }
            else
            {
                // Shown when no settings table comes back; CheckType keeps its previous value,
                // empty on first load.
                await AppData.ShowMsg("异常提示", "参数加载失败了，请退出重进！", true, 1500);
            }
        }
        /// <summary>
        /// 查看
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        async void TrlListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // A tap can report a null item; it is ignored.
            if (e.Item == null)
            {
                return;
            }
            if (e.Item is QCSCheckOrder)
            {
                var item = e.Item as QCSCheckOrder;
                // After the detail page is pushed, the selection is cleared on the UI thread so
                // the row loses its highlight and can be tapped again.
                await ShowDetail(item).ContinueWith(a =>
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        var lv = sender as ListView;
                        if (lv != null)
                        {
                            lv.SelectedItem = null;
                        }
                    });
                });
            }
        }
        /// <summary>
        /// 拉动刷新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        async void ListView_RefreshingAsync(object sender, EventArgs e)
        {
            var listView = sender as ListView;
            if (listView != null)
            {
                // EndRefresh runs even when loadData returns early because the page is busy, so
                // the pull-to-refresh spinner always stops.
                await loadData(true).ContinueWith(a =>
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        listView.EndRefresh();
                    });
                });
            }
        }
        /// <summary>
        /// 加载数据
        /// </summary>
        /// <param name="isrefsh"></param>
        /// <returns></returns>
        private async Task loadData(bool isrefsh)
        {
            // Returns at once while another load, navigation or action holds IsBusy.
            if (IsBusy) { return; }
            IsBusy = true;
            // A refresh restarts at page index 0, and each load-more adds one; after a refresh and
            // two BtnMore taps, idx is 2 and is passed with pageSize 20.
            if (isrefsh)
            {
                idx = 0;
            }
            else
            {
                idx += 1;
            }
            await AppData.ShowWaitForm(null);
            // Single quotes in CheckType are doubled so the value stays inside the SQL string
            // literal; A'B becomes " and CheckType='A''B'". Filters is rebuilt on every load, so
            // any value set from outside is replaced.
            Filters = $" and CheckType='{CheckType?.Replace("'", "''")}'";
            // Fetches undeleted orders with the newest CreateDate first. The continuation runs on
            // the UI synchronization context, so the wait form is closed and IsBusy is cleared on
            // the UI thread.
            await viewModel.ExecuteGetItemsCommand(isrefsh, $"IsDelete = 0 {Filters}", "CreateDate Desc",idx,pageSize).ContinueWith(async (a) =>
            {
                await AppData.CloseWaitForm();
                IsBusy = false;
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }
        /// <summary>
        /// 加载更多
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        async void BtnMore(object sender, EventArgs e)
        {
            // Asks for the next page without resetting idx.
            await loadData(false);
        }



        #region 执行，重检，让步接收，免检

        private async void btnExec_Clicked(object sender, EventArgs e)
        {
            Button obj = sender as Button;
            if (obj != null)
            {
                // The row's order comes from the button's CommandParameter; a sender that is not a
                // Button, or a parameter that is not a QCSCheckOrder, does nothing.
                QCSCheckOrder data = obj.CommandParameter as QCSCheckOrder;
                if (data != null)
                {
                    await ShowEdit(data);

                }
            }
        }

        /// <summary>
        /// 显示详细
        /// </summary>
        /// <param name="qcsCheckOrder">数据</param>
        /// <returns></returns>
        private async Task ShowDetail(QCSCheckOrder qcsCheckOrder)
        {
            // Guards against a second push from a quick double tap; IsBusy is cleared once the
            // push finishes.
            if (this.IsBusy) { return; }
            this.IsBusy = true;
            // Opens the same detail page type as ShowEdit with the same arguments. Only the title
            // suffix tells the two apart.
            FrmRKCheckOrderDetail frmDetail = new FrmRKCheckOrderDetail(this.CurrUserMenu, qcsCheckOrder);
            // The title is this page's title plus a suffix, so the detail page shows which menu it
            // came from.
            frmDetail.Title = $"{this.Title}{"详细内容"}";
            await Navigation.PushAsync(frmDetail).ContinueWith(a =>
            {
                this.IsBusy = false;
            });
        }

        /// <summary>
        /// 执行
        /// </summary>
        /// <param name="qcsCheckOrder"></param>
        private async Task ShowEdit(QCSCheckOrder qcsCheckOrder)
        {
            if (this.IsBusy) { return; }
            this.IsBusy = true;
            FrmRKCheckOrderDetail frmEdit = new FrmRKCheckOrderDetail(this.CurrUserMenu, qcsCheckOrder);
            // Uses the execute suffix in place of the detail suffix used by ShowDetail.
            frmEdit.Title = $"{this.Title}{"执行"}";
            await Navigation.PushAsync(frmEdit).ContinueWith((a) =>
            {
                this.IsBusy = false;
            });
        }

        /// <summary>
        /// 重检
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void btnRepeatCheck_Clicked(object sender, EventArgs e)
        {
            Button obj = sender as Button;
            if (obj != null)
            {
                QCSCheckOrder data = obj.CommandParameter as QCSCheckOrder;
                if (data != null)
                {
                    // Passes the operation code for the procedure and the caption used in the
                    // confirmation dialog.
                    await ExecOpearton("RepeatCheck", "重检", data);
                }
            }
        }
        /// <summary>
        /// 让步接收
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void btnCompleteCheck_Clicked(object sender, EventArgs e)
        {
            Button obj = sender as Button;
            if (obj != null)
            {
                QCSCheckOrder data = obj.CommandParameter as QCSCheckOrder;
                if (data != null)
                {
                    await ExecOpearton("CompleteCheck", "让步接收", data);
                }
            }
        }
        /// <summary>
        /// 免检
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void btnExemptCheck_Clicked(object sender, EventArgs e)
        {
            Button obj = sender as Button;
            if (obj != null)
            {
                QCSCheckOrder data = obj.CommandParameter as QCSCheckOrder;
                if (data != null)
                {
                    await ExecOpearton("ExemptCheck", "免检", data);
                }
            }
        }
        /// <summary>
        /// 执行操作
        /// </summary>
        /// <param name="operationType"></param>
        /// <param name="OTCaption"></param>
        /// <param name="qcsCheckOrder"></param>
        /// <returns></returns>
        public async Task ExecOpearton(string operationType, string OTCaption,QCSCheckOrder qcsCheckOrder)
        {
            // Asks for confirmation first; the caption appears in both the question and the accept
            // button.
            bool isExec = await DisplayAlert("系统提示", "您确定" + OTCaption + "吗？\r\n", "确定" + OTCaption, "取消");
            if (!isExec)
            {
                return;
            }
            // The busy check comes after confirmation, so a confirmed action does nothing while
            // another load or navigation is running.
            if (IsBusy) { return; }
            IsBusy = true;
            try
            {
                string msg = "";
                Dictionary<string, object> pairs = new Dictionary<string, object>();
                // Parameter names match the placeholders in the exec statement, and the values are
                // sent as parameters, not spliced into the text.
                pairs.Add("CheckType", CheckType);
                pairs.Add("OperationType", operationType);
                pairs.Add("Number", qcsCheckOrder.Number);
                pairs.Add("UserID", AppData.session.CurrentUser.UserID);
                string sql = $"exec [SP_QCS_CheckOrderOperation_RK] @CheckType,@OperationType,@Number,@UserID";
                JObject jo = await AppData.session.GetData(sql, pairs);
                // How the result is read depends on how many tables the procedure returns; a null
                // or empty result shows a generic data error.
                if (jo != null && jo.Count > 0)
                {
                    // With one table, the first row's Msg is passed through GetMsg to get the text
                    // that is shown.
                    if (jo.Count == 1)
                    {
                        JToken[] jt = jo["Table"].ToArray();
                        if (jt.Length > 0)
                        {
                            var jToken = jt.FirstOrDefault();
                            int State = Common.ConvertTo<int>(jToken["States"], 1);
                            msg = Common.ConvertTo<string>(jToken["Msg"]);
                            var msgContent = await AppData.session.GetMsg(msg);
                            await AppData.ShowMsg("系统提醒", string.Format(msgContent), true, 1500);                            
                            // Leaving here still runs the finally block, so IsBusy is cleared.
                            return;
                        }
                    }
                    else if (jo.Count == 2)
                    {
                        // With two tables, the message again comes from the first row of Table.
                        JToken[] joArr1 = jo["Table"].ToArray();
                        if (joArr1.Length > 0)
                        {
                            var jToken1 = joArr1.FirstOrDefault();
                            msg = Common.ConvertTo<string>(jToken1["Msg"]);
                            JToken[] jt = jo["Table1"].ToArray();
                            if (jt.Length > 0)
                            {
                                JToken jToken = jt.FirstOrDefault();                                
                            }
                            await AppData.ShowMsg("系统提醒", await AppData.session.GetMsg(msg), true, 1500);
                        }
                    }
                }
                else
                {
                    // Reached only when the call returned nothing or no tables.
                    await AppData.ShowMsg("系统提醒", "数据异常", true, 1500);
                }
                return;
            }
            catch (Exception ex)
            {
                // Any failure while calling or reading the result is shown as its exception
                // message, not thrown on.
                await AppData.ShowMsg("异常提示", ex.Message, true, 1500);
            }
            finally
            {
                // Clears the busy flag on every path after it was set, including the early returns
                // and exceptions.
                IsBusy = false;
            }
        }


        #endregion
    }
}
