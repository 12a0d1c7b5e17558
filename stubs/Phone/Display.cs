// Stands in for the phone's renderers and touch screen: draws the shown page as text, one numbered line per
// element, and gives each numbered element the actions a finger could do on it.
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Text;
using Xamarin.Forms;

namespace Stubs.Phone
{
    public sealed class Target
    {
        public Action Tap, Toggle;
        public Action<string> Type, Pick, Date;
    }

    public sealed class Display
    {
        readonly List<Target> targets = new List<Target>();
        readonly StringBuilder text = new StringBuilder();
        // A CollectionView's item views are kept per item, so that rows keep their state between two drawings.
        readonly Dictionary<Element, Dictionary<object, View>> rows = new Dictionary<Element, Dictionary<object, View>>();
        bool captioned;

        public IReadOnlyList<Target> Targets => targets;

        // Pulls down the first list drawn that refreshes on a pull; null when there is none.
        public Action Pull { get; private set; }

        // The pages a user sees, from the root: containers first, the page on top last.
        public static List<Page> Shown(Page root)
        {
            var pages = new List<Page>();
            for (var page = root; page != null;)
            {
                pages.Add(page);
                if (page is FlyoutPage flyout)
                {
                    if (flyout.Flyout != null)
                        pages.Add(flyout.Flyout);
                    page = flyout.Detail;
                }
                else if (page is IPageContainer<Page> container)
                    page = container.CurrentPage;
                else
                    page = null;
            }
            return pages;
        }

        public string Draw(Page root)
        {
            targets.Clear();
            text.Clear();
            Pull = null;
            var flyout = root as FlyoutPage;
            var chain = flyout != null && flyout.IsPresented ? Shown(flyout.Flyout) : Shown(root).Where(p => p != flyout?.Flyout).ToList();
            var top = chain.Last();
            var nav = chain.OfType<NavigationPage>().LastOrDefault();
            // The title bar shows the title of the navigation page's current page.
            Line(0, (nav != null && nav.StackDepth > 1 ? "< " : "") + "== " + (nav?.CurrentPage ?? top).Title + " ==" + (chain.Any(p => p.IsBusy) ? " (busy)" : ""));
            if (flyout != null)
                Line(0, flyout.IsPresented ? "(menu open: back closes it)" : "(menu: type menu to open it)");
            foreach (var item in chain.SelectMany(p => p.ToolbarItems).Where(i => i.IsEnabled))
                Numbered(0, "toolbar " + item.Text, new Target { Tap = ((IMenuItemController)item).Activate });
            foreach (var tabs in chain.OfType<TabbedPage>())
                foreach (var child in tabs.Children)
                    Numbered(0, "tab " + child.Title + (child == tabs.CurrentPage ? " *" : ""), new Target { Tap = () => tabs.CurrentPage = child });
            if (top is ContentPage content)
                View(content.Content, 0);
            else if (!(top is IPageContainer<Page>))
                Line(0, "(" + top.GetType().Name + ")");
            return text.ToString();
        }

        void Line(int depth, string line) => text.Append(' ', depth * 2).AppendLine(line);

        void Numbered(int depth, string line, Target target)
        {
            targets.Add(target);
            Line(depth, "[" + targets.Count + "] " + line);
        }

        static string Quote(string s) => "\"" + s + "\"";

        static string Hint(string placeholder) => string.IsNullOrEmpty(placeholder) ? "" : " (" + placeholder + ")";

