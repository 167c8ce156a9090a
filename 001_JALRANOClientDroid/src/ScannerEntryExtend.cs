/*
 * Customises the Android renderer for ScanEntry, a text field used for scanner input. When the
 * entry should not show the keyboard on focus, the renderer keeps focus on the field and hides the
 * keyboard whenever the field takes focus. A double tap, detected by OnShowInputListener, toggles
 * the keyboard by hand. Text from the Forms element is copied to the native EditText only when it
 * differs.
 */
using System;
using Android.Content;
using Android.Views;
using Android.Views.InputMethods;
using Java.Lang;
using JALRANO.Core;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Widget;
using ScanEntry = JALRANO.Core.ScanEntry;

namespace JALRANO.Client.Droid
{
    public class ScanEntryRenderer : EntryRenderer
    {
        public ScanEntryRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null)
            {
                if (e.NewElement is ScanEntry scanEntry)
                {
                    Control.ShowSoftInputOnFocus = scanEntry.IsShowSoftInputOnFocus;
                    // Pointing down-navigation at itself keeps focus on this field instead of
                    // moving to the next view.
                    Control.NextFocusDownId = Control.Id;
                    Control.SetOnClickListener(new OnShowInputListener(scanEntry));
                    if (scanEntry.IsEnabled && !scanEntry.IsShowSoftInputOnFocus)
                    {
                        RestEntry(scanEntry);
                    }
                }
            }
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (sender is ScanEntry scanEntry)
            {
                // For scanner-style entries, a focus change is handled only by hiding the
                // keyboard, and the base handler is skipped.
                if (scanEntry.IsEnabled && !scanEntry.IsShowSoftInputOnFocus && e.PropertyName == VisualElement.IsFocusedProperty.PropertyName)
                {
                    RestEntry(scanEntry);
                    return;
                }
            }

            if (EditText != null && Element != null && e.PropertyName == Entry.TextProperty.PropertyName)
            {
                // Applies the element's TextTransform before comparing; for example, an Uppercase
                // entry holding "abc" compares and shows "ABC".
                var controlText = Element.UpdateFormsText(Element.Text, Element.TextTransform);
                // Assigning only on a change avoids resetting the native text and firing its
                // change events again.
                if (EditText.Text != controlText)
                {
                    EditText.Text = controlText;
                }
            }
            else
            {
                base.OnElementPropertyChanged(sender, e);
            }

        }

        protected override void OnFocusChangeRequested(object sender, VisualElement.FocusRequestArgs e)
        {
            if (sender is ScanEntry scanEntry && scanEntry.IsShowSoftInputOnFocus)
            {
                if (scanEntry.IsSetSelectAllOnFocus)
                {
                    Control.SetSelectAllOnFocus(true);
                }
                base.OnFocusChangeRequested(sender, e);
                return;
            }
            // The request is reported as handled right away, and the real focus is applied later
            // on the main thread.
            e.Result = true;

            if (e.Focus)
            {
                Device.BeginInvokeOnMainThread(()=>
                {
                    // The view may be disposed before the posted action runs, and a zero Handle
                    // means its Java peer is gone.
                    if (Control == null || Handle == System.IntPtr.Zero) return;

                    if (Control is IPopupTrigger popupTrigger)
                    {
                        popupTrigger.ShowPopupOnFocus = true;
                    }
                    Control?.RequestFocus();
                    return;
                });
            }
            else
            {
                Control.ClearFocus();
            }
        }

        void RestEntry(ScanEntry entry)
        {
            // There is nothing to hide unless the native view is alive and the element is focused.
            if (Handle == System.IntPtr.Zero || !entry.IsFocused)
            {
                return;
            }
            Device.BeginInvokeOnMainThread(()=>
            {
                HideSoftInput();
            });
        }

        void HideSoftInput()
        {
            (Context?.GetSystemService(Context.InputMethodService) as InputMethodManager)
              ?.HideSoftInputFromWindow(Control?.WindowToken, HideSoftInputFlags.None);

        }
    }

    public class OnShowInputListener : Java.Lang.Object, Android.Views.View.IOnClickListener
    {
        /// <summary>
        /// Time of the first tap in a pending double tap; null means no tap is pending.
        /// </summary>
        DateTime? lastDownTime;
        ScanEntry _scanEntry;
        bool isShowenToast = true;
        public OnShowInputListener(ScanEntry scanEntry)
        {
            _scanEntry = scanEntry;
        }
        public void OnClick(Android.Views.View v)
        {
            if (_scanEntry != null && _scanEntry.IsDisableDoubleClickKeyboard)
            {
                return;
            }

            // Two taps within one second form a double tap. Taps at 0.0 s and 0.6 s toggle the
            // keyboard, while a tap 1.4 s after the first only starts a new pair.
            if (lastDownTime == null || DateTime.Now - lastDownTime.Value > new TimeSpan(0, 0, 1))
            {
                if (isShowenToast)
                {
                    Toast.MakeText(v.Context, "双击-显示或隐藏-键盘", ToastLength.Short).Show();
                    isShowenToast = false;
                }
                lastDownTime = DateTime.Now;
                return;
            }
            this.showInput(v);
            // Clearing the time makes a third quick tap start a new pair instead of toggling
            // again.
            lastDownTime = null;
        }

        bool showInput(Android.Views.View v)
        {
            if (v is EditText editText && (editText).Handle != System.IntPtr.Zero)
            {
                // ShowSoftInputOnFocus serves as the toggle state. When it is true, the keyboard
                // is hidden and the flag cleared; otherwise the keyboard is forced open and the
                // flag set, so later focus follows the last choice.
                if (editText.ShowSoftInputOnFocus)
                {
                    (editText.Context?.GetSystemService(Context.InputMethodService) as InputMethodManager)
                      ?.HideSoftInputFromWindow(editText?.WindowToken, HideSoftInputFlags.None);
                    editText.ShowSoftInputOnFocus = false;
                }
                else
                {
                    (editText.Context?.GetSystemService(Context.InputMethodService) as InputMethodManager)
                      ?.ShowSoftInput(editText, ShowFlags.Forced);
                    editText.ShowSoftInputOnFocus = true;
                }
                return true;
            }
            return false;
        }
    }
}
