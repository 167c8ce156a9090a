/*
 * A Xamarin.Forms page lists the labels in one warehouse whose status counts as stock, optionally
 * narrowed to one part, and loads them 30 rows at a time into a collection bound to the list view.
 * The warehouse and part codes live in ItemContent.S1 and S2, filled by pick-list popups or the
 * scan popup. The OK button resets pageindex to 0 and calls Loaddata, and the more button calls
 * Loaddata again with the advanced pageindex. Loaddata also writes the SNP total for the whole
 * filter into ItemContent.S3. Tapping a row opens FrmLabel for that label's ID.
 */
using JALRANO.Core;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using JALRANO.Core.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace JALRANO.WMS
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FrmLabelWarehouse : ContentPage
	{
		UserMenu CurrUserMenu;
		GridModel ItemContent;
		bool isFirstLoad;
		/// <summary>
		/// Index of the next page Loaddata requests; 0 marks a fresh search that clears drs first,
		/// and it advances only after a full page of pagesize rows arrives.
		/// </summary>
		int pageindex;
		int pagesize;
		/// <summary>
		/// Rows shown by listView; Loaddata appends to it, so later pages extend the list instead
		/// of replacing it.
		/// </summary>
		ObservableCollection<GridModel> drs;

		public FrmLabelWarehouse()
		{
			isFirstLoad = true;
			pagesize = 30;
			drs = new ObservableCollection<GridModel>();
			InitializeComponent();
			listView.ItemsSource = drs;
			// ItemContent is the binding context: S1 holds the warehouse code, S2 the part code
			// and S3 the SNP total.
			BindingContext = ItemContent = new GridModel();
		}
		public FrmLabelWarehouse(UserMenu userMenu)
		{
			isFirstLoad = true;
			pagesize = 30;
			drs = new ObservableCollection<GridModel>();
			CurrUserMenu = userMenu;
			InitializeComponent();
			listView.ItemsSource = drs;
			BindingContext = ItemContent = new GridModel();
		}
		/// <summary>
		/// 第一次打开页面执行
		/// </summary>
		protected override async void OnAppearing()
		{
			base.OnAppearing();
			AppData.IsAllowClose = false;
			// The guard keeps the scan toolbar button from being added again each time the page
			// reappears, such as after returning from FrmLabel.
			if (isFirstLoad)
			{
				isFirstLoad = false;
				ItemContent.B1 = true;
				ItemContent.B2 = true;
				await InitFrm();
			}
		}

		async Task InitFrm()
		{
			ToolbarItem btnScan = new ToolbarItem();
			btnScan.Clicked += btnScan_ClickedAsync;
			ToolbarItems.Add(btnScan);
			await AppData.session.GetListBox("LabelStatus");
			await PageLanguage.InitBarButton(btnScan, "scanlable");
		}
		async Task Loaddata(string strwh, string strPartCode)
		{
			// Without a warehouse no query runs and the current list stays as it is.
			if (string.IsNullOrWhiteSpace(strwh))
			{
				return;
			}
			await AppData.ShowWaitForm();
			// Single quotes are doubled so the codes sit inside SQL string literals; this shared
			// FROM/WHERE text feeds both queries, so the total always matches the listed filter.
			string sql = string.Format(" from [dbo].[VW_WMS_Label] where WarehouseCode = '{0}' and LabelStatus in (select ListBoxDetailCode from SYS_ListBoxDetail where ListBoxDetailID = 'LabelStatus' and Parameter in (select InventoryStatusCode from MDC_InventoryStatus where IsStock = 1))", strwh.Replace("'", "''"));
			if (!string.IsNullOrWhiteSpace(strPartCode))
			{
				sql += string.Format(" and PartCode = '{0}'", strPartCode.Replace("'", "''"));
			}
			// Only this query gets pageindex and pagesize; the sum query below has no paging and
			// totals SNP over every matching label.
			JObject sqlvalue = await AppData.session.GetData("select *" + sql, "", "LabelID", pageindex, pagesize);
			JObject sumQty = await AppData.session.GetData("select sum(SNP) SNP" + sql);
			if (sqlvalue != null && sqlvalue.Count > 0)
			{
				try
				{
					JToken[] arr = sqlvalue["Table"].ToArray();
					if (arr.Length > 0)
					{
						// Only the first page replaces the list; later pages are appended.
						if (pageindex < 1)
						{
							drs.Clear();
						}
						foreach (JToken dt in arr)
						{
							GridModel dr = new GridModel();
							dr.S1 = string.Format("{0}", dt["LabelID"]);
							dr.S2 = string.Format("{0}", dt["SiteCode"]);
							dr.S3 = string.Format("{0}", dt["LocationCode"]);
							dr.S4 = string.Format("{0}", dt["PartCode"]);
							dr.S5 = string.Format("{0}", dt["SupplierCode"]);
							dr.S6 = string.Format("{0}", dt["PurcOrderCode"]);
							dr.S7 = string.Format("{0}", dt["PlanOrderCode"]);
							dr.S8 = string.Format("{0}", dt["PalletCode"]);
							dr.S9 = string.Format("{0}", dt["ProduceLineCode"]);
							dr.S10 = string.Format("{0}", dt["LabelType"]);
							dr.S11 = string.Format("{0}", dt["LabelSource"]);
							dr.S12 = string.Format("{0}", dt["LabelStatus"]);
							dr.S13 = string.Format("{0}", dt["Lot"]);
							dr.S14 = string.Format("{0}", dt["Ref"]);
							dr.S15 = Common.ConvertTo<string>(dt["CreateUser"], string.Empty);
							dr.S16 = Common.ConvertTo<string>(dt["UpdateUser"], string.Empty);
							dr.S17 = Common.ConvertTo<string>(dt["UM"], string.Empty);
							dr.S18 = Common.ConvertTo<string>(dt["LocationName"], string.Empty);
							dr.S19 = Common.ConvertTo<string>(dt["PartName"], string.Empty);
							dr.D1 = Common.ConvertTo<DateTime>(dt["CreateDate"]);
							dr.D2 = Common.ConvertTo<DateTime>(dt["UpdateDate"]);
							dr.I1 = Common.ConvertTo<float>(dt["SNP"], 0);
							dr.B1 = Common.ConvertTo<bool>(dt["IsLock"], false);
							drs.Add(dr);
						}
						// With pagesize 30, a 30-row page advances pageindex and shows the more
						// button, while 12 rows leave it hidden and end paging. A last page of
						// exactly 30 still shows it; the next call then returns no rows and
						// changes nothing.
						if (arr.Length == pagesize)
						{
							pageindex++;
							Device.BeginInvokeOnMainThread(() =>
							{
								listViewMore.IsVisible = true;
							});
						}
					}
					else if (pageindex < 1)
					{
						drs.Clear();
						await AppData.ShowMsg("NotContent", "暂时没有数据");
					}
				}
				catch (Exception ex)
				{
					await AppData.ShowMsg("ex", ex.Message, true, 1500);
				}
			}
			else
			{
				// A null or empty result clears the list even when a later page was requested.
				drs.Clear();
				await AppData.ShowMsg("NotContent", "暂时没有数据");
			}
			if (sumQty != null && sumQty.Count > 0)
			{
				JToken[] arr = sumQty["Table"].ToArray();
				if (arr.Length > 0)
				{
					// The SNP total is formatted with two decimals.
					ItemContent.S3 = Common.ConvertToString(arr[0]["SNP"], "f2");
				}
			}
			await AppData.CloseWaitForm();
		}
		/// <summary>
		/// 条码装载
		/// </summary>
		async void btnScan_ClickedAsync(object sender, EventArgs e)
		{
			// IsBusy ignores repeated taps while the scan popup is being pushed.
			if (IsBusy)
			{
				return;
			}
			IsBusy = true;
			FrmScan g = new FrmScan();
			g.OnScaned += result =>
			{
				// The scanned text goes into S1, the warehouse field; no search runs until OK is
				// tapped.
				ItemContent.S1 = result;
			};
			await PopupNavigation.Instance.PushAsync(g);
			IsBusy = false;
		}
		async void txtWH_Clicked(object sender, EventArgs e)
		{
			#region obj
			// Only warehouses linked to the current user in MDC_WarehouseValid are offered.
			string sql = string.Format(@"select wh.WarehouseCode S1,wh.WarehouseName S2 from MDC_Warehouse wh inner join MDC_WarehouseValid whv on wh.WarehouseCode = whv.WarehouseCode where UserID = '{0}'", AppData.session.CurrentUser.UserID);
			string[] col = new string[] { "S1" };
			FrmGetList frm = new FrmGetList(sql, "S1", col, ItemContent.S1);
			#endregion
			#region Return Value
			frm.OnSelected += delegate (object value)
			{
				GridModel pr = value as GridModel;
				if (pr != null)
				{
					// The chosen row's S1, its WarehouseCode, replaces the warehouse field.
					ItemContent.S1 = pr.S1;
				}
			};
			#endregion
			await PopupNavigation.Instance.PushAsync(frm);
		}
		async void txtPT_Clicked(object sender, EventArgs e)
		{
			#region obj
			// Only parts that are not deleted and are enabled are offered.
			string sql = @"select PartCode S1,PartName S2 from MDC_Part with(nolock) where IsDelete = 0 and IsEnable = 1";
			string[] col = new string[] { "S1" };
			FrmGetList frm = new FrmGetList(sql, "S1", col, ItemContent.S2);
			#endregion
			#region Return Value
			frm.OnSelected += delegate (object value)
			{
				GridModel pr = value as GridModel;
				if (pr != null)
				{
					ItemContent.S2 = pr.S1;
				}
			};
			#endregion
			await PopupNavigation.Instance.PushAsync(frm);
		}
		#region 页面关闭触发事件
		protected override void OnDisappearing()
		{
			base.OnDisappearing();
		}
		#endregion
		async void txtOK_Clicked(object sender, EventArgs e)
		{
			// Resetting to 0 makes Loaddata clear earlier results before adding the first page.
			pageindex = 0;
			await Loaddata(ItemContent.S1, ItemContent.S2);
		}
		async void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
		{
			GridModel gm = e.Item as GridModel;
			if (gm != null)
			{
				FrmLabel p = new FrmLabel(CurrUserMenu, gm.S1);
				var detail = await AppData.session.GetMsg("Detail");
				p.Title = string.Format("{0}{1}", Title, detail);
				await Navigation.PushAsync(p);
				(sender as ListView).SelectedItem = null;
			}
		}
		async void BtnMore_Clicked(object sender, EventArgs e)
		{
			// The button is hidden before loading, so it reappears only if this page is also full.
			listViewMore.IsVisible = false;
			await Loaddata(ItemContent.S1, ItemContent.S2);
		}
	}
}
