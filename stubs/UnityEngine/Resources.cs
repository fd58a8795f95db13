// Stand-in of the Unity engine: Resources. Looks up, in order: assets the host registered (RegisterAsset),
// prefabs the host registered (RegisterPrefab, built once as assets), files under RootFolder (.txt/.xml/.bytes/
// .json as TextAsset, .json as ScriptableObject), and finally a blank placeholder for art types.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly string[] s_TextExtensions = { ".txt", ".xml", ".bytes", ".json" };
        private static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();
        private static readonly Dictionary<string, Action<GameObject>> s_Prefabs = new Dictionary<string, Action<GameObject>>();
        private static readonly Dictionary<string, GameObject> s_BuiltPrefabs = new Dictionary<string, GameObject>();
        private static readonly Dictionary<(string, Type), Object> s_Cache = new Dictionary<(string, Type), Object>();
        private static readonly Dictionary<string, Type> s_TypesByName = new Dictionary<string, Type>();
        private static readonly object s_Lock = new object();
        private static string s_RootFolder;

        // Stand-in-only: the folder Resources.Load reads files from. Default: the nearest folder named Resources
        // found walking up from the current directory, else from AppContext.BaseDirectory.
        public static string RootFolder
        {
            get => s_RootFolder ??= FindDefaultRoot();
            set
            {
                lock (s_Lock)
                {
                    s_RootFolder = value;
                    s_Cache.Clear();
                }
            }
        }

        // Stand-in-only: Load(path) answers this object (for a GameObject, also its components by type).
        public static void RegisterAsset(string path, Object asset)
        {
            lock (s_Lock)
            {
                if (asset != null && !(asset is GameObject) && !(asset is Component))
                {
                    asset.m_IsResourceAsset = true;
                }
                s_Assets[Key(path)] = asset;
            }
        }

        // Stand-in-only: Load(path) answers a prefab built (once, on first use) by this code: it receives the root
        // GameObject, named after the last path segment; everything created meanwhile is an asset.
        public static void RegisterPrefab(string path, Action<GameObject> build)
        {
            lock (s_Lock)
            {
                string key = Key(path);
                s_Prefabs[key] = build;
                s_BuiltPrefabs.Remove(key);
            }
        }

        internal static void ResetState()
        {
            lock (s_Lock)
            {
                s_Assets.Clear();
                s_Prefabs.Clear();
                s_BuiltPrefabs.Clear();
                s_Cache.Clear();
                s_RootFolder = null;
            }
        }

        public static Object Load(string path) => Load(path, typeof(Object));

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null)
            {
                return null;
            }
            Type type = systemTypeInstance ?? typeof(Object);
            string key = Key(path);
            lock (s_Lock)
            {
                if (s_Assets.TryGetValue(key, out Object asset) && asset != null)
                {
                    Object match = Match(asset, type);
                    if (match != null)
                    {
                        return match;
                    }
                }
                if (s_Prefabs.ContainsKey(key))
                {
                    Object match = Match(GetPrefab(key, path), type);
                    if (match != null)
                    {
                        return match;
                    }
                }
                if (s_Cache.TryGetValue((key, type), out Object cached) && cached != null)
                {
                    return cached;
                }
                Object loaded = LoadFile(path, type) ?? Placeholder(path, type);
                if (loaded != null)
                {
                    loaded.m_IsResourceAsset = true;
                    s_Cache[(key, type)] = loaded;
                }
                return loaded;
            }
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            // Unity loads in the background and the request finishes later; here the asset is
            // loaded synchronously inside this call, and only the done flag waits for the next
            // frame.
            ResourceRequest request = new ResourceRequest { m_Asset = Load(path, typeof(T)) };
            Engine.EnqueueNextFrame(() => request.m_IsDone = true);
            return request;
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            if (assetToUnload is GameObject || assetToUnload is Component)
            {
                Debug.LogError("UnloadAsset may only be used on individual assets and can not be used on GameObject's / Components or AssetBundles");
                return;
            }
            // Unity frees the asset itself; here only cache entries holding this object are
            // dropped. The object stays usable, a later Load of a file path makes a new object,
            // and assets given to RegisterAsset stay in place.
            lock (s_Lock)
            {
                foreach (KeyValuePair<(string, Type), Object> entry in new List<KeyValuePair<(string, Type), Object>>(s_Cache))
                {
                    if (ReferenceEquals(entry.Value, assetToUnload))
                    {
                        s_Cache.Remove(entry.Key);
                    }
                }
            }
        }

        // Nothing tracks which loaded assets are still referenced, so nothing is dropped; done at the next frame.
        public static AsyncOperation UnloadUnusedAssets()
        {
            AsyncOperation operation = new AsyncOperation();
            Engine.EnqueueNextFrame(() => operation.m_IsDone = true);
            return operation;
        }

        #region Lookup

        private static string Key(string path) => path.Replace('\\', '/').Trim().Trim('/').ToLowerInvariant();

        private static string LastSegment(string path)
        {
            string trimmed = path.Replace('\\', '/').TrimEnd('/');
            int slash = trimmed.LastIndexOf('/');
            return slash >= 0 ? trimmed.Substring(slash + 1) : trimmed;
        }

        private static Object Match(Object asset, Type type)
        {
            if (type.IsInstanceOfType(asset))
            {
                return asset;
            }
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(type))
            {
                return go.GetComponent(type);
            }
            return null;
        }

        private static GameObject GetPrefab(string key, string path)
        {
            if (s_BuiltPrefabs.TryGetValue(key, out GameObject built) && built != null)
            {
                return built;
            }
            Engine.BeginAssetMode();
            try
            {
                built = new GameObject(LastSegment(path));
                s_BuiltPrefabs[key] = built;
                s_Prefabs[key]?.Invoke(built);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                Engine.EndAssetMode();
            }
            return built;
        }

        private static string FindDefaultRoot()
        {
            foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            {
                for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                {
                    if (dir.Name == "Resources")
                    {
                        return dir.FullName;
                    }
                    string candidate = Path.Combine(dir.FullName, "Resources");
                    if (Directory.Exists(candidate))
                    {
                        return candidate;
                    }
                }
            }
            return null;
        }

        // The file for a resource path and extension under RootFolder; names are matched case-insensitively.
        private static string FindFile(string path, string extension)
        {
            string root = RootFolder;
            if (root == null || !Directory.Exists(root))
            {
                return null;
            }
            string exact = Path.Combine(root, path.Replace('\\', '/').Trim('/') + extension);
            if (File.Exists(exact))
            {
                return exact;
            }
            string current = root;
            string[] parts = (path.Replace('\\', '/').Trim('/') + extension).Split('/');
            for (int i = 0; i < parts.Length; i++)
            {
                string next = null;
                bool last = i == parts.Length - 1;
                foreach (string entry in last ? Directory.EnumerateFiles(current) : Directory.EnumerateDirectories(current))
                {
                    if (string.Equals(Path.GetFileName(entry), parts[i], StringComparison.OrdinalIgnoreCase))
                    {
                        next = entry;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                current = next;
            }
            return current;
        }

        /// <summary>
        /// Unity loads assets imported into the build; here files are read at run time instead. A
        /// text file becomes a TextAsset. A .json file becomes a ScriptableObject when one is asked
        /// for, or when a plain Object is asked for and its "$type" names a class. Its fields are
        /// filled from the JSON, then OnAfterDeserialize, Awake and OnEnable run.
        /// </summary>
        private static Object LoadFile(string path, Type type)
        {
            bool wantsText = type == typeof(Object) || type == typeof(TextAsset);
            bool wantsAsset = typeof(ScriptableObject).IsAssignableFrom(type);
            if (wantsAsset)
            {
                string json = FindFile(path, ".json");
                return json != null ? LoadScriptableObject(json, type) : null;
            }
            if (!wantsText)
            {
                return null;
            }
            foreach (string extension in s_TextExtensions)
            {
                string file = FindFile(path, extension);
                if (file == null)
                {
                    continue;
                }
                byte[] bytes = File.ReadAllBytes(file);
                if (extension == ".json" && type == typeof(Object) && DeclaredType(bytes) != null)
                {
                    return LoadScriptableObject(file, typeof(ScriptableObject));
                }
                return new TextAsset(bytes) { m_Name = LastSegment(path) };
            }
            return null;
        }

        /// <summary>
        /// Unity's Load gives null when nothing is at a path. Here, when no file is found, any
        /// concrete Object type other than GameObject, a Component, TextAsset or a ScriptableObject
        /// gets a blank instance named after the last path segment. Null comes only when that type
        /// cannot be created.
        /// </summary>
        private static Object Placeholder(string path, Type type)
        {
            if (type == typeof(Object) || type.IsAbstract || !typeof(Object).IsAssignableFrom(type) || type == typeof(GameObject)
                || typeof(Component).IsAssignableFrom(type) || type == typeof(TextAsset) || typeof(ScriptableObject).IsAssignableFrom(type))
            {
                return null;
            }
            try
            {
                Object blank = (Object)Activator.CreateInstance(type, true);
                blank.m_Name = LastSegment(path);
                return blank;
            }
            catch (Exception e)
            {
                Debug.LogError("Resources: cannot make a blank " + type.Name + " for '" + path + "': " + e.Message);
                return null;
            }
        }

        #endregion

        #region ScriptableObject assets from JSON

        private static readonly JsonDocumentOptions s_JsonOptions = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };

        private static string DeclaredType(byte[] bytes)
        {
            try
            {
                using (JsonDocument document = JsonDocument.Parse(bytes, s_JsonOptions))
                {
                    return document.RootElement.ValueKind == JsonValueKind.Object && document.RootElement.TryGetProperty("$type", out JsonElement name)
                        && name.ValueKind == JsonValueKind.String ? name.GetString() : null;
                }
            }
            catch (JsonException)
            {
                return null;
            }
        }

        private static Type FindType(string name)
        {
            lock (s_TypesByName)
            {
                if (s_TypesByName.TryGetValue(name, out Type known))
                {
                    return known;
                }
                Type found = null;
                foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    found = assembly.GetType(name, false);
                    if (found != null)
                    {
                        break;
                    }
                }
                if (found == null)
                {
                    foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                    {
                        Type[] types;
                        try
                        {
                            types = assembly.GetTypes();
                        }
                        catch (ReflectionTypeLoadException e)
                        {
                            types = Array.FindAll(e.Types, t => t != null);
                        }
                        found = Array.Find(types, t => t.Name == name && typeof(ScriptableObject).IsAssignableFrom(t));
                        if (found != null)
                        {
                            break;
                        }
                    }
                }
                s_TypesByName[name] = found;
                return found;
            }
        }

        private static Object LoadScriptableObject(string file, Type requested)
        {
            try
            {
                using (JsonDocument document = JsonDocument.Parse(File.ReadAllBytes(file), s_JsonOptions))
                {
                    JsonElement root = document.RootElement;
                    Type type = requested;
                    if (root.TryGetProperty("$type", out JsonElement typeName) && typeName.ValueKind == JsonValueKind.String)
                    {
                        Type declared = FindType(typeName.GetString());
                        if (declared != null && requested.IsAssignableFrom(declared))
                        {
                            type = declared;
                        }
                    }
                    if (type.IsAbstract || type == typeof(ScriptableObject))
                    {
                        Debug.LogError("Resources: '" + file + "' does not name a ScriptableObject class in \"$type\".");
                        return null;
                    }
                    ScriptableObject asset = ScriptableObject.CreateInstance(type);
                    asset.m_Name = Path.GetFileNameWithoutExtension(file);
                    JsonAssetReader.Fill(asset, root);
                    if (asset is ISerializationCallbackReceiver receiver)
                    {
                        receiver.OnAfterDeserialize();
                    }
                    Messages.Invoke(asset, Messages.Find(type, "Awake"));
                    Messages.Invoke(asset, Messages.Find(type, "OnEnable"));
                    return asset;
                }
            }
            catch (JsonException e)
            {
                Debug.LogError("Resources: '" + file + "' is not valid JSON: " + e.Message);
                return null;
            }
        }

        #endregion
    }
}
