// Stand-in for the phone: its screen and touch. Walks the shown page's visual tree, prints it as
// plain lines (what a person would read and could touch) and finds what a command names.
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using Microsoft.Maui.Controls.Internals;

namespace PhoneHost;

/// <summary>One thing on screen: what it shows, the names a command may call it by, and itself.</summary>
sealed class Node
{
    public string Kind;      // label tap frame button toolbar entry switch check radio picker date time item map pin web busy image
    public string Text;      // as printed
    public List<string> Names = new();
    public object Target;    // the element (or pin)
    public int Item;         // 1-based number of the list item it sits in, 0 when none
    public object Owner;     // for list items: the ListView / ItemsView, and the item index path
    public object[] Path;
}

sealed class Screen
{
    readonly List<Node> _nodes = new();
    readonly List<string> _lines = new();
    Dictionary<object, string> _fieldNames = new(ReferenceEqualityComparer.Instance);
    int _items;
    Func<WebView, string> _webAddress;

    static readonly ConditionalWeakTable<ItemsView, Dictionary<object, View>> ItemViews = new();

    public IReadOnlyList<Node> Nodes => _nodes;
    public IReadOnlyList<string> Lines => _lines;

    public static Screen Of(Page page, Func<WebView, string> webAddress)
    {
        var s = new Screen { _webAddress = webAddress };
        s._fieldNames = FieldNames(page);
        foreach (var t in page.ToolbarItems)
        {
            var name = !string.IsNullOrWhiteSpace(t.Text) ? t.Text : s.Id(t) ?? "(icon " + SourceName(t.IconImageSource) + ")";
            s.Add(new Node { Kind = "toolbar", Text = name + (t.IsEnabled ? "" : " (disabled)"), Names = { t.Text, s.Id(t), name }, Target = t }, 0);
        }
        s.Walk(page, 0, false);
        return s;
    }

    // ---- walking ----

    void Add(Node n, int item)
    {
        n.Item = item;
        n.Names.RemoveAll(string.IsNullOrWhiteSpace);
        _nodes.Add(n);
        if (item == 0)
            _lines.Add(n.Kind + ": " + n.Text);
    }

