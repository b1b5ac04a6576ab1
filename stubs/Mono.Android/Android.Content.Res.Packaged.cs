// Stand-in for the resources an Android build packs into an app: the app's resource class (the designer that its
// [assembly: ResourceDesigner] names) gives each resource's name and id, and the resource files are read from the
// Resources/ folder beside the app's assemblies: values/strings.xml, layout/*.xml (inflated into views: each element
// the view class of that name, android:id, text, hint and visibility applied, the other attributes kept on the view),
// menu/*.xml (items with id and title, action layouts), drawable/*.png (decoded by BitmapFactory.DecodeResource).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Views;

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ResourceDesignerAttribute : Attribute
    {
        public ResourceDesignerAttribute(string fullName) { FullName = fullName; }
        public string FullName { get; }
        public bool IsApplication { get; set; }
    }
}

namespace Android.Content.Res
{
    public static class PackagedResources
    {
        static Dictionary<int, (string kind, string name)> byId;
        static Dictionary<(string kind, string name), int> byName;
        static Dictionary<string, string> strings;
        static Dictionary<string, Type> viewTypes;
        static readonly object gate = new object();

        static string Folder => Path.Combine(AppContext.BaseDirectory, "Resources");

        static void Load()
        {
            lock (gate)
            {
                if (byId != null) return;
                byId = new Dictionary<int, (string, string)>();
                byName = new Dictionary<(string, string), int>();
                foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    foreach (var designer in assembly.GetCustomAttributes<Android.Runtime.ResourceDesignerAttribute>())
                    {
                        var type = assembly.GetType(designer.FullName);
                        foreach (var kind in type?.GetNestedTypes() ?? new Type[0])
                            foreach (var field in kind.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                            {
                                var id = (int)field.GetValue(null);
                                var key = (kind.Name.ToLowerInvariant(), field.Name);
                                byId[id] = key;
                                byName[key] = id;
                            }
                    }
                }
                strings = new Dictionary<string, string>();
                var values = Path.Combine(Folder, "values", "strings.xml");
                if (System.IO.File.Exists(values))
                    foreach (var e in XDocument.Load(values).Root.Elements("string"))
                        strings[(string)e.Attribute("name")] = e.Value;
            }
        }

        public static string NameOf(int id) { Load(); return byId.TryGetValue(id, out var key) ? key.name : null; }

        public static int IdOf(string kind, string name) { Load(); return byName.TryGetValue((kind, name), out var id) ? id : 0; }

        /// <summary>The picture file of a drawable the app packs (Resources/drawable/name.png), else null.</summary>
        public static string DrawableFile(int id) { Load(); return byId.TryGetValue(id, out var key) && key.kind == "drawable" ? Path.Combine(Folder, "drawable", key.name + ".png") : null; }

        public static string GetString(int id)
        {
            Load();
            return byId.TryGetValue(id, out var key) && key.kind == "string" && strings.TryGetValue(key.name, out var value) ? value : null;
        }

        /// <summary>A value as a layout gives it: "@string/x" looked up, "@+id/x" and "@id/x" as ids.</summary>
        static string Text(string value)
        {
            if (value != null && value.StartsWith("@string/")) { Load(); return strings.TryGetValue(value.Substring(8), out var s) ? s : value; }
            return value;
        }

        static int Ref(string value)
        {
            if (string.IsNullOrEmpty(value) || !value.StartsWith("@")) return 0;
            var parts = value.TrimStart('@', '+').Split('/');
            if (parts.Length != 2) return 0;
            // Of the framework's own ids only android:id/text1 is known; any other "@android:"
            // reference gives 0 here, where Android resolves it to the framework's id.
            if (parts[0].StartsWith("android:")) return parts[1] == "text1" ? Android.Resource.Id.Text1 : 0;
            return IdOf(parts[0] == "anim" ? "animation" : parts[0], parts[1]);
        }

        static XElement File(string kind, int id)
        {
            Load();
            if (!byId.TryGetValue(id, out var key) || key.kind != kind) return null;
            var path = Path.Combine(Folder, kind, key.name + ".xml");
            return System.IO.File.Exists(path) ? XDocument.Load(path).Root : null;
        }

        /// <summary>The layout's views, or null where the app packs no such layout.</summary>
        public static View Inflate(Context context, int layoutId)
        {
            var root = File("layout", layoutId);
            // A layout id with no packaged file gives null, where Android's inflater throws
            // Resources.NotFoundException.
            return root == null ? null : Build(context, root);
        }

