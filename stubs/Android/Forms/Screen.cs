// Stands in for the display and the touch panel: the TEXT SCREEN. After each command it prints the top
// page (the top popup on the activity's window, else the current page of the navigation stack): its title,
// then each visible element in layout order, numbered (labels, entries, buttons, switches, pickers, date
// pickers, toolbar items, the tabs of a tabbed page, list and carousel rows and list footers, tap targets with their images), then the open alert /
// action sheet, the HUD and the toasts shown since the last print. Commands: screen, type, enter, tap, row
// (on a carousel: a tap on that item), pull (a list pulled down: its refresh), pick, answer, scan, camera, back, network (off | on: flight mode), wait [ms | text: until the screen shows it] (quit is the host's).
// Page.DisplayAlert/DisplayActionSheet arrive here through the platform's messaging (Page.AlertSignalName /
// ActionSheetSignalName).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Android.Headless;
using Xamarin.Forms.Internals;
using AApplication = Android.App.Application;
using AIntent = Android.Content.Intent;

namespace Xamarin.Forms.Platform.Android.Headless
{
    public sealed class Screen
    {
        public static Screen Current { get; } = new Screen();

        static readonly object subscriber = new object();
        static bool installed;
        readonly List<object> dialogs = new List<object>();
        List<Item> lastItems = new List<Item>();
        readonly HashSet<Page> popupsShown = new HashSet<Page>();

        sealed class Item
        {
            public string Kind; public Element Element; public object Extra; public string Text; public string Name; public int Row; public string Images;
        }

        internal static void Install()
        {
            if (installed) return;
            installed = true;
            // Unlike Xamarin.Forms on a device, where the Android platform answers this message by
            // showing an AlertDialog, here the alert or action sheet is only added to dialogs. Its
            // task stays pending until an `answer` command removes it and sets the result. Until
            // then, Render prints every queued one.
            MessagingCenter.Subscribe<Page, AlertArguments>(subscriber, Page.AlertSignalName, (p, a) => { lock (Current.dialogs) Current.dialogs.Add(a); });
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(subscriber, Page.ActionSheetSignalName, (p, a) => { lock (Current.dialogs) Current.dialogs.Add(a); });
            MainLoop.UnhandledException += e => Display.Transient("crash: " + e.GetType().Name + ": " + e.Message);
        }

        /// <summary>Runs one command line and returns what the screen prints after it (call it off the main thread).</summary>
        public string Run(string command)
        {
            command = (command ?? "").Trim();
            string verb = command, rest = "";
            var sp = command.IndexOf(' ');
            if (sp > 0) { verb = command.Substring(0, sp); rest = command.Substring(sp + 1).Trim(); }
            string error = null;
            try
            {
                switch (verb.ToLowerInvariant())
                {
                    case "": case "screen": break;
                    case "type": Type(rest, false); break;
                    case "enter": Type(rest, true); break;
                    case "tap": MainLoop.Invoke(() => Tap(rest)); break;
                    case "row": MainLoop.Invoke(() => Row(rest)); break;
                    case "pull": MainLoop.Invoke(() => Pull(rest)); break;
                    case "pick": MainLoop.Invoke(() => Pick(rest)); break;
                    case "answer": MainLoop.Invoke(() => Answer(rest)); break;
                    case "scan": Scan(rest); break;
                    case "camera": MainLoop.Invoke(() => Camera(rest)); break;
                    case "back": MainLoop.Invoke(() => ActivityHost.Top?.OnBackPressed()); break;
                    // Unlike flight mode on a device, this only sets the process environment
                    // variable JALRANO_NETWORK to the given word. The device's connectivity is
                    // left as it was, so only code that reads this variable sees the change.
                    case "network": Environment.SetEnvironmentVariable("JALRANO_NETWORK", rest); break;
                    case "wait":
                        if (rest.Length == 0) Thread.Sleep(1000);
                        else if (int.TryParse(rest, out var ms)) Thread.Sleep(ms);
                        else WaitFor(rest);
                        break;
                    default: error = "unknown command: " + verb; break;
                }
            }
            catch (Exception e) { error = (e.InnerException ?? e).Message; }
            MainLoop.WaitIdle();
            var text = Print();
            return error == null ? text : "! " + error + "\n" + text;
        }

