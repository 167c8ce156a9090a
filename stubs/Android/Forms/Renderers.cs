// Stands in for the renderer side of Xamarin.Forms.Platform.Android (and FormsViewGroup): each element of
// a shown page gets a renderer whose Android view carries its focus; pages appear when their view is
// attached to the window and disappear when detached; container pages pass it on to their current page.
// Headless: nothing is drawn or measured; the text screen reads the Forms elements.
using System;
using System.ComponentModel;
using System.Linq;
using Xamarin.Forms.Internals;
using AContext = Android.Content.Context;
using AView = Android.Views.View;
using AViewGroup = Android.Views.ViewGroup;
using AEditText = Android.Widget.EditText;

namespace Xamarin.Forms.Platform.Android
{
    public interface IVisualElementRenderer : IRegisterable, IDisposable
    {
        VisualElement Element { get; }
        AView View { get; }
        void SetElement(VisualElement element);
    }

    /// <summary>001's entry renderer asks whether its control is one (no control here is).</summary>
    public interface IPopupTrigger
    {
        bool ShowPopupOnFocus { get; set; }
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement) { OldElement = oldElement; NewElement = newElement; }
        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    public static class Platform
    {
        static readonly BindableProperty RendererProperty = BindableProperty.CreateAttached("Renderer", typeof(IVisualElementRenderer), typeof(Platform), default(IVisualElementRenderer),
            propertyChanged: (b, o, n) => { if (b is VisualElement ve) ve.IsPlatformEnabled = n != null; });

        public static IVisualElementRenderer GetRenderer(VisualElement bindable) => (IVisualElementRenderer)bindable.GetValue(RendererProperty);
        public static void SetRenderer(VisualElement bindable, IVisualElementRenderer value) => bindable.SetValue(RendererProperty, value);

        public static IVisualElementRenderer CreateRendererWithContext(VisualElement element, AContext context)
        {
            var renderer = Registrar.Registered.GetHandlerForObject<IVisualElementRenderer>(element, context) ?? new DefaultRenderer(context);
            renderer.SetElement(element);
            return renderer;
        }

        /// <summary>Gives every visual element under <paramref name="root"/> a renderer (the headless platform's tree).</summary>
        internal static void EnsureRenderers(Element root, AContext context)
        {
            if (root is VisualElement ve && GetRenderer(ve) == null) SetRenderer(ve, CreateRendererWithContext(ve, context));
            foreach (var child in ((IElementController)root).LogicalChildren.ToList()) EnsureRenderers(child, context);
        }
    }

    public class FormsViewGroup : AViewGroup
    {
        public FormsViewGroup(AContext context) : base(context) { }
    }

    public abstract class VisualElementRenderer<TElement> : FormsViewGroup, IVisualElementRenderer where TElement : VisualElement
    {
        protected VisualElementRenderer(AContext context) : base(context)
        {
            FocusChange += (s, e) => { if (Element != null) ((IElementController)Element).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, e.HasFocus); };
        }

        public TElement Element { get; private set; }
        VisualElement IVisualElementRenderer.Element => Element;
        public AView View => this;

        public void SetElement(VisualElement element)
        {
            var old = Element;
            if (old != null)
            {
                old.PropertyChanged -= OnPropertyChangedThunk;
                ((IVisualElementController)old).FocusChangeRequested -= OnFocusThunk;
            }
            Element = (TElement)element;
            if (Element != null)
            {
                Element.PropertyChanged += OnPropertyChangedThunk;
                ((IVisualElementController)Element).FocusChangeRequested += OnFocusThunk;
                if (Platform.GetRenderer(Element) == null) Platform.SetRenderer(Element, this);
            }
            OnElementChanged(new ElementChangedEventArgs<TElement>(old, Element));
            if (Element is Page page)
            {
                Platform.EnsureRenderers(page, Context);
                page.DescendantAdded -= OnDescendantAdded;
                page.DescendantAdded += OnDescendantAdded;
            }
        }

        void OnDescendantAdded(object sender, ElementEventArgs e) { if (Element != null && e.Element is Element el) Platform.EnsureRenderers(el, Context); }
        void OnPropertyChangedThunk(object sender, PropertyChangedEventArgs e) => OnElementPropertyChanged(sender, e);
        void OnFocusThunk(object sender, VisualElement.FocusRequestArgs e) => HandleFocusChangeRequested(sender, e);

