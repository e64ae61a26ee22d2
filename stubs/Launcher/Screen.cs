// The launcher's view of the screen: the page that shows, its title, and the texts of its labels,
// buttons, entries and list rows, then the side menu (open or closed) and the popups over it.
// Hidden views are left out.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CyvoVik.XForms.Droid.Popups;
using Xamarin.Forms;

namespace Launcher
{
    public static class Screen
    {
        public static string Describe()
        {
            var text = new StringBuilder();
            var page = Shown(Application.Current?.MainPage);
            if (page == null)
                return "(no page)";

            text.AppendLine($"== {page.GetType().Name}: {page.Title}");
            Walk(page, text);
            if (Application.Current.MainPage is MasterDetailPage menu && menu.Master != null)
            {
                text.AppendLine($"== menu ({(menu.IsPresented ? "open" : "closed")})");
                Walk(menu.Master, text);
            }
            foreach (var popup in PopupHost.Shown)
            {
                text.AppendLine($"== popup {popup.GetType().Name}");
                Walk(popup, text);
            }
            return text.ToString().TrimEnd();
        }

        /// <summary>The page that shows: the top modal page, else down through menus, stacks and tabs.</summary>
        public static Page Shown(Page page)
        {
            var modal = page?.Navigation.ModalStack.LastOrDefault();
            if (modal != null)
                page = modal;
            while (true)
            {
                switch (page)
                {
                    case MasterDetailPage menu:
                        page = menu.Detail;
                        break;
                    case NavigationPage stack:
                        page = stack.CurrentPage;
                        break;
                    case TabbedPage tabs:
                        page = tabs.CurrentPage;
                        break;
                    default:
                        return page;
                }
            }
        }

        static void Walk(Element element, StringBuilder text)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                return;

            var line = Line(element);
            if (!string.IsNullOrWhiteSpace(line))
                text.AppendLine(line);

            if (element is ListView list)
            {
                foreach (var cell in list.TemplatedItems.Take(50))
                    Walk(cell, text);
                return;
            }
            IEnumerable<Element> children = ((IElementController)element).LogicalChildren;
            foreach (var child in children.ToList())
                Walk(child, text);
        }

        static string Line(Element element)
        {
            switch (element)
            {
                case Label label:
                    return Text("label", label.FormattedText?.ToString() ?? label.Text);
                case Button button:
                    return Text("button", button.Text);
                case Entry entry:
                    return $"[entry] {entry.Text} ({entry.Placeholder})";
                case Editor editor:
                    return Text("editor", editor.Text);
                case SearchBar search:
                    return $"[search] {search.Text} ({search.Placeholder})";
                case Picker picker:
                    return $"[picker] {picker.Title}: {picker.SelectedItem}";
                case Switch toggle:
                    return $"[switch] {(toggle.IsToggled ? "on" : "off")}";
                case TextCell cell:
                    return Text("row", cell.Text + " " + cell.Detail);
                case ToolbarItem tool:
                    return Text("tool", tool.Text);
                default:
                    return null;
            }
        }

        static string Text(string kind, string value) =>
            string.IsNullOrWhiteSpace(value) ? null : $"[{kind}] {value.Trim()}";
    }
}
