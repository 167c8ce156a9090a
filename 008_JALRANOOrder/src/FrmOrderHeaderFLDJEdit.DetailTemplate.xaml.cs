/*
 * Builds the card shown for each row of the order detail list. It returns a DataTemplate whose
 * factory makes, for each cell, four horizontal rows, each a bold caption followed by a value
 * bound to the item: line, part code and name, quantity, and reason type. A delete button on the
 * last row is wired to btnDelete_Clicked on this page.
 */
using Newtonsoft.Json.Linq;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JALRANO.Order
{
	public partial class FrmOrderHeaderFLDJEdit : ContentPage
	{
		private DataTemplate CreateDetailItemTemplate()
		{
			// The factory runs each time the list needs a new cell, so every cell gets its own
			// views, bindings and Clicked subscription, and nothing is shared between rows.
			return new DataTemplate(() =>
			{
				var lineSpan = new Span();
				// Binding paths are resolved against each item at runtime; if the item has no such
				// property, the span stays empty instead of throwing.
				lineSpan.SetBinding(Span.TextProperty, new Binding("Line"));
				var lineText = new FormattedString();
				lineText.Spans.Add(CreateCaptionSpan("明细行："));
				lineText.Spans.Add(lineSpan);
				var lineLabel = new Label
				{
					HorizontalOptions = LayoutOptions.StartAndExpand,
					FormattedText = lineText
				};
				var lineRow = new StackLayout
				{
					Orientation = StackOrientation.Horizontal,
					HorizontalOptions = LayoutOptions.FillAndExpand
				};
				lineRow.Children.Add(lineLabel);

				var partCodeSpan = new Span();
				partCodeSpan.SetBinding(Span.TextProperty, new Binding("Part_Code"));
				var partNameSpan = new Span();
				partNameSpan.SetBinding(Span.TextProperty, new Binding("Part_Name"));
				var partText = new FormattedString();
				partText.Spans.Add(CreateCaptionSpan("物料："));
				partText.Spans.Add(partCodeSpan);
				// This literal two-space span keeps the bound code and name from running together
				// in one label.
				partText.Spans.Add(new Span { Text = "  " });
				partText.Spans.Add(partNameSpan);
				var partLabel = new Label
				{
					HorizontalOptions = LayoutOptions.StartAndExpand,
					FormattedText = partText
				};
				var partRow = new StackLayout
				{
					Orientation = StackOrientation.Horizontal,
					HorizontalOptions = LayoutOptions.FillAndExpand
				};
				partRow.Children.Add(partLabel);

				var qtySpan = new Span();
				qtySpan.SetBinding(Span.TextProperty, new Binding("Qty"));
				var qtyText = new FormattedString();
				qtyText.Spans.Add(CreateCaptionSpan("数量："));
				qtyText.Spans.Add(qtySpan);
				var qtyLabel = new Label
				{
					HorizontalOptions = LayoutOptions.StartAndExpand,
					FormattedText = qtyText
				};
				var qtyRow = new StackLayout
				{
					Orientation = StackOrientation.Horizontal,
					HorizontalOptions = LayoutOptions.FillAndExpand
				};
				qtyRow.Children.Add(qtyLabel);

				var typeSpan = new Span();
				typeSpan.SetBinding(Span.TextProperty, new Binding("TypeName"));
				var typeText = new FormattedString();
				typeText.Spans.Add(CreateCaptionSpan("原因类型："));
				typeText.Spans.Add(typeSpan);
				var typeLabel = new Label
				{
					HorizontalOptions = LayoutOptions.StartAndExpand,
					FormattedText = typeText
				};
				var btnDelete = new Button
				{
					Padding = new Thickness(0),
					HeightRequest = 20,
					Text = "删除",
					WidthRequest = 50,
					HorizontalOptions = LayoutOptions.End
				};
				btnDelete.Clicked += btnDelete_Clicked;
				// The path "." makes CommandParameter the whole bound item, so the row's item can
				// be read from the Button that raises Clicked.
				btnDelete.SetBinding(Button.CommandParameterProperty, new Binding("."));
				var typeRow = new StackLayout
				{
					Orientation = StackOrientation.Horizontal,
					HorizontalOptions = LayoutOptions.FillAndExpand
				};
				typeRow.Children.Add(typeLabel);
				typeRow.Children.Add(btnDelete);

				var body = new StackLayout
				{
					Orientation = StackOrientation.Vertical,
					Padding = new Thickness(2),
					VerticalOptions = LayoutOptions.FillAndExpand,
					HorizontalOptions = LayoutOptions.FillAndExpand
				};
				body.Children.Add(lineRow);
				body.Children.Add(partRow);
				body.Children.Add(qtyRow);
				body.Children.Add(typeRow);

				var frame = new Frame
				{
					HorizontalOptions = LayoutOptions.FillAndExpand,
					Padding = new Thickness(8),
					Margin = new Thickness(10, 5, 10, 5),
					Content = body
				};
				// A dynamic resource keeps the background tied to the LVItemColor key, so
				// replacing that resource repaints existing cells too.
				frame.SetDynamicResource(VisualElement.BackgroundColorProperty, "LVItemColor");

				return new ViewCell { View = frame };
			});
		}

		/// <summary>
		/// Used for every caption so labels read bold and the bound values that follow stay plain.
		/// </summary>
		private static Span CreateCaptionSpan(string text)
		{
			return new Span
			{
				Text = text,
				FontAttributes = FontAttributes.Bold
			};
		}
	}
}