        /// <summary>The print, read again when the app changed the page from another thread while it was being read.</summary>
        string Print(bool peek = false)
        {
            for (int i = 0; ; i++)
                try { return MainLoop.Invoke(() => Render(peek)); }
                catch (InvalidOperationException) when (i < 5) { Thread.Sleep(100); }
        }

        // ---------------------------------------------------------------- commands

        /// <summary>`wait &lt;text&gt;`: waits until the screen (with the messages since the last print) shows the text, at most 30 s;
        /// `wait !&lt;text&gt;`: until it no longer shows it (`wait !hud:`: until the busy indicator is gone).</summary>
        void WaitFor(string text)
        {
            var until = DateTime.UtcNow.AddSeconds(30);
            bool gone = text.Length > 1 && text[0] == '!';
            if (gone) text = text.Substring(1);
            while (Print(true).Contains(text) == gone)
            {
                if (DateTime.UtcNow > until) throw new TimeoutException("the screen did not " + (gone ? "stop showing " : "show ") + text);
                Thread.Sleep(100);
                MainLoop.WaitIdle();
            }
        }

        static (string first, string rest) Split(string s)
        {
            var i = s.IndexOf(' ');
            return i < 0 ? (s, "") : (s.Substring(0, i), s.Substring(i + 1));
        }

        void Type(string args, bool complete)
        {
            var (target, text) = Split(args);
            var el = MainLoop.Invoke(() => Find(target, i => i.Element is InputView || i.Element is SearchBar)?.Element as VisualElement)
                     ?? throw new InvalidOperationException("no entry " + target);
            MainLoop.Invoke(() => { if (!el.IsFocused) el.Focus(); });
            MainLoop.WaitIdle(50, 1000);
            MainLoop.Invoke(() =>
            {
                if (!el.IsEnabled) throw new InvalidOperationException(target + " is disabled");
                switch (el)
                {
                    case Entry en: en.Text = text; if (complete) ((IEntryController)en).SendCompleted(); break;
                    case Editor ed: ed.Text = text; if (complete) ((IEditorController)ed).SendCompleted(); break;
                    case SearchBar sb: sb.Text = text; if (complete) ((ISearchBarController)sb).OnSearchButtonPressed(); break;
                }
            });
        }

        void Tap(string target)
        {
            var item = Find(target, i => i.Kind != "label") ?? Find(target, null) ?? throw new InvalidOperationException("nothing to tap: " + target);
            // On a device, a touch on a disabled control does nothing and raises no error. Here
            // the tap throws instead, and Run prints the message as a "! ... is disabled" line
            // above the screen.
            if (item.Element is VisualElement ve && !ve.IsEnabled) throw new InvalidOperationException(target + " is disabled");
            switch (item.Element)
            {
                // A tap arrives as no touch event. The button's click is sent straight through its
                // controller, a switch or checkbox value is flipped in place, and a tab is made
                // the tabbed page's current page. No native touch handling runs.
                case Button b: ((IButtonController)b).SendClicked(); return;
                case ImageButton ib: ((IButtonController)ib).SendClicked(); return;
                case Switch s: s.IsToggled = !s.IsToggled; return;
                case CheckBox c: c.IsChecked = !c.IsChecked; return;
                case ToolbarItem t: ((IMenuItemController)t).Activate(); return;
                case Page p when p.Parent is TabbedPage tabs: tabs.CurrentPage = p; return;
                case InputView iv:
                    // For an entry, editor or other input view, the tap focuses the element and
                    // then clicks the first child of its native renderer view, if there is one.
                    // Nothing touches a position on the screen.
                    iv.Focus();
                    var r = Platform.GetRenderer(iv);
                    if (r?.View is global::Android.Views.ViewGroup g && g.ChildCount > 0) g.GetChildAt(0).PerformClick();
                    return;
                case View v:
                    var tap = v.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
                    // Only the first TapGestureRecognizer on the view is fired, once, with the
                    // view as the sender. A view with no tap recognizer only takes focus.
                    if (tap != null) { tap.SendTapped(v); return; }
                    v.Focus();
                    return;
            }
            throw new InvalidOperationException("cannot tap " + target);
        }