    void Walk(Element e, int item, bool labelsShown)
    {
        // Only IsVisible hides an element here. An element with zero Opacity, one scrolled out of
        // view or one covered by another is still printed and can be found, though a real phone
        // screen would not show it.
        if (e is VisualElement { IsVisible: false })
            return;
        switch (e)
        {
            case Label l:
                var text = LabelText(l);
                if (Tappable(l))
                    Add(new Node { Kind = "tap", Text = text, Names = { text, Id(l) }, Target = l }, item);
                else if (!labelsShown && !string.IsNullOrWhiteSpace(text))
                    Add(new Node { Kind = "label", Text = text, Target = l }, item);
                foreach (var span in l.FormattedText?.Spans ?? [])
                    if (span.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
                        Add(new Node { Kind = "tap", Text = span.Text, Names = { span.Text }, Target = (span, l) }, item);
                return;
            case Button b:
                Add(new Node { Kind = "button", Text = b.Text?.Trim() + Disabled(b), Names = { b.Text, Id(b) }, Target = b }, item);
                return;
            case ImageButton ib:
                var ibName = Id(ib) ?? SourceName(ib.Source);
                Add(new Node { Kind = "button", Text = "(image " + ibName + ")" + Disabled(ib), Names = { ibName, Id(ib), SourceName(ib.Source) }, Target = ib }, item);
                return;
            case SearchBar or Entry or Editor:
                var input = (InputView)e;
                var field = input.Placeholder ?? Name(input);
                var shown = input is Entry { IsPassword: true } && !string.IsNullOrEmpty(input.Text) ? new string('*', input.Text.Length) : input.Text;
                Add(new Node { Kind = "entry", Text = $"[{field}: {shown}]" + Disabled(input), Names = { input.Placeholder, Id(input), Beside(input) }, Target = input }, item);
                return;
            case Picker p:
                var pname = p.Title ?? Name(p);
                Add(new Node { Kind = "picker", Text = $"{pname} [{(p.SelectedIndex >= 0 && p.SelectedIndex < p.Items.Count ? p.Items[p.SelectedIndex] : "")}] : " + string.Join(" | ", p.Items), Names = { p.Title, Id(p), Beside(p) }, Target = p }, item);
                return;
            case DatePicker dp:
                Add(new Node { Kind = "date", Text = $"{Above(dp) ?? Name(dp)} [{dp.Date:yyyy-MM-dd}]", Names = { Id(dp), Above(dp) ?? Beside(dp) }, Target = dp }, item);
                return;
            case TimePicker tp:
                Add(new Node { Kind = "time", Text = $"{Above(tp) ?? Name(tp)} [{tp.Time:hh\\:mm}]", Names = { Id(tp), Above(tp) ?? Beside(tp) }, Target = tp }, item);
                return;
            case Switch sw:
                Add(new Node { Kind = "switch", Text = $"{Name(sw)} [{(sw.IsToggled ? "on" : "off")}]" + Disabled(sw), Names = { Id(sw), Beside(sw) }, Target = sw }, item);
                return;
            case CheckBox cb:
                Add(new Node { Kind = "check", Text = $"{Name(cb)} [{(cb.IsChecked ? "x" : " ")}]" + Disabled(cb), Names = { Id(cb), Beside(cb) }, Target = cb }, item);
                return;
            case RadioButton rb:
                var rtext = rb.Content as string ?? Name(rb);
                Add(new Node { Kind = "radio", Text = $"{rtext} ({(rb.IsChecked ? "o" : " ")})", Names = { rtext, Id(rb), Beside(rb) }, Target = rb }, item);
                return;
            // Images from a file, a font or a stream that have no tap gesture get no line at all,
            // though a phone would still show them. Only an image fetched from an address is
            // printed.
            case Image { Source: UriImageSource u } im when !Tappable(im): // an image fetched from an address: the address
                Add(new Node { Kind = "image", Text = u.Uri?.ToString(), Target = im }, item);
                return;
            case ActivityIndicator { IsRunning: true }:
                Add(new Node { Kind = "busy", Text = "(working)" }, item);
                return;
            case WebView wv:
                Add(new Node { Kind = "web", Text = _webAddress(wv), Target = wv }, item);
                return;
            case ListView lv:
                WalkHeader(lv.Header, lv.HeaderTemplate, item, labelsShown);
                WalkListView(lv);
                WalkHeader(lv.Footer, lv.FooterTemplate, item, labelsShown);
                return;
            case ItemsView iv:
                if (iv is StructuredItemsView siv) WalkHeader(siv.Header, siv.HeaderTemplate, item, labelsShown);
                WalkItemsView(iv);
                if (iv is StructuredItemsView siv2) WalkHeader(siv2.Footer, siv2.FooterTemplate, item, labelsShown);
                return;
        }
        if (e.GetType().FullName == "Maui.GoogleMaps.Map")
        {
            // The region the map was last moved to, and each pin with its marker colour.
            if (Prop(e, "VisibleRegion") is { } region)
                Add(new Node { Kind = "map", Text = $"centre ({Prop(Prop(region, "Center"), "Latitude")}, {Prop(Prop(region, "Center"), "Longitude")}), radius {Prop(Prop(region, "Radius"), "Kilometers"):0.##} km" }, item);
            foreach (var pin in (IEnumerable)e.GetType().GetProperty("Pins")!.GetValue(e)!)
            {
                string label = Prop(pin, "Label") as string, address = Prop(pin, "Address") as string;
                var pos = Prop(pin, "Position");
                var colour = Prop(Prop(pin, "Icon"), "Color") is Microsoft.Maui.Graphics.Color c ? " " + c.ToHex() : "";
                Add(new Node { Kind = "pin", Text = $"{label}{(string.IsNullOrEmpty(address) ? "" : " - " + address)} ({Prop(pos, "Latitude")}, {Prop(pos, "Longitude")}){colour}", Names = { label }, Target = (e, pin) }, item);
            }
            return;
        }
        if (e is View v && Tappable(v))
        {
            var texts = Texts(v);
            var name = texts.Count > 0 ? string.Join(" / ", texts)
                : "(" + (Id(v) ?? (v is Image img ? "image " + SourceName(img.Source) : v.GetType().Name)) + ")";
            var n = new Node { Kind = Children(v).Any() ? "frame" : "tap", Text = name, Names = { name, Id(v) }, Target = v };
            n.Names.AddRange(texts);
            if (v is Image im) n.Names.Add(SourceName(im.Source));
            Add(n, item);
            labelsShown = true;
        }
        foreach (var child in Children(e))
            Walk(child, item, labelsShown);
    }

    /// <summary>
    /// A Shell gives no children here, so its flyout, tabs and title bar never appear, although on
    /// a phone MAUI draws them around the page.
    /// </summary>
    static IEnumerable<Element> Children(Element e) => e switch
    {
        Shell => [],
        ContentPage cp => cp.Content == null ? [] : [cp.Content],
        IVisualTreeElement vt => vt.GetVisualChildren().OfType<Element>(),
        _ => [],
    };

    void WalkHeader(object header, DataTemplate template, int item, bool labelsShown)
    {
        if (header is View hv) Walk(hv, item, labelsShown);
        else if (template != null && header != null && template.CreateContent() is View tv) { tv.BindingContext = header; Walk(tv, item, labelsShown); }
        else if (header is string hs) Add(new Node { Kind = "label", Text = hs }, item);
    }

    /// <summary>
    /// Every cell in the list is printed and numbered, not only the rows that would fit on a phone
    /// screen. A long list therefore shows in full without any scrolling.
    /// </summary>
    void WalkListView(ListView lv)
    {
        _lines.Add("list:");
        var til = ((ITemplatedItemsView<Cell>)lv).TemplatedItems;
        int before = _items;
        if (lv.IsGroupingEnabled)
        {
            for (int g = 0; g < til.Count; g++)
            {
                var group = til.GetGroup(g);
                var header = group.HeaderContent;
                var start = _nodes.Count;
                var headerTexts = header == null ? [] : CellTexts(header, -1, null);
                _nodes.RemoveRange(start, _nodes.Count - start);
                if (headerTexts.Count > 0) _lines.Add("  -- " + string.Join(" | ", headerTexts));
                for (int i = 0; i < group.Count; i++)
                    ListItem(group[i], lv, [g, i]);
            }
        }
        else
            for (int i = 0; i < til.Count; i++)
                ListItem(til[i], lv, [i]);
        if (_items == before) _lines.Add("  (empty)");
    }

    void ListItem(Cell cell, ListView lv, object[] path)
    {
        int n = ++_items;
        var texts = CellTexts(cell, n, null);
        _nodes.Add(new Node { Kind = "item", Text = string.Join(" | ", texts), Target = cell, Owner = lv, Path = path, Item = n });
        _lines.Add($"  {n}. {string.Join(" | ", texts)}");
    }

    List<string> CellTexts(Cell cell, int item, object unused)
    {
        var start = _nodes.Count;
        switch (cell)
        {
            case TextCell tc: return new[] { tc.Text, tc.Detail }.Where(t => !string.IsNullOrEmpty(t)).ToList();
            case SwitchCell sc:
                _nodes.Add(new Node { Kind = "switch", Text = sc.Text, Names = { sc.Text }, Target = sc, Item = item });
                return [$"{sc.Text} [{(sc.On ? "on" : "off")}]"];
            case EntryCell ec:
                _nodes.Add(new Node { Kind = "entry", Text = ec.Label, Names = { ec.Label, ec.Placeholder }, Target = ec, Item = item });
                return [$"{ec.Label} [{ec.Placeholder}: {ec.Text}]"];
            case ViewCell vc when vc.View != null:
                Walk(vc.View, item, false);
                return _nodes.Skip(start).Select(Inline).ToList();
        }
        return [cell.BindingContext?.ToString() ?? ""];
    }

    /// <summary>
    /// As with the ListView, every entry in ItemsSource gets a line, whereas a phone's
    /// CollectionView only realizes and shows the items in view.
    /// </summary>
    void WalkItemsView(ItemsView iv)
    {
        _lines.Add("list:");
        var views = ItemViews.GetOrCreateValue(iv);
        var seen = new HashSet<object>(ReferenceEqualityComparer.Instance);
        int before = _items;
        if (iv is GroupableItemsView { IsGrouped: true } grouped)
        {
            foreach (var group in iv.ItemsSource ?? Array.Empty<object>())
            {
                if (grouped.GroupHeaderTemplate != null)
                {
                    var hv = ItemView(iv, views, seen, group, grouped.GroupHeaderTemplate);
                    var start = _nodes.Count;
                    Walk(hv, -1, false);
                    var header = _nodes.Skip(start).Select(Inline).ToList();
                    _nodes.RemoveRange(start, _nodes.Count - start);
                    if (header.Count > 0) _lines.Add("  -- " + string.Join(" | ", header));
                }
                foreach (var entry in group as IEnumerable ?? Array.Empty<object>())
                    CollectionItem(iv, views, seen, entry);
            }
        }
        else
            foreach (var entry in iv.ItemsSource ?? Array.Empty<object>())
                CollectionItem(iv, views, seen, entry);
        foreach (var gone in views.Keys.Where(k => !seen.Contains(k)).ToList())
        {
            iv.RemoveLogicalChild(views[gone]);
            views.Remove(gone);
        }
        if (_items == before)
        {
            // The platform shows the empty view as a child of the list: it takes the list's binding context.
            if (iv.EmptyView is View { Parent: null } child) iv.AddLogicalChild(child);
            var empty = iv.EmptyView is View ev ? string.Join(" / ", Texts(ev)) : iv.EmptyView?.ToString();
            _lines.Add("  (empty)" + (string.IsNullOrEmpty(empty) ? "" : " " + empty));
        }
    }

    void CollectionItem(ItemsView iv, Dictionary<object, View> views, HashSet<object> seen, object entry)
    {
        int n = ++_items;
        var view = ItemView(iv, views, seen, entry, iv.ItemTemplate);
        var start = _nodes.Count;
        if (view != null) Walk(view, n, false);
        var texts = view == null ? [entry?.ToString()] : _nodes.Skip(start).Select(Inline).ToList();
        var selected = iv is SelectableItemsView sv && (Equals(sv.SelectedItem, entry) || (sv.SelectedItems?.Contains(entry) ?? false));
        _nodes.Add(new Node { Kind = "item", Text = string.Join(" | ", texts), Target = view, Owner = iv, Path = [entry], Item = n });
        _lines.Add($"  {n}. {string.Join(" | ", texts)}{(selected ? " (selected)" : "")}");
    }

    static View ItemView(ItemsView iv, Dictionary<object, View> views, HashSet<object> seen, object entry, DataTemplate template)
    {
        if (entry == null || template == null) return null;
        seen.Add(entry);
        if (views.TryGetValue(entry, out var view)) return view;
        if (template is DataTemplateSelector selector) template = selector.SelectTemplate(entry, iv);
        view = template.CreateContent() as View;
        if (view == null) return null;
        view.BindingContext = entry;
        iv.AddLogicalChild(view);
        views[entry] = view;
        return view;
    }

    static string Inline(Node n) => n.Kind switch
    {
        "label" => n.Text,
        "busy" => n.Text,
        "entry" => n.Text,
        _ => "<" + n.Text + ">",
    };

    // ---- names ----

    /// <summary>A field's name (x:Name) or the AutomationId.</summary>
    string Id(Element e) =>
        _fieldNames.TryGetValue(e, out var f) ? f : string.IsNullOrEmpty(e.AutomationId) ? null : e.AutomationId;

    /// <summary>For controls without text of their own: the text of the label (or button) beside them, else their Id.</summary>
    string Name(Element e) => Beside(e) ?? Id(e);

    /// <summary>A date or time picker in a grid is named by the label above it in its column.</summary>
    static string Above(View v) => v.Parent is Grid g
        ? g.Children.OfType<Label>().FirstOrDefault(l => l.IsVisible && Grid.GetColumn(l) == Grid.GetColumn(v) && Grid.GetRow(l) == Grid.GetRow(v) - 1) is { } l ? LabelText(l) : null
        : null;

    static string Beside(Element e)
    {
        if (e.Parent is Layout layout)
        {
            var i = layout.Children.IndexOf((IView)e);
            for (int d = 1; d < layout.Children.Count; d++)
                foreach (var j in new[] { i - d, i + d })
                    if (j >= 0 && j < layout.Children.Count && layout.Children[j] is View { IsVisible: true } v
                        && (v is Label l ? LabelText(l) : (v as Button)?.Text?.Trim()) is { Length: > 0 } text)
                        return text;
        }
        return null;
    }

    static Dictionary<object, string> FieldNames(Page page)
    {
        var names = new Dictionary<object, string>(ReferenceEqualityComparer.Instance);
        for (var t = page.GetType(); t != null && t.Assembly != typeof(Page).Assembly; t = t.BaseType)
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (typeof(Element).IsAssignableFrom(f.FieldType) && !f.Name.Contains('<') && f.GetValue(page) is { } v)
                    names.TryAdd(v, f.Name);
        return names;
    }

    static string LabelText(Label l) =>
        (l.FormattedText != null ? string.Concat(l.FormattedText.Spans.Select(s => s.Text)) : l.Text)?.Replace("\n", " ").Trim();

    static List<string> Texts(Element e)
    {
        var list = new List<string>();
        void Collect(Element x)
        {
            if (x is VisualElement { IsVisible: false }) return;
            if (x is Label l && !string.IsNullOrWhiteSpace(LabelText(l))) list.Add(LabelText(l));
            else if (x is Button b && !string.IsNullOrWhiteSpace(b.Text)) list.Add(b.Text);
            foreach (var c in Children(x)) Collect(c);
        }
        Collect(e);
        return list;
    }

    static string SourceName(ImageSource s) => s switch
    {
        FileImageSource f => f.File,
        UriImageSource u => u.Uri?.ToString(),
        FontImageSource fi => fi.Glyph,
        _ => s?.GetType().Name,
    };

    static string Disabled(VisualElement v) => v.IsEnabled ? "" : " (disabled)";
    static bool Tappable(View v) => v.GestureRecognizers.OfType<TapGestureRecognizer>().Any();
    static object Prop(object o, string name) => o?.GetType().GetProperty(name)?.GetValue(o);

    // ---- finding ----

    /// <summary>The node of one of <paramref name="kinds"/> that <paramref name="name"/> names:
    /// an exact (case-blind) name first, else the only one whose name contains it.</summary>
    public Node Find(string name, int item, params string[] kinds)
    {
        var pool = _nodes.Where(n => kinds.Contains(n.Kind) && (item == 0 || n.Item == item)).ToList();
        // "NAME #N": the Nth of the nodes with that name, in the order shown (two buttons both named Update).
        if (System.Text.RegularExpressions.Regex.Match(name, @"^(.*\S)\s+#(\d+)$") is { Success: true } nth)
            return pool.Where(n => n.Names.Any(x => string.Equals(x.Trim(), nth.Groups[1].Value, StringComparison.OrdinalIgnoreCase))).ElementAtOrDefault(int.Parse(nth.Groups[2].Value) - 1);
        // Kinds in the order given: "tap Apply" means the button, not the field beside it named after it.
        var exact = kinds.Select(k => pool.FirstOrDefault(n => n.Kind == k && n.Names.Any(x => string.Equals(x.Trim(), name.Trim(), StringComparison.OrdinalIgnoreCase)))).FirstOrDefault(n => n != null);
        if (exact != null) return exact;
        var some = pool.Where(n => n.Names.Any(x => x.Contains(name.Trim(), StringComparison.OrdinalIgnoreCase))).ToList();
        return some.Count == 1 ? some[0] : null;
    }

    /// <summary>Splits "NAME REST" where NAME may hold spaces: the longest leading words that name a
    /// node of the kinds wins. "\"NAME\" REST" quotes it.</summary>
    public (Node Node, string Text) FindLeading(string text, params string[] kinds)
    {
        text = text.Trim();
        if (text.StartsWith('"') && text.IndexOf('"', 1) is var q and > 0)
            return (Find(text[1..q], 0, kinds), text[(q + 1)..].Trim());
        var words = text.Split(' ');
        for (int k = words.Length; k >= 1; k--)
        {
            var head = string.Join(' ', words[..k]);
            var node = _nodes.FirstOrDefault(n => kinds.Contains(n.Kind) && n.Names.Any(x => string.Equals(x.Trim(), head, StringComparison.OrdinalIgnoreCase)));
            if (node != null) return (node, string.Join(' ', words[k..]));
        }
        for (int k = words.Length; k >= 1; k--)
            if (Find(string.Join(' ', words[..k]), 0, kinds) is { } node)
                return (node, string.Join(' ', words[k..]));
        return (null, text);
    }
}
