/*
 * A Xamarin.Forms page that lists check orders of a single check type in pages of 20 and opens a
 * detail page for a tapped or executed order. On its first appearance with a menu, it loads
 * list-box lookups and reads the check type from the function settings. Every appearance then
 * reloads the first page. A shared IsBusy flag stops loading and navigation from overlapping, and
 * it is cleared only after the view-model call or the page push completes.
 */
using JALRANO.Core;
using JALRANO.MRO;
using JALRANO.Utility;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.MES
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FrmSpecialCheckOrder : ContentPage
    {
        /// <summary>
        /// Created only by the menu constructor; the parameterless constructor leaves this and
        /// CurrUserMenu null, so OnAppearing loads nothing.
        /// </summary>
        private SpecialCheckOrderViewModel viewModel;
        public string CheckType = "";
		Core.UserMenu CurrUserMenu;
		private bool isFirstLoad = true;

        /// <summary>
        /// Page index: reset to 0 on refresh and increased by one for each "more" request.
        /// </summary>
        private int idx;
		public int pageSize = 20;
		public string Filters = "";

        public FrmSpecialCheckOrder()
        {
            InitializeComponent();
		}

		public FrmSpecialCheckOrder(Core.UserMenu menu)
		{
			CurrUserMenu = menu;
			InitializeComponent();

			viewModel = new SpecialCheckOrderViewModel();
			this.BindingContext = viewModel;
		}

		protected override async void OnAppearing()
		{
			base.OnAppearing();
			if (CurrUserMenu != null)
			{
				AppData.IsAllowClose = false;
				// Lookups and settings load once, but loadData runs on every appearance, so
				// returning from the detail page shows the list again from its first page.
				if (isFirstLoad)
				{
					isFirstLoad = false;

					await AppData.session.GetListBox("MES_CheckStatus");
					await AppData.session.GetListBox("MES_ExecutiveOrderStatus");
					await AppData.session.GetListBox("MES_ScatterOrderStatus");
					await AppData.session.GetListBox("RuleType");
					await LoadSetting();
				}
				await loadData(true);
			}


		}

		private async Task LoadSetting()
		{
			// Takes the Value of the last Table row whose FuncType is MES_CheckType; if no row
			// matches, CheckType stays empty and the filter matches CheckType=''.
			var dy = await Utility.Utility.GetFrmAllFuncD(CurrUserMenu.FuncID);
			if (dy != null && dy.Count > 0 && dy.ContainsKey("Table"))
			{
				foreach (var item in dy["Table"].ToArray())
				{
					if (item["FuncType"].ToString() == "MES_CheckType")
					{
						CheckType = item.Value<string>("Value");
					}
				}
			}
			else
			{
				await AppData.ShowMsg("异常提示", "参数加载失败了，请退出重进！", true, 1500);
			}

		}

		async void TrlListView_ItemTapped(object sender, ItemTappedEventArgs e)
		{
			if (e.Item == null)
				return;
			QCSCheckOrder vm = e.Item as QCSCheckOrder;
			if (vm != null)

				await ShowDetail(vm).ContinueWith(a =>
				{
					Device.BeginInvokeOnMainThread(() =>
					{
						ListView v = sender as ListView;
						if (v != null)
							v.SelectedItem = null;
					});
				});

		}

		async void ListView_RefreshingAsync(object sender, EventArgs e)
		{
			ListView listView = sender as ListView;
			if (listView != null)
			{
				// EndRefresh stops the pull-to-refresh spinner after loading, marshalled to the
				// main thread.
				await loadData(true).ContinueWith(a =>
				{
					Device.BeginInvokeOnMainThread(() =>
					{
						listView.EndRefresh();
					});

				});

			}

		}

		async Task loadData(bool isrefsh)
		{
			// A call made while busy returns at once, leaving idx unchanged.
			if (IsBusy)
				return;

			IsBusy = true;

			if (isrefsh)
				idx = 0;
			else
				idx += 1;

			await AppData.ShowWaitForm();
			// Quotes are doubled for the SQL literal: CheckType A gives " and CheckType='A'", and
			// O'N becomes 'O''N'.
			Filters = " and CheckType='" + (CheckType ?? "").Replace("'", "''") + "'";

			// The continuation runs on the UI context to close the wait form and clear IsBusy.
			await viewModel.ExecuteGetItemsCommand(isrefsh, String.Format("IsDelete = 0 {0}", Filters), "CreateDate Desc",idx, pageSize).ContinueWith(async a =>
			{
				await AppData.CloseWaitForm();
				IsBusy = false;
			}, TaskScheduler.FromCurrentSynchronizationContext());
		}
		async void BtnMore(object sender, System.EventArgs e)
		{
			await loadData(false);
		}

		async void btnExec_Clicked(object sender, System.EventArgs e)
		{
			Button btn = sender as Button;
			if (btn != null)
			{
				QCSCheckOrder vm = btn.CommandParameter as QCSCheckOrder;
				if (vm != null)
				{
					await ShowEdit(vm);
				}
			}
		}

		async Task ShowDetail(QCSCheckOrder qcsCheckOrder)
		{
			if (IsBusy)
				return;

			IsBusy = true;
			FrmSpecialCheckOrderDetail detailPage = new FrmSpecialCheckOrderDetail(CurrUserMenu, qcsCheckOrder);
			detailPage.Title = String.Format("{0}{1}", this.Title, "详细内容");
			// The continuation runs on the default scheduler, not the UI context.
			await Navigation.PushAsync(detailPage).ContinueWith(a =>
			{
				IsBusy = false;
			});
		}

		async Task ShowEdit(QCSCheckOrder qcsCheckOrder)
		{
			if (IsBusy)
				return;

			IsBusy = true;
			// This opens the same page type as ShowDetail; only the title suffix differs.
			FrmSpecialCheckOrderDetail detailPage = new FrmSpecialCheckOrderDetail(CurrUserMenu, qcsCheckOrder);
			detailPage.Title = String.Format("{0}{1}", this.Title, "执行");
			await Navigation.PushAsync(detailPage).ContinueWith(a =>
			{
				IsBusy = false;
			});
		}
	}
}
