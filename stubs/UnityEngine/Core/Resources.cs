// Stand-in for the Unity engine: Resources. Prefabs are read from the text format of AppContext.BaseDirectory +
// "Assets/Resources/<path>.prefab" (one line per GameObject: PATH | COMPONENTS | FLAGS); art with no file is a
// blank placeholder object named after the last path segment.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, GameObject> s_templates = new Dictionary<string, GameObject>();
		static readonly Dictionary<(Type, string), Object> s_placeholders = new Dictionary<(Type, string), Object>();
		static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();

		static string Root => Path.Combine(AppContext.BaseDirectory, "Assets", "Resources");
		static string Norm(string path) => (path ?? "").Replace('\\', '/').Trim('/');

		public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

		public static Object Load(string path, Type systemTypeInstance)
		{
			path = Norm(path);
			var type = systemTypeInstance ?? typeof(Object);
			bool wantsPrefab = type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
			if (wantsPrefab)
			{
				var go = LoadPrefab(path);
				if (go != null)
				{
					if (type == typeof(Object) || type == typeof(GameObject)) return go;
					return go.GetComponent(type);
				}
				if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
				{
					// In this stub a missing prefab logs an error before null is returned. Unity's
					// Resources.Load returns null without logging anything.
					Debug.LogError("Resources.Load: no prefab " + path);
					return null;
				}
				return null;
			}
			// For a type that is not a prefab type, this stub never reads a file. It builds a
			// blank instance of the type, names it after the last path segment and caches it by
			// type and path. Unity returns null for a path with no asset. An abstract type, or one
			// that cannot be constructed, still gives null here.
			lock (s_placeholders)
			{
				if (s_placeholders.TryGetValue((type, path), out var hit) && hit != null) return hit;
				if (type.IsAbstract) return null;
				Object o;
				try { o = (Object)Activator.CreateInstance(type, true); }
				catch (Exception e) { Debug.LogWarning("Resources.Load: no placeholder for " + type.Name + ": " + e.Message); return null; }
				int slash = path.LastIndexOf('/');
				o.name = slash >= 0 ? path.Substring(slash + 1) : path;
				s_placeholders[(type, path)] = o;
				return o;
			}
		}

		/// <summary>
		/// This stub unloads nothing. Unity's call starts freeing assets that nothing references.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();

		// ---------------- prefab reader ----------------

		static GameObject LoadPrefab(string path)
		{
			lock (s_templates)
			{
				if (s_templates.TryGetValue(path, out var t) && t != null) return t;
				var file = Path.Combine(Root, path + ".prefab");
				if (!File.Exists(file)) return null;
				GameObject go;
				using (EngineHost.Scene.AssetScope()) go = Parse(File.ReadAllLines(file), file);
				if (go != null) s_templates[path] = go;
				return go;
			}
		}

		sealed class Setting { public Component Target; public string Member; public string Value; }

		static GameObject Parse(string[] lines, string file)
		{
			var objects = new Dictionary<string, GameObject>();
			var settings = new List<Setting>();
			GameObject root = null;
			foreach (var raw in lines)
			{
				var line = raw.Trim();
				if (line.Length == 0 || line.StartsWith("#")) continue;
				var parts = line.Split('|');
				string path = parts[0].Trim().Trim('/');
				string comps = parts.Length > 1 ? string.Join("|", parts, 1, Math.Max(1, parts.Length - 2)).Trim() : "";
				string flags = parts.Length > 2 ? parts[parts.Length - 1].Trim() : "";
				int slash = path.LastIndexOf('/');
				string name = slash >= 0 ? path.Substring(slash + 1) : path;
				var go = new GameObject(name);
				if (root == null) root = go;
				else
				{
					string parentPath = slash >= 0 ? path.Substring(0, slash) : "";
					if (!objects.TryGetValue(parentPath, out var parent)) { Debug.LogError(file + ": no parent for " + path); parent = root; }
					go.transform.SetParent(parent.transform, false);
				}
				objects[path] = go;
				foreach (var (typeName, args) in SplitComponents(comps))
				{
					var type = FindType(typeName);
					if (type == null) { Debug.LogError(file + ": unknown component " + typeName + " on " + path); continue; }
					var c = go.AddComponent(type);
					foreach (var a in args)
					{
						int eq = a.IndexOf('=');
						if (eq <= 0) continue;
						settings.Add(new Setting { Target = c, Member = a.Substring(0, eq).Trim(), Value = a.Substring(eq + 1).Trim() });
					}
				}
				foreach (var f in flags.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries))
					if (f.Equals("inactive", StringComparison.OrdinalIgnoreCase)) go._activeSelf = false;
			}
			foreach (var s in settings)
			{
				try { Assign(s.Target, s.Member, s.Value, objects); }
				catch (Exception e) { Debug.LogError(file + ": " + s.Target.GetType().Name + "." + s.Member + " = " + s.Value + ": " + e.Message); }
			}
			return root;
		}

		/// <summary>"A, B(x=1; y=2,3), C": a component's arguments end at the ')' followed by ',' or the end.</summary>
		static IEnumerable<(string, List<string>)> SplitComponents(string s)
		{
			int i = 0;
			while (i < s.Length)
			{
				while (i < s.Length && (s[i] == ',' || char.IsWhiteSpace(s[i]))) i++;
				if (i >= s.Length) yield break;
				int start = i;
				while (i < s.Length && s[i] != '(' && s[i] != ',') i++;
				string name = s.Substring(start, i - start).Trim();
				var args = new List<string>();
				if (i < s.Length && s[i] == '(')
				{
					int close = -1;
					for (int j = i + 1; j < s.Length; j++)
					{
						if (s[j] != ')') continue;
						var rest = s.Substring(j + 1).TrimStart();
						if (rest.Length == 0 || rest[0] == ',') { close = j; break; }
					}
					if (close < 0) close = s.Length;
					string inner = s.Substring(i + 1, Math.Max(0, close - i - 1));
					foreach (var a in inner.Split(';')) if (a.Trim().Length > 0) args.Add(a);
					i = Math.Min(s.Length, close + 1);
				}
				if (name.Length > 0) yield return (name, args);
			}
		}

		static Type FindType(string name)
		{
			lock (s_types)
			{
				if (s_types.TryGetValue(name, out var t)) return t;
				t = Search(name);
				if (t == null)
				{
					foreach (var asm in AppDomain.CurrentDomain.GetAssemblies().ToArray())
						foreach (var r in asm.GetReferencedAssemblies())
							try { Assembly.Load(r); } catch { }
					t = Search(name);
				}
				if (t != null) s_types[name] = t;
				return t;
			}
		}

		static Type Search(string name)
		{
			var found = new List<Type>();
			foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (asm.IsDynamic) continue;
				Type[] types;
				try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(x => x != null).ToArray(); }
				foreach (var t in types)
					if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && (t.FullName == name || t.Name == name))
					{
						if (t.FullName == name) return t;
						found.Add(t);
					}
			}
			if (found.Count > 1)
			{
				Debug.LogWarning("Resources: component name " + name + " is ambiguous (" + string.Join(", ", found.Select(x => x.FullName)) + "); using the first");
				return found.OrderBy(x => x.Assembly == typeof(Object).Assembly ? 0 : 1).First();
			}
			return found.FirstOrDefault();
		}

		const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		static void Assign(Component target, string member, string value, Dictionary<string, GameObject> objects)
		{
			for (var t = target.GetType(); t != null; t = t.BaseType)
			{
				var f = t.GetField(member, Members | BindingFlags.DeclaredOnly);
				if (f != null && !f.IsInitOnly) { f.SetValue(target, Convert(value, f.FieldType, objects)); return; }
			}
			for (var t = target.GetType(); t != null; t = t.BaseType)
			{
				var p = t.GetProperty(member, Members | BindingFlags.DeclaredOnly);
				if (p != null && p.CanWrite && p.GetIndexParameters().Length == 0) { p.SetValue(target, Convert(value, p.PropertyType, objects)); return; }
			}
			throw new MissingMemberException(target.GetType().Name, member);
		}

		static float F(string s) => float.Parse(s.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);
		static float[] Floats(string s) => s.Split(',').Select(F).ToArray();

		static object Convert(string v, Type type, Dictionary<string, GameObject> objects)
		{
			if (v.StartsWith("@") || (type.IsArray || IsList(type)) && v.TrimStart().StartsWith("@"))
			{
				if (type.IsArray || IsList(type))
				{
					var et = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
					var items = v.Split(',').Select(x => Reference(x.Trim().TrimStart('@'), et, objects)).ToList();
					if (type.IsArray) { var arr = Array.CreateInstance(et, items.Count); for (int i = 0; i < items.Count; i++) arr.SetValue(items[i], i); return arr; }
					var list = (IList)Activator.CreateInstance(type);
					foreach (var it in items) list.Add(it);
					return list;
				}
				return Reference(v.Substring(1).Trim(), type, objects);
			}
			if (type == typeof(string)) return v.Replace("\\n", "\n");
			if (type == typeof(int)) return int.Parse(v, CultureInfo.InvariantCulture);
			if (type == typeof(long)) return long.Parse(v, CultureInfo.InvariantCulture);
			if (type == typeof(float)) return F(v);
			if (type == typeof(double)) return double.Parse(v, CultureInfo.InvariantCulture);
			if (type == typeof(bool)) return bool.Parse(v);
			if (type.IsEnum) return int.TryParse(v, out var n) ? Enum.ToObject(type, n) : Enum.Parse(type, v, true);
			if (type == typeof(Vector2)) { var a = Floats(v); return new Vector2(a[0], a[1]); }
			if (type == typeof(Vector3)) { var a = Floats(v); return new Vector3(a[0], a[1], a.Length > 2 ? a[2] : 0); }
			if (type == typeof(Vector4)) { var a = Floats(v); return new Vector4(a[0], a[1], a.Length > 2 ? a[2] : 0, a.Length > 3 ? a[3] : 0); }
			if (type == typeof(Quaternion)) { var a = Floats(v); return a.Length == 4 ? new Quaternion(a[0], a[1], a[2], a[3]) : Quaternion.Euler(a[0], a[1], a[2]); }
			if (type == typeof(Rect)) { var a = Floats(v); return new Rect(a[0], a[1], a[2], a[3]); }
			if (type == typeof(Color) || type == typeof(Color32))
			{
				var a = Floats(v);
				bool bytes = a.Any(x => x > 1f);
				float k = bytes ? 1f / 255f : 1f;
				var c = new Color(a[0] * k, a[1] * k, a[2] * k, a.Length > 3 ? a[3] * k : 1f);
				return type == typeof(Color) ? (object)c : (Color32)c;
			}
			if (typeof(Object).IsAssignableFrom(type)) return v.Length == 0 || v == "null" ? null : Load(v, type);
			return System.Convert.ChangeType(v, type, CultureInfo.InvariantCulture);
		}

		static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

		static object Reference(string path, Type type, Dictionary<string, GameObject> objects)
		{
			path = path.Trim().Trim('/');
			if (!objects.TryGetValue(path, out var go)) throw new ArgumentException("no object " + path);
			if (type == typeof(GameObject) || type == typeof(Object)) return go;
			if (typeof(Component).IsAssignableFrom(type) || type.IsInterface)
			{
				var c = go.GetComponent(type);
				if (c == null) throw new ArgumentException(path + " has no " + type.Name);
				return c;
			}
			throw new ArgumentException("cannot reference " + path + " as " + type.Name);
		}
	}
}