        void View(Element element, int depth)
        {
            if (element == null || element is VisualElement visual && !visual.IsVisible)
                return;
            var tap = element is View view ? view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() : null;
            var target = new Target();
            if (tap != null)
                target.Tap = () => tap.SendTapped((View)element);
            var disabled = element is VisualElement { IsEnabled: false } ? " (disabled)" : "";
            switch (element)
            {
                case Label label:
                    var caption = Visible(label.FormattedText?.ToString() ?? label.Text);
                    if (tap != null)
                        Numbered(depth, "link " + caption, target);
                    else if (!string.IsNullOrEmpty(caption) && !captioned)
                        Numbered(depth, caption, target);
                    return;
                case Entry entry:
                    // Typing replaces the whole text at once and always raises Completed, where a
                    // phone keyboard edits character by character and raises Completed only on the
                    // return key.
                    target.Type = value => { entry.Text = value; entry.SendCompleted(); };
                    Numbered(depth, "entry " + Quote(entry.IsPassword && !string.IsNullOrEmpty(entry.Text) ? new string('*', entry.Text.Length) : entry.Text) + Hint(entry.Placeholder) + disabled, target);
                    return;
                case Editor editor:
                    target.Type = value => { editor.Text = value; editor.SendCompleted(); };
                    Numbered(depth, "editor " + Quote(editor.Text) + Hint(editor.Placeholder) + disabled, target);
                    return;
                case SearchBar search:
                    // Typing into a search bar always submits the search right after setting the
                    // text, as if the search key were pressed at once.
                    target.Type = value => { search.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true); search.Text = value; search.OnSearchButtonPressed(); };
                    Numbered(depth, "search " + Quote(search.Text) + Hint(search.Placeholder), target);
                    return;
                case Button button:
                    target.Tap = button.SendClicked;
                    Numbered(depth, "button " + Visible(button.Text) + disabled, target);
                    return;
                case ImageButton imageButton:
                    target.Tap = imageButton.SendClicked;
                    Numbered(depth, "button " + imageButton.Source + disabled, target);
                    return;
                case Switch toggle:
                    target.Toggle = () => toggle.IsToggled = !toggle.IsToggled;
                    Numbered(depth, "switch " + (toggle.IsToggled ? "on" : "off") + disabled, target);
                    return;
                case CheckBox check:
                    target.Toggle = () => check.IsChecked = !check.IsChecked;
                    Numbered(depth, "check " + (check.IsChecked ? "[x]" : "[ ]") + disabled, target);
                    return;
                case RadioButton radio:
                    target.Tap = target.Toggle = () => radio.IsChecked = true;
                    Numbered(depth, "radio " + (radio.IsChecked ? "(o) " : "( ) ") + radio.Content + disabled, target);
                    return;
                case Picker picker:
                    target.Pick = value => picker.SelectedIndex = Choose(picker.Items, value);
                    Numbered(depth, "picker " + Quote(picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : "") + Hint(picker.Title)
                        + " of: " + string.Join(" | ", picker.Items.Select((item, i) => (i + 1) + "=" + item)) + disabled, target);
                    return;
                case DatePicker date:
                    // Dates are typed as yyyy-MM-dd and times as h:mm, such as 2024-03-05 or 9:30;
                    // other text makes ParseExact throw a FormatException rather than being
                    // refused as a picker would.
                    target.Date = value => date.Date = DateTime.ParseExact(value, "yyyy-MM-dd", CultureInfo.InvariantCulture);
                    Numbered(depth, "date " + date.Date.ToString("yyyy-MM-dd") + disabled, target);
                    return;
                case TimePicker time:
                    target.Date = value => time.Time = TimeSpan.ParseExact(value, @"h\:mm", CultureInfo.InvariantCulture);
                    Numbered(depth, "time " + time.Time.ToString(@"hh\:mm") + disabled, target);
                    return;
                case ActivityIndicator busy:
                    if (busy.IsRunning)
                        Line(depth, "(loading)");
                    return;
                case WebView web:
                    Numbered(depth, "web " + (web.Source is UrlWebViewSource url ? url.Url : web.Source is HtmlWebViewSource html ? "html: " + html.Html : ""), target);
                    foreach (var pageLine in WebEngine.Text(web))
                        Line(depth + 1, pageLine);
                    return;
                case Image image:
                    if (tap != null)
                        Numbered(depth, "image " + image.Source, target);
                    return;
                case ListView list:
                    List(list, depth);
                    return;
                case CollectionView collection:
                    Collection(collection, depth);
                    return;
                case TableView table:
                    Table(table, depth);
                    return;
            }
            if (tap != null)
                Numbered(depth, "area" + disabled, target);
            foreach (var child in Children(element))
                View(child, depth);
        }

        static List<Element> Children(Element element) => (element switch
        {
            Grid grid => (IEnumerable<Element>) grid.Children.OrderBy(Grid.GetRow).ThenBy(Grid.GetColumn),
            Layout<View> layout => layout.Children,
            ContentView contentView => new[] { contentView.Content },
            ScrollView scroll => new[] { scroll.Content },
            _ => ((IElementController)element).LogicalChildren,
        }).Where(child => child != null).ToList();

