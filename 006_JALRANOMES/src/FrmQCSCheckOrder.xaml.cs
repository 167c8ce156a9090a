/*
 * Lists quality check orders a page at a time and lets the user open one for viewing or execution,
 * or run an operation on it through a stored procedure. On first appearance it loads two list
 * boxes and the page configuration, which sets CheckType. Each appearance after that reloads the
 * first page, filtered by CheckType. Loading, navigation and the operation buttons all check and
 * set IsBusy, so a second request made while one is running returns without acting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using JALRANO.Core;
using JALRANO.MRO;
using JALRANO.Utility;
namespace JALRANO.MES
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmQCSCheckOrder : ContentPage
	{
		/// <summary>
		/// Only the UserMenu constructor creates the view model; with the parameterless constructor
		/// both this and CurrUserMenu stay null, and OnAppearing then skips all loading.
		/// </summary>
		private QCSCheckOrderViewModel viewModel;
		private UserMenu CurrUserMenu;
        public string CheckType = "";
        /// <summary>
        /// Makes the list boxes and settings load once per page instance, while the list reloads on
        /// every appearance, for example on returning from the detail page.
        /// </summary>
        private Boolean isFirstLoad = true;
		public FrmQCSCheckOrder()
		{
            InitializeComponent();
        }
        public FrmQCSCheckOrder(UserMenu menu)
        {
            this.CurrUserMenu = menu;
            InitializeComponent();
            viewModel = new QCSCheckOrderViewModel();
            BindingContext = viewModel;
        }

        protected override async void OnAppearing()
		{
			base.OnAppearing();	
			
			if (CurrUserMenu != null)
			{
				AppData.IsAllowClose = false;
                if (isFirstLoad)
                {
                    isFirstLoad = false;
                    await AppData.session.GetListBox("MES_CheckStatus");
                    await AppData.session.GetListBox("WMS_CheckMethod");
                    // Awaited before loadData because the list filter is built from the CheckType
                    // this sets.
                    await LoadSetting();

                }
				await loadData(true);
			}
			
		}
       
        private async System.Threading.Tasks.Task LoadSetting()
        {
            //加载配置项.....
            JObject jsonData = await Utility.Utility.GetFrmAllFuncD(CurrUserMenu.FuncID);
            // An empty or missing Table leaves CheckType unchanged and only shows the error
            // message. If several rows have FuncType MES_CheckType, the last one wins.
            if (jsonData != null && jsonData.Count > 0 && jsonData.ContainsKey("Table"))
            {
                foreach (JToken jToken in jsonData["Table"].ToArray())
                {

                    if (jToken["FuncType"].ToString() == "MES_CheckType")
                    {
                        CheckType = jToken.Value<String>("Value");
                    }
                }
            }
            else
            {
                await AppData.ShowMsg("异常提示", "参数加载失败了，请退出重进！", true, 1500);
            }
        }
        private async void TrlListView_ItemTapped(object sender, ItemTappedEventArgs e)
		{
			if (e.Item == null) return;
            var checkOrder = e.Item as QCSCheckOrder;
            if (checkOrder != null)
            {
                // The continuation runs off the UI thread, so clearing the selection is sent to
                // the main thread. Clearing it lets the same row be tapped again, and it also
                // happens when ShowDetail returned early because the page was busy.
                await ShowDetail(checkOrder).ContinueWith(a =>
                {
                    Device.BeginInvokeOnMainThread(() => {
                        if (sender is ListView s)
                        {
                            s.SelectedItem = null;
                        }
                    });
                });
            }
		}

		private async void ListView_RefreshingAsync(object sender, EventArgs e)
		{
			if (sender is ListView listView)
			{
				// EndRefresh runs once loadData completes, including when loadData returned at
				// once because IsBusy was set, so the refresh spinner always stops.
				await loadData(true)
				 .ContinueWith((a=>{
					 Device.BeginInvokeOnMainThread(() =>
					 {
						 listView.EndRefresh();
					 });
				 }));
			}
		}
		/// <summary>
		/// Zero-based page index passed to the view model; loadData changes it only after the
		/// IsBusy check passes.
		/// </summary>
		private int idx = 0;
		public int pageSize = 20;
        public string Filters = "";
		private async System.Threading.Tasks.Task loadData(bool isrefsh)
		{
			// A refresh restarts at page 0, and "load more" asks for the next page of pageSize
			// (20) rows.
			// IsBusy is shared with navigation and the operation buttons, so only one of them runs
			// at a time.
			if (IsBusy)
			{
				return;
			}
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

            // Single quotes are doubled before the value is placed in the SQL text. For example,
            // CheckType O'K gives " and CheckType='O''K'", and the full filter becomes "IsDelete =
            // 0  and CheckType='O''K'".
            Filters = " and CheckType='" + (CheckType ?? "").Replace("'", "''") + "'";

			// The continuation is scheduled on the captured synchronization context, so closing
			// the wait form and clearing IsBusy run on the UI thread.
			await viewModel
			.ExecuteGetItemsCommand(isrefsh, string.Format("IsDelete = 0 {0}",Filters), "CreateDate Desc", idx, pageSize)
			 .ContinueWith((async a => {
                 await AppData.CloseWaitForm();
                 IsBusy = false;
             }), System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());
		}

		private async void BtnMore(object sender, EventArgs e)
		{
			await loadData(false);
		}

		private async void btnExec_Clicked(object sender, EventArgs e) {
			var btn = sender as Button;
			if (btn != null)
            {
				var qmsCheckOrder = btn.CommandParameter as QCSCheckOrder;
				if (qmsCheckOrder != null) {
					await ShowEdit(qmsCheckOrder);
				}
			}
		}
		/// <summary>
		/// ShowDetail and ShowEdit build the same detail page for the order and differ only in the
		/// title suffix. IsBusy is cleared in the continuation once the push completes.
		/// </summary>
		private async System.Threading.Tasks.Task ShowDetail(QCSCheckOrder qmsCheckOrder)
		{
			if (IsBusy)
			{
				return;
			}
			IsBusy = true;
            FrmQCSCheckOrderDetail frmQCSCheckOrderDetail = new FrmQCSCheckOrderDetail(this.CurrUserMenu, qmsCheckOrder);
            frmQCSCheckOrderDetail.Title = string.Format("{0}{1}", Title, "详细内容");
            await Navigation.PushAsync(frmQCSCheckOrderDetail)
			 .ContinueWith((a =>
			 {
				 IsBusy = false;
			 }));
		}
		private async System.Threading.Tasks.Task ShowEdit(QCSCheckOrder qmsCheckOrder)
		{
			if (IsBusy)
			{
				return;
			}
			IsBusy = true;
            FrmQCSCheckOrderDetail frmQCSCheckOrderDetail = new FrmQCSCheckOrderDetail(this.CurrUserMenu, qmsCheckOrder);
            frmQCSCheckOrderDetail.Title = string.Format("{0}{1}", Title, "执行");
            await Navigation.PushAsync(frmQCSCheckOrderDetail)
			.ContinueWith((a =>
			{
				IsBusy = false;
			}));
		}
        /// <summary>
        /// The three operation buttons differ only in the operation code sent to the stored
        /// procedure and the caption shown in the confirmation dialog.
        /// </summary>
        private async void btnRepeatCheck_Clicked(object sender, EventArgs e)
        {
            var btn = sender as Button;
            if (btn != null)
            {
                var qcsCheckOrder = btn.CommandParameter as QCSCheckOrder;
                if (qcsCheckOrder != null)
                {
                    await ExecOpearton("RepeatCheck", "重检", qcsCheckOrder);
                }
            }
        }

        private async void btnCompleteCheck_Clicked(object sender, EventArgs e)
        {
            var btn = sender as Button;
            if (btn != null)
            {
                var qcsCheckOrder = btn.CommandParameter as QCSCheckOrder;
                if (qcsCheckOrder != null)
                {
                    await ExecOpearton("CompleteCheck", "让步接收", qcsCheckOrder);
                }
            }
        }

        private async void btnExemptCheck_Clicked(object sender, EventArgs e)
        {
            var btn = sender as Button;
            if (btn != null)
            {
                var qcsCheckOrder = btn.CommandParameter as QCSCheckOrder;
                if (qcsCheckOrder != null)
                {
                    await ExecOpearton("ExemptCheck", "免检", qcsCheckOrder);
                }
            }
        }
        /// <summary>
        /// The confirmation comes before the IsBusy check, so the dialog can appear while another
        /// action is running; if the user confirms, the method then returns without acting.
        /// </summary>
        public async System.Threading.Tasks.Task ExecOpearton(string operationType,string OTCaption, QCSCheckOrder qcsCheckOrder)
        {

            var question = await DisplayAlert("系统提示", "您确定" + OTCaption + "吗？" + "\r\n", "确定" + OTCaption, "取消");
            if (!question)
            {
                return;
            }
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            try
            {
                string SP_Name = "";

                var keyValues = new Dictionary<string, object>
                {
                    { "CheckType",CheckType },
                    { "OperationType",operationType },
                    { "Number",qcsCheckOrder.Number },
                    { "UserID",AppData.session.CurrentUser.UserID }
                };
                // The procedure parameters are filled by name from keyValues.
                SP_Name = string.Format(@"exec [SP_QCS_CheckOrderOperation] @CheckType,@OperationType,@Number,@UserID");
                JObject jsonData = await AppData.session.GetData(SP_Name, keyValues);
                
                // A null or empty result shows the data error message. With one or two tables, the
                // first row of Table supplies a message key that GetMsg turns into the text shown.
                // With more than two tables, nothing is shown.
                if (jsonData != null && jsonData.Count > 0)
                {
                    if (jsonData.Count == 1)
                    {
                        var result = jsonData["Table"].ToArray();
                        if (result != null && result.Length > 0)
                        {
                            var data = result.FirstOrDefault();
                            int state = data["States"].ConvertTo(1);

                            SP_Name = data["Msg"].ConvertTo<string>();
                            string msg = await AppData.session.GetMsg(SP_Name);
                            await AppData.ShowMsg("系统提醒", string.Format(msg), true, 1500);
                            return;
                        }
                    }
                    else if (jsonData.Count == 2)
                    {
                        var result = jsonData["Table"].ToArray();
                        if (result != null && result.Length > 0)
                        {
                            var data = result.FirstOrDefault();
                            SP_Name = data["Msg"].ConvertTo<string>();

                            var result1 = jsonData["Table1"].ToArray();
                            if (result1 != null && result1.Length > 0)
                            {
                                var dataMain = result1.FirstOrDefault();
                            }
                            await AppData.ShowMsg("系统提醒", await AppData.session.GetMsg(SP_Name), true, 1500);
                        }
                    }
                }
                else
                {
                    await AppData.ShowMsg("系统提醒", "数据异常", true, 1500);
                }

            }
            catch (Exception ex)
            {
                // Any exception is reported only through its message. The finally block clears
                // IsBusy on every path after it was set, including the early returns.
                await AppData.ShowMsg("系统提醒", ex.Message, true, 1500);
                return;
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
