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
	///  调拨单体
	/// </summary>
	public partial class FrmOrderHeaderFLDJEdit : ContentPage
	{ 
		string lastWOPart = "";
		public List<string> SNList { get; set; }

		DCOrderHeaderItem curData { get; set; } = new DCOrderHeaderItem();
		List<Loc> locItemInStock { get; set; } = new List<Loc>();

		Entry txtSite_Code;
		Button btnSite;
		ScanEntry txtLinkOrder_Number;
		Button btnLinkOrder;
		Entry Qty;
		ListView DetailList;

		public FrmOrderHeaderFLDJEdit()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Casts the resource found under the key, so a missing key or a resource of another type
		/// throws here.
		/// </summary>
		static T GetResource<T>(string key)
		{
			return (T)Application.Current.Resources[key];
		}

		private void InitializeComponent()
		{
			// 单头
			var numberLabel = new Label
			{
				HorizontalOptions = LayoutOptions.Start,
				FormattedText = new FormattedString()
			};
			numberLabel.FormattedText.Spans.Add(new Span
			{
				Text = "单号：",
				FontAttributes = FontAttributes.Bold,
				TextColor = GetResource<Color>("TitleTextColor")
			});
			var numberSpan = new Span();
			numberSpan.SetBinding(Span.TextProperty, "Number");
			numberLabel.FormattedText.Spans.Add(numberSpan);

			var numberRow = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Children = { numberLabel }
			};

			var statusLabel = new Label
			{
				HorizontalOptions = LayoutOptions.StartAndExpand,
				FormattedText = new FormattedString()
			};
			statusLabel.FormattedText.Spans.Add(new Span { Text = "状态：" });
			var statusLeftSpan = new Span { Text = "  " };
			statusLeftSpan.SetBinding(Span.BackgroundColorProperty, "StatusColor");
			statusLabel.FormattedText.Spans.Add(statusLeftSpan);
			var statusSpan = new Span
			{
				TextColor = GetResource<Color>("BarTextColor")
			};
			statusSpan.SetBinding(Span.TextProperty, new Binding("Status", converter: GetResource<IValueConverter>("ListBoxConvert"), converterParameter: "OrderStatus$zh_Hans"));
			statusSpan.SetBinding(Span.BackgroundColorProperty, "StatusColor");
			statusLabel.FormattedText.Spans.Add(statusSpan);
			var statusRightSpan = new Span { Text = "  " };
			statusRightSpan.SetBinding(Span.BackgroundColorProperty, "StatusColor");
			statusLabel.FormattedText.Spans.Add(statusRightSpan);

			var statusTap = new TapGestureRecognizer();
			statusTap.Tapped += BtnStatus_Clicked;

			var statusRow = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Children = { statusLabel }
			};
			statusRow.GestureRecognizers.Add(statusTap);

			var siteLabel = new Label
			{
				HorizontalOptions = LayoutOptions.StartAndExpand,
				FormattedText = new FormattedString()
			};
			siteLabel.FormattedText.Spans.Add(new Span
			{
				Text = "地点：",
				FontAttributes = FontAttributes.Bold
			});
			var siteSpan = new Span();
			siteSpan.SetBinding(Span.TextProperty, "Site_Code");
			siteLabel.FormattedText.Spans.Add(siteSpan);

			var siteRow = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Children = { siteLabel }
			};

			var headerInfo = new StackLayout
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Children = { numberRow, statusRow, siteRow }
			};

			var header = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				HeightRequest = 70,
				Padding = new Thickness(2),
				BackgroundColor = GetResource<Color>("LVColor"),
				Children =
				{
					new Frame
					{
						HorizontalOptions = LayoutOptions.Start,
						CornerRadius = 8,
						Padding = new Thickness(0),
						Margin = new Thickness(0),
						Content = new Image
						{
							Source = "app.png",
							HeightRequest = 60,
							WidthRequest = 60
						}
					},
					headerInfo
				}
			};

			// 地点
			txtSite_Code = new Entry { HorizontalOptions = LayoutOptions.FillAndExpand };
			txtSite_Code.SetBinding(Entry.TextProperty, "Site_Code");
			btnSite = new Button
			{
				Margin = new Thickness(0, 5, 5, 5),
				HorizontalOptions = LayoutOptions.End,
				Text = " 》",
				WidthRequest = 45
			};
			btnSite.Clicked += BtnSite_Clicked;
			var siteEditRow = new StackLayout
			{
				IsVisible = false,
				BackgroundColor = GetResource<Color>("LVColor"),
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Orientation = StackOrientation.Horizontal,
				Children =
				{
					new Label
					{
						HorizontalOptions = LayoutOptions.Start,
						Text = "地点：",
						TextColor = GetResource<Color>("TitleTextColor"),
						FontAttributes = FontAttributes.Bold,
						VerticalOptions = LayoutOptions.Center
					},
					txtSite_Code,
					btnSite
				}
			};

			// 来源单据
			txtLinkOrder_Number = new ScanEntry { HorizontalOptions = LayoutOptions.FillAndExpand };
			txtLinkOrder_Number.SetBinding(Entry.TextProperty, "LinkOrder_Number");
			txtLinkOrder_Number.Completed += TxtLinkOrder_Completed;
			btnLinkOrder = new Button
			{
				Margin = new Thickness(0, 5, 5, 5),
				HorizontalOptions = LayoutOptions.End,
				Text = " 》",
				WidthRequest = 45
			};
			btnLinkOrder.Clicked += BtnLinkOrder_Clicked;
			var linkOrderRow = new StackLayout
			{
				BackgroundColor = GetResource<Color>("LVColor"),
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Orientation = StackOrientation.Horizontal,
				Children =
				{
					new Label
					{
						HorizontalOptions = LayoutOptions.Start,
						Text = "来源单据：",
						TextColor = GetResource<Color>("TitleTextColor"),
						FontAttributes = FontAttributes.Bold,
						VerticalOptions = LayoutOptions.Center
					},
					txtLinkOrder_Number,
					btnLinkOrder
				}
			};

			// 储位
			var locEntry = new ScanEntry { HorizontalOptions = LayoutOptions.FillAndExpand };
			locEntry.SetBinding(Entry.TextProperty, "Loc_Code");
			var locButton = new Button
			{
				HorizontalOptions = LayoutOptions.End,
				HeightRequest = 30,
				WidthRequest = 40,
				Text = " 》"
			};
			locButton.Clicked += BtnLoc_Clicked;
			var locRow = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				BackgroundColor = GetResource<Color>("LVColor"),
				Children =
				{
					new Label
					{
						HorizontalOptions = LayoutOptions.Start,
						TextColor = GetResource<Color>("TitleTextColor"),
						FontAttributes = FontAttributes.Bold,
						VerticalOptions = LayoutOptions.CenterAndExpand,
						Text = "储位："
					},
					locEntry,
					locButton
				}
			};

			// 总成物料
			var woPartEntry = new Entry { HorizontalOptions = LayoutOptions.FillAndExpand };
			woPartEntry.SetBinding(Entry.TextProperty, "WOPart");
			var woPartRow = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				BackgroundColor = GetResource<Color>("LVColor"),
				Children =
				{
					new Label
					{
						HorizontalOptions = LayoutOptions.Start,
						TextColor = GetResource<Color>("TitleTextColor"),
						FontAttributes = FontAttributes.Bold,
						VerticalOptions = LayoutOptions.CenterAndExpand,
						Text = "总成物料："
					},
					woPartEntry
				}
			};

			// 数量
			Qty = new Entry
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Keyboard = Keyboard.Numeric,
				MaxLength = 9,
				IsEnabled = true
			};
			Qty.Completed += Entry_Completed;
			Qty.SetBinding(Entry.TextProperty, "Qty");
			var qtyRow = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				BackgroundColor = GetResource<Color>("LVColor"),
				Children =
				{
					new Label
					{
						FontAttributes = FontAttributes.Bold,
						VerticalOptions = LayoutOptions.CenterAndExpand,
						TextColor = GetResource<Color>("TitleTextColor"),
						Text = "数量："
					},
					Qty
				}
			};

			// 日期
			var odDatePicker = new DatePicker
			{
				WidthRequest = 110,
				HorizontalOptions = LayoutOptions.Start,
				Format = "yyyy-MM-dd"
			};
			odDatePicker.SetBinding(DatePicker.DateProperty, "ODDate");
			var odTimePicker = new TimePicker
			{
				WidthRequest = 80,
				HorizontalOptions = LayoutOptions.Start,
				Format = "HH:mm:ss"
			};
			odTimePicker.SetBinding(TimePicker.TimeProperty, "ODTime");
			var odDateRow = new StackLayout
			{
				BackgroundColor = GetResource<Color>("LVColor"),
				Orientation = StackOrientation.Horizontal,
				Children =
				{
					new Label
					{
						FontAttributes = FontAttributes.Bold,
						TextColor = GetResource<Color>("TitleTextColor"),
						WidthRequest = 70,
						VerticalOptions = LayoutOptions.CenterAndExpand,
						Text = "日期："
					},
					odDatePicker,
					odTimePicker
				}
			};

			// 需求
			var rqDatePicker = new DatePicker
			{
				WidthRequest = 110,
				HorizontalOptions = LayoutOptions.Start,
				Format = "yyyy-MM-dd"
			};
			rqDatePicker.SetBinding(DatePicker.DateProperty, "RqDate");
			var rqTimePicker = new TimePicker
			{
				WidthRequest = 80,
				HorizontalOptions = LayoutOptions.Start,
				Format = "HH:mm"
			};
			rqTimePicker.SetBinding(TimePicker.TimeProperty, "ReqDateTime");
			var rqDateRow = new StackLayout
			{
				BackgroundColor = GetResource<Color>("LVColor"),
				Orientation = StackOrientation.Horizontal,
				Children =
				{
					new Label
					{
						FontAttributes = FontAttributes.Bold,
						TextColor = GetResource<Color>("TitleTextColor"),
						VerticalOptions = LayoutOptions.CenterAndExpand,
						Text = "需求：",
						WidthRequest = 70
					},
					rqDatePicker,
					rqTimePicker
				}
			};

			// 原因类型
			var typeNameEntry = new Entry
			{
				IsReadOnly = true,
				HorizontalOptions = LayoutOptions.FillAndExpand
			};
			typeNameEntry.SetBinding(Entry.TextProperty, "TypeName");
			var typeButton = new Button
			{
				Margin = new Thickness(0, 5, 5, 5),
				HorizontalOptions = LayoutOptions.End,
				Text = " 》",
				WidthRequest = 45
			};
			typeButton.Clicked += BtnType_Clicked;
			var reasonRow = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				BackgroundColor = GetResource<Color>("LVColor"),
				Children =
				{
					new Label
					{
						HorizontalOptions = LayoutOptions.Start,
						TextColor = GetResource<Color>("TitleTextColor"),
						FontAttributes = FontAttributes.Bold,
						VerticalOptions = LayoutOptions.CenterAndExpand,
						Text = "原因类型："
					},
					typeNameEntry,
					typeButton
				}
			};
			reasonRow.SetBinding(VisualElement.IsVisibleProperty, "IsReasonVisiable");

			// 备注
			var remarkEntry = new Entry { HorizontalOptions = LayoutOptions.FillAndExpand };
			remarkEntry.SetBinding(Entry.TextProperty, "Remark");
			var remarkRow = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				BackgroundColor = GetResource<Color>("LVColor"),
				Children =
				{
					new Label
					{
						HorizontalOptions = LayoutOptions.Start,
						TextColor = GetResource<Color>("TitleTextColor"),
						FontAttributes = FontAttributes.Bold,
						VerticalOptions = LayoutOptions.CenterAndExpand,
						Text = "备注："
					},
					remarkEntry
				}
			};

			var form = new StackLayout
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.Start,
				Children =
				{
					header,
					siteEditRow,
					linkOrderRow,
					locRow,
					woPartRow,
					qtyRow,
					odDateRow,
					rqDateRow,
					reasonRow,
					remarkRow
				}
			};

			// 明细
			var moreButton = new Button { Text = "加载更多" };
			moreButton.Clicked += BtnMore;
			moreButton.SetBinding(VisualElement.IsVisibleProperty, "IsShowMore");

			DetailList = new ListView(ListViewCachingStrategy.RecycleElement)
			{
				SelectionMode = ListViewSelectionMode.None,
				RowHeight = 120,
				HeightRequest = 200,
				SeparatorColor = GetResource<Color>("LVColor"),
				IsPullToRefreshEnabled = true,
				ItemTemplate = new DataTemplate(LoadDetailItemTemplate),
				Footer = new StackLayout
				{
					Orientation = StackOrientation.Vertical,
					Margin = new Thickness(20, 5, 20, 10),
					Children = { moreButton }
				}
			};
			DetailList.Refreshing += DetailListView_RefreshingAsync;
			DetailList.SetBinding(ListView.ItemsSourceProperty, "OrderDetailListItems");

			var detailArea = new StackLayout
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Children = { DetailList }
			};

			// 保存
			var saveButton = new Button
			{
				Text = "保存",
				Margin = new Thickness(0),
				HorizontalOptions = LayoutOptions.FillAndExpand
			};
			saveButton.Clicked += Save_Clicked;
			var saveArea = new StackLayout
			{
				Margin = new Thickness(10, 5, 10, 10),
				VerticalOptions = LayoutOptions.End,
				Children = { saveButton }
			};

			Content = new ScrollView
			{
				Content = new StackLayout
				{
					Padding = new Thickness(10),
					Children = { form, detailArea, saveArea }
				}
			};
		}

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
				// The last argument is the position to continue from: one past the lines already
				// loaded. With 20 lines loaded, it asks from line 21.
				API.GetOrderFLDJEditMore(nameof(FrmOrderHeaderFLDJEdit), JsonConvert.SerializeObject(curData), this.curData.OrderDetailListItems.Count() + 1);
			}).Wait();

			Common.isLoadMore = false;
			Common.CloseProcessWin();
		}

		# region 确认
		public async void Save_Clicked(object sender, EventArgs e)
		{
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
				await Navigation.PushModalAsync(new FrmQueryList(nameof(FrmOrderHeaderFLVHEdit), "SITE"));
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
			// Single quotes are doubled so the number can sit inside the quoted SQL literals
			// below.
			string linkOrder = (curData.LinkOrder_Number ?? "").Replace("'", "''");

			// The source document must have at least one detail line joined to a known item.
			var sourceRows = await Common.dBase.GetData<DCOrderDetailItem>($"SELECT distinct o.ID,i.LotNumber,i.SerialNumber,i.RelevanceNumber FROM DCOrderDetailItem o inner join ICItem i on o.Item=i.Code WHERE o.ChangeOrderID='{linkOrder}'");
			if (sourceRows.Count == 0)
			{
				return "来源单据不存在！";
			}

			// A source document may be linked by only one header, so any existing header that
			// already links it blocks the link.
			var chkRows = await Common.dBase.GetData<DCOrderHeaderItem>($"SELECT distinct o.Number FROM DCOrderHeaderItem o WHERE o.LinkOrder_Number='{linkOrder}'");
			if (chkRows.Count > 0)
			{
				return "原单据已经被引用不能重复引用！";
			}

			return "";
		}

		private async void BtnLinkOrder_Clicked(object sender, EventArgs e)
		{
			if (Common.IsBusy)
			{
				await Common.ShowWarning("操作中请不要再次点击！");
				return;
			}
			Common.IsBusy = true;
			lblMessage.Text = "";
			Common.ShowToolbarProcessWin();

			// Wait blocks until the API call returns, so curData.Number is read only after the
			// lookup has finished.
			Task.Run(() =>
			{
				if (txtLinkOrder_Number.Text == null || txtLinkOrder_Number.Text == "")
				{
					API.GetRelevanceNumberEdit(nameof(FrmOrderHeaderFLDJEdit));
				}
				else
				{
					API.GetChangeNumberEdit(nameof(FrmOrderHeaderFLDJEdit), Convert.ToDecimal(Qty.Text), txtLinkOrder_Number.Text);
				}
			}).Wait();

			// An empty Number after the lookup means no document was found.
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
			string row = await Common.RefOtherMethod("ItemBarcode", itemCode);

			// If the barcode lookup finds nothing, conversion is tried next. "-1" means there is
			// no conversion, so the code is looked up as an item. Otherwise field 1 of the result
			// is the quantity and field 2 is the barcode to look up.
			if (row == "" || row == "null" || row == null)
			{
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
				lblMessage.Text = "编号已被锁定！";
				await Common.ShowWarning(lblMessage.Text);
				return;
			}

			DCOrderDetailItem so = new DCOrderDetailItem();

			so.Item = row.Split('|')[0];
			so.ItemDesc1 = API.GetItemDesc(so.Item, true);
			so.Site = row.Split('|')[2];
			so.UM = row.Split('|')[5];
			so.Loc = row.Split('|')[3];
			// Field 1 is matched against the item's lot, serial, relevance, ECN, order and order
			// line fields in that order. The first match decides which property it fills, and no
			// match rejects the scan.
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

			// Field 12 set to "1" means the lot label in field 10 must pass the batch check.
			if (row.Split('|')[12] == "1")
			{
				so.MLotLabel = row.Split('|')[10];
				if (this.checkCartonAndPLT(so.MLotLabel))
				{
					lblMessage.Text = "物料不允许使用不同批次条码！";
					await Common.ShowWarning(lblMessage.Text);
					return;
				}
			}

			// The pallet flag in field 14 is checked before the carton flag in field 13, so a
			// pallet wins when both are set.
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
				// Field 14 is always "1" here, so item "A" on pallet "P" gives the id "1AP".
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

				so.DetailId = so.IsCarton.ToString() + row.Split('|')[0] + row.Split('|')[11];
			}

			// Lines are compared on description, not item code, together with location, tracking
			// numbers, carton and pallet.
			int count = 0;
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
					// The quantity comes first from the part-number result, then from the item's
					// package count, then from the typed quantity. Zero counts as absent.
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
					so.Qty = 1;
					Qty.Text = "1";
				}

				if (this.locItemInStock.Count == 0)
				{
					bool chkFIFO = false;
					var temp = API.CompareFIFO(so.Loc, "", so.Item, so.LotNumber, so.SerialNumber, so.RelevanceNumber, so.ECNNumber, so.SOOrderNumber, so.SOOrderNumberLine);
					// An empty first field means several items share this tracking value, so FIFO
					// is checked against fields 1 to 3.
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
						// Single pieces go to the top of the list and cartons go to the end. Only
						// the top line gets its Id, set to the new line count.
						if (so.IsCarton == false)
						{
							this.curData.OrderDetailListItems.Insert(0, so);
						}
						else
						{
							this.curData.OrderDetailListItems.Add(so);
						}
						this.curData.OrderDetailListItems[0].Id = this.curData.OrderDetailListItems.Count().ToString();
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
					this.curData.OrderDetailListItems.ForEach(x => x.Id = kk++.ToString());
				}
			}
			else
			{
				// A repeat scan is accepted only when it matches the top line. A single piece then
				// adds one to that line's quantity.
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

			// ODLID is kept equal to Id for every line.
			this.curData.OrderDetailListItems.ForEach(x => x.ODLID = x.Id);

			// 刷新详细
			DetailList.ItemsSource = new List<DCOrderDetailItem>();
			// The source is set to an empty list first so the ListView reloads, even though the
			// same list instance is assigned again.
			DetailList.ItemsSource = this.curData.OrderDetailListItems;

			btnSave.Focus();
		}
		#endregion
	}
}
