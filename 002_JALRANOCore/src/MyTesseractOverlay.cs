/*
 * Builds a scanner overlay that fills its parent as a grid. The grid's central window, 252 by 120
 * units, is the only area left uncovered by CreateBox panels, with CreateBoxS corner marks around
 * it and a bound prompt label above. A scan line image sits in an AbsoluteLayout over the window.
 * A repeating 20 ms timer moves it down one unit per tick, using a position counter captured by
 * the timer's closure, until the inherited isClose flag turns true.
 */
using System;
using Xamarin.Forms;

namespace JALRANO.Core
{
    public class MyTesseractOverlay : MyOverlay
    {
        public MyTesseractOverlay()
        {
            // Makes the TopText binding below resolve against this overlay instance.
            BindingContext = this;
            this.VerticalOptions = LayoutOptions.FillAndExpand;
            this.HorizontalOptions = LayoutOptions.FillAndExpand;
            this.RowSpacing = 0;
            this.ColumnSpacing = 0;
            this.Padding = 0;
            this.Margin = 0;
            // weizhi is the scan line's offset around the window's vertical centre; the timer
            // closure captures this local, so it lives as long as the timer does.
            int weizhi = -60;
            int sizeRect = 120;
            // Rows are a 32-unit top bar, a 2-star spacer, then 4 + 10 + 120 + 10 + 4 units around
            // the window, then an 8-star area, so spare height splits 1:4 above versus below.
            this.RowDefinitions.Add(new RowDefinition { Height = new GridLength(32, GridUnitType.Absolute) });
            this.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2, GridUnitType.Star) });
            this.RowDefinitions.Add(new RowDefinition { Height = new GridLength(4, GridUnitType.Absolute) });
            this.RowDefinitions.Add(new RowDefinition { Height = new GridLength(10, GridUnitType.Absolute) });
            this.RowDefinitions.Add(new RowDefinition { Height = new GridLength(sizeRect, GridUnitType.Absolute) });
            this.RowDefinitions.Add(new RowDefinition { Height = new GridLength(10, GridUnitType.Absolute) });
            this.RowDefinitions.Add(new RowDefinition { Height = new GridLength(4, GridUnitType.Absolute) });
            this.RowDefinitions.Add(new RowDefinition { Height = new GridLength(8, GridUnitType.Star) });

            // Columns are star, 4, 10, a 252-unit window (120 × 2.1), 10, 4, star, which keeps the
            // window centred horizontally.
            this.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            this.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(4, GridUnitType.Absolute) });
            this.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10, GridUnitType.Absolute) });
            this.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(sizeRect * 2.1, GridUnitType.Absolute) });
            this.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10, GridUnitType.Absolute) });
            this.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(4, GridUnitType.Absolute) });
            this.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            // These panels together cover every cell except columns 1 to 5 of rows 2 to 6, leaving
            // a 280 by 148 opening.
            var tl = CreateBox();
            var tr = CreateBox();
            var lc = CreateBox();
            var bot = CreateBox();
            var middle = CreateBox();
            var middle2 = CreateBox();

            this.Children.Add(tl, 0, 0);
            Grid.SetColumnSpan(tl, 3);

            this.Children.Add(tr, 1 + 3, 0);
            Grid.SetColumnSpan(tr, 3);

            // Together with tl and tr this covers all seven columns of row 0.
            this.Children.Add(CreateBox(), 3, 0);
            this.Children.Add(lc, 0, 1);
            Grid.SetColumnSpan(lc, 7);

            this.Children.Add(bot, 0, 7);
            Grid.SetColumnSpan(bot, 7);
            //左侧竖线
            this.Children.Add(middle, 0, 2);
            Grid.SetRowSpan(middle, 5);
            //右侧竖线
            this.Children.Add(middle2, 6, 2);
            Grid.SetRowSpan(middle2, 5);




            topText = new Label
            {
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.Center,
                TextColor = Color.White,
                AutomationId = "zxingDefaultOverlay_TopTextLabel",
            };
            topText.SetBinding(Label.TextProperty, new Binding("TopText"));
            // Added after lc, which shares row 1, so the label draws above that panel; End keeps
            // the text just above the window.
            this.Children.Add(topText, 0, 1);
            Grid.SetColumnSpan(topText, 7);

            var absolutelayout1 = new AbsoluteLayout();
            var redline = new Image() { Source = "saomiao.png" };
            // Initial Y is -60 + 60 + 10 = 10 units down inside the 140-unit-tall layout.
            AbsoluteLayout.SetLayoutBounds(redline, new Rectangle(1, weizhi + sizeRect / 2 + 10, sizeRect * 2.1, 1));
            AbsoluteLayout.SetLayoutFlags(redline, AbsoluteLayoutFlags.XProportional | AbsoluteLayoutFlags.WidthProportional);
            absolutelayout1.Children.Add(redline);
            // The layout spans columns 2 to 4 and rows 3 to 5, a 272 by 140 area covering the
            // window and its 10-unit margins.
            this.Children.Add(absolutelayout1, 2, 3);
            Grid.SetColumnSpan(absolutelayout1, 3);
            Grid.SetRowSpan(absolutelayout1, 3);


            // Each corner gets a horizontal and a vertical pair of these cells, 4 units thick,
            // forming an L whose arms are 14 units (4 + 10) long.
            this.Children.Add(CreateBoxS(), 1, 2);
            this.Children.Add(CreateBoxS(), 2, 2);

            this.Children.Add(CreateBoxS(), 4, 2);
            this.Children.Add(CreateBoxS(), 5, 2);

            this.Children.Add(CreateBoxS(), 1, 3);
            this.Children.Add(CreateBoxS(), 5, 3);

            this.Children.Add(CreateBoxS(), 1, 5);
            this.Children.Add(CreateBoxS(), 5, 5);

            this.Children.Add(CreateBoxS(), 1, 6);
            this.Children.Add(CreateBoxS(), 2, 6);

            this.Children.Add(CreateBoxS(), 4, 6);
            this.Children.Add(CreateBoxS(), 5, 6);

            // This timer repeats until the owner sets isClose, as with MyZXingOverlay.
            Device.StartTimer(TimeSpan.FromSeconds(0.02), () =>
            {
                // Checked before moving, so no step runs once isClose is set.
                if (isClose)
                    return false;
                ++weizhi;
                // Width 1 with WidthProportional makes the line as wide as the layout; Y is weizhi
                // + 70.
                AbsoluteLayout.SetLayoutBounds(redline, new Rectangle(1, weizhi + sizeRect / 2 + 10, 1, 1));
                // After the counter reaches 61 (Y 131) it jumps to -70, and the next tick draws
                // -69 (Y 1), so one sweep takes 131 ticks, about 2.6 s.
                if (weizhi > 60)
                {
                    weizhi = -70;
                }

                return true; // True = Repeat again, False = Stop the timer
            });
        }
    }
}