        void Row(string args)
        {
            var (target, row) = Split(args);
            var item = Find(target, i => i.Kind == "list" || i.Kind == "carousel") ?? throw new InvalidOperationException("no list " + target);
            var rows = (List<string>)item.Extra;
            int index = int.TryParse(row, out var n) ? n - 1 : rows.FindIndex(r => r == row || r.Contains(row));
            if (index < 0 || index >= rows.Count) throw new InvalidOperationException("no row " + row);
            switch (item.Element)
            {
                case ListView lv:
                    var cell = ((ITemplatedItemsView<Cell>)lv).TemplatedItems.ElementAtOrDefault(index);
                    lv.NotifyRowTapped(index, cell);
                    return;
                case CollectionView cv:
                    // On a device, a tap on a CollectionView item selects nothing when
                    // SelectionMode is None. Here SelectedItem is set to the item whatever the
                    // mode.
                    cv.SelectedItem = cv.ItemsSource.Cast<object>().ElementAt(index);
                    return;
                case CarouselView cv: // a tap on the item's view, as the finger on the shown item
                    var view = ItemView(cv, cv.ItemsSource.Cast<object>().ElementAt(index));
                    var tapped = FindTap(view) ?? throw new InvalidOperationException("the item has no tap target");
                    // Unlike a finger on the shown item, the tap goes to a new view built from the
                    // item template and bound to the item, not to the view the carousel displays.
                    // Position is moved to that item before the tap is sent.
                    cv.Position = index;
                    tapped.GestureRecognizers.OfType<TapGestureRecognizer>().First().SendTapped(tapped);
                    return;
            }
        }

        /// <summary>`pull &lt;list&gt;`: the finger pulls the list down, which refreshes a list that allows it.</summary>
        void Pull(string target)
        {
            if (!(Find(target, i => i.Kind == "list")?.Element is ListView lv && lv.IsPullToRefreshEnabled)) throw new InvalidOperationException("no list to pull: " + target);
            lv.BeginRefresh();
        }

        void Pick(string args)
        {
            var (target, value) = Split(args);
            var item = Find(target, i => i.Element is Picker || i.Element is DatePicker || i.Element is TimePicker) ?? throw new InvalidOperationException("no picker " + target);
            switch (item.Element)
            {
                case Picker p:
                    var items = PickerItems(p);
                    int idx = items.IndexOf(value);
                    if (idx < 0 && int.TryParse(value, out var n)) idx = n - 1;
                    if (idx < 0 || idx >= items.Count) throw new InvalidOperationException("no item " + value);
                    // Focus and Unfocus wrap the change, so the picker's Focused and Unfocused
                    // events fire around the new SelectedIndex as they would around its selection
                    // dialog on a device. No dialog is shown here.
                    p.Focus();
                    p.SelectedIndex = idx;
                    p.Unfocus();
                    return;
                // Date and time are set directly from the text, parsed with the invariant culture.
                // No native picker dialog opens for them.
                case DatePicker d: d.Date = DateTime.Parse(value, CultureInfo.InvariantCulture); return;
                case TimePicker t: t.Time = TimeSpan.Parse(value, CultureInfo.InvariantCulture); return;
            }
        }

        void Answer(string text)
        {
            object top;
            lock (dialogs) top = dialogs.LastOrDefault();
            switch (top)
            {
                case AlertArguments a:
                    if (text != a.Accept && text != a.Cancel) throw new InvalidOperationException("the alert has no button " + text);
                    lock (dialogs) dialogs.Remove(a);
                    a.SetResult(text == a.Accept && a.Accept != null);
                    return;
                case ActionSheetArguments s:
                    if (text != s.Cancel && text != s.Destruction && !s.Buttons.Contains(text)) throw new InvalidOperationException("the action sheet has no button " + text);
                    lock (dialogs) dialogs.Remove(s);
                    s.SetResult(text);
                    return;
            }
            throw new InvalidOperationException("no alert or action sheet is open");
        }

