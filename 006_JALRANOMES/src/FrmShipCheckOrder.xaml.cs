/*
 * Shows a pageable, pull-to-refresh list of shipment inspection orders limited to one check type,
 * and lets the user open an order or run repeat, concession or exempt operations on it. On the
 * page's first appearance it fetches two list boxes and reads CheckType from the menu's function
 * settings. After that, every appearance reloads page 0, filtered by that CheckType. The
 * page-level IsBusy flag keeps loading, navigation and operations from overlapping. Each of those
 * returns at once while another one holds the flag. The row buttons pass their order through
 * CommandParameter. Operations go to one stored procedure, and its result tables are shown as a
 * message.
 */
using JALRANO.Core;
using JALRANO.Utility;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.MES
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmShipCheckOrder : ContentPage
    {
        /// <summary>
        /// Created only by the menu constructor. The parameterless constructor leaves it null, but
        /// OnAppearing then skips all loading.
        /// </summary>
        ShipCheckOrderViewModel viewModel;
        /// <summary>
        /// The null check on this in OnAppearing controls whether the page loads anything.
        /// </summary>
        private UserMenu CurrUserMenu;

        /// <summary>
        /// Filled by LoadSetting from the "MES_CheckType" setting. It stays empty if no such
        /// setting is found, so the list filter becomes CheckType=''.
        /// </summary>
        public string CheckType = "";
        /// <summary>
        /// Makes the list-box and settings fetch run once per page instance, not again when
        /// returning from the detail page.
        /// </summary>
        bool isFirstLoad = true;
        public int pageSize = 20;
        public string Filters = "";
        /// <summary>
        /// Zero-based page index passed to the view model. It is reset to 0 on refresh and bumped
        /// by BtnMore.
        /// </summary>
        private int idx;
        public FrmShipCheckOrder()
        {
            InitializeComponent();
        }

        public FrmShipCheckOrder(UserMenu menu)
        {
            CurrUserMenu = menu;
            InitializeComponent();
            viewModel = new ShipCheckOrderViewModel();
            this.BindingContext = viewModel;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (CurrUserMenu != null)
            {
                // Set before any await, so it applies while this page is showing, even if loading
                // later fails.
                Core.AppData.IsAllowClose = false;
                if (isFirstLoad)
                {
                    isFirstLoad = false;
                    await Core.AppData.session.GetListBox("MES_CheckStatus");
                    await Core.AppData.session.GetListBox("WMS_CheckMethod");
                    // Must finish before loadData, because loadData builds its filter from the
                    // CheckType this sets.
                    await LoadSetting();
                }
                // Runs on every appearance, so edits made on the pushed detail page show up when
                // the user comes back.
                await this.loadData(true);
            }
        }

        private async System.Threading.Tasks.Task LoadSetting()
        {
            JObject Data = await Utility.Utility.GetFrmAllFuncD(CurrUserMenu.FuncID);
            if (Data != null && Data.Count > 0 && Data.ContainsKey("Table"))
            {
                // Scans every settings row. If several rows have FuncType "MES_CheckType", the
                // last one wins.
                foreach (JToken item in Data["Table"].ToArray())
                {
                    if (item["FuncType"].ToString() == "MES_CheckType")
                    {
                        CheckType = item.Value<string>("Value");
                    }
                }
            }
            else
            {
                // Reached when the settings come back null or empty or without "Table". CheckType
                // then keeps its previous value.
                await AppData.ShowMsg("异常提示", "参数加载失败了，请退出重进！");
            }
        }


        async void TrlListView_ItemTapped(System.Object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null)
            {
                return;
            }

            var item = e.Item as QCSCheckOrder;
            if (item != null)
            {
                // Clears the selection on the main thread once the detail push finishes, so the
                // tapped row does not stay highlighted.
                await ShowDetail(item).ContinueWith((a) => Device.BeginInvokeOnMainThread(delegate
                {
                    ListView listView = sender as ListView;
                    if (listView != null)
                    {
                        listView.SelectedItem = null;
                    }
                }));

            }

            return;
        }

        async void ListView_RefreshingAsync(object sender, EventArgs e)
        {
            ListView obj = sender as ListView;
            if (obj != null)
            {
                // EndRefresh must run on the UI thread to stop the pull-to-refresh indicator after
                // the reload.
                await this.loadData(true).ContinueWith((a) => Device.BeginInvokeOnMainThread(delegate { obj.EndRefresh(); }));
            }
        }

        private async System.Threading.Tasks.Task loadData(bool isrefsh)
        {
            // A busy page ignores the request, so idx only changes for loads that actually run.
            if (this.IsBusy)
                return;
            this.IsBusy = true;
            if (isrefsh)
            {
                idx = 0;
            }
            else
            {
                // For example, after a refresh and two "more" taps, idx is 2 and the third page of
                // 20 is requested.
                idx = idx + 1;
            }
            //显示等待界面
            await AppData.ShowWaitForm();

            // Single quotes are doubled for the SQL text. A CheckType of A'B gives " and
            // CheckType='A''B'", and null is treated as "".
            Filters = " and CheckType='" + (CheckType ?? "").Replace("'", "''") + "'";
            // Sends the where clause "IsDelete = 0  and CheckType='…'", newest orders first, with
            // page idx and size pageSize. The continuation has no completion condition, so it also
            // runs after a fault. It closes the wait form and clears IsBusy on the UI context.
            await viewModel.ExecuteGetItemsCommand(isrefsh, String.Format("IsDelete = 0 {0}", Filters), "CreateDate Desc", idx, this.pageSize).ContinueWith(async (a) =>
            {
                await AppData.CloseWaitForm();
                this.IsBusy = false;
            }, System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());
        }


        private async void BtnMore(object sender, EventArgs e)
        {
            await this.loadData(false);
        }

        private async void btnExec_Clicked(object sender, EventArgs e)
        {
            //检验执行
            if (sender is Button)
            {
                Button btn = sender as Button;
                if ((btn != null))
                {
                    var item = btn.CommandParameter as QCSCheckOrder;
                    if (item != null)
                    {
                        await this.ShowEdit(item);
                    }
                }
            }
        }

        /// <summary>
        /// 用户选择某一行或物料，则弹出这一行或项物料的详细信息。
        /// </summary>
        /// <returns>The detail.</returns>
        /// <param name="qcsCheckOrder">Item.</param>
        private async System.Threading.Tasks.Task ShowDetail(QCSCheckOrder qcsCheckOrder)
        {

            if (this.IsBusy)
                return;

            this.IsBusy = true;

            // Detail and execute open the same page type. Only the title suffix differs from
            // ShowEdit.
            var entryPage = new FrmShipCheckOrderDetail(CurrUserMenu, qcsCheckOrder);

            entryPage.Title = String.Format("{0}{1}", base.Title, "详细内容");
            // IsBusy is cleared only after the push task completes, so a second tap during
            // navigation is ignored.
            await this.Navigation.PushAsync(entryPage).ContinueWith((a) =>
            {
                this.IsBusy = false;
            });
        }

        async System.Threading.Tasks.Task ShowEdit(QCSCheckOrder qcsCheckOrder)
        {

            if (this.IsBusy)
                return;

            this.IsBusy = true;

            var entryPage = new FrmShipCheckOrderDetail(CurrUserMenu, qcsCheckOrder);

            entryPage.Title = String.Format("{0}{1}", base.Title, "执行");


            await this.Navigation.PushAsync(entryPage).ContinueWith((a) =>
            {
                this.IsBusy = false;
            });
        }






        private async void btnRepeatCheck_Clicked(object sender, EventArgs e)
        {
            if (sender is Button)
            {
                Button btn = sender as Button;
                if ((btn != null))
                {
                    var item = btn.CommandParameter as QCSCheckOrder;
                    if (item != null)
                    {
                        // The first argument selects the stored-procedure branch, and the second
                        // is only the caption used in the confirmation text.
                        await ExecOpearton("RepeatCheck", "重检", item);
                    }
                }
            }
        }

        private async void btnCompleteCheck_Clicked(object sender, EventArgs e)
        {
            if (sender is Button)
            {
                Button btn = sender as Button;
                if ((btn != null))
                {
                    var item = btn.CommandParameter as QCSCheckOrder;
                    if (item != null)
                    {
                        await ExecOpearton("CompleteCheck", "让步接收", item);
                    }
                }
            }
        }

        private async void btnExemptCheck_Clicked(object sender, EventArgs e)
        {
            if (sender is Button)
            {
                Button btn = sender as Button;
                if ((btn != null))
                {
                    var item = btn.CommandParameter as QCSCheckOrder;
                    if (item != null)
                    {
                        await ExecOpearton("ExemptCheck", "免检", item);
                    }
                }
            }
        }


        /// <summary>
        /// 检验单操作
        /// </summary>
        /// <param name="operationType">操作类型（RepeatCheck，CompleteCheck；ExemptCheck）</param>
        /// <param name="OTCaption">OTCaption操作名称</param>
        /// <param name="qcsCheckOrder">检验单</param>
        public async System.Threading.Tasks.Task ExecOpearton(string operationType, string OTCaption, QCSCheckOrder qcsCheckOrder)
        {

            // The confirmation is asked before the IsBusy check. Cancelling returns without
            // touching IsBusy.
            if (!(await DisplayAlert("系统提示", "您确定" + OTCaption + "吗？\r\n", "确定" + OTCaption, "取消")))
            {
                return;
            }
            if (this.IsBusy)
                return;

            this.IsBusy = true;
            try
            {
                string msg = "";
                Dictionary<string, object> param = new Dictionary<string, object>();
                param.Add("CheckType", CheckType);
                param.Add("OperationType", operationType);
                param.Add("Number", qcsCheckOrder.Number);
                // Parameter names must match the @-placeholders in sqlExec, in the same order.
                param.Add("UserID", JALRANO.Core.AppData.session.CurrentUser.UserID);

                string sqlExec = string.Format("exec [SP_QCS_CheckOrderOperation_Ship] @CheckType,@OperationType,@Number,@UserID");
                JObject data = await AppData.session.GetData(sqlExec, param);

                if (data != null && data.Count > 0)
                {
                    #region 单表
                    // With one result table, the first row's Msg is turned into display text
                    // through GetMsg and shown.
                    if (data.Count == 1)
                    {
                        // States is read but does not change what is shown.
                        JToken[] lstTable = data["Table"].ToArray();
                        if (lstTable.Length > 0)
                        {
                            JToken firstToken = lstTable.FirstOrDefault();
                            int states = Common.ConvertTo<int>(firstToken["States"], 1);
                            msg = Common.ConvertTo<string>(firstToken["Msg"]);

                            string resultMsg = await AppData.session.GetMsg(msg);
                            await AppData.ShowMsg("系统提醒", String.Format(resultMsg));

                            return;
                        }
                    }
                    #endregion

                    #region 双表
                    else if (data.Count == 2)
                    {
                        JToken[] lstTableResult = data["Table"].ToArray();
                        if (lstTableResult.Length > 0)
                        {
                            JToken firstTokenResult = lstTableResult.FirstOrDefault();

                            msg = Common.ConvertTo<string>(firstTokenResult["Msg"]);

                            JToken[] lstTable = data["Table1"].ToArray();
                            if (lstTable.Length > 0)
                            {
                                JToken firstToken = lstTable.FirstOrDefault();
                            }
                            await AppData.ShowMsg("系统提醒", await AppData.session.GetMsg(msg));
                        }
                    }
                    #endregion
                }

                else
                {
                    // Shown when the procedure returns null or no tables.
                    await AppData.ShowMsg("系统提醒", "数据异常");
                }
            }
            catch (Exception ex)
            {
                await AppData.ShowMsg("异常提示", ex.Message, true, 1500);
            }
            finally
            {
                // Runs on every path after the busy check, including the early return in the
                // one-table branch and after exceptions.
                IsBusy = false;
            }
        }
    }
}
