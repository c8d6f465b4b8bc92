// Stand-in for UnityEngine.Resources: loads the host's registered prefabs by name; missing art loads as a blank placeholder.
using System;

namespace UnityEngine
{
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type systemTypeInstance)
        {
            GameObject prefab = Host.FindPrefab(path);
            if (prefab != null)
            {
                if (systemTypeInstance.IsInstanceOfType(prefab)) return prefab;
                if (typeof(Component).IsAssignableFrom(systemTypeInstance)) return prefab.GetComponent(systemTypeInstance);
            }
            if (systemTypeInstance.IsAbstract || typeof(GameObject).IsAssignableFrom(systemTypeInstance) || typeof(Component).IsAssignableFrom(systemTypeInstance) || systemTypeInstance == typeof(Object))
                return null;
            // Art (sprites, textures, clips, materials) is not shipped: a blank placeholder of the asked type.
            Object art = (Object)Activator.CreateInstance(systemTypeInstance, true);
            art.name = path.Substring(path.LastIndexOf('/') + 1);
            return art;
        }
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            ResourceRequest request = new ResourceRequest { assetValue = Load(path, type) };
            request.Complete();
            return request;
        }
        public static AsyncOperation UnloadUnusedAssets() { AsyncOperation op = new AsyncOperation(); op.Complete(); return op; }
    }
}
