/*
 * Shows the labels of one order and lets the user reprint all of them or a single one. The
 * constructor keeps the menu and order and binds a view model, and the first appearance loads the
 * order's labels behind a wait form. Both print paths build a SQL query and pass it to PrintData,
 * which lets PrintCommon pick the printer and format and then prints that query. The load and the
 * button handlers share IsBusy as a guard, so a new run is not started while one is active.
 */
using JALRANO.Core;
using JALRANO.PluginLib;
using Newtonsoft.Json.Linq;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.LabelPrint
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FrmLabelTLPrint : ContentPage
	{
		private LabelTLPrintViewModel viewModel;

		private UserMenu CurrUserMenu = null;

		private bool isFirstLoad = true;

		public OrderMasterDetailTL order;

		public FrmLabelTLPrint()
		{
			InitializeComponent();
		}

		public FrmLabelTLPrint(UserMenu menu, OrderMasterDetailTL od)
		{
			this.isFirstLoad = true;
			this.CurrUserMenu = menu;

			InitializeComponent();

			order = od;

			BindingContext = viewModel = new LabelTLPrintViewModel(menu);
		}

		protected async override void OnAppearing()
		{
			base.OnAppearing();
			// The parameterless constructor leaves CurrUserMenu null, so a page built that way
			// neither blocks closing nor loads data.
			if (CurrUserMenu != null)
			{
				AppData.IsAllowClose = false;
				// Setting isFirstLoad to false afterwards means returning to the page does not
				// reload.
				if (this.isFirstLoad)
				{
					await this.loadData();
					this.isFirstLoad = false;
				}
			}
		}

		private async Task loadData()
		{
			if (this.IsBusy)
			{
				return;
			}
			this.IsBusy = true;

			await AppData.ShowWaitForm();
			// The continuation runs on the UI context and runs whether GetOrderLabel succeeds or
			// faults, closing the wait form and releasing IsBusy.
			await viewModel.GetOrderLabel(order.ID).ContinueWith(async (a) =>
			{
				await AppData.CloseWaitForm();
				this.IsBusy = false;
			}, TaskScheduler.FromCurrentSynchronizationContext());
		}

		private void EndRefresh(object sender, EventArgs e)
		{
			var lv = sender as ListView;
			if (lv != null)
			{
				lv.EndRefresh();
			}
		}

		public async Task<bool> PrintData(ContentPage page, string sql, string SiteCode, string PartCode)
		{
			try
			{
				// The callback receives the chosen printer, format, quantity and report id, and
				// turns any exception from the actual print into false.
				await PrintCommon.PrintLabel(page, SiteCode, PartCode, CurrUserMenu.Func_ID, async (printerName, dtFromat, printQty, reportid) =>
				  {
					  try
					  {
						  return await PrintCommon.StartPrintLabel(page, printerName, sql, dtFromat, printQty, reportid);
					  }
					  catch
					  {
						  return false;
					  }
				  });
			}
			catch (Exception ex)
			{
				await AppData.ShowMsg("系统提醒", ex.Message, true);
				await AppData.session.AppendLog("FrmLabelTLPrint.PrintData", LogOPTTypeEnum.报错, ex.Message, ex.StackTrace, "");
				return false;
			}
			return true;
		}

		internal async Task<bool> RePrintNumber(ContentPage page, string ID)
		{
			try
			{
				// Matches every label linked to the order detail; doubling quotes turns an ID like
				// A'1 into A''1 inside the literal.
				var sql = "Select l.*,ol.UpdateTime PrintDate from OrderLabel ol inner join VB_Label l on ol.Label_ID = l.ID where ol.OrderDetail_ID='" + ID?.Replace("'", "''") + "'";
				return await this.PrintData(page, sql, this.order.Site_Code, this.order.Part_Code);
			}
			catch (Exception ex)
			{
				// Errors are only logged here, not shown, and the method reports false.
				await AppData.session.AppendLog("RePrintNumber", LogOPTTypeEnum.报错, ex.Message, ex.StackTrace, "");
			}
			return false;
		}

		internal async Task<bool> PrintLabel(ContentPage page, string ID)
		{
			try
			{
				// Same query as the reprint, but filtered to a single label ID.
				var sql = "Select l.*,ol.UpdateTime PrintDate from OrderLabel ol inner join VB_Label l on ol.Label_ID = l.ID where l.ID='" + ID?.Replace("'", "''") + "'";
				return await this.PrintData(page, sql, this.order.Site_Code, this.order.Part_Code);
			}
			catch (Exception ex)
			{
				await AppData.session.AppendLog("PrintLabel", LogOPTTypeEnum.报错, ex.Message, ex.StackTrace, "");
			}
			return false;
		}

		private async void btnRePrint_Clicked(object sender, EventArgs e)
		{
			if (this.IsBusy)
			{
				return;
			}
			this.IsBusy = true;
			// Cancelling the confirmation must clear IsBusy, or every later click would be
			// ignored.
			var r = await DisplayAlert("系统提示", "您确定全部重新打印吗？\r\n", "确定", "取消");
			if (!r)
			{
				this.IsBusy = false;
				return;
			}
			await RePrintNumber(this, order.ID);
			this.IsBusy = false;
		}

		private async void btnOneRePrint_Clicked(object sender, EventArgs e)
		{
			var btn = sender as Button;
			if (btn != null)
			{
				// The row's model arrives as CommandParameter, and its S1 is passed on as the
				// label ID.
				var mod = btn.CommandParameter as GridModel;
				if (mod != null)
				{
					if (this.IsBusy)
					{
						return;
					}
					this.IsBusy = true;
					await this.PrintLabel(this, mod.S1);
					this.IsBusy = false;
				}
			}
		}
	}
}