        internal virtual void HandleFocusChangeRequested(object sender, VisualElement.FocusRequestArgs e)
        {
            e.Result = true;
            if (e.Focus) RequestFocus(); else ClearFocus();
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e) { }
        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e) { }

        /// <summary>
        /// The disposing argument is ignored and no disposed flag is kept, unlike XF's renderer,
        /// which cleans up once and only when disposing is true. Here every call unhooks the
        /// element again, because Element is never cleared, and base.Dispose is never called.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            var element = Element;
            if (element == null) return;
            element.PropertyChanged -= OnPropertyChangedThunk;
            ((IVisualElementController)element).FocusChangeRequested -= OnFocusThunk;
            if (element is Page)
                foreach (var child in ((IElementController)element).LogicalChildren.ToList()) DisposeTree(child);
            if (Platform.GetRenderer(element) == this) Platform.SetRenderer(element, null);
        }

        static void DisposeTree(Element e)
        {
            if (e is VisualElement ve && Platform.GetRenderer(ve) is IVisualElementRenderer r) r.Dispose();
            foreach (var child in ((IElementController)e).LogicalChildren.ToList()) DisposeTree(child);
        }
    }

    public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView> where TView : View where TNativeView : AView
    {
        protected ViewRenderer(AContext context) : base(context) { }

        public TNativeView Control { get; private set; }

        protected void SetNativeControl(TNativeView control)
        {
            Control = control;
            control.FocusChange += (s, e) => { if (Element != null) ((IElementController)Element).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, e.HasFocus); };
            AddView(control);
        }

        internal override void HandleFocusChangeRequested(object sender, VisualElement.FocusRequestArgs e) => OnFocusChangeRequested(sender, e);

        protected virtual void OnFocusChangeRequested(object sender, VisualElement.FocusRequestArgs e)
        {
            if (Control == null) return;
            e.Result = true;
            if (e.Focus)
            {
                // As on Android: the focus work is posted to the main looper.
                Device.BeginInvokeOnMainThread(() =>
                {
                    if (Control == null || Control.Handle == IntPtr.Zero) return;
                    Control.RequestFocus();
                });
            }
            else
            {
                Control.ClearFocus();
            }
        }
    }

    /// <summary>An entry: its native control is an EditText that shows the entry's text (XF's FormsEditText layers are
    /// left out: 001 uses only Control and EditText).</summary>
    public class EntryRenderer : ViewRenderer<Entry, AEditText>
    {
        public EntryRenderer(AContext context) : base(context) { }

        protected AEditText EditText => Control;

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement == null) return;
            if (Control == null) SetNativeControl(new AEditText(Context));
            Control.Text = e.NewElement.Text;
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == Entry.TextProperty.PropertyName && Control != null && Control.Text != Element.Text) Control.Text = Element.Text;
            base.OnElementPropertyChanged(sender, e);
        }
    }

    /// <summary>Any other view.</summary>
    public class DefaultRenderer : VisualElementRenderer<VisualElement>
    {
        public DefaultRenderer(AContext context) : base(context) { }
    }

    public class PageRenderer : VisualElementRenderer<Page>
    {
        public PageRenderer(AContext context) : base(context) { }
        protected override void OnAttachedToWindow() { base.OnAttachedToWindow(); ((IPageController)Element)?.SendAppearing(); }
        protected override void OnDetachedFromWindow()
        {
            ((IPageController)Element)?.SendDisappearing();
            // This line is the stub's own and not part of XF's page renderer. A detached page
            // whose parent is the Application but which is not its MainPage counts as a popup. The
            // text screen then reports it, so a popup that opened and closed within one command
            // still reaches the next print.
            if (Element?.Parent is Application app && app.MainPage != Element) Headless.Screen.Current.PopupClosed(Element);
            base.OnDetachedFromWindow();
        }
    }

    /// <summary>NavigationPage / TabbedPage: the page leaving disappears, the new current page appears.</summary>
    public class ContainerPageRenderer : PageRenderer
    {
        Page shown;
        public ContainerPageRenderer(AContext context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<Page> e)
        {
            base.OnElementChanged(e);
            shown = Current;
            if (e.OldElement is INavigationPageController old) old.PopRequested -= Popping;
            if (e.NewElement is INavigationPageController navigation) navigation.PopRequested += Popping;
        }

        /// <summary>A pop ends after the main loop's turn, as a device's animated pop does: the page leaves the stack then.</summary>
        static void Popping(object sender, NavigationRequestedEventArgs e) => e.Task = Popped();

        static async System.Threading.Tasks.Task<bool> Popped()
        {
            await System.Threading.Tasks.Task.Yield();
            return true;
        }

        Page Current => (Element as IPageContainer<Page>)?.CurrentPage;

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName != "CurrentPage" || Current == shown) return;
            var old = shown;
            shown = Current;
            if (!IsAttachedToWindow) return;
            ((IPageController)old)?.SendDisappearing();
            ((IPageController)shown)?.SendAppearing();
        }
    }
}