        // Icon-font glyphs (Unicode private use area) are shown by the name the app's icon classes give them.
        static string Visible(string s, bool icons = true) => s == null ? null
            : string.Concat(s.Select(c => c < '\uE000' || c > '\uF8FF' ? c.ToString() : !icons ? "" : "(icon " + (glyphs.Value.TryGetValue(c.ToString(), out var name) ? name : "") + ")")).Trim();

        static readonly Lazy<Dictionary<string, string>> glyphs = new Lazy<Dictionary<string, string>>(() => AppDomain.CurrentDomain.GetAssemblies()
            .Where(a => !a.IsDynamic && !a.GetName().Name.StartsWith("System") && !a.GetName().Name.StartsWith("Microsoft") && !a.GetName().Name.StartsWith("Xamarin"))
            .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
            .Where(t => t.Name.Contains("Icon") || t.Name.Contains("Glyph"))
            .SelectMany(t => t.GetFields(BindingFlags.Public | BindingFlags.Static)).Where(f => f.FieldType == typeof(string))
            .GroupBy(f => (string)f.GetValue(null) ?? "").ToDictionary(g => g.Key, g => g.First().Name));

        static bool Tappable(Element element) => element is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any();

        // The texts of a row's plain labels, which are shown on the row's own line.
        static IEnumerable<string> Captions(Element element) =>
            element is VisualElement { IsVisible: false } ? Enumerable.Empty<string>()
            : element is Label label ? (Tappable(label) ? Enumerable.Empty<string>() : new[] { Visible(label.FormattedText?.ToString() ?? label.Text, false) })
            : element is Layout or ContentView or ScrollView ? Children(element).SelectMany(Captions)
            : Enumerable.Empty<string>();

        // Colours that mark a row (its own background, an empty label's, other than white), by their Forms names.
        static IEnumerable<string> Marks(Element element) =>
            element is VisualElement { IsVisible: false } || Tappable(element) ? Enumerable.Empty<string>()
            : (element is VisualElement v && (element is Layout || element is Label { Text: null or "" }) && v.BackgroundColor != Color.Default && v.BackgroundColor != Color.White
                ? new[] { "(colour " + ColourName(v.BackgroundColor) + ")" } : Enumerable.Empty<string>())
                .Concat(element is Layout or ContentView ? Children(element).SelectMany(Marks) : Enumerable.Empty<string>());

