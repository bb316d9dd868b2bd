// Stand-in for the Unity engine (UnityEngine.Resources, AssetBundle): files from the output's Resources folder, prefabs the host registers, zip bundles.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Func<GameObject>> builders = new Dictionary<string, Func<GameObject>>();
		static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

		// Host-facing: the prefab at path is built by build (once, as a template outside the world).
		public static void RegisterPrefab(string path, Func<GameObject> build)
		{
			builders[path] = build;
			prefabs.Remove(path);
		}

		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		public static Object Load(string path, Type type)
		{
			if (type == typeof(GameObject))
			{
				if (!builders.TryGetValue(path, out Func<GameObject> build)) return null;
				if (!prefabs.TryGetValue(path, out GameObject go) || go == null) prefabs[path] = go = Engine.BuildAsset(build);
				return go;
			}
			string name = path.Split('/').Last();
			if (type == typeof(TextAsset))
			{
				string file = Find(path, null);
				return file == null ? null : new TextAsset(name, File.ReadAllBytes(file));
			}
			if (type == typeof(Sprite) || type == typeof(Texture2D))
			{
				string file = Find(path, ".png");
				Sprite sprite = Sprite.From(name, file == null ? null : File.ReadAllBytes(file));
				return type == typeof(Sprite) ? sprite : sprite.texture;
			}
			// Any other type gives null in this stub, while Unity loads assets of any type found
			// under a Resources folder.
			return null;
		}

		// The file for a Resources path (no extension, case-insensitive as in Unity), with the given extension or any.
		static string Find(string path, string extension)
		{
			string[] parts = path.Split('/');
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources");
			for (int i = 0; i < parts.Length - 1 && dir != null; i++)
				dir = Directory.Exists(dir) ? Directory.GetDirectories(dir).FirstOrDefault(d => Same(Path.GetFileName(d), parts[i])) : null;
			if (dir == null || !Directory.Exists(dir)) return null;
			return Directory.GetFiles(dir).FirstOrDefault(f => Same(Path.GetFileNameWithoutExtension(f), parts[parts.Length - 1])
				&& (extension == null ? !f.EndsWith(".meta") : Same(Path.GetExtension(f), extension)));
		}

		static bool Same(string a, string b) { return string.Equals(a, b, StringComparison.OrdinalIgnoreCase); }

		/// <summary>
		/// Nothing is unloaded in this stub, unlike Unity, which frees loaded assets that nothing
		/// references.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}

	public class AssetBundle : Object
	{
		readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);

		// Host-facing: a bundle from a zip of named files.
		public static AssetBundle LoadFromMemory(byte[] binary)
		{
			var bundle = new AssetBundle();
			using (var zip = new ZipArchive(new MemoryStream(binary), ZipArchiveMode.Read))
				foreach (ZipArchiveEntry e in zip.Entries)
				{
					if (e.Name == "") continue;
					var m = new MemoryStream();
					using (Stream s = e.Open()) s.CopyTo(m);
					bundle.files[e.Name] = m.ToArray();
				}
			return bundle;
		}

		public T LoadAsset<T>(string name) where T : Object
		{
			if (!files.TryGetValue(Path.GetFileName(name), out byte[] data)) return null;
			string bare = Path.GetFileNameWithoutExtension(name);
			if (typeof(T) == typeof(TextAsset)) return (T)(Object)new TextAsset(bare, data);
			if (typeof(T) == typeof(Sprite)) return (T)(Object)Sprite.From(bare, data);
			if (typeof(T) == typeof(Texture2D)) return (T)(Object)Sprite.From(bare, data).texture;
			return null;
		}
	}
}
