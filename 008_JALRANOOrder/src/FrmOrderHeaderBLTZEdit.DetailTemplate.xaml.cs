/*
 * Builds the list cell that shows one material detail item: a padded frame around a vertical stack
 * of four rows, holding the line number, the part code and name, the quantity, and the reason type
 * with edit and delete buttons. The DetailTemplate property wraps CreateDetailCell in a new
 * DataTemplate each time it is read, and Xamarin.Forms calls that factory whenever it needs a
 * cell. Each bound Span and the reason label resolve their paths against the cell's binding
 * context. The item's Line, Part_Code, Part_Name, Qty, TypeName and IsReasonVisiable properties
 * therefore drive what is shown. Both buttons pass the bound item to click handlers of this page.
 */
using System;
using Xamarin.Forms;

namespace JALRANO.Order
{
    public partial class FrmOrderHeaderBLTZEdit
    {
        #region 物料明细模板
        /// <summary>
        /// 物料明细行模板
        /// </summary>
        private DataTemplate DetailTemplate => new DataTemplate(CreateDetailCell);

        /// <summary>
        /// 创建物料明细行
        /// </summary>
        /// <returns></returns>
        private ViewCell CreateDetailCell()
        {
            var frame = new Frame
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(8),
                Margin = new Thickness(10, 5, 10, 5)
            };
            object itemColor;
            // The page's own resources are searched first, and the application dictionary is tried
            // only when the key is missing there, so a page-level LVItemColor overrides the
            // app-wide one. If neither dictionary has the key, the frame keeps its default
            // background.
            if ((this.Resources != null && this.Resources.TryGetValue("LVItemColor", out itemColor))
                || (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue("LVItemColor", out itemColor)))
            {
                // The cast assumes the stored resource value is a Color.
                frame.BackgroundColor = (Color)itemColor;
            }

            var content = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Padding = new Thickness(2),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            //明细行
            var lineRow = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand };
            var lineLabel = new Label { HorizontalOptions = LayoutOptions.StartAndExpand };
            var lineText = new FormattedString();
            lineText.Spans.Add(new Span { Text = "明细行：", FontAttributes = FontAttributes.Bold });
            var lineSpan = new Span();
            // The binding gives only a path, so the text comes from the Line property of whatever
            // item becomes the cell's binding context.
            lineSpan.SetBinding(Span.TextProperty, "Line");
            lineText.Spans.Add(lineSpan);
            lineLabel.FormattedText = lineText;
            lineRow.Children.Add(lineLabel);
            content.Children.Add(lineRow);

            //物料
            var partRow = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand };
            var partLabel = new Label { HorizontalOptions = LayoutOptions.StartAndExpand };
            var partText = new FormattedString();
            partText.Spans.Add(new Span { Text = "物料：", FontAttributes = FontAttributes.Bold });
            var partCodeSpan = new Span();
            partCodeSpan.SetBinding(Span.TextProperty, "Part_Code");
            partText.Spans.Add(partCodeSpan);
            // A fixed two-space span keeps the bound code and name apart within one label.
            partText.Spans.Add(new Span { Text = "  " });
            var partNameSpan = new Span();
            partNameSpan.SetBinding(Span.TextProperty, "Part_Name");
            partText.Spans.Add(partNameSpan);
            partLabel.FormattedText = partText;
            partRow.Children.Add(partLabel);
            content.Children.Add(partRow);

            //数量
            var qtyRow = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand };
            var qtyLabel = new Label { HorizontalOptions = LayoutOptions.StartAndExpand };
            var qtyText = new FormattedString();
            qtyText.Spans.Add(new Span { Text = "数量：", FontAttributes = FontAttributes.Bold });
            var qtySpan = new Span();
            qtySpan.SetBinding(Span.TextProperty, "Qty");
            qtyText.Spans.Add(qtySpan);
            qtyLabel.FormattedText = qtyText;
            qtyRow.Children.Add(qtyLabel);
            content.Children.Add(qtyRow);

            //原因类型及操作按钮
            var reasonRow = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand };
            var reasonLabel = new Label { HorizontalOptions = LayoutOptions.StartAndExpand };
            // IsReasonVisiable hides only the reason label; the edit and delete buttons in the
            // same row stay visible.
            reasonLabel.SetBinding(VisualElement.IsVisibleProperty, "IsReasonVisiable");
            var reasonText = new FormattedString();
            reasonText.Spans.Add(new Span { Text = "原因类型：", FontAttributes = FontAttributes.Bold });
            var reasonSpan = new Span();
            reasonSpan.SetBinding(Span.TextProperty, "TypeName");
            reasonText.Spans.Add(reasonSpan);
            reasonLabel.FormattedText = reasonText;
            reasonRow.Children.Add(reasonLabel);

            var editButton = new Button
            {
                Padding = new Thickness(0),
                HeightRequest = 20,
                WidthRequest = 50,
                Text = "编辑",
                HorizontalOptions = LayoutOptions.End
            };
            editButton.Clicked += btnOpen_Clicked;
            // The path "." binds the whole row item as the parameter, so the shared
            // btnOpen_Clicked handler can tell which row's button was pressed.
            editButton.SetBinding(Button.CommandParameterProperty, ".");
            reasonRow.Children.Add(editButton);

            var deleteButton = new Button
            {
                Padding = new Thickness(0),
                HeightRequest = 20,
                Text = "删除",
                WidthRequest = 50,
                HorizontalOptions = LayoutOptions.End
            };
            deleteButton.Clicked += btnDelete_Clicked;
            // The delete button also receives the whole row item, for the same reason as the edit
            // button.
            deleteButton.SetBinding(Button.CommandParameterProperty, ".");
            reasonRow.Children.Add(deleteButton);
            content.Children.Add(reasonRow);

            frame.Content = content;
            // Each call builds fresh views, so no control is shared between cells.
            return new ViewCell { View = frame };
        }
        #endregion 物料明细模板
    }
}
