// Stand-in for the Unity engine: Resources (registered prefab, text file beside the program, blank placeholder art, else null) and TextAsset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		byte[] m_Bytes = new byte[0];

		public TextAsset()
		{
		}

		internal TextAsset(string name, byte[] bytes)
		{
			this.name = name;
			m_Bytes = bytes;
		}

		public string text
		{
			get
			{
				string s = Encoding.UTF8.GetString(m_Bytes);
				return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
			}
		}
	}

	public static class Resources
	{
		static readonly string[] s_TextExtensions = { ".xml", ".txt", ".json" };
		static readonly Dictionary<string, Object> s_Placeholders = new Dictionary<string, Object>();

		public static Object Load(string path)
		{
			return Load(path, null);
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		/// <summary>Look-up order: registered prefab, text file Resources/&lt;path&gt;.xml|.txt|.json, blank placeholder of the asked type, else null.</summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (path == null)
			{
				return null;
			}
			Type type = systemTypeInstance;

			GameObject prefab = Engine.Prefab(path);
			if (!ReferenceEquals(prefab, null))
			{
				if (type == null || type.IsInstanceOfType(prefab))
				{
					return prefab;
				}
				if (typeof(Component).IsAssignableFrom(type))
				{
					Component c = prefab.GetComponent(type);
					if (!ReferenceEquals(c, null))
					{
						return c;
					}
				}
			}

			if (type == null || type.IsAssignableFrom(typeof(TextAsset)))
			{
				foreach (string ext in s_TextExtensions)
				{
					string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
					if (File.Exists(file))
					{
						return new TextAsset(Path.GetFileName(path), File.ReadAllBytes(file));
					}
				}
			}

			// Unity gives null when no asset is found. This stub instead makes a blank object of
			// the asked concrete type, named after the path. GameObject, TextAsset and Object
			// itself still give null.
			if (type != null && typeof(Object).IsAssignableFrom(type) && !type.IsAbstract
				&& type != typeof(GameObject) && type != typeof(TextAsset) && type != typeof(Object))
			{
				return Placeholder(path, type);
			}
			return null;
		}

		/// <summary>
		/// Unlike Unity, this unloads nothing, and the returned operation is already done.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets()
		{
			AsyncOperation op = new AsyncOperation();
			op.m_IsDone = true;
			return op;
		}

		/// <summary>Blank art named after the path, made once per path and type.</summary>
		static Object Placeholder(string path, Type type)
		{
			string key = type.FullName + "|" + path;
			Object o;
			if (s_Placeholders.TryGetValue(key, out o) && !Object.IsNull(o))
			{
				return o;
			}
			if (typeof(Component).IsAssignableFrom(type))
			{
				GameObject go = Engine.Asset(() => new GameObject(path));
				o = go.AddComponent(type);
			}
			else
			{
				try
				{
					o = (Object)Activator.CreateInstance(type, true);
				}
				catch (Exception)
				{
					o = (Object)RuntimeHelpers.GetUninitializedObject(type);
				}
				o.name = path;
			}
			s_Placeholders[key] = o;
			return o;
		}

		internal static void Reset()
		{
			s_Placeholders.Clear();
		}
	}
}