        static string ColourName(Color c) => typeof(Color).GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(Color))
            .FirstOrDefault(f => ((Color)f.GetValue(null)).ToHex() == c.ToHex())?.Name ?? c.ToHex();

        void RowView(Element view, int depth, Target target)
        {
            Numbered(depth, "row " + string.Join(" / ", Captions(view).Where(c => !string.IsNullOrEmpty(c))) + string.Concat(Marks(view).Select(m => " " + m)), target);
            captioned = true;
            View(view, depth + 1);
            captioned = false;
        }

        static int Choose(IList<string> items, string value)
        {
            var index = items.IndexOf(value);
            if (index < 0 && int.TryParse(value, out var number) && number >= 1 && number <= items.Count)
                index = number - 1;
            if (index < 0)
                index = items.ToList().FindIndex(item => item != null && item.Contains(value, StringComparison.OrdinalIgnoreCase));
            return index >= 0 ? index : throw new ArgumentException("no such item: " + value);
        }

        void List(ListView list, int depth)
        {
            if (list.IsPullToRefreshEnabled && Pull == null)
                Pull = ((IListViewController)list).SendRefreshing;
            View(list.Header as Element, depth);
            var items = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            if (list.IsGroupingEnabled)
                for (var g = 0; g < items.Count; g++)
                {
                    var group = items.GetGroup(g);
                    Cell(group.HeaderContent, depth, null);
                    for (var i = 0; i < group.Count; i++)
                        Row(list, g, i, group[i], depth);
                }
            else
                for (var i = 0; i < items.Count; i++)
                    Row(list, -1, i, items[i], depth);
            View(list.Footer as Element, depth);
        }

        void Row(ListView list, int group, int index, Cell cell, int depth)
        {
            var target = new Target();
            target.Tap = () =>
            {
                if (group < 0)
                    list.NotifyRowTapped(index, cell);
                else
                    list.NotifyRowTapped(group, index, cell);
            };
            Cell(cell, depth, target);
        }

        void Cell(Cell cell, int depth, Target target)
        {
            if (cell == null || !cell.IsEnabled && target != null)
                return;
            switch (cell)
            {
                case TextCell textCell:
                    if (target != null || !string.IsNullOrEmpty(textCell.Text))
                        Numbered(depth, (target != null ? "row " : "") + textCell.Text + (string.IsNullOrEmpty(textCell.Detail) ? "" : " / " + textCell.Detail), target ?? new Target());
                    return;
                case SwitchCell switchCell:
                    (target ??= new Target()).Toggle = () => switchCell.On = !switchCell.On;
                    Numbered(depth, "switch " + switchCell.Text + " " + (switchCell.On ? "on" : "off"), target);
                    return;
                case EntryCell entryCell:
                    (target ??= new Target()).Type = value => { entryCell.Text = value; entryCell.SendCompleted(); };
                    Numbered(depth, "entry " + entryCell.Label + " " + Quote(entryCell.Text) + Hint(entryCell.Placeholder), target);
                    return;
                case ViewCell viewCell:
                    if (target != null)
                        RowView(viewCell.View, depth, target);
                    else
                        View(viewCell.View, depth);
                    break;
            }
            // A row's context actions (long press or swipe on a phone) are listed under it.
            if (target != null)
                foreach (var action in cell.ContextActions.Where(a => a.IsEnabled))
                    Numbered(depth + 1, "action " + action.Text, new Target { Tap = ((IMenuItemController)action).Activate });
        }

        void Collection(CollectionView collection, int depth)
        {
            View(collection.Header as Element, depth);
            var items = collection.ItemsSource?.Cast<object>().ToList() ?? new List<object>();
            if (items.Count == 0)
            {
                if (collection.EmptyView is string empty)
                    Line(depth, empty);
                else
                    View(collection.EmptyView as Element, depth);
            }
            foreach (var item in items)
                if (!collection.IsGrouped)
                    CollectionRow(collection, item, depth);
                else
                {
                    if (collection.GroupHeaderTemplate != null)
                        View(ItemView(collection, collection.GroupHeaderTemplate, item), depth);
                    foreach (var child in ((IEnumerable)item).Cast<object>())
                        CollectionRow(collection, child, depth);
                }
            View(collection.Footer as Element, depth);
        }

        void CollectionRow(CollectionView collection, object item, int depth)
        {
            var view = ItemView(collection, collection.ItemTemplate, item);
            var tap = view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
            // A tap changes the selection before the row's own tap gesture fires; in Multiple mode
            // a second tap on the same item removes it again.
            RowView(view, depth, new Target
            {
                Tap = () =>
                {
                    if (collection.SelectionMode == SelectionMode.Single)
                        collection.SelectedItem = item;
                    else if (collection.SelectionMode == SelectionMode.Multiple && !collection.SelectedItems.Remove(item))
                        collection.SelectedItems.Add(item);
                    tap?.SendTapped(view);
                },
            });
        }

        View ItemView(CollectionView collection, DataTemplate template, object item)
        {
            // Views are found by the item's reference, so two items that are equal but distinct
            // objects each get their own view, and a view made once is reused until the item
            // object changes.
            if (!rows.TryGetValue(collection, out var views))
                rows[collection] = views = new Dictionary<object, View>(ReferenceEqualityComparer.Instance);
            if (!views.TryGetValue(item, out var view))
            {
                template = template is DataTemplateSelector selector ? selector.SelectTemplate(item, collection) : template;
                views[item] = view = template?.CreateContent() as View ?? new Label { Text = item?.ToString() };
                view.BindingContext = item;
                view.Parent = collection;
            }
            return view;
        }

        void Table(TableView table, int depth)
        {
            var sections = table.Root.ToList();
            for (var s = 0; s < sections.Count; s++)
            {
                if (!string.IsNullOrEmpty(sections[s].Title))
                    Line(depth, sections[s].Title);
                for (var r = 0; r < sections[s].Count; r++)
                {
                    int section = s, row = r;
                    Cell(sections[s][r], depth, new Target { Tap = () => ((ITableViewController)table).Model.RowSelected(section, row) });
                }
            }
        }
    }
}
