// Stand-in for the Ez.Pooly pooling asset: spawns clones of a prefab (or of an item the scene
// registers by name) and reuses a despawned clone for the next spawn of its prefab.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Ez.Pooly
{
    public class Pooly : MonoBehaviour
    {
        /// <summary>The named items: Spawn(itemName) finds the prefab by its name.</summary>
        public List<Transform> items = new List<Transform>();

        static Pooly s_Instance;
        static readonly Dictionary<Transform, Transform> s_PrefabOf = new Dictionary<Transform, Transform>();
        static readonly List<Transform> s_Despawned = new List<Transform>();

        void Awake()
        {
            s_Instance = this;
            s_PrefabOf.Clear();
            s_Despawned.Clear();
        }

        public static Transform Spawn(Transform prefab, Vector3 position, Quaternion rotation, Transform parent = null)
        {
            s_Despawned.RemoveAll(t => !t);
            var clone = s_Despawned.FirstOrDefault(t => s_PrefabOf[t] == prefab);
            if (clone == null)
            {
                clone = Instantiate(prefab, position, rotation, parent);
                s_PrefabOf[clone] = prefab;
                return clone;
            }
            s_Despawned.Remove(clone);
            clone.SetParent(parent, false);
            clone.position = position;
            clone.rotation = rotation;
            clone.gameObject.SetActive(true);
            return clone;
        }

        public static Transform Spawn(string itemName, Vector3 position, Quaternion rotation) =>
            Spawn(s_Instance.items.First(i => i.name == itemName), position, rotation);

        public static void Despawn(Transform clone)
        {
            clone.gameObject.SetActive(false);
            if (s_PrefabOf.ContainsKey(clone) && !s_Despawned.Contains(clone)) s_Despawned.Add(clone);
        }

        public static void DespawnAllClonesOfPrefab(Transform prefab)
        {
            foreach (var clone in s_PrefabOf.Where(p => p.Value == prefab && p.Key).Select(p => p.Key).ToList()) Despawn(clone);
        }
    }
}
