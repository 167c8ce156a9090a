/*
 * Builds this page's view tree in code, binding the header, form rows and detail list to the
 * binding context. The site edit row is created hidden, and no control here binds IsEnabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using JALRANO.Core;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace JALRANO.Order
{
	/// <summary>
	///  调拨单体
	/// </summary>
	public partial class FrmOrderHeaderFLDJEdit : ContentPage
	{ 
		Entry txtSite_Code;
		Button btnSite;
		ScanEntry txtLinkOrder_Number;
		Button btnLinkOrder;
		Entry Qty;
		ListView DetailList;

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
				ItemTemplate = CreateDetailItemTemplate(),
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
	}
}