        static void Scan(string text)
        {
            // The hardware scanner broadcasts its own action (not an android.* one) with the text in "data".
            var intent = new AIntent("scanner.action.SCAN").PutExtra("data", text);
            // On a device, the scanner hardware sends this broadcast. Here it is only delivered to
            // receivers whose actions do not start with "android.". When none takes it, the next
            // print shows a note instead.
            if (ActivityHost.SendBroadcast(AApplication.Context, intent, a => !a.StartsWith("android.", StringComparison.Ordinal)) == 0)
                Display.Transient("(no scanner receiver is registered)");
        }

        static void Camera(string text)
        {
            var m = AppDomain.CurrentDomain.GetAssemblies()
                .Select(a => { try { return a.GetType("CameraPreview.ScannerView"); } catch { return null; } })
                .Where(t => t != null)
                .Select(t => t.GetMethod("DeliverScan", BindingFlags.Public | BindingFlags.Static, null, new[] { typeof(string) }, null))
                .FirstOrDefault(x => x != null) ?? throw new InvalidOperationException("no camera scanner view");
            // A DeliverScan that returns false means no camera view was scanning. That false
            // result is shown as a message rather than thrown as an error.
            if (m.Invoke(null, new object[] { text }) is false) Display.Transient("(no camera scanner view is scanning)");
        }

        Item Find(string target, Func<Item, bool> filter)
        {
            if (lastItems.Count == 0) Collect();
            var items = filter == null ? lastItems : lastItems.Where(filter).ToList();
            if (int.TryParse(target, out var n) && n >= 1 && n <= lastItems.Count && (filter == null || filter(lastItems[n - 1]))) return lastItems[n - 1];
            return items.FirstOrDefault(i => i.Name == target)
                ?? items.FirstOrDefault(i => i.Text == target)
                ?? items.FirstOrDefault(i => i.Text != null && i.Text.Replace(" ", "") == target.Replace(" ", ""))
                ?? items.FirstOrDefault(i => i.Text != null && target.Length > 0 && i.Text.Contains(target));
        }

        // ---------------------------------------------------------------- printing

        /// <summary>The top page: the top popup on the window, else the current page (modal, then navigation).</summary>
        public static Page TopPage(out bool popup)
        {
            popup = false;
            var activity = ActivityHost.Top;
            if (activity != null && activity.Window.DecorView is global::Android.Views.ViewGroup decor)
            {
                for (int i = decor.ChildCount - 1; i >= 0; i--)
                    if (decor.GetChildAt(i) is IVisualElementRenderer r && r.Element is Page p) { popup = true; return p; }
            }
            var main = Application.Current?.MainPage;
            if (main == null) return null;
            var modal = main.Navigation.ModalStack;
            Page page = modal.Count > 0 ? modal[modal.Count - 1] : main;
            while (true)
            {
                if (page is FlyoutPage f) page = f.IsPresented ? f.Flyout : f.Detail;
                else if (page is IPageContainer<Page> c && c.CurrentPage != null && c.CurrentPage != page) page = c.CurrentPage;
                else return page;
            }
        }

        /// <summary>Numbers the elements of the top page into <see cref="lastItems"/> (what the commands find) and returns
        /// the page's heading line. Leaves the overlays alone: the transient messages are for the next print.</summary>
        string Collect()
        {
            var items = new List<Item>();
            var page = TopPage(out var popup);
            string heading;
            if (ActivityHost.Top == null) heading = "== (no activity) ==";
            else if (page == null) heading = "== (" + ActivityHost.Top.GetType().Name + ": no page) ==";
            else
            {
                Platform.EnsureRenderers(page, ActivityHost.Top);
                var title = string.IsNullOrWhiteSpace(page.Title) ? page.GetType().Name : page.Title + " (" + page.GetType().Name + ")";
                heading = "== " + title + (popup ? " [popup]" : "") + " ==";
                if (popup) lock (popupsShown) popupsShown.Add(page);
                var names = Names(page);
                foreach (var t in page.ToolbarItems) items.Add(new Item { Kind = "toolbar", Element = t, Text = t.Text, Name = names.GetValueOrDefault(t) });
                // A tab of a tabbed page: the tabbed page's toolbar items and its tabs (a tap shows that tab).
                if (page.Parent is TabbedPage tabs)
                {
                    var tabNames = Names(tabs);
                    foreach (var t in tabs.ToolbarItems) items.Add(new Item { Kind = "toolbar", Element = t, Text = t.Text, Name = tabNames.GetValueOrDefault(t) });
                    foreach (var tab in tabs.Children) items.Add(new Item { Kind = "tab", Element = tab, Text = tab.Title });
                }
                Walk(page, items, names);
            }
            lastItems = items;
            return heading;
        }

