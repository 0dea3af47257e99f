// Unity engine stand-in (plain, not the real engine): Resources, from the files under
// Host.ResourcesRoot. A .prefab is text (see DESIGN.md "Prefab files") read into a template:
// an object tree that never runs and is not in the scene, only copied by Instantiate.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class ResourceRequest : AsyncOperation
    {
        internal ResourceRequest(Object asset) : base(3, null)
        {
            this.asset = asset;
        }

        public Object asset { get; private set; }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        // Progress rises over a few frames; the asset is read at once.
        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            return new ResourceRequest(Load(path, typeof(T)));
        }

        public static Object Load(string path, Type type)
        {
            string file = Path.Combine(Host.ResourcesRoot, path);
            string dir = Path.GetDirectoryName(file);
            if (!Directory.Exists(dir))
            {
                return null;
            }
            bool component = typeof(Component).IsAssignableFrom(type);
            foreach (string f in Directory.GetFiles(dir, Path.GetFileName(file) + ".*").OrderBy(x => x, StringComparer.Ordinal))
            {
                string ext = Path.GetExtension(f).ToLowerInvariant();
                Type kind = Kind(ext, type);
                if (kind == null || !(type.IsAssignableFrom(kind) || component && kind == typeof(GameObject)))
                {
                    continue;
                }
                string key = f + "|" + kind.Name;
                Object asset;
                if (!cache.TryGetValue(key, out asset))
                {
                    // Only prefabs and .json or .txt files read the file's contents; textures,
                    // sprites, clips, fonts and materials come back as empty objects that carry
                    // just the file's name, unlike Unity, which loads their data.
                    asset = kind == typeof(GameObject) ? Prefab.Parse(f)
                        : kind == typeof(TextAsset) ? new TextAsset(File.ReadAllText(f))
                        : kind == typeof(Sprite) ? new Sprite { texture = new Texture2D() { name = Path.GetFileNameWithoutExtension(f) } }
                        : (Object)Activator.CreateInstance(kind);
                    asset.name = Path.GetFileNameWithoutExtension(f);
                    cache[key] = asset;
                }
                return component ? ((GameObject)asset).GetComponent(type) : asset;
            }
            return null;
        }

        static Type Kind(string ext, Type wanted)
        {
            switch (ext)
            {
                case ".prefab": return typeof(GameObject);
                case ".json": case ".txt": return typeof(TextAsset);
                // Any .png loads as a Sprite when a Sprite is asked for; Unity does so only for
                // textures imported as sprites.
                case ".png": return wanted == typeof(Sprite) ? typeof(Sprite) : typeof(Texture2D);
                case ".wav": return typeof(AudioClip);
                case ".ttf": return typeof(Font);
                case ".mat": return typeof(Material);
                default: return null;
            }
        }

        // A component type by name or namespace.name over the loaded assemblies; the game's first.
        internal static Type FindType(string name)
        {
            Type found;
            if (!types.TryGetValue(name, out found))
            {
                IEnumerable<Type> all = AppDomain.CurrentDomain.GetAssemblies()
                    .OrderBy(a => a.GetName().Name == "Assembly-CSharp" ? 0 : 1)
                    .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
                    .Where(t => typeof(Component).IsAssignableFrom(t));
                found = all.FirstOrDefault(t => t.FullName == name) ?? all.FirstOrDefault(t => t.Name == name);
                types[name] = found;
            }
            return found;
        }
    }

    internal static class Prefab
    {
        // One object per line, two spaces a level: `[-]Name: Component Component(field=value; ...)`.
        internal static GameObject Parse(string file)
        {
            List<GameObject> stack = new List<GameObject>();
            int number = 0;
            foreach (string raw in File.ReadAllLines(file))
            {
                number++;
                if (raw.Trim().Length == 0)
                {
                    continue;
                }
                int level = (raw.Length - raw.TrimStart(' ').Length) / 2;
                string line = raw.Trim();
                bool inactive = line.StartsWith("-");
                line = line.TrimStart('-').Trim();
                int colon = line.IndexOf(':');
                string name = colon < 0 ? line : line.Substring(0, colon).Trim();
                string rest = colon < 0 ? "" : line.Substring(colon + 1);
                if (level > stack.Count || (level == 0) != (stack.Count == 0))
                {
                    throw new FormatException(file + ":" + number + ": bad indentation");
                }
                stack.RemoveRange(level, stack.Count - level);
                Transform parent = level > 0 ? stack[level - 1].transform : null;
                GameObject go = new GameObject(name, true, parent is RectTransform ? typeof(RectTransform) : typeof(Transform));
                go.m_Active = !inactive;
                if (parent != null)
                {
                    go.transform.m_Parent = parent;
                    parent.children.Add(go.transform);
                }
                stack.Add(go);
                AddComponents(go, rest, file + ":" + number);
            }
            if (stack.Count == 0)
            {
                throw new FormatException(file + ": empty prefab");
            }
            return stack[0];
        }

        static void AddComponents(GameObject go, string text, string where)
        {
            int i = 0;
            while (i < text.Length)
            {
                if (char.IsWhiteSpace(text[i]))
                {
                    i++;
                    continue;
                }
                int start = i;
                while (i < text.Length && !char.IsWhiteSpace(text[i]) && text[i] != '(')
                {
                    i++;
                }
                string typeName = text.Substring(start, i - start);
                string args = null;
                if (i < text.Length && text[i] == '(')
                {
                    int close = text.IndexOf(')', i);
                    if (close < 0)
                    {
                        throw new FormatException(where + ": missing ')'");
                    }
                    args = text.Substring(i + 1, close - i - 1);
                    i = close + 1;
                }
                Type type = Resources.FindType(typeName);
                if (type == null)
                {
                    throw new FormatException(where + ": unknown component " + typeName);
                }
                Component c = go.GetComponent(type) is Transform ? go.transform : go.AddComponent(type);
                foreach (string pair in (args ?? "").Split(';').Where(p => p.Trim().Length > 0))
                {
                    int eq = pair.IndexOf('=');
                    if (eq < 0)
                    {
                        throw new FormatException(where + ": expected field=value in " + pair);
                    }
                    Set(c, pair.Substring(0, eq).Trim(), pair.Substring(eq + 1).Trim(), where);
                }
            }
        }

        // A field (public or not, also of base classes) or a settable property.
        static void Set(Component c, string member, string value, string where)
        {
            // Unity's prefab serialization fills only public or [SerializeField] fields, while
            // this writes any field, private ones included, or any settable property with the
            // given name.
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (Type t = c.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(member, flags | BindingFlags.DeclaredOnly);
                if (f != null)
                {
                    f.SetValue(c, Convert(value, f.FieldType));
                    return;
                }
                PropertyInfo p = t.GetProperty(member, flags | BindingFlags.DeclaredOnly);
                if (p != null && p.CanWrite)
                {
                    p.SetValue(c, Convert(value, p.PropertyType));
                    return;
                }
            }
            throw new FormatException(where + ": " + c.GetType().Name + " has no field " + member);
        }

        static object Convert(string v, Type type)
        {
            CultureInfo inv = CultureInfo.InvariantCulture;
            float[] n = type.IsValueType && !type.IsPrimitive && !type.IsEnum
                ? v.Split(',').Select(x => float.Parse(x.Trim(), inv)).ToArray() : null;
            if (type == typeof(string))
            {
                return v;
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, v, true);
            }
            if (type == typeof(Vector2))
            {
                return new Vector2(n[0], n[1]);
            }
            if (type == typeof(Vector3))
            {
                return new Vector3(n[0], n[1], n[2]);
            }
            if (type == typeof(Color))
            {
                return new Color(n[0], n[1], n[2], n[3]);
            }
            return System.Convert.ChangeType(v, type, inv);
        }
    }
}
