/*
 * Builds an order (curData) from scanned barcodes and saves it through API calls. HandlerScanAPI
 * looks a code up and fills a DCOrderDetailItem from the '|'-separated row. It checks lock, batch,
 * carton, pallet and FIFO rules, then merges or inserts the line into curData.OrderDetailListItems
 * and refreshes DetailList. The link-order button fills curData from a source number and checks it
 * against the local database with IsLinkDataOK. Common.IsBusy and the process windows are shared
 * state, so each early return of a busy operation resets them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using JALRANO.Core;
using System.Threading.Tasks;
using Newtonsoft.Json;
using JALRANO.Core.Client;

namespace JALRANO.Order
{
	/// <summary>
	/// Another product version of this page: a WMS app with a local database (DCOrderHeaderItem), API.* web calls and FIFO,
	/// carton and pallet checks. Left out of the build (see the README): none of its types are in this program.
	/// </summary>
	public partial class FrmOrderHeaderFLDJEdit : ContentPage
	{ 
		/// <summary>
		/// Only tested against empty in the carton branch of HandlerScanAPI; while it is empty,
		/// that check never refuses a scan.
		/// </summary>
		string lastWOPart = "";
		public List<string> SNList { get; set; }

		/// <summary>
		/// The order being edited: the API calls, the save and every scan read or change this one
		/// object, and its detail list is what DetailList shows.
		/// </summary>
		DCOrderHeaderItem curData { get; set; } = new DCOrderHeaderItem();
		/// <summary>
		/// When empty, a new line is checked against FIFO before it is added; when not, single
		/// pieces are added without that check and new cartons are not added at all.
		/// </summary>
		List<Loc> locItemInStock { get; set; } = new List<Loc>();

		protected override async void OnAppearing()
		{
			base.OnAppearing();
		}

		public async Task GetInfo()
		{

		}

		public async void BtnView_Clicked(object sender, EventArgs e)
		{
			await Navigation.PushAsync(new FrmOrderSteps());
		}

		public async void BtnMore(object sender, EventArgs e)
		{
			lblMessage.Text = "";
			Common.ShowProcessWin();

			Task.Run(() =>
			{
				// Passes one more than the loaded line count, e.g. 20 lines give 21, along with
				// the order serialized to JSON.
				API.GetOrderFLDJEditMore(nameof(FrmOrderHeaderFLDJEdit), JsonConvert.SerializeObject(curData), this.curData.OrderDetailListItems.Count() + 1);
			}).Wait();

			Common.isLoadMore = false;
			Common.CloseProcessWin();
		}

		# region 确认
		public async void Save_Clicked(object sender, EventArgs e)
		{
			// Nothing is sent unless the user confirms.
			bool rbool = await Common.ShowConfirm(Common.INFO_CAPTION, "确认完成并保存？");
			if (!rbool)
			{
				return;
			}

			var str = API.SaveOrderHeader_FLDJ(nameof(FrmOrderHeaderFLDJEdit), JsonConvert.SerializeObject(curData));

			await Common.ReSetOrderNumber(curData.Number);

			await Navigation.PopAsync();
		}
		#endregion

		#region  地点
		private async void BtnSite_Clicked(object sender, EventArgs e)
		{
			try
			{
				await Navigation.PushModalAsync(new FrmQueryList(nameof(FrmOrderHeaderFLDJEdit), "SITE"));
			}
			catch (Exception ex)
			{
				await Common.ShowError(ex);
			}
		}
		#endregion

		#region  数量
		public async void Entry_Completed(object sender, EventArgs e)
		{
			// 数量
			return;
		}
		#endregion

		#region  来源单号
		public void TxtLinkOrder_Completed(object sender, EventArgs e)
		{
			BtnLinkOrder_Clicked(null, null);
		}

		private async Task<string> IsLinkDataOK()
		{
			// Single quotes are doubled so the number stays inside the SQL string literals below.
			string linkOrder = (curData.LinkOrder_Number ?? "").Replace("'", "''");

			// A source exists when at least one detail row carries the number as its ChangeOrderID
			// and its item is found in ICItem.
			var sourceRows = await Common.dBase.GetData<DCOrderDetailItem>($"SELECT distinct o.ID,i.LotNumber,i.SerialNumber,i.RelevanceNumber FROM DCOrderDetailItem o inner join ICItem i on o.Item=i.Code WHERE o.ChangeOrderID='{linkOrder}'");
			if (sourceRows.Count == 0)
			{
				return "来源单据不存在！";
			}

			// One source may back only one order: any header already linking it refuses the link.
			var chkRows = await Common.dBase.GetData<DCOrderHeaderItem>($"SELECT distinct o.Number FROM DCOrderHeaderItem o WHERE o.LinkOrder_Number='{linkOrder}'");
			if (chkRows.Count > 0)
			{
				return "原单据已经被引用不能重复引用！";
			}

			return "";
		}

		private async void BtnLinkOrder_Clicked(object sender, EventArgs e)
		{
			// Refuses a second tap while an operation runs; IsBusy is cleared again on every path
			// below.
			if (Common.IsBusy)
			{
				await Common.ShowWarning("操作中请不要再次点击！");
				return;
			}
			Common.IsBusy = true;
			lblMessage.Text = "";
			Common.ShowToolbarProcessWin();

			// An empty number loads by relevance number; otherwise the typed quantity (0 when
			// empty) is sent with the number.
			Task.Run(() =>
			{
				if (txtLinkOrder_Number.Text == null || txtLinkOrder_Number.Text == "")
				{
					API.GetRelevanceNumberEdit(nameof(FrmOrderHeaderFLDJEdit));
				}
				else
				{
					API.GetChangeNumberEdit(nameof(FrmOrderHeaderFLDJEdit), string.IsNullOrEmpty(Qty.Text) ? 0 : Convert.ToDecimal(Qty.Text), txtLinkOrder_Number.Text);
				}
			}).Wait();

			// The call is expected to fill curData, so an empty Number afterwards means the order
			// was not found.
			if (curData.Number == null || curData.Number == "")
			{
				await Common.ShowError("该订单单据不存在！");
				Common.CloseToolbarProcessWin();
				Common.IsBusy = false;
				return;
			}

			string tempMsgString = await IsLinkDataOK();
			if (tempMsgString != "")
			{
				await Common.ShowError(tempMsgString);
				Common.CloseToolbarProcessWin();
				Common.IsBusy = false;
				return;
			}

			Common.IsBusy = false;

			Common.CloseToolbarProcessWin();

			await Navigation.PopAsync();
		}
		#endregion

		#region 扫描
		public async Task HandlerScanAPI(string itemCode)
		{
			// The code is first tried as an item barcode; only when that finds nothing is a
			// material conversion or a plain item lookup tried.
			string row = await Common.RefOtherMethod("ItemBarcode", itemCode);

			if (row == "" || row == "null" || row == null)
			{
				// "-1" means no conversion; otherwise '|' fields 1 and 2 are the quantity and the
				// barcode to look up again, e.g. "x|5|B1" sets Qty to 5 and looks up B1.
				var temp = await Common.ConvertMaterial(Qty.Text, itemCode);
				if (temp == "-1")
				{
					row = await Common.RefOtherMethod("Item", itemCode);
				}
				else
				{
					Qty.Text = temp.Split('|')[1];
					row = await Common.RefOtherMethod("ItemBarcode", temp.Split('|')[2]);
				}
			}

			if (row == "" || row == null || row == "null")
			{
				lblMessage.Text = "编号不存在！";
				await Common.ShowWarning(lblMessage.Text);
				return;
			}
			else if (row.Split('|')[16] == "0")
			{
				// Field 16 equal to "0" marks the row as locked.
				lblMessage.Text = "编号已被锁定！";
				await Common.ShowWarning(lblMessage.Text);
				return;
			}

			DCOrderDetailItem so = new DCOrderDetailItem();

			// The looked-up row is split on '|': field 0 is the item, 2 the site, 3 the location
			// and 5 the unit.
			so.Item = row.Split('|')[0];
			so.ItemDesc1 = API.GetItemDesc(so.Item, true);
			so.Site = row.Split('|')[2];
			so.UM = row.Split('|')[5];
			so.Loc = row.Split('|')[3];
			// Field 1 goes into the first tracking field whose item value it equals, tried in this
			// order; a value that matches none refuses the scan.
			if (row.Split('|')[1] == API.GetItemField(so.Item, "LotNumber"))
			{
				so.LotNumber = row.Split('|')[1];
			}
			else if (row.Split('|')[1] == API.GetItemField(so.Item, "SerialNumber"))
			{
				so.SerialNumber = row.Split('|')[1];
			}
			else if (row.Split('|')[1] == API.GetItemField(so.Item, "RelevanceNumber"))
			{
				so.RelevanceNumber = row.Split('|')[1];
			}
			else if (row.Split('|')[1] == API.GetItemField(so.Item, "ECNNumber"))
			{
				so.ECNNumber = row.Split('|')[1];
			}
			else if (row.Split('|')[1] == API.GetItemField(so.Item, "SOOrderNumber"))
			{
				so.SOOrderNumber = row.Split('|')[1];
			}
			else if (row.Split('|')[1] == API.GetItemField(so.Item, "SOOrderNumberLine"))
			{
				so.SOOrderNumberLine = row.Split('|')[1];
			}
			else
			{
				await Common.ShowWarning("批号、序号、ECN、关联信息输入不正确！");
				return;
			}

			if (row.Split('|')[12] == "1")
			{
				// Field 12 equal to "1" makes field 10 a material lot label, which
				// checkCartonAndPLT may refuse.
				so.MLotLabel = row.Split('|')[10];
				if (this.checkCartonAndPLT(so.MLotLabel))
				{
					lblMessage.Text = "物料不允许使用不同批次条码！";
					await Common.ShowWarning(lblMessage.Text);
					return;
				}
			}

			// The pallet flag (field 14) is tested first, so a row flagged as both pallet and
			// carton is treated as a pallet.
			if (row.Split('|')[14] == "1")
			{
				so.PalletId = row.Split('|')[11];
				so.IsCarton = false;
				so.IsPallet = true;
				if (this.checkCartonAndPLT())
				{
					lblMessage.Text = "物料不允许使用不同批次条码！";
					await Common.ShowWarning(lblMessage.Text);
					return;
				}
				// Field 14 is "1" here, so item A1 on pallet P2 gives "1A1P2".
				so.DetailId = row.Split('|')[14] + row.Split('|')[0] + row.Split('|')[11];
			}
			else if (row.Split('|')[13] == "1")
			{
				so.CartonId = row.Split('|')[10];
				so.IsCarton = true;
				so.IsPallet = false;

				if (this.checkCartonAndPLT())
				{
					lblMessage.Text = "物料不允许使用不同批次条码！";
					await Common.ShowWarning(lblMessage.Text);
					return;
				}

				// IsCarton is true here, so item A1 with field 11 equal to P2 gives "TrueA1P2".
				so.DetailId = so.IsCarton.ToString() + row.Split('|')[0] + row.Split('|')[11];
			}

			int count = 0;
			// A line matches when description, location, tracking values, carton and pallet are
			// all equal.
			foreach (var item in this.curData.OrderDetailListItems)
			{
				if (so.ItemDesc1 == item.ItemDesc1 &&
					so.Loc == item.Loc &&
					so.LotNumber == item.LotNumber &&
					so.SerialNumber == item.SerialNumber &&
					so.RelevanceNumber == item.RelevanceNumber &&
					so.ECNNumber == item.ECNNumber &&
					so.CartonId == item.CartonId &&
					so.PalletId == item.PalletId
					)
				{
					count = 1;
					break;
				}
			}

			if (count == 0)
			{
				if (so.IsCarton)
				{
					string result = API.GetPartNumber(itemCode);
					// A carton's quantity comes from the part number lookup, else the item's
					// package count, else the typed quantity; the first non-zero one wins.
					if (decimal.Parse(result.Split('|')[1]) != 0)
					{
						so.Qty = decimal.Parse(result.Split('|')[1]);
						Qty.Text = decimal.Parse(result.Split('|')[1]).ToString();
					}
					else if (decimal.Parse(API.GetItemField(itemCode, "ItemPackageCount")) != 0)
					{
						so.Qty = decimal.Parse(API.GetItemField(itemCode, "ItemPackageCount"));
						Qty.Text = decimal.Parse(API.GetItemField(itemCode, "ItemPackageCount")).ToString();
					}
					else if (Qty.Text != "")
					{
						so.Qty = decimal.Parse(Qty.Text);
						Qty.Text = decimal.Parse(Qty.Text).ToString();
					}

					if (this.lastWOPart != "" && this.curData.WOPart != "" && so.WOPart != this.curData.WOPart)
					{
						lblMessage.Text = "该物料与总成物料不符！";
						await Common.ShowWarning(lblMessage.Text);
						return;
					}
				}
				else
				{
					// Anything that is not a carton counts as one piece per scan.
					so.Qty = 1;
					Qty.Text = "1";
				}

				if (this.locItemInStock.Count == 0)
				{
					bool chkFIFO = false;
					var temp = API.CompareFIFO(so.Loc, "", so.Item, so.LotNumber, so.SerialNumber, so.RelevanceNumber, so.ECNNumber, so.SOOrderNumber, so.SOOrderNumberLine);
					// An empty first field means several items share the tracking value, so IsFIFO
					// decides from fields 1 to 3; otherwise the line passes.
					if (temp.Split('|')[0] == "") // 批号、序号、ECN、关联信息存在多个物料使用同一个
					{
						chkFIFO = this.IsFIFO(temp.Split('|')[1], temp.Split('|')[2], temp.Split('|')[3], so.LotNumber, so.SerialNumber, so.RelevanceNumber, so.ECNNumber, so.SOOrderNumber, so.SOOrderNumberLine);
					}
					else // 批号、序号、ECN、关联信息没有多物料使用
					{
						chkFIFO = true;
					}

					// FIFO
					if (chkFIFO)
					{
						// Single pieces go to the top of the list and cartons go to the end. The
						// new line gets its Id, set to the new line count.
						if (so.IsCarton == false)
						{
							this.curData.OrderDetailListItems.Insert(0, so);
						}
						else
						{
							this.curData.OrderDetailListItems.Add(so);
						}
						// Id is the new line count, e.g. a third line gets "3", whichever end it
						// went to.
						so.Id = this.curData.OrderDetailListItems.Count().ToString();
					}
					else
					{
						await Common.ShowWarning("批号、序号、ECN、关联信息不符合FIFO原则！");
						return;
					}
				}
				else if (so.IsCarton == false)
				{
					this.curData.OrderDetailListItems.Insert(0, so);
					int kk = 1;
					// After the insert at the top, the whole list is renumbered from 1.
					this.curData.OrderDetailListItems.ForEach(x => x.Id = kk++.ToString());
				}
			}
			else
			{
				// A repeat scan is accepted only when it matches the first line; a single piece
				// then adds 1 (4 becomes 5) and a repeated carton changes nothing.
				if (this.curData.OrderDetailListItems[0].ItemDesc1 == so.ItemDesc1 &&
					this.curData.OrderDetailListItems[0].Loc == so.Loc &&
					this.curData.OrderDetailListItems[0].LotNumber == so.LotNumber &&
					this.curData.OrderDetailListItems[0].SerialNumber == so.SerialNumber &&
					this.curData.OrderDetailListItems[0].RelevanceNumber == so.RelevanceNumber &&
					this.curData.OrderDetailListItems[0].ECNNumber == so.ECNNumber &&
					this.curData.OrderDetailListItems[0].CartonId == so.CartonId &&
					this.curData.OrderDetailListItems[0].PalletId == so.PalletId
					)
				{
					if (so.IsCarton == false)
					{
						this.curData.OrderDetailListItems[0].Qty = this.curData.OrderDetailListItems[0].Qty + 1;
					}
				}
				else
				{
					await Common.ShowWarning("批号、序号、ECN、关联信息不符合FIFO原则！");
					return;
				}
			}

			// ODLID mirrors Id on every line.
			this.curData.OrderDetailListItems.ForEach(x => x.ODLID = x.Id);

			// 刷新详细
			DetailList.ItemsSource = new List<DCOrderDetailItem>();
			// Assigning an empty list first makes the view rebuild, since the same list object is
			// assigned again.
			DetailList.ItemsSource = this.curData.OrderDetailListItems;

			btnSave.Focus();
		}
		#endregion
	}
}
