/*
 * Entry subclass that adds three two-way bindable bool settings: soft input on focus, select all
 * on focus and disabling the double-click keyboard. They default to false, true and false; this
 * class only stores them and reads none of them itself.
 */
using Xamarin.Forms;

namespace JALRANO.Core
{
    public class ScanEntry : Entry
    {
        /// <summary>
        /// nameof ties the registered name to the wrapper property below.
        /// </summary>
        public static readonly BindableProperty IsShowSoftInputOnFocusProperty =
            BindableProperty.Create(nameof(IsShowSoftInputOnFocus), typeof(bool), typeof(ScanEntry), false, BindingMode.TwoWay);

        public bool IsShowSoftInputOnFocus
        {
            get { return (bool)GetValue(IsShowSoftInputOnFocusProperty); }
            set { SetValue(IsShowSoftInputOnFocusProperty, value); }
        }
        /// <summary>
        /// Defaults to true, so unlike the other two flags it is on unless turned off.
        /// </summary>
        public static readonly BindableProperty IsSetSelectAllOnFocusProperty = 
            BindableProperty.Create(nameof(IsSetSelectAllOnFocus),typeof(bool), typeof(ScanEntry),true,BindingMode.TwoWay);


        public bool IsSetSelectAllOnFocus
        {
            get { return (bool)GetValue(IsSetSelectAllOnFocusProperty); }
            set { SetValue(IsSetSelectAllOnFocusProperty, value); }
        }

        public static readonly BindableProperty IsDisableDoubleClickKeyboardProperty =
            BindableProperty.Create(nameof(IsDisableDoubleClickKeyboard), typeof(bool), typeof(ScanEntry), false, BindingMode.TwoWay);
        public bool IsDisableDoubleClickKeyboard
        {
            get { return (bool)GetValue(IsDisableDoubleClickKeyboardProperty); }
            set { SetValue(IsDisableDoubleClickKeyboardProperty, value); }
        }

    }
}
