/*
 * Builds the quality-order edit page in code. Every control binds by property name to the page's
 * BindingContext: editors and picker buttons are enabled by IsNew, waste sections are shown by
 * IsShowIdtQty or IsShowWstQty, and the create and undo buttons are shown by IsNew and IsUpdate.
 */
using Xamarin.Forms;

namespace JALRANO.MES
{
    public partial class FrmQualityOrderEdit : ContentPage
    {
        /// <summary>
        /// The cast resource lookups throw if a key is missing or holds another type.
        /// </summary>
        private void InitializeComponent()
        {
            var lvColor = (Color)Application.Current.Resources["LVColor"];
            var titleTextColor = (Color)Application.Current.Resources["TitleTextColor"];
            var listBoxConvert = (IValueConverter)Application.Current.Resources["ListBoxConvert"];

            var mainLayout = new StackLayout { Padding = new Thickness(10d, 10d, 10d, 10d) };

            // Header with logo and order numbers
            var header = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HeightRequest = 70d,
                Padding = new Thickness(2d),
                BackgroundColor = lvColor
            };
            var logoLayout = new StackLayout { HorizontalOptions = LayoutOptions.Start };
            logoLayout.Children.Add(new Image { Source = "app.png", HeightRequest = 60d, WidthRequest = 60d });
            header.Children.Add(logoLayout);

            var headerInfo = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand };

