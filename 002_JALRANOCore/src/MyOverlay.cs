/*
 * A Grid used as an overlay: it holds a bindable top-text property, public fields for a label, a
 * close button and an image-pick button, and two factory methods that make 70%-opaque BoxView
 * bands for shading parts of the overlay.
 */
using Xamarin.Forms;

namespace JALRANO.Core
{
    public class MyOverlay : Grid
    {
        public static readonly BindableProperty TopTextProperty = BindableProperty.Create(
            nameof(TopText),
            typeof(string),
            typeof(MyZXingOverlay),
            string.Empty);

        public string TopText
        {
            get => (string)GetValue(TopTextProperty);
            set => SetValue(TopTextProperty, value);
        }

        public Label topText;

        //初始化关闭按钮
        public bool isClose = false;
        public ImageButton BtnClosed;
        //相册按钮
        public Button BtnSelectImage;

        /// <summary>
        /// Black band that fills vertically and expands horizontally.
        /// </summary>
        public BoxView CreateBox()
        {
            BoxView box = new BoxView
            {
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor=Color.Black,
                Opacity=0.7
            };
            return box;
        }

        /// <summary>
        /// Same band tinted with the navigation bar colour; Application.Current.MainPage must be a
        /// NavigationPage or the cast throws InvalidCastException.
        /// </summary>
        public BoxView CreateBoxS()
        {
            BoxView box = new BoxView
            {
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = ((NavigationPage)Application.Current.MainPage).BarBackgroundColor,
                Opacity = 0.7
            };
            return box;
        }

    }
}
