/*
 * Builds a scanner overlay that fills its parent as a grid. The grid leaves a 240-unit square
 * window uncovered by CreateBox panels, with CreateBoxS corner marks around it, a bound prompt
 * label above and two inherited buttons placed below. A scan line image sits in an AbsoluteLayout
 * over the window. A repeating 10 ms timer steps a captured counter by 2 and turns it into a
 * proportional Y, looping until isClose turns true.
 */
using System;
using Xamarin.Forms;

namespace JALRANO.Core
{
    public class MyZXingOverlay : MyOverlay
    {
        public MyZXingOverlay()
        {
            // Makes the TopText binding resolve against this overlay instance.
            BindingContext = this;
            this.VerticalOptions = LayoutOptions.FillAndExpand;
            this.HorizontalOptions = LayoutOptions.FillAndExpand;
            this.RowSpacing = 0;
            this.ColumnSpacing = 0;
            this.Padding = 0;
            this.Margin = 0;
            // The counter's range of -120 to 120 maps to proportional Y 0 to 1 through (weizhi +
            // 120) / 240.
            int weizhi = -120;
            int sizeRect = 240;
            // Nine rows: a 32-unit bar, a 4-star spacer, 4 + 10 + 240 + 10 + 4 around the window,
            // a 4-star area holding the buttons, and a 32-unit bottom bar; equal stars keep the
            // window vertically centred.
            this.RowDefinitions.Add(new RowDefinition { Height = new GridLength(32, GridUnitType.Absolute) });
            this.RowDefinitions.Add(new RowDefinition { Height = new GridLength(4, GridUnitType.Star) });
            this.RowDefinitions.Add(new RowDefinition { Height = new GridLength(4, GridUnitType.Absolute) });
            this.RowDefinitions.Add(new RowDefinition { Height = new GridLength(10, GridUnitType.Absolute) });
            this.RowDefinitions.Add(new RowDefinition { Height = new GridLength(sizeRect, GridUnitType.Absolute) });
            this.RowDefinitions.Add(new RowDefinition { Height = new GridLength(10, GridUnitType.Absolute) });
            this.RowDefinitions.Add(new RowDefinition { Height = new GridLength(4, GridUnitType.Absolute) });
            this.RowDefinitions.Add(new RowDefinition { Height = new GridLength(4, GridUnitType.Star) });
            this.RowDefinitions.Add(new RowDefinition { Height = new GridLength(32, GridUnitType.Absolute) });

            // Columns are star, 4, 10, 240, 10, 4, star, centring the 240 square window
            // horizontally.
            this.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            this.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(4, GridUnitType.Absolute) });
            this.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10, GridUnitType.Absolute) });
            this.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(sizeRect, GridUnitType.Absolute) });
            this.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10, GridUnitType.Absolute) });
            this.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(4, GridUnitType.Absolute) });
            this.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            // These panels cover every cell except columns 1 to 5 of rows 2 to 6, a 268 by 268
            // opening; bot2 fills the extra bottom row 8.
            var tl = CreateBox();
            var tr = CreateBox();
            var lc = CreateBox();
            var bot = CreateBox();
            var middle = CreateBox();
            var middle2 = CreateBox();
            var bot2 = CreateBox();

            this.Children.Add(tl, 0, 0);
            Grid.SetColumnSpan(tl, 3);

            this.Children.Add(tr, 1 + 3, 0);
            Grid.SetColumnSpan(tr, 3);

            // Together with tl and tr this fills all seven columns of row 0.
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
            this.Children.Add(bot2, 0, 8);
            Grid.SetColumnSpan(bot2, 7);



            var absolutelayout1 = new AbsoluteLayout();
            var redline = new Image() { Source = "saomiao.png" };
            // Starts at Y (-120 + 120) / 240 = 0, the top of the layout; the cast to double stops
            // integer division from truncating every position to 0 or 1.
            AbsoluteLayout.SetLayoutBounds(redline, new Rectangle(1, (weizhi + sizeRect / 2) / (double)sizeRect, sizeRect, 1));
            AbsoluteLayout.SetLayoutFlags(redline, AbsoluteLayoutFlags.PositionProportional | AbsoluteLayoutFlags.WidthProportional);
            absolutelayout1.Children.Add(redline);
            // Spans columns 2 to 4 and rows 3 to 5, a 260 by 260 area covering the window and its
            // 10-unit margins.
            this.Children.Add(absolutelayout1, 2, 3);
            Grid.SetColumnSpan(absolutelayout1, 3);
            Grid.SetRowSpan(absolutelayout1, 3);



            topText = new Label
            {
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.Center,
                TextColor = Color.White,
            };
            topText.SetBinding(Label.TextProperty, new Binding("TopText"));
            // Added after lc in row 1, so it draws above that panel.
            this.Children.Add(topText, 0, 1);
            Grid.SetColumnSpan(topText, 7);
            //返回按钮
            BtnClosed = new ImageButton
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Source = "close.png",
                BackgroundColor = Color.Transparent,
                HeightRequest = 40,
                WidthRequest = 40,
                Opacity = 0.7,//设置透明度
            };
            // Column 3 is the 240-unit centre column, so the close button sits under the window's
            // middle in row 7, which bot also covers; being added later, the button draws on top.
            this.Children.Add(BtnClosed, 3, 7);
            // The album button sits in the same row, in the right-hand column.
            BtnSelectImage = new Button { Text = "相册", TextColor = Color.White, BackgroundColor = Color.Transparent, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Center };
            // Column 6 is the right-hand star column; like the close button, this one is added
            // after bot so it stays visible.
            this.Children.Add(BtnSelectImage, 6, 7);

            // Each corner gets an L of these cells, 4 units thick with 14-unit arms.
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


            Device.StartTimer(TimeSpan.FromSeconds(0.01), () =>
            {
                // Advances 2 per 10 ms tick; the bounds are set before the wrap check below.
                weizhi+=2;
                // Width 1 with WidthProportional makes the line as wide as the layout.
                AbsoluteLayout.SetLayoutBounds(redline, new Rectangle(1, (weizhi + sizeRect / 2) / (double)sizeRect, 1, 1));
                // The last value drawn is 122, Y 242 / 240 ≈ 1.008. The counter then resets to
                // -120, and the next tick draws -118 (Y 2 / 240), so one sweep is 121 ticks, about
                // 1.2 s.
                if (weizhi > 120)
                {
                    weizhi = -120;
                }

                // Checked after the move, so the tick that first sees isClose still updates the
                // line once before the timer stops.
                if (isClose)
                    return false;


                return true; // True = Repeat again, False = Stop the timer
            });
        }
    }
}
