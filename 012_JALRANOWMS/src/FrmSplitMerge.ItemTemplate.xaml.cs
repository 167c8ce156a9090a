/*
 * Builds in code the row template for a list: a label joining a fixed caption with bound S1, a
 * quantity entry bound to I1, and a "-" button shown by B1. Entry edits go to Entry_TextChanged
 * and button clicks to BtnRemoveQty_Clicked. GetResourceColor supplies every color, checking this
 * page's resources before the application's.
 */
using System;
using JALRANO.Utility;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;

namespace JALRANO.WMS
{
    public partial class FrmSplitMerge : FrmTrBase
    {
        /// <summary>
        /// Each call returns a fresh ViewCell whose bindings resolve against the row item, so items
        /// need S1, I1 and B1 members.
        /// </summary>
        private ViewCell CreateItemCell()
        {
            var layout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(5, 0, 5, 0),
                Padding = new Thickness(0)
            };

            var captionSpan = new Span
            {
                Text = "标签：",
                TextColor = GetResourceColor("TitleTextColor")
            };
            var labelNoSpan = new Span();
            // Only this span is bound, so the caption stays fixed while the number changes per
            // row.
            labelNoSpan.SetBinding(Span.TextProperty, new Binding("S1"));

            var labelText = new FormattedString();
            labelText.Spans.Add(captionSpan);
            labelText.Spans.Add(labelNoSpan);

            var labelNo = new Label
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.Start,
                FormattedText = labelText
            };
            layout.Children.Add(labelNo);

            var qtyCaption = new Label
            {
                Text = "   数量：",
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.Start,
                TextColor = GetResourceColor("TitleTextColor")
            };
            layout.Children.Add(qtyCaption);

            var qtyEntry = new Entry
            {
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // Entry.Text binds two-way by default, so typed text flows back to I1. TextChanged
            // also fires when the binding itself sets the text.
            qtyEntry.SetBinding(Entry.TextProperty, new Binding("I1"));
            qtyEntry.TextChanged += Entry_TextChanged;
            layout.Children.Add(qtyEntry);

            var removeButton = new Button
            {
                Text = "-",
                HorizontalOptions = LayoutOptions.End,
                BorderWidth = 0,
                BackgroundColor = GetResourceColor("ErrorColor"),
                Margin = new Thickness(0, 0, 5, 0),
                WidthRequest = 45,
                HeightRequest = 20
            };
            // Binding "." hands the row's whole item to the button as CommandParameter.
            removeButton.SetBinding(Button.CommandParameterProperty, new Binding("."));
            removeButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("B1"));
            removeButton.Clicked += BtnRemoveQty_Clicked;
            layout.Children.Add(removeButton);

            return new ViewCell { View = layout };
        }

        private Color GetResourceColor(string key)
        {
            object value;
            // A page resource wins over an application one with the same key. If neither has the
            // key, the application indexer throws, and a non-Color value fails the cast.
            if (Resources != null && Resources.TryGetValue(key, out value))
                return (Color)value;
            return (Color)Application.Current.Resources[key];
        }
    }
}