        static Type ViewType(string name)
        {
            lock (gate)
            {
                if (viewTypes == null)
                {
                    viewTypes = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
                    foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                    {
                        Type[] types;
                        try { types = assembly.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                        foreach (var t in types.Where(t => typeof(View).IsAssignableFrom(t) && !t.IsAbstract && t.FullName != null))
                            viewTypes[t.FullName.Replace('+', '.')] = t;
                    }
                }
                if (name.Contains('.')) return viewTypes.TryGetValue(name, out var full) ? full : null;
                foreach (var ns in new[] { "Android.Widget.", "Android.Views.", "Android.Webkit." })
                    if (viewTypes.TryGetValue(ns + name, out var t)) return t;
                return null;
            }
        }

        static View Build(Context context, XElement element)
        {
            if (element.Name.LocalName == "include")
                return Inflate(context, Ref(Attr(element, "layout")));
            // An element naming no known view class becomes a FrameLayout when it has children and
            // a plain View otherwise, where Android's inflater throws InflateException.
            var type = ViewType(element.Name.LocalName) ?? (element.HasElements ? typeof(Android.Widget.FrameLayout) : typeof(View));
            var ctor = type.GetConstructor(new[] { typeof(Context) });
            var view = ctor != null ? (View)ctor.Invoke(new object[] { context })
                                    : (View)type.GetConstructor(new[] { typeof(Context), typeof(Android.Util.IAttributeSet) }).Invoke(new object[] { context, null });
            foreach (var a in element.Attributes())
                if (a.Name.LocalName != "xmlns" && a.Name.NamespaceName != "http://www.w3.org/2000/xmlns/") view.LayoutAttributes[a.Name.LocalName] = a.Value;
            view.Id = Ref(Attr(element, "id"));
            if (view is Android.Widget.TextView text)
            {
                if (Attr(element, "text") != null) text.Text = Text(Attr(element, "text"));
                text.Hint = Text(Attr(element, "hint"));
            }
            view.ContentDescription = Text(Attr(element, "contentDescription"));
            switch (Attr(element, "visibility"))
            {
                case "gone": view.Visibility = ViewStates.Gone; break;
                case "invisible": view.Visibility = ViewStates.Invisible; break;
            }
            if (view is ViewGroup group)
                foreach (var child in element.Elements())
                {
                    var childView = Build(context, child);
                    if (childView != null) { childView.LayoutParameters ??= LayoutParamsIn(group, child); group.AddView(childView); }
                }
            return view;
        }

        static string Attr(XElement element, string name) => element.Attributes().FirstOrDefault(a => a.Name.LocalName == name)?.Value;

        public static void InflateMenu(Context context, int menuId, Menu menu)
        {
            var root = File("menu", menuId);
            // A missing menu file adds nothing and returns, where Android throws
            // Resources.NotFoundException.
            if (root == null) return;
            foreach (var item in root.Descendants().Where(e => e.Name.LocalName == "item"))
            {
                var menuItem = new MenuItem(Ref(Attr(item, "id")), Text(Attr(item, "title")));
                var action = Ref(Attr(item, "actionLayout"));
                if (action != 0) menuItem.ActionView = Inflate(context, action);
                if (Attr(item, "visible") == "false") menuItem.SetVisible(false);
                menu.Items.Add(menuItem);
            }
        }

        /// <summary>A child's layout parameters as its parent's kind makes them from layout_width and layout_height.</summary>
        static ViewGroup.LayoutParams LayoutParamsIn(ViewGroup parent, XElement child)
        {
            // Only the leading digits of a size are read, as pixels with no unit conversion:
            // "48dp" gives 48 at any density, where Android scales dp by the display density; a
            // value with no leading digits, such as "wrap_content", gives WrapContent.
            int Size(string value) => value == "match_parent" || value == "fill_parent" ? ViewGroup.LayoutParams.MatchParent
                : int.TryParse(new string((value ?? "").TakeWhile(char.IsDigit).ToArray()), out var n) ? n : ViewGroup.LayoutParams.WrapContent;
            int width = Size(Attr(child, "layout_width")), height = Size(Attr(child, "layout_height"));
            return parent switch
            {
                Android.Widget.RelativeLayout _ => new Android.Widget.RelativeLayout.LayoutParams(width, height),
                Android.Widget.LinearLayout _ => new Android.Widget.LinearLayout.LayoutParams(width, height),
                Android.Widget.FrameLayout _ => new Android.Widget.FrameLayout.LayoutParams(width, height),
                _ => new ViewGroup.MarginLayoutParams(width, height),
            };
        }
    }
}