        string Render(bool peek = false)
        {
            var sb = new StringBuilder();
            sb.AppendLine(Collect());
            var items = lastItems;
            for (int i = 0; i < items.Count; i++) sb.AppendLine(Line(i + 1, items[i]));
            List<object> open;
            lock (dialogs) open = dialogs.ToList();
            foreach (var d in open)
            {
                if (d is AlertArguments a)
                    sb.AppendLine("alert: " + a.Title + (string.IsNullOrEmpty(a.Message) ? "" : " | " + a.Message) + " | buttons: " + string.Join(" / ", new[] { a.Accept, a.Cancel }.Where(x => x != null)));
                else if (d is ActionSheetArguments s)
                    sb.AppendLine("action sheet: " + s.Title + " | buttons: " + string.Join(" / ", s.Buttons.Concat(new[] { s.Destruction, s.Cancel }).Where(x => x != null)));
            }
            if (Display.Hud is string hud) sb.AppendLine("hud: " + hud);
            foreach (var t in peek ? Display.PeekTransient() : Display.TakeTransient()) sb.AppendLine(t);
            return sb.ToString().TrimEnd('\n', '\r');
        }

        static string Q(string s) => "\"" + (s ?? "") + "\"";

        static string Line(int n, Item i)
        {
            var name = i.Name != null ? i.Name + " " : "";
            var flags = "";
            if (i.Element is VisualElement ve)
            {
                if (!ve.IsEnabled) flags += " [disabled]";
                if (ve.IsFocused) flags += " [focused]";
            }
            string body;
            switch (i.Element)
            {
                case Entry e:
                    body = "entry " + name + "= " + Q(e.IsPassword && !string.IsNullOrEmpty(e.Text) ? new string('•', e.Text.Length) : e.Text)
                           + (string.IsNullOrEmpty(e.Placeholder) ? "" : " (placeholder " + Q(e.Placeholder) + ")"); break;
                case SearchBar s: body = "search " + name + "= " + Q(s.Text); break;
                case InputView iv: body = i.Kind + " " + name + "= " + Q(iv.Text) + (string.IsNullOrEmpty(iv.Placeholder) ? "" : " (placeholder " + Q(iv.Placeholder) + ")"); break;
                case Picker p: body = "picker " + name + (string.IsNullOrEmpty(p.Title) ? "" : "(" + p.Title + ") ") + "= " + Q(i.Text) + " [" + string.Join(" | ", PickerItems(p)) + "]"; break;
                case DatePicker d: body = "date " + name + "= " + d.Date.ToString(d.Format ?? "yyyy-MM-dd", CultureInfo.InvariantCulture); break;
                case TimePicker t: body = "time " + name + "= " + t.Time; break;
                case Switch s: body = "switch " + name + (s.IsToggled ? "on" : "off"); break;
                case CheckBox c: body = "checkbox " + name + (c.IsChecked ? "on" : "off"); break;
                default:
                    body = i.Kind + " " + name + Q(i.Text);
                    if (i.Extra is List<string> rows)
                    {
                        body = i.Kind + " " + name.TrimEnd() + " (" + rows.Count + " rows)";
                        for (int r = 0; r < rows.Count; r++) body += "\n      row " + (r + 1) + ": " + rows[r];
                    }
                    break;
            }
            return n.ToString().PadLeft(3) + ". " + body + flags + (i.Row > 0 ? " (row " + i.Row + ")" : "") + (string.IsNullOrEmpty(i.Images) ? "" : " [" + i.Images + "]");
        }

