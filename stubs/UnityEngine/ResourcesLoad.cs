// Stand-in for the Unity engine: Resources (assets read from <root>/Resources by extension), ResourceRequest, TextAsset, AssetBundleCreateRequest.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine.Audio;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        internal TextAsset(string name, byte[] bytes)
        {
            this.name = name;
            using (var reader = new StreamReader(new MemoryStream(bytes)))
            {
                text = reader.ReadToEnd();
            }
        }

        public string text { get; private set; }
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
    }

    public static class Resources
    {
        // Loaded assets by file; an asset stays the same object while anything still holds it.
        static readonly Dictionary<string, WeakReference<Object>> s_Loaded = new Dictionary<string, WeakReference<Object>>();

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        // The asset is read at once, so the request is already done.
        public static ResourceRequest LoadAsync(string path)
        {
            return LoadAsync(path, typeof(Object));
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            return LoadAsync(path, typeof(T));
        }

        /// <summary>
        /// Only drops cache entries whose asset is gone and returns an operation that is already
        /// complete, while Unity frees unused assets and finishes the operation asynchronously.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            var dead = new List<string>();
            foreach (var pair in s_Loaded)
            {
                if (!pair.Value.TryGetTarget(out Object asset) || asset == null)
                {
                    dead.Add(pair.Key);
                }
            }
            dead.ForEach(k => s_Loaded.Remove(k));
            var op = new AsyncOperation();
            op.Complete();
            return op;
        }

        static ResourceRequest LoadAsync(string path, Type type)
        {
            var request = new ResourceRequest();
            request.asset = Load(path, type);
            request.Complete();
            return request;
        }

        // <root>/Resources/<path>.<any extension>; the first such file whose asset is of the type asked for.
        static Object Load(string path, Type type)
        {
            string full = Path.Combine(Application.dataPath, "Resources", path);
            string dir = Path.GetDirectoryName(full);
            string name = Path.GetFileName(full);
            if (!Directory.Exists(dir))
            {
                return null;
            }
            string[] files = Directory.GetFiles(dir, name + ".*");
            Array.Sort(files, StringComparer.Ordinal);
            foreach (string file in files)
            {
                if (Path.GetFileNameWithoutExtension(file) != name)
                {
                    continue;
                }
                if (!s_Loaded.TryGetValue(file, out WeakReference<Object> held) || !held.TryGetTarget(out Object asset) || asset == null)
                {
                    asset = Read(file, name);
                    s_Loaded[file] = new WeakReference<Object>(asset);
                }
                if (asset != null && type.IsInstanceOfType(asset))
                {
                    return asset;
                }
            }
            return null;
        }

        static Object Read(string file, string name)
        {
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".prefab":
                    return ReadPrefab(file, name);
                case ".mixer":
                    return ReadMixer(file, name);
                case ".clip":
                    return new AudioClip(name, float.Parse(File.ReadAllText(file).Trim(), CultureInfo.InvariantCulture));
                default:
                    return new TextAsset(name, File.ReadAllBytes(file));
            }
        }

        // One component type name a line (a script's class name or an engine type's name).
        static GameObject ReadPrefab(string file, string name)
        {
            GameObject go = GameObject.CreateAsset(name);
            foreach (string line in File.ReadAllLines(file))
            {
                string typeName = line.Trim();
                if (typeName.Length == 0)
                {
                    continue;
                }
                Type type = FindComponentType(typeName);
                if (type == null)
                {
                    Debug.LogError("The prefab " + name + " names an unknown component: " + typeName);
                    continue;
                }
                if (type != typeof(Transform))
                {
                    go.Attach((Component)Activator.CreateInstance(type, true));
                }
            }
            return go;
        }

        static Type FindComponentType(string typeName)
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types;
                }
                foreach (Type t in types)
                {
                    if (t != null && (t.FullName == typeName || t.Name == typeName) && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract)
                    {
                        return t;
                    }
                }
            }
            return null;
        }

        // "group <path>" and "param <name> <value>" lines.
        static AudioMixer ReadMixer(string file, string name)
        {
            var mixer = new AudioMixer();
            mixer.name = name;
            foreach (string line in File.ReadAllLines(file))
            {
                string[] parts = line.Trim().Split(' ', 2);
                if (parts[0] == "group")
                {
                    mixer.m_Groups.Add(new AudioMixerGroup(parts[1].Trim()));
                }
                else if (parts[0] == "param")
                {
                    string[] p = parts[1].Trim().Split(' ');
                    mixer.m_Params[p[0]] = float.Parse(p[1], CultureInfo.InvariantCulture);
                }
            }
            return mixer;
        }
    }
}
