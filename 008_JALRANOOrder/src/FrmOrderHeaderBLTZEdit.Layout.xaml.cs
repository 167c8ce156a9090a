/*
 * Builds this page's whole view tree in code: a header showing number, status and site; form rows
 * bound to the binding context; a detail list with a load-more footer; and a save button, all
 * inside one ScrollView. Most inputs bind IsEnabled to IsEnable.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JALRANO.Core;
using Newtonsoft.Json;

namespace JALRANO.Order
{
    public partial class FrmOrderHeaderBLTZEdit : ContentPage
    {
        /// <summary>
        /// Built in InitializeComponent rather than from XAML; these fields keep the rows and list
        /// that other handlers of this partial page reach by name.
        /// </summary>
        private StackLayout OrderNumber;
        private ScanEntry txtLinkOrder_Number;
        private Button btnLinkOrder;
        private ListView DetailList;

        /// <summary>
        /// Throws if the key is missing from the application resources or holds a different type.
        /// </summary>
        private static T GetResource<T>(string key)
        {
            return (T)Application.Current.Resources[key];
        }

        private void InitializeComponent()
        {
            Color lvColor = GetResource<Color>("LVColor");
            Color titleTextColor = GetResource<Color>("TitleTextColor");

            // Toolbar
            var tbNew = new ToolbarItem { Text = "新建明细", Order = ToolbarItemOrder.Default };
            tbNew.SetBinding(MenuItem.IsEnabledProperty, new Binding("IsEnable"));
            tbNew.SetBinding(MenuItem.CommandParameterProperty, new Binding("."));
            tbNew.Clicked += tbNew_Clicked;
            ToolbarItems.Add(tbNew);

            // Header: number, status, site
            var numberValueSpan = new Span();
            numberValueSpan.SetBinding(Span.TextProperty, new Binding("Number"));
            var numberLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        new Span { Text = "单号：", FontAttributes = FontAttributes.Bold, TextColor = titleTextColor },
                        numberValueSpan
                    }
                }
            };
            var numberRow = new StackLayout { Orientation = StackOrientation.Horizontal };
            numberRow.Children.Add(numberLabel);

            var statusLeftSpan = new Span { Text = "  " };
            statusLeftSpan.SetBinding(Span.BackgroundColorProperty, new Binding("StatusColor"));
            var statusValueSpan = new Span { TextColor = GetResource<Color>("BarTextColor") };
            statusValueSpan.SetBinding(Span.TextProperty, new Binding("Status",
                converter: GetResource<IValueConverter>("ListBoxConvert"),
                converterParameter: "OrderStatus$zh_Hans"));
            statusValueSpan.SetBinding(Span.BackgroundColorProperty, new Binding("StatusColor"));
            var statusRightSpan = new Span { Text = "  " };
            statusRightSpan.SetBinding(Span.BackgroundColorProperty, new Binding("StatusColor"));
            var statusLabel = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        new Span { Text = "状态：", FontAttributes = FontAttributes.Bold, TextColor = titleTextColor },
                        statusLeftSpan,
                        statusValueSpan,
                        statusRightSpan
                    }
                }
            };
            var statusRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            var statusTap = new TapGestureRecognizer();
            statusTap.Tapped += BtnStatus_Clicked;
            statusRow.GestureRecognizers.Add(statusTap);
            statusRow.Children.Add(statusLabel);

            var siteValueSpan = new Span();
            siteValueSpan.SetBinding(Span.TextProperty, new Binding("Site_Code"));
            var siteLabel = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        new Span { Text = "地点：", FontAttributes = FontAttributes.Bold, TextColor = titleTextColor },
                        siteValueSpan
                    }
                }
            };
            var siteRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            siteRow.Children.Add(siteLabel);

            var headerInfo = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand };
            headerInfo.Children.Add(numberRow);
            headerInfo.Children.Add(statusRow);
            headerInfo.Children.Add(siteRow);

            var header = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HeightRequest = 70,
                Padding = new Thickness(2),
                BackgroundColor = lvColor
            };
            header.Children.Add(new Frame
            {
                HorizontalOptions = LayoutOptions.Start,
                CornerRadius = 8,
                Padding = new Thickness(0),
                Margin = new Thickness(0),
                Content = new Image { Source = "app.png", HeightRequest = 60, WidthRequest = 60 }
            });
            header.Children.Add(headerInfo);

            // Source document
            OrderNumber = new StackLayout
            {
                StyleId = "OrderNumber",
                BackgroundColor = lvColor,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal
            };
            OrderNumber.Children.Add(new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                Text = "来源单据：",
                TextColor = titleTextColor,
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.Center
            });
            txtLinkOrder_Number = new ScanEntry
            {
                StyleId = "txtLinkOrder_Number",
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            txtLinkOrder_Number.SetBinding(Entry.TextProperty, new Binding("LinkOrder_Number"));
            txtLinkOrder_Number.Completed += TxtLinkOrder_Completed;
            OrderNumber.Children.Add(txtLinkOrder_Number);
            btnLinkOrder = new Button
            {
                StyleId = "btnLinkOrder",
                HeightRequest = 30,
                HorizontalOptions = LayoutOptions.End,
                Text = " 》",
                WidthRequest = 40
            };
            btnLinkOrder.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsEnable"));
            btnLinkOrder.Clicked += BtnLinkOrder_Clicked;
            OrderNumber.Children.Add(btnLinkOrder);

            // Storage location
            var locRow = new StackLayout { Orientation = StackOrientation.Horizontal, BackgroundColor = lvColor };
            locRow.Children.Add(new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                TextColor = titleTextColor,
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Text = "储位："
            });
            var txtLoc = new ScanEntry { HorizontalOptions = LayoutOptions.FillAndExpand };
            txtLoc.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsEnable"));
            txtLoc.SetBinding(Entry.TextProperty, new Binding("Loc_Code"));
            locRow.Children.Add(txtLoc);
            var btnLoc = new Button
            {
                HorizontalOptions = LayoutOptions.End,
                HeightRequest = 30,
                WidthRequest = 40,
                Text = " 》"
            };
            btnLoc.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsEnable"));
            btnLoc.Clicked += BtnLoc_Clicked;
            locRow.Children.Add(btnLoc);

            // Order date
            var dateRow = new StackLayout { BackgroundColor = lvColor, Orientation = StackOrientation.Horizontal };
            dateRow.Children.Add(new Label
            {
                FontAttributes = FontAttributes.Bold,
                TextColor = titleTextColor,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 70,
                Text = "日期："
            });
            var odDate = new DatePicker
            {
                WidthRequest = 110,
                HorizontalOptions = LayoutOptions.Start,
                Format = "yyyy-MM-dd"
            };
            odDate.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsEnable"));
            odDate.SetBinding(DatePicker.DateProperty, new Binding("ODDate"));
            dateRow.Children.Add(odDate);
            var odTime = new TimePicker
            {
                WidthRequest = 80,
                HorizontalOptions = LayoutOptions.Start,
                Format = "HH:mm"
            };
            odTime.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsEnable"));
            odTime.SetBinding(TimePicker.TimeProperty, new Binding("ODTime"));
            dateRow.Children.Add(odTime);

            // Required date
            var reqDateRow = new StackLayout { BackgroundColor = lvColor, Orientation = StackOrientation.Horizontal };
            reqDateRow.Children.Add(new Label
            {
                FontAttributes = FontAttributes.Bold,
                WidthRequest = 70,
                TextColor = titleTextColor,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Text = "需求日期:"
            });
            var rqDate = new DatePicker
            {
                Margin = new Thickness(0),
                WidthRequest = 110,
                HorizontalOptions = LayoutOptions.Start,
                Format = "yyyy-MM-dd"
            };
            rqDate.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsEnable"));
            rqDate.SetBinding(DatePicker.DateProperty, new Binding("RqDate"));
            reqDateRow.Children.Add(rqDate);
            var rqTime = new TimePicker
            {
                Margin = new Thickness(0),
                WidthRequest = 80,
                HorizontalOptions = LayoutOptions.Start,
                Format = "HH:mm"
            };
            rqTime.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsEnable"));
            rqTime.SetBinding(TimePicker.TimeProperty, new Binding("ReqDateTime"));
            reqDateRow.Children.Add(rqTime);

            // Reason type
            var reasonRow = new StackLayout { Orientation = StackOrientation.Horizontal, BackgroundColor = lvColor };
            reasonRow.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsReasonVisiable"));
            reasonRow.Children.Add(new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                TextColor = titleTextColor,
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Text = "原因类型："
            });
            var txtType = new Entry { IsReadOnly = true, HorizontalOptions = LayoutOptions.FillAndExpand };
            txtType.SetBinding(Entry.TextProperty, new Binding("TypeName"));
            reasonRow.Children.Add(txtType);
            var btnType = new Button
            {
                Margin = new Thickness(0, 5, 5, 5),
                HorizontalOptions = LayoutOptions.End,
                Text = " 》",
                WidthRequest = 45
            };
            btnType.Clicked += BtnType_Clicked;
            reasonRow.Children.Add(btnType);

            // Remark
            var remarkRow = new StackLayout { Orientation = StackOrientation.Horizontal, BackgroundColor = lvColor };
            remarkRow.Children.Add(new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                TextColor = titleTextColor,
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Text = "备注："
            });
            var txtRemark = new Entry { HorizontalOptions = LayoutOptions.FillAndExpand };
            txtRemark.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsEnable"));
            txtRemark.SetBinding(Entry.TextProperty, new Binding("Remark"));
            remarkRow.Children.Add(txtRemark);

            var headerPanel = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start
            };
            headerPanel.Children.Add(header);
            headerPanel.Children.Add(OrderNumber);
            headerPanel.Children.Add(locRow);
            headerPanel.Children.Add(dateRow);
            headerPanel.Children.Add(reqDateRow);
            headerPanel.Children.Add(reasonRow);
            headerPanel.Children.Add(remarkRow);

            // Detail list
            DetailList = new ListView(ListViewCachingStrategy.RecycleElement)
            {
                StyleId = "DetailList",
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 200,
                SelectionMode = ListViewSelectionMode.None,
                RowHeight = 120,
                SeparatorColor = lvColor,
                IsPullToRefreshEnabled = true
            };
            DetailList.Refreshing += DetailListView_RefreshingAsync;
            DetailList.SetBinding(ListView.ItemsSourceProperty, new Binding("OrderDetailListItems"));
            DetailList.ItemTemplate = DetailTemplate;

            var btnMore = new Button { Text = "加载更多" };
            btnMore.Clicked += BtnMore;
            btnMore.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsShowMore"));
            var footer = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Margin = new Thickness(20, 5, 20, 10)
            };
            footer.Children.Add(btnMore);
            DetailList.Footer = footer;

            // Save
            var btnSave = new Button
            {
                Text = "保存",
                Margin = new Thickness(0),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            btnSave.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsEnable"));
            btnSave.Clicked += Save_Clicked;
            var saveRow = new StackLayout
            {
                Margin = new Thickness(0, 5, 0, 10),
                VerticalOptions = LayoutOptions.End
            };
            saveRow.Children.Add(btnSave);

            var root = new StackLayout
            {
                Padding = new Thickness(10),
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            root.Children.Add(headerPanel);
            root.Children.Add(DetailList);
            root.Children.Add(saveRow);

            Content = new ScrollView { Content = root };
        }
    }
}
