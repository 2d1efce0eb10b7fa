// The host's part: plays Unity for one scene. It builds the scene in code, as its scene file would,
// starts it, and carries out the user's commands (the user's hand on Unity and its Inspector).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using IXRANEX;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Example
{
    /// <summary>
    /// Holds the running scenes and turns each text command into input, UI actions or reflection
    /// over objects, writing results to Out.
    /// </summary>
    public class Host
    {
        /// <summary>
        /// Static and non-public members are included, so paths, set and call reach private fields
        /// and methods too.
        /// </summary>
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>Each scene's builder: it gets the host (for its assets) and the mode after "Scene:".</summary>
        public static readonly Dictionary<string, Func<Host, string, Scene>> Scenes = new Dictionary<string, Func<Host, string, Scene>>
        {
            ["UIIcons"] = (host, mode) => UIIconsScene.Build(host),
            ["SaveLoadGym"] = (host, mode) => Build.Gym<IXRANEX.Gyms.SaveLoad.VMSaveLoadGymInstaller>(host, "SaveLoadGym").gameObject.scene,
            ["CitizenNeedsGym"] = (host, mode) => Build.Gym<PC.Citizens.Needs.PCCitizenNeedsGymInstaller>(host, "PCCitizenNeedsGym").gameObject.scene,
            ["PathFindingGym"] = (host, mode) => PathFindingGymScene.Build(host),
            ["EventsDebugUI"] = (host, mode) => EventsDebugUIScene.Build(host, mode),
            ["LogisticRequestsUI"] = (host, mode) => LogisticRequestsUIScene.Build(host, mode),
        };

        public TextWriter Out { get; }
        public AssetLoader Assets { get; }

        /// <summary>
        /// Scenes left from an earlier Host are unloaded first, so lookups only see this host's
        /// objects. The scene argument is "Name" or "Name:Mode". One frame is run after starting,
        /// so the scene has been through a frame before the first command.
        /// </summary>
        public Host(string scene, string dataFolder = null, TextWriter output = null)
        {
            Out = output ?? Console.Out;
            foreach (Scene loaded in Engine.Scenes.ToList()) Engine.UnloadScene(loaded);
            Assets = new AssetLoader(dataFolder);
            // For "EventsDebugUI:Foo" the builder is EventsDebugUI and gets mode "Foo"; text after
            // a second colon is dropped.
            string[] parts = scene.Split(':');
            if (!Scenes.TryGetValue(parts[0], out var build))
                throw new ArgumentException($"Unknown scene {parts[0]}; scenes: {string.Join(", ", Scenes.Keys)}");
            Engine.StartScene(build(this, parts.Length > 1 ? parts[1] : null));
            Engine.RunFrame();
        }

        /// <summary>
        /// Input commands fall through to a single frame at the end so the scene reacts to them;
        /// frame, inspect, set, call and show return early and run no extra frame.
        /// </summary>
        public void Run(string line)
        {
            string[] words = Split(line);
            if (words.Length == 0 || words[0].StartsWith("#")) return;
            // Gives word i, or throws naming the command when too few words were given.
            string arg(int i) => i < words.Length ? words[i] : throw new ArgumentException($"{words[0]}: argument {i} is missing");
            switch (words[0])
            {
                case "frame":
                    // The count defaults to 1; zero or a negative count runs no frame.
                    for (int i = words.Length > 1 ? int.Parse(words[1]) : 1; i > 0; i--) Engine.RunFrame();
                    return;
                case "mouse":
                    Input.mousePosition = new Vector3(Number(arg(1)), Number(arg(2)), 0);
                    break;
                case "down":
                case "up":
                    // The first argument is the button index; down presses it and up releases it.
                    Input.SetMouseButton(int.Parse(arg(1)), words[0] == "down");
                    break;
                case "scroll":
                    Input.mouseScrollDelta = new Vector2(0, Number(arg(1)));
                    break;
                case "click":
                    Button button = Find(arg(1)).GetComponent<Button>() ?? throw new ArgumentException($"{words[1]} has no Button");
                    // A non-interactable or inactive button is silently not clicked, though a
                    // frame still runs.
                    if (button.interactable && button.isActiveAndEnabled) button.onClick.Invoke();
                    break;
                case "hover":
                case "unhover":
                    GameObject hovered = Find(arg(1));
                    // Pointer enter or exit is sent only to components on the named object itself,
                    // not to its parents.
                    if (EventSystem.current) EventSystem.current.hovered = words[0] == "hover" ? hovered : null;
                    foreach (Component c in hovered.GetComponents<Component>())
                        if (words[0] == "hover" && c is IPointerEnterHandler enter) enter.OnPointerEnter(new PointerEventData(EventSystem.current));
                        else if (words[0] == "unhover" && c is IPointerExitHandler exit) exit.OnPointerExit(new PointerEventData(EventSystem.current));
                    break;
                case "toggle":
                    // Any word but "on" turns the toggle off.
                    Find(arg(1)).GetComponent<Toggle>().isOn = arg(2) == "on";
                    break;
                case "dropdown":
                    Find(arg(1)).GetComponent<Dropdown>().value = int.Parse(arg(2));
                    break;
                case "type":
                    // Remaining words are joined with single spaces; to keep a run of spaces,
                    // quote the text as one word.
                    Find(arg(1)).GetComponent<InputField>().text = string.Join(" ", words.Skip(2));
                    break;
                case "inspect":
                    Inspect(arg(1), Resolve(arg(1)));
                    return;
                case "set":
                    Set(arg(1), string.Join(" ", words.Skip(2)));
                    return;
                case "call":
                    Call(arg(1), words.Skip(2).ToArray());
                    return;
                case "show":
                    foreach (Scene scene in Engine.Scenes)
                    foreach (GameObject root in scene.GetRootGameObjects())
                        Show(root, 0);
                    return;
                default:
                    throw new ArgumentException($"Unknown command {words[0]}");
            }
            Engine.RunFrame();
        }

        /// <summary>
        /// Invariant culture, so "1.5" parses the same under any system locale.
        /// </summary>
        private static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

        /// <summary>
        /// Splits on whitespace, a quoted run being one word without its quotes: type Filter "a  b"
        /// gives the three words type, Filter and a  b.
        /// </summary>
        private static string[] Split(string line) =>
            Regex.Matches(line.Trim(), "\"([^\"]*)\"|(\\S+)").Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Value).ToArray();

        /// <summary>An object by its path of names from a root, "Name#2" for the third of that name.</summary>
        public GameObject Find(string path) => TryFind(path) ?? throw new ArgumentException($"No object {path}");

        /// <summary>
        /// Matches each '/'-separated name among the previous match's direct children, starting
        /// from all scene roots, and returns null at the first name with no match. In
        /// "Canvas/EventsPanel/Prev#1" the second object named Prev under EventsPanel is taken.
        /// </summary>
        private GameObject TryFind(string path)
        {
            IEnumerable<GameObject> candidates = Engine.Scenes.SelectMany(s => s.GetRootGameObjects());
            GameObject found = null;
            foreach (string part in path.Split('/'))
            {
                string[] p = part.Split('#');
                found = candidates.Where(g => g.name == p[0]).Skip(p.Length > 1 ? int.Parse(p[1]) : 0).FirstOrDefault();
                if (found == null) return null;
                candidates = found.transform.Cast<Transform>().Select(t => t.gameObject);
            }
            return found;
        }

        /// <summary>
        /// Splits a member path at dots and brackets, keeping bracketed parts whole:
        /// "Conditions.items[2].name" gives Conditions, items, [2] and name, and "[a.b]" stays one
        /// segment. A '/' does not split, so an object path stays one segment.
        /// </summary>
        private static List<string> Segments(string path) =>
            Regex.Matches(path, @"\[[^\]]*\]|[^.\[]+").Select(m => m.Value).ToList();

        /// <summary>
        /// The first segment is tried as an object path, then as the name of an asset loaded so
        /// far, then as the type name of any component in the scenes, the first match winning.
        /// </summary>
        private object Root(string token)
        {
            if (TryFind(token) is GameObject go) return go;
            Object asset = Assets.Loaded.FirstOrDefault(a => a.name == token);
            if (asset) return asset;
            return Engine.AllObjects.SelectMany(g => g.GetComponents<Component>()).FirstOrDefault(c => c.GetType().Name == token)
                ?? throw new ArgumentException($"No object, asset or component {token}");
        }

        public object Resolve(string path)
        {
            List<string> segments = Segments(path);
            object current = Root(segments[0]);
            foreach (string segment in segments.Skip(1)) current = Step(current, segment);
            return current;
        }

        /// <summary>
        /// Brackets index a collection; on a GameObject a plain segment first names a component
        /// type, otherwise a field or property read by reflection.
        /// </summary>
        private static object Step(object current, string segment)
        {
            if (current == null) throw new ArgumentException($"null before {segment}");
            if (segment.StartsWith("["))
            {
                string key = segment.Substring(1, segment.Length - 2);
                switch (current)
                {
                    case IDictionary dictionary:
                        return dictionary[Key(dictionary, key)];
                    // "[1,2]" reads element 1,2 of a two-dimensional array.
                    case Array array when array.Rank > 1:
                        return array.GetValue(key.Split(',').Select(int.Parse).ToArray());
                    case IList list:
                        return list[int.Parse(key)];
                    case IEnumerable enumerable:
                        // Other sequences are enumerated from the start up to the index.
                        return enumerable.Cast<object>().ElementAt(int.Parse(key));
                }
                throw new ArgumentException($"{segment}: not a collection");
            }
            if (current is GameObject go && go.GetComponents<Component>().FirstOrDefault(c => c.GetType().Name == segment) is Component component)
                return component;
            MemberInfo member = Member(current.GetType(), segment) ?? throw new ArgumentException($"{current.GetType().Name} has no member {segment}");
            return member is FieldInfo f ? f.GetValue(current) : ((PropertyInfo)member).GetValue(current);
        }

        /// <summary>
        /// Turns bracket text into a dictionary key. For a non-string key, "#n" takes the nth key
        /// in enumeration order; enum keys parse by member name; otherwise an existing key whose
        /// Describe text equals the text is used, with conversion of the text as the fallback. With
        /// int keys, "[7]" matches key 7 and "[#0]" the first key.
        /// </summary>
        private static object Key(IDictionary dictionary, string key)
        {
            Type type = dictionary.GetType().GetGenericArguments()[0];
            if (type != typeof(string) && key.StartsWith("#") && int.TryParse(key.Substring(1), out int index)) return dictionary.Keys.Cast<object>().ElementAt(index);
            return type.IsEnum ? Enum.Parse(type, key) : type == typeof(string) ? key
                : dictionary.Keys.Cast<object>().FirstOrDefault(k => Describe(k) == key) ?? Convert.ChangeType(key, type, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Walks from the type to its bases, so private members declared on a base class are found;
        /// the nearest declaring type wins, and there a property beats a field of the same name.
        /// </summary>
        private static MemberInfo Member(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                MemberInfo found = (MemberInfo)t.GetProperty(name, Members | BindingFlags.DeclaredOnly) ?? t.GetField(name, Members | BindingFlags.DeclaredOnly);
                if (found != null) return found;
            }
            return null;
        }

        private void Set(string path, string text)
        {
            List<string> segments = Segments(path);
            // Resolves all but the last segment; rejoining puts a dot before brackets, which
            // Replace removes, so for "a.b[2].c" the target path becomes "a.b[2]".
            object target = Resolve(string.Join(".", segments.Take(segments.Count - 1)).Replace(".[", "["));
            string last = segments.Last();
            if (last.StartsWith("["))
            {
                string key = last.Substring(1, last.Length - 2);
                switch (target)
                {
                    case IDictionary dictionary:
                        // The text is converted to the dictionary's value type, and a key not yet
                        // present is added.
                        dictionary[Key(dictionary, key)] = Value(text, dictionary.GetType().GetGenericArguments()[1]);
                        break;
                    case IList list:
                        // Arrays give their element type, generic lists their first type argument.
                        Type element = list.GetType().IsArray ? list.GetType().GetElementType() : list.GetType().GetGenericArguments()[0];
                        list[int.Parse(key)] = Value(text, element);
                        break;
                }
            }
            else
            {
                MemberInfo member = Member(target.GetType(), last) ?? throw new ArgumentException($"{target.GetType().Name} has no member {last}");
                // A property without a setter is written through its backing field
                // <Name>k__BackingField, when there is one.
                if (member is PropertyInfo property && property.SetMethod == null)
                    member = Member(target.GetType(), $"<{last}>k__BackingField") ?? throw new ArgumentException($"{last} can't be set");
                if (member is FieldInfo field) field.SetValue(target, Value(text, field.FieldType));
                else ((PropertyInfo)member).SetValue(target, Value(text, ((PropertyInfo)member).PropertyType));
            }
            // The value is read back through the path and echoed, showing what the getter now
            // returns.
            Out.WriteLine($"{path} = {Describe(Resolve(path))}");
        }

        /// <summary>A literal of the type (a number, a word, JSON for a struct or a list) or the path of an object.</summary>
        private object Value(string text, Type type)
        {
            // The word null gives null for any type.
            if (text == "null") return null;
            try
            {
                // A path to an object of the wanted type takes precedence over reading the text as
                // a literal; a failed lookup falls through.
                object found = Resolve(text);
                if (type.IsInstanceOfType(found)) return found;
            }
            catch (ArgumentException)
            {
            }
            if (type == typeof(string)) return text;
            if (type.IsEnum) return Enum.Parse(type, text);
            try
            {
                // Numbers, quoted strings and JSON for structs or lists are read with Unity's
                // member rules; this serializer resolves no assets by name.
                return JToken.Parse(text).ToObject(type, JsonSerializer.Create(new JsonSerializerSettings { ContractResolver = new UnityContractResolver() }));
            }
            catch (JsonException)
            {
                // Text that is not JSON, such as a bare word, is converted directly.
                return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Tries each non-generic method with the name, in reflection order, and calls the first
        /// the arguments fit: trailing optional parameters take their defaults, and a conversion
        /// failure moves on to the next overload. An exception inside the method is logged, as
        /// Unity would, and a non-void result is printed.
        /// </summary>
        private void Call(string path, string[] args)
        {
            List<string> segments = Segments(path);
            object target = Resolve(string.Join(".", segments.Take(segments.Count - 1)).Replace(".[", "["));
            string name = segments.Last();
            foreach (MethodInfo method in target.GetType().GetMethods(Members).Where(m => m.Name == name && !m.IsGenericMethodDefinition))
            {
                ParameterInfo[] parameters = method.GetParameters();
                // Skips overloads with fewer parameters than arguments, or with a required
                // parameter left unfilled.
                if (args.Length > parameters.Length || parameters.Skip(args.Length).Any(p => !p.IsOptional)) continue;
                object[] values;
                try
                {
                    values = parameters.Select((p, i) => i < args.Length ? Value(args[i], p.ParameterType) : p.DefaultValue).ToArray();
                }
                catch (Exception e) when (e is FormatException || e is InvalidCastException || e is ArgumentException)
                {
                    continue;
                }
                object result;
                try
                {
                    // Static methods are invoked without the target.
                    result = method.Invoke(method.IsStatic ? null : target, values);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException);
                    return;
                }
                if (method.ReturnType != typeof(void)) Out.WriteLine($"{path} => {Describe(result)}");
                return;
            }
            throw new ArgumentException($"No method {name}({args.Length} arguments) on {target.GetType().Name}");
        }

        /// <summary>
        /// Prints the type, then each field with its value, and for a collection one line per item
        /// with its index or key, each item shown two levels deep.
        /// </summary>
        private void Inspect(string path, object value)
        {
            Out.WriteLine($"{path} ({value?.GetType().Name ?? "null"})");
            foreach ((string name, object member) in Fields(value))
            {
                Out.WriteLine($"  {name} = {Describe(member)}");
                if (member is IEnumerable items && !(member is string))
                    foreach ((object item, int i) in (items is IDictionary map ? Entries(map).Cast<object>() : items.Cast<object>()).Select((x, i) => (x, i)))
                        Out.WriteLine($"    [{Describe(item is DictionaryEntry d ? d.Key : i)}] {Describe(item is DictionaryEntry e ? e.Value : item, 2)}");
            }
        }

        /// <summary>An object's data: its fields (an auto-property's under the property's name),
        /// those of the engine's base classes left out.</summary>
        private static IEnumerable<(string, object)> Fields(object value)
        {
            // Strings, primitives and null have no fields to list.
            if (value == null || value is string || value.GetType().IsPrimitive) yield break;
            var types = new List<Type>();
            // Types are collected base first, stopping at object or at the first UnityEngine type,
            // so inherited engine state is left out.
            for (Type t = value.GetType(); t != null && t != typeof(object) && t.Namespace?.StartsWith("UnityEngine") != true; t = t.BaseType)
                types.Insert(0, t);
            foreach (Type t in types)
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (!typeof(Delegate).IsAssignableFrom(f.FieldType))
                    yield return (f.Name.StartsWith("<") ? f.Name.Substring(1, f.Name.IndexOf('>') - 1) : f.Name, f.GetValue(value));
        }

        /// <summary>A dictionary's entries (a generic one enumerates key-value pairs otherwise).</summary>
        private static IEnumerable<DictionaryEntry> Entries(IDictionary dictionary)
        {
            for (IDictionaryEnumerator e = dictionary.GetEnumerator(); e.MoveNext();) yield return e.Entry;
        }

        /// <summary>
        /// Depth bounds nesting: at depth 0 a dictionary shows its count, a list "[...]" and
        /// another object its type name, so a list of lists at depth 1 gives "[[...], [...]]".
        /// Strings are quoted, and engine objects show name and type, or "null (destroyed)" once
        /// destroyed.
        /// </summary>
        public static string Describe(object value, int depth = 1)
        {
            switch (value)
            {
                case null:
                    return "null";
                case string s:
                    return $"\"{s}\"";
                case Object o:
                    return o ? $"{o.name} ({o.GetType().Name})" : "null (destroyed)";
                // Numbers use invariant culture, so 1.5 prints as 1.5 everywhere.
                case IFormattable f when value.GetType().IsPrimitive || value is decimal:
                    return f.ToString(null, CultureInfo.InvariantCulture);
                case DictionaryEntry entry:
                    return $"{Describe(entry.Key, depth)}: {Describe(entry.Value, depth)}";
                case IDictionary dictionary:
                    return depth <= 0 ? $"({dictionary.Count})" : "{" + string.Join(", ", Entries(dictionary).Select(e => Describe(e, depth - 1))) + "}";
                case IEnumerable items:
                    return depth <= 0 ? "[...]" : "[" + string.Join(", ", items.Cast<object>().Select(x => Describe(x, depth - 1))) + "]";
            }
            Type type = value.GetType();
            // A type with its own ToString uses it; tuples are excluded and listed field by field
            // like any other object.
            if (type.IsPrimitive || type.IsEnum || type.GetMethod("ToString", Type.EmptyTypes).DeclaringType != typeof(object) && !type.Name.StartsWith("ValueTuple"))
                return value.ToString();
            if (depth <= 0) return type.Name;
            return type.Name + " {" + string.Join(", ", Fields(value).Select(f => $"{f.Item1}: {Describe(f.Item2, depth - 1)}")) + "}";
        }

        /// <summary>
        /// Prints one line per active object, indented two spaces per level, summarising the UI and
        /// render components it recognises; an inactive object hides its whole subtree.
        /// </summary>
        private void Show(GameObject go, int depth)
        {
            if (!go.activeSelf) return;
            var parts = new List<string> { go.name };
            foreach (Component c in go.GetComponents<Component>())
                switch (c)
                {
                    // The first matching case wins, so each component adds at most one part.
                    case TMP_Text t:
                        parts.Add($"text \"{t.text}\"" + Colour(t.color));
                        break;
                    case Text t:
                        parts.Add($"text \"{t.text}\"" + Colour(t.color));
                        break;
                    case Image image:
                        parts.Add($"image {(image.sprite ? image.sprite.name : "none")}" + Colour(image.color));
                        break;
                    case Toggle toggle:
                        parts.Add($"toggle {(toggle.isOn ? "on" : "off")}");
                        break;
                    case Dropdown dropdown:
                        parts.Add($"dropdown {dropdown.value} [{string.Join(" | ", dropdown.options.Select(o => o.text))}]");
                        break;
                    case InputField input:
                        parts.Add($"input \"{input.text}\"");
                        break;
                    case Button _:
                        parts.Add("button");
                        break;
                    case SpriteRenderer sprite:
                        parts.Add($"sprite at {sprite.transform.position}" + Colour(sprite.color));
                        break;
                    case Camera camera:
                        parts.Add($"camera at {camera.transform.position} size {camera.orthographicSize.ToString("0.##", CultureInfo.InvariantCulture)}");
                        break;
                }
            Out.WriteLine(new string(' ', depth * 2) + string.Join("  ", parts));
            // Each renderer's material textures are drawn under the object; a renderer without a
            // material draws none.
            foreach (Renderer renderer in go.GetComponents<Renderer>())
            foreach (KeyValuePair<string, Texture2D> texture in renderer.sharedMaterial?.textures ?? new Dictionary<string, Texture2D>())
                ShowTexture(texture.Key, texture.Value, new string(' ', depth * 2 + 2));
            foreach (Transform child in go.transform) Show(child.gameObject, depth + 1);
        }

        /// <summary>A texture as shown: a letter a colour, top row first, '.' where it is transparent.</summary>
        private void ShowTexture(string name, Texture2D texture, string indent)
        {
            Out.WriteLine($"{indent}{name} {texture.width}x{texture.height}");
            // Letters go A, B, C and on in order of first appearance, and only exactly equal
            // colours share one.
            var letters = new Dictionary<Color, char>();
            // Rows are printed from y = height-1 down to 0, row y starting at pixel y*width, so
            // the top row comes first.
            for (int y = texture.height - 1; y >= 0; y--)
                Out.WriteLine(indent + string.Concat(texture.appliedPixels.Skip(y * texture.width).Take(texture.width).Select(c =>
                    c.a == 0 ? '.' : letters.TryGetValue(c, out char l) ? l : letters[c] = (char)('A' + letters.Count))));
            // The legend gives each letter's colour as RGB hex, without alpha.
            if (letters.Count > 0) Out.WriteLine(indent + string.Join("  ", letters.Select(l => $"{l.Value}=#{Byte(l.Key.r)}{Byte(l.Key.g)}{Byte(l.Key.b)}")));
        }

        /// <summary>
        /// White is omitted, and alpha is appended only below 1: (1, 0, 0, 0.5) gives " #FF000080".
        /// </summary>
        private static string Colour(Color c) => c == Color.white ? "" : $" #{Byte(c.r)}{Byte(c.g)}{Byte(c.b)}{(c.a < 1 ? Byte(c.a) : "")}";
        /// <summary>
        /// Clamps to 0..1 and rounds: 0.5 * 255 = 127.5 rounds to 128, hex 80.
        /// </summary>
        private static string Byte(float v) => ((int)Math.Round(Math.Clamp(v, 0, 1) * 255)).ToString("X2");
    }
}