            var scatterOrderLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
            scatterOrderLayout.Children.Add(new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        new Span { Text = "工序工票单号：", FontAttributes = FontAttributes.Bold, TextColor = titleTextColor },
                        BoundSpan("ScatterOrderNumber")
                    }
                }
            });
            headerInfo.Children.Add(scatterOrderLayout);

            var numberLayout = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand };
            numberLayout.Children.Add(new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        new Span { Text = "质检单号：" },
                        BoundSpan("Number")
                    }
                }
            });
            headerInfo.Children.Add(numberLayout);

            var siteLayout = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand };
            siteLayout.Children.Add(new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        new Span { Text = "组织编码：" },
                        BoundSpan("SiteCode"),
                        new Span { Text = "  " },
                        BoundSpan("SiteName")
                    }
                }
            });
            headerInfo.Children.Add(siteLayout);

            header.Children.Add(headerInfo);
            mainLayout.Children.Add(header);

            // Material information
            mainLayout.Children.Add(CreateInfoRow(lvColor, new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Margin = new Thickness(60d, 0d, 0d, 0d),
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        new Span { Text = "物料编码：", FontAttributes = FontAttributes.Bold },
                        BoundSpan("PartCode")
                    }
                }
            }));

            mainLayout.Children.Add(CreateInfoRow(lvColor, new Label
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(60d, 0d, 0d, 0d),
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        new Span { Text = "物料名称：", FontAttributes = FontAttributes.Bold },
                        BoundSpan("PartName")
                    }
                }
            }));

            mainLayout.Children.Add(CreateInfoRow(lvColor, new Label
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(60d, 0d, 0d, 0d),
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        new Span { Text = "规格型号：", FontAttributes = FontAttributes.Bold },
                        BoundSpan("PartSpec")
                    }
                }
            }));

            // Ticket quantities
            mainLayout.Children.Add(CreateInfoRow(lvColor, new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                TextColor = titleTextColor,
                FontAttributes = FontAttributes.Bold,
                Margin = new Thickness(60d, 0d, 0d, 0d),
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        new Span { Text = "工票合格数量：" },
                        BoundSpan("ScatterOrderOKQty")
                    }
                }
            }));

            mainLayout.Children.Add(CreateInfoRow(lvColor, new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                TextColor = titleTextColor,
                FontAttributes = FontAttributes.Bold,
                Margin = new Thickness(60d, 0d, 0d, 0d),
                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        new Span { Text = "工票不良数量：" },
                        BoundSpan("ScatterOrderNGQty")
                    }
                }
            }));

            // Qualified quantity
            var qualifiedLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = lvColor
            };
            qualifiedLayout.Children.Add(CreateTitleLabel(titleTextColor, "质检良品数量：", LayoutOptions.Fill));
            var qualifiedQty = new Entry { HorizontalOptions = LayoutOptions.FillAndExpand };
            qualifiedQty.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsNew"));
            qualifiedQty.Keyboard = Keyboard.Numeric;
            qualifiedQty.SetBinding(Entry.TextProperty, new Binding("QualifiedQty"));
            qualifiedLayout.Children.Add(qualifiedQty);
            mainLayout.Children.Add(qualifiedLayout);

            // Industrial waste quantity
            var industrialWasteLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(5d),
                BackgroundColor = lvColor
            };
            industrialWasteLayout.Children.Add(CreateTitleLabel(titleTextColor, "工废数量：", LayoutOptions.Fill));
            var industrialWasteQty = new Entry { HorizontalOptions = LayoutOptions.FillAndExpand };
            industrialWasteQty.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsNew"));
            industrialWasteQty.Completed += IndustrialWasteQty_Completed;
            industrialWasteQty.Keyboard = Keyboard.Numeric;
            industrialWasteQty.SetBinding(Entry.TextProperty, new Binding("IndustrialWasteQty"));
            industrialWasteLayout.Children.Add(industrialWasteQty);
            mainLayout.Children.Add(industrialWasteLayout);

            // Industrial waste reason
            var industrialReasonLayout = new StackLayout { Padding = new Thickness(5d) };
            industrialReasonLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsShowIdtQty"));
            industrialReasonLayout.BackgroundColor = lvColor;
            industrialReasonLayout.Children.Add(CreateTitleLabel(titleTextColor, "工废原因：", LayoutOptions.Start));
            var industrialReasonInput = new StackLayout { Orientation = StackOrientation.Horizontal, Margin = new Thickness(65d, 0d, 0d, 0d) };
            var industrialWasteReason = new Entry { HorizontalOptions = LayoutOptions.FillAndExpand };
            industrialWasteReason.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsNew"));
            industrialWasteReason.SetBinding(Entry.TextProperty, new Binding("IndustrialWasteReason", converter: listBoxConvert, converterParameter: "MES_IndWasteReason"));
            industrialReasonInput.Children.Add(industrialWasteReason);
            var industrialWasteReasonButton = new Button { HorizontalOptions = LayoutOptions.End };
            industrialWasteReasonButton.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsNew"));
            industrialWasteReasonButton.HeightRequest = 30d;
            industrialWasteReasonButton.WidthRequest = 40d;
            industrialWasteReasonButton.Text = " 》";
            industrialWasteReasonButton.Clicked += IndustrialWasteReason_Clicked;
            industrialReasonInput.Children.Add(industrialWasteReasonButton);
            industrialReasonLayout.Children.Add(industrialReasonInput);
            mainLayout.Children.Add(industrialReasonLayout);

            // Owner
            var ownerLayout = new StackLayout { Padding = new Thickness(5d) };
            ownerLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsShowIdtQty"));
            ownerLayout.BackgroundColor = lvColor;
            ownerLayout.Children.Add(CreateTitleLabel(titleTextColor, "所有者：", LayoutOptions.Start));
            var ownerInput = new StackLayout { Orientation = StackOrientation.Horizontal, Margin = new Thickness(65d, 0d, 0d, 0d) };
            var ownerCode = new Entry { HorizontalOptions = LayoutOptions.FillAndExpand };
            ownerCode.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsNew"));
            ownerCode.SetBinding(Entry.TextProperty, new Binding("OwnerCode"));
            ownerInput.Children.Add(ownerCode);
            var ownerName = new Entry { IsEnabled = false };
            ownerName.SetBinding(Entry.TextProperty, new Binding("OwnerName"));
            ownerInput.Children.Add(ownerName);
            var ownerCodeButton = new Button { HorizontalOptions = LayoutOptions.End, HeightRequest = 30d };
            ownerCodeButton.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsNew"));
            ownerCodeButton.WidthRequest = 40d;
            ownerCodeButton.Text = " 》";
            ownerCodeButton.Clicked += OwnerCode_Clicked;
            ownerInput.Children.Add(ownerCodeButton);
            ownerLayout.Children.Add(ownerInput);
            mainLayout.Children.Add(ownerLayout);

            // Material waste quantity
            var wasteQtyLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(5d),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = lvColor
            };
            wasteQtyLayout.Children.Add(CreateTitleLabel(titleTextColor, "料废数量：", LayoutOptions.Fill));
            var wasteQty = new Entry { HorizontalOptions = LayoutOptions.FillAndExpand };
            wasteQty.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsNew"));
            wasteQty.Completed += WasteQty_Completed;
            wasteQty.Keyboard = Keyboard.Numeric;
            wasteQty.SetBinding(Entry.TextProperty, new Binding("WasteQty"));
            wasteQtyLayout.Children.Add(wasteQty);
            mainLayout.Children.Add(wasteQtyLayout);

            // Material waste reason
            var wasteReasonLayout = new StackLayout { Padding = new Thickness(5d) };
            wasteReasonLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsShowWstQty"));
            wasteReasonLayout.BackgroundColor = lvColor;
            wasteReasonLayout.Children.Add(CreateTitleLabel(titleTextColor, "料废原因：", LayoutOptions.Start));
            var wasteReasonInput = new StackLayout { Orientation = StackOrientation.Horizontal, Margin = new Thickness(65d, 0d, 0d, 0d) };
            var wasteReason = new Entry { HorizontalOptions = LayoutOptions.FillAndExpand };
            wasteReason.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsNew"));
            wasteReason.SetBinding(Entry.TextProperty, new Binding("WasteReason", converter: listBoxConvert, converterParameter: "MES_MatWasteReason"));
            wasteReasonInput.Children.Add(wasteReason);
            var wasteReasonButton = new Button { HorizontalOptions = LayoutOptions.End, HeightRequest = 30d };
            wasteReasonButton.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsNew"));
            wasteReasonButton.WidthRequest = 40d;
            wasteReasonButton.Text = " 》";
            wasteReasonButton.Clicked += WasteReason_Clicked;
            wasteReasonInput.Children.Add(wasteReasonButton);
            wasteReasonLayout.Children.Add(wasteReasonInput);
            mainLayout.Children.Add(wasteReasonLayout);

            // Material waste supplier
            var wasteSupplierLayout = new StackLayout { Padding = new Thickness(5d) };
            wasteSupplierLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsShowWstQty"));
            wasteSupplierLayout.BackgroundColor = lvColor;
            wasteSupplierLayout.Children.Add(CreateTitleLabel(titleTextColor, "料废供应商：", LayoutOptions.Start));
            var wasteSupplierInput = new StackLayout { Orientation = StackOrientation.Horizontal, Margin = new Thickness(65d, 0d, 0d, 0d) };
            var wasteSupplierCode = new Entry { HorizontalOptions = LayoutOptions.FillAndExpand };
            wasteSupplierCode.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsNew"));
            wasteSupplierCode.SetBinding(Entry.TextProperty, new Binding("WasteSupplierCode"));
            wasteSupplierInput.Children.Add(wasteSupplierCode);
            var wasteSupplierName = new Entry { IsEnabled = false };
            wasteSupplierName.SetBinding(Entry.TextProperty, new Binding("WasteSupplierName"));
            wasteSupplierInput.Children.Add(wasteSupplierName);
            var wasteSupplierButton = new Button { HorizontalOptions = LayoutOptions.End, HeightRequest = 30d };
            wasteSupplierButton.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsNew"));
            wasteSupplierButton.WidthRequest = 40d;
            wasteSupplierButton.Text = " 》";
            wasteSupplierButton.Clicked += WasteSupplierCode_Clicked;
            wasteSupplierInput.Children.Add(wasteSupplierButton);
            wasteSupplierLayout.Children.Add(wasteSupplierInput);
            mainLayout.Children.Add(wasteSupplierLayout);

            // Actions
            var newItemLayout = new StackLayout { Margin = new Thickness(10d, 5d, 10d, 10d), VerticalOptions = LayoutOptions.EndAndExpand };
            var newItemButton = new Button { Text = "确认创建", Margin = new Thickness(0d) };
            newItemButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsNew"));
            newItemButton.HorizontalOptions = LayoutOptions.FillAndExpand;
            newItemButton.Clicked += NewItem_Clicked;
            newItemLayout.Children.Add(newItemButton);
            mainLayout.Children.Add(newItemLayout);

            var removeItemLayout = new StackLayout { Margin = new Thickness(10d, 5d, 10d, 10d), VerticalOptions = LayoutOptions.EndAndExpand };
            var removeItemButton = new Button { Text = "撤销", Margin = new Thickness(0d) };
            removeItemButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsUpdate"));
            removeItemButton.HorizontalOptions = LayoutOptions.FillAndExpand;
            removeItemButton.Clicked += RemoveItem_Clicked;
            removeItemLayout.Children.Add(removeItemButton);
            mainLayout.Children.Add(removeItemLayout);

            Content = new ScrollView { Content = mainLayout };
        }

        private static Span BoundSpan(string path)
        {
            var span = new Span();
            // With no source given, the span resolves its path against the inherited
            // BindingContext.
            span.SetBinding(Span.TextProperty, new Binding(path));
            return span;
        }

        private static StackLayout CreateInfoRow(Color backgroundColor, View content)
        {
            var row = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(5d),
                BackgroundColor = backgroundColor
            };
            row.Children.Add(content);
            return row;
        }

        private static Label CreateTitleLabel(Color textColor, string text, LayoutOptions horizontalOptions)
        {
            return new Label
            {
                HorizontalOptions = horizontalOptions,
                TextColor = textColor,
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Text = text,
                Margin = new Thickness(65d, 0d, 0d, 0d)
            };
        }
    }
}
