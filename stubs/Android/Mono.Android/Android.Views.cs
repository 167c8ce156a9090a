// Stands in for Mono.Android's Android.Views, Android.Views.InputMethods and Android.Widget: views form a
// tree under the window's decor view; attaching/detaching and focus are tracked; a toast goes to the display.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Headless;

namespace Android.Views
{
    public class ContextThemeWrapper : ContextWrapper { }

    public class View : Java.Lang.Object
    {
        static int nextId = 0x00100000;
        /// <summary>
        /// One focused view is shared by every view in the process here, while Android keeps focus
        /// separately for each window.
        /// </summary>
        static View focused;
        readonly Context context;
        IOnClickListener clickListener;

        /// <summary>
        /// Each view gets a fresh id in this stub, unlike Android, where a new view's id is NO_ID
        /// until one is set.
        /// </summary>
        public View(Context context) { this.context = context; Id = ++nextId; }

        public Context Context => context;
        public int Id { get; set; }
        public int NextFocusDownId { get; set; }
        public ViewGroup Parent { get; internal set; }
        public bool IsAttachedToWindow { get; private set; }
        public bool IsFocused => focused == this;
        /// <summary>
        /// Never null in this stub, unlike Android, where a view that is not attached to a window
        /// has no window token.
        /// </summary>
        public Android.OS.IBinder WindowToken { get; } = new Android.OS.Binder();

        public event EventHandler<FocusChangeEventArgs> FocusChange;

        public void SetOnClickListener(IOnClickListener l) => clickListener = l;
        /// <summary>A touch on the view: runs its click listener.</summary>
        public bool PerformClick() { clickListener?.OnClick(this); return clickListener != null; }

        public bool RequestFocus()
        {
            if (focused == this) return true;
            var old = focused;
            focused = this;
            old?.FocusChange?.Invoke(old, new FocusChangeEventArgs(false));
            FocusChange?.Invoke(this, new FocusChangeEventArgs(true));
            return true;
        }

        public void ClearFocus()
        {
            if (focused != this) return;
            focused = null;
            FocusChange?.Invoke(this, new FocusChangeEventArgs(false));
        }

        protected virtual void OnAttachedToWindow() { }
        protected virtual void OnDetachedFromWindow() { }

        internal virtual void DispatchAttached(bool attached)
        {
            if (IsAttachedToWindow == attached) return;
            IsAttachedToWindow = attached;
            if (attached) OnAttachedToWindow();
            else { if (focused == this) focused = null; OnDetachedFromWindow(); }
        }

        public class FocusChangeEventArgs : EventArgs
        {
            public FocusChangeEventArgs(bool hasFocus) { HasFocus = hasFocus; }
            public bool HasFocus { get; }
        }

        public interface IOnClickListener : Android.Runtime.IJavaObject
        {
            void OnClick(View v);
        }
    }

    public class ViewGroup : View
    {
        readonly List<View> children = new List<View>();
        public ViewGroup(Context context) : base(context) { }
        public int ChildCount => children.Count;
        /// <summary>
        /// An index out of range throws ArgumentOutOfRangeException from the list in this stub,
        /// unlike Android, which returns null.
        /// </summary>
        public View GetChildAt(int index) => children[index];

        public void AddView(View child)
        {
            child.Parent?.RemoveView(child);
            children.Add(child);
            child.Parent = this;
            if (IsAttachedToWindow) child.DispatchAttached(true);
        }

        public void RemoveView(View child)
        {
            if (!children.Remove(child)) return;
            child.Parent = null;
            child.DispatchAttached(false);
        }

        public void RemoveAllViews() { foreach (var c in children.ToArray()) RemoveView(c); }

        internal override void DispatchAttached(bool attached)
        {
            base.DispatchAttached(attached);
            foreach (var c in children.ToArray()) c.DispatchAttached(attached);
        }
    }
}

namespace Android.Views.InputMethods
{
    public enum HideSoftInputFlags { None = 0 }
    public enum ShowFlags { Implicit = 1, Forced = 2 }

    /// <summary>The soft keyboard: the headless display has none, so showing and hiding it just succeed.</summary>
    public sealed class InputMethodManager : Java.Lang.Object
    {
        public bool HideSoftInputFromWindow(Android.OS.IBinder windowToken, HideSoftInputFlags flags) => true;
        public bool ShowSoftInput(Android.Views.View view, ShowFlags flags) => true;
    }
}

namespace Android.Widget
{
    public enum ToastLength { Short = 0, Long = 1 }

    public class FrameLayout : Android.Views.ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }
    }

    public class TextView : Android.Views.View
    {
        public TextView(Context context) : base(context) { }
        public string Text { get; set; }
        public bool ShowSoftInputOnFocus { get; set; } = true;
        public bool SelectAllOnFocus { get; private set; }
        public void SetSelectAllOnFocus(bool selectAllOnFocus) => SelectAllOnFocus = selectAllOnFocus;
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }
    }

    public sealed class Toast : Java.Lang.Object
    {
        readonly string text;
        Toast(string t) { text = t; }
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);
        public void Show() => Display.Transient("toast: " + text);
    }
}