        static Dictionary<object, string> Names(Page page)
        {
            var d = new Dictionary<object, string>(ReferenceEqualityComparer.Instance);
            for (var t = page.GetType(); t != null && t != typeof(Page); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
                    if (typeof(Element).IsAssignableFrom(f.FieldType) && f.GetValue(page) is Element el && !d.ContainsKey(el)) d[el] = f.Name;
            return d;
        }

        static List<string> PickerItems(Picker p)
        {
            if (p.ItemsSource != null)
                return p.ItemsSource.Cast<object>().Select(o => p.ItemDisplayBinding != null ? BindingText(o, p.ItemDisplayBinding) : o?.ToString()).ToList();
            return p.Items.ToList();
        }

        static string BindingText(object item, BindingBase binding)
        {
            var probe = new Label { BindingContext = item };
            probe.SetBinding(Label.TextProperty, binding);
            return probe.Text;
        }

        static bool Visible(Element e) => !(e is VisualElement ve) || ve.IsVisible;

        static void Walk(Element e, List<Item> items, Dictionary<object, string> names)
        {
            if (!Visible(e)) return;
            string name = names.GetValueOrDefault(e);
            switch (e)
            {
                case Label l:
                    var text = LabelText(l);
                    if (!string.IsNullOrEmpty(text)) items.Add(new Item { Kind = "label", Element = l, Text = text, Name = name });
                    return;
                case Entry _: items.Add(new Item { Kind = "entry", Element = e, Text = ((Entry)e).Text, Name = name }); return;
                case Editor ed: items.Add(new Item { Kind = "editor", Element = e, Text = ed.Text, Name = name }); return;
                case SearchBar sb: items.Add(new Item { Kind = "search", Element = e, Text = sb.Text, Name = name }); return;
                case Button b: items.Add(new Item { Kind = "button", Element = e, Text = b.Text, Name = name }); return;
                case ImageButton ib: items.Add(new Item { Kind = "tap", Element = e, Text = "image " + ib.Source?.ToString()?.Replace("File: ", ""), Name = name }); return;
                case Switch _: case CheckBox _: items.Add(new Item { Kind = e.GetType().Name.ToLowerInvariant(), Element = e, Name = name }); return;
                case Picker p: items.Add(new Item { Kind = "picker", Element = e, Name = name, Text = p.SelectedIndex >= 0 && p.SelectedIndex < PickerItems(p).Count ? PickerItems(p)[p.SelectedIndex] : "" }); return;
                case DatePicker _: case TimePicker _: items.Add(new Item { Kind = "date", Element = e, Name = name }); return;
                case ListView lv:
                    items.Add(new Item { Kind = "list", Element = e, Name = name, Extra = ListRows(lv) });
                    // The buttons and tap targets inside each row are numbered after the list, with their row.
                    int row = 0;
                    foreach (Cell cell in ((ITemplatedItemsView<Cell>)lv).TemplatedItems)
                    {
                        row++;
                        if (!(cell is ViewCell vc) || vc.View == null) continue;
                        var inRow = new List<Item>();
                        Walk(vc.View, inRow, names);
                        foreach (var i in inRow.Where(i => i.Kind == "button" || i.Kind == "tap")) { i.Row = row; items.Add(i); }
                    }
                    if (lv.Footer is View footer) Walk(footer, items, names);
                    return;
                case WebView w: items.Add(new Item { Kind = "web", Element = e, Name = name, Text = (w.Source as UrlWebViewSource)?.Url }); return;
                case CollectionView cv: items.Add(new Item { Kind = "list", Element = e, Name = name, Extra = ItemRows(cv, false) }); return;
                case CarouselView cv: items.Add(new Item { Kind = "carousel", Element = e, Name = name, Extra = ItemRows(cv, true) }); return;
            }
            if (e is View v && v.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
            {
                var texts = new List<string>(); Texts(v, texts);
                var images = new List<string>(); Images(v, images);
                items.Add(new Item { Kind = "tap", Element = e, Name = name, Text = string.Join(" ", texts), Images = string.Join(" ", images) });
                return;
            }
            foreach (var c in ((IElementController)e).LogicalChildren.ToList())
                if (!(c is Page)) Walk(c, items, names);
        }

        /// <summary>A label's text: its formatted text's spans if it has one, else its text (Forms keeps only one of the two).</summary>
        static string LabelText(Label l) => l.FormattedText != null ? string.Concat(l.FormattedText.Spans.Select(s => s.Text)) : l.Text;

        /// <summary>A popup closed that no print showed (it came and went within one command): its texts are a message of the next
        /// print, as a toast's are.</summary>
        internal void PopupClosed(Page page)
        {
            lock (popupsShown) if (popupsShown.Remove(page)) return;
            var texts = new List<string>();
            Texts(page, texts);
            Display.Transient("popup " + page.GetType().Name + ": " + string.Join(" | ", texts));
        }

        static void Texts(Element e, List<string> into)
        {
            if (!Visible(e)) return;
            switch (e)
            {
                case Label l: var text = LabelText(l); if (!string.IsNullOrEmpty(text)) into.Add(text); return;
                case Button b: if (!string.IsNullOrEmpty(b.Text)) into.Add(b.Text); return;
                case InputView iv: if (!string.IsNullOrEmpty(iv.Text)) into.Add(iv.Text); return;
            }
            foreach (var c in ((IElementController)e).LogicalChildren.ToList()) Texts(c, into);
        }

        /// <summary>The images shown in a view: "image <file name>", or "image (stream)" for one loaded from a resource or stream.</summary>
        static void Images(Element e, List<string> into)
        {
            if (!Visible(e)) return;
            if (e is Image img && img.Source != null)
                into.Add("image " + (img.Source is FileImageSource f ? System.IO.Path.GetFileName(f.File) : img.Source is UriImageSource u ? u.Uri?.ToString() : "(stream)"));
            foreach (var c in ((IElementController)e).LogicalChildren.ToList()) Images(c, into);
        }

        static View ItemView(ItemsView iv, object item)
        {
            var template = iv.ItemTemplate is DataTemplateSelector sel ? sel.SelectTemplate(item, iv) : iv.ItemTemplate;
            if (!(template?.CreateContent() is View view)) return null;
            view.BindingContext = item;
            return view;
        }

        static View FindTap(Element e)
        {
            if (e == null || e is View v && v.GestureRecognizers.OfType<TapGestureRecognizer>().Any()) return e as View;
            return ((IElementController)e).LogicalChildren.Select(FindTap).FirstOrDefault(x => x != null);
        }

        /// <summary>An items view's items as its template shows them: the texts, then (for a carousel) the images.</summary>
        static List<string> ItemRows(ItemsView iv, bool withImages)
        {
            var rows = new List<string>();
            if (iv.ItemsSource == null) return rows;
            foreach (var item in iv.ItemsSource)
            {
                var view = ItemView(iv, item);
                if (view == null) { rows.Add(item?.ToString()); continue; }
                var t = new List<string>(); Texts(view, t);
                if (withImages) Images(view, t);
                rows.Add(string.Join(" | ", t));
            }
            return rows;
        }

        static string CellText(Cell cell)
        {
            switch (cell)
            {
                case TextCell tc: return string.Join(" | ", new[] { tc.Text, tc.Detail }.Where(s => !string.IsNullOrEmpty(s)));
                case SwitchCell sc: return sc.Text + " " + (sc.On ? "on" : "off");
                case EntryCell ec: return ec.Label + " " + Q(ec.Text);
                case ViewCell vc: var t = new List<string>(); if (vc.View != null) Texts(vc.View, t); return string.Join(" | ", t);
            }
            return cell?.ToString();
        }

        static List<string> ListRows(ListView lv)
        {
            var rows = new List<string>();
            foreach (Cell cell in ((ITemplatedItemsView<Cell>)lv).TemplatedItems) rows.Add(CellText(cell));
            return rows;
        }
    }
}
